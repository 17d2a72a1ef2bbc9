using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DemoProject.Pages;
using DemoProject.Pages.Views;
using SQLite;
using Xamarin.Forms;

namespace DemoProject
{
    /// <summary>
    /// The app's SQLite database in the personal folder. The constructor never throws: a file that
    /// cannot be read shows as IsCorrupt(). After Disconnect() the next call opens it again.
    /// </summary>
    public class Database
    {
        private readonly string mFile;
        private readonly string mBackup;
        private readonly object mLock = new object();
        private SQLiteConnection mConnection;

        /// <summary>
        /// sFile and sFileOld are names in the personal folder; an old file is moved to sFile when
        /// sFile does not exist yet.
        /// </summary>
        public Database(string sFile, string sFileOld)
        {
            string sFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            mFile = Path.Combine(sFolder, sFile);
            mBackup = Path.Combine(sFolder, "sicherung.zip");
            try
            {
                if (!File.Exists(mFile) && File.Exists(Path.Combine(sFolder, sFileOld)))
                {
                    File.Move(Path.Combine(sFolder, sFileOld), mFile);
                }
                // Opening makes every table that is missing and adds missing columns.
                _ = Connection;
            }
            catch (Exception)
            {
                // IsCorrupt() reports it.
            }
        }

        private SQLiteConnection Connection
        {
            get
            {
                lock (mLock)
                {
                    if (mConnection == null)
                    {
                        mConnection = new SQLiteConnection(mFile);
                        mConnection.CreateTables(CreateFlags.None, typeof(ProfilClass), typeof(ApiCacheClass), typeof(AktuellClass), typeof(VideoClass),
                            typeof(RezeptClass), typeof(KursClass), typeof(InfoClass), typeof(FragebogenClass), typeof(LebensmittelClass),
                            typeof(ErfolgClass), typeof(EssenClass), typeof(BewegungClass), typeof(SmartPointClass), typeof(WocheClass));
                    }
                    return mConnection;
                }
            }
        }

        private string Name<T>() where T : new()
        {
            return "\"" + Connection.GetMapping<T>().TableName + "\"";
        }

        private static string Where(string sWhere)
        {
            return string.IsNullOrEmpty(sWhere) ? "" : " WHERE " + sWhere;
        }

        public bool IsCorrupt()
        {
            try
            {
                return Connection.ExecuteScalar<string>("PRAGMA quick_check") != "ok";
            }
            catch (Exception)
            {
                return true;
            }
        }

        public void Disconnect()
        {
            lock (mLock)
            {
                mConnection?.Dispose();
                mConnection = null;
            }
        }

        public CreateTableResult CreateTable<T>() where T : new()
        {
            return Connection.CreateTable<T>();
        }

        public TableQuery<T> Table<T>() where T : new()
        {
            return Connection.Table<T>();
        }

        /// <summary>
        /// All rows, or those matching sWhere ("" is all), in the order they were stored.
        /// </summary>
        public List<T> SelectRows<T>(string sWhere = "", params object[] aArgs) where T : new()
        {
            return Connection.Query<T>("SELECT * FROM " + Name<T>() + Where(sWhere) + " ORDER BY rowid", aArgs);
        }

        /// <summary>
        /// The row with this key, or null. ProfilClass has a fixed key, so its row is found by Email.
        /// </summary>
        public T SelectRow<T>(object oKey) where T : class, new()
        {
            return typeof(T) == typeof(ProfilClass) ? SelectRow<T>("Email = ?", oKey) : Connection.Find<T>(oKey);
        }

        public T SelectRow<T>(string sWhere, object oArg, params object[] aArgs) where T : class, new()
        {
            return SelectRows<T>(sWhere, new[] { oArg }.Concat(aArgs).ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// The table's one row; it is made on first use.
        /// </summary>
        public T SelectRowCheck<T>() where T : class, new()
        {
            T oRow = Connection.Table<T>().FirstOrDefault();
            if (oRow == null)
            {
                oRow = new T();
                Connection.Insert(oRow);
            }
            return oRow;
        }

        public bool Exists<T>(string sWhere = "", params object[] aArgs) where T : new()
        {
            return Count<T, int>(sWhere, aArgs) > 0;
        }

        public TResult Count<T, TResult>(string sWhere = "", params object[] aArgs) where T : new()
        {
            return Connection.ExecuteScalar<TResult>("SELECT COUNT(*) FROM " + Name<T>() + Where(sWhere), aArgs);
        }

        public TResult Sum<T, TResult>(string sColumn, string sWhere = "", params object[] aArgs) where T : new()
        {
            return Connection.ExecuteScalar<TResult>("SELECT SUM(" + sColumn + ") FROM " + Name<T>() + Where(sWhere), aArgs);
        }

        public int Insert(object oRow)
        {
            return Connection.Insert(oRow);
        }

        public int InsertOrReplace(object oRow)
        {
            return Connection.InsertOrReplace(oRow);
        }

        public int Update(object oRow)
        {
            return Connection.Update(oRow);
        }

        /// <summary>
        /// UPDATE with sSet on the rows matching sWhere ("" is all). An empty string written as ""
        /// is sent as '', since the bundled SQLite reads "" as a column name.
        /// </summary>
        public int Update<T>(string sSet, string sWhere, params object[] aArgs) where T : new()
        {
            return Connection.Execute("UPDATE " + Name<T>() + " SET " + sSet.Replace("\"\"", "''") + Where(sWhere), aArgs);
        }

        public int Delete(object oRow)
        {
            return Connection.Delete(oRow);
        }

        public int Delete<T>(string sWhere = "", params object[] aArgs) where T : new()
        {
            return Connection.Execute("DELETE FROM " + Name<T>() + Where(sWhere), aArgs);
        }

        public int DeleteAll<T>() where T : new()
        {
            return Connection.DeleteAll<T>();
        }

        /// <summary>
        /// Empties the table by making it anew.
        /// </summary>
        public void DeleteTable<T>() where T : new()
        {
            Connection.DropTable<T>();
            Connection.CreateTable<T>();
        }

        public List<AktuellClass> Aktuelles => SelectRows<AktuellClass>();

        public List<RezeptClass> Rezepte()
        {
            return SelectRows<RezeptClass>();
        }

        public List<VideoClass> Videos(string sWhere = "")
        {
            return SelectRows<VideoClass>(sWhere);
        }

        /// <summary>
        /// Zips a copy of the database (kept as the local backup) and uploads it; true when the
        /// server confirms it, which it records in Profil.Sicherung.
        /// </summary>
        public async Task<bool> BackupDatabase(Element oPage)
        {
            try
            {
                string sCopy = Path.ChangeExtension(mBackup, ".db");
                Connection.Backup(sCopy);
                ThisApp.CurrentApp.Utils.ZipFile(sCopy, mBackup, true);
                string sResult = await ThisApp.CurrentApp.GetURLResponse(ThisApp.CurrentApp.SicherungURL, oPage, ThisApp.CurrentApp.BuildPost(), null, mBackup);
                if (!ThisApp.CurrentApp.IsResult(sResult, "BACKUP_SUCCESS"))
                {
                    return false;
                }
                ThisApp.CurrentApp.Profil.Sicherung = DateTime.Parse(ThisApp.CurrentApp.GetResult(sResult, 1), CultureInfo.InvariantCulture);
                Update(ThisApp.CurrentApp.Profil);
                return true;
            }
            catch (Exception oException)
            {
                ThisApp.CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", oException.Message);
                return false;
            }
        }

        public void DeleteBackup()
        {
            File.Delete(mBackup);
        }

        /// <summary>
        /// Puts the local backup in place of the damaged database, or starts an empty one when there
        /// is no usable backup, tells the user and starts the app again.
        /// </summary>
        public async Task RestoreBackup()
        {
            Disconnect();
            bool bBackup = false;
            try
            {
                // Throws when there is no backup.
                ThisApp.CurrentApp.Utils.UnzipFile(mBackup, mFile);
                bBackup = !IsCorrupt();
                Disconnect();
            }
            catch (Exception oException)
            {
                ThisApp.CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", oException.Message);
            }
            if (!bBackup)
            {
                File.Delete(mFile);
            }
            await ThisApp.DisplayAlert("Datenbank", bBackup ? "Die letzte Sicherung wurde wiederhergestellt" : "Keine Sicherung vorhanden, die Datenbank wurde neu angelegt", "OK");
            ThisApp.CurrentApp.MainPage = new AppMasterDetailPage();
            ThisApp.CurrentApp.Navigation.PushEx(new SplashPage());
        }
    }
}

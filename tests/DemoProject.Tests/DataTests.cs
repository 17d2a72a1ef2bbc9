/*
 * Checks how the app opens its database at start. An old-format file is migrated and pruned, and a
 * damaged file leads to a notice page and then either a new database or the last backup. Both
 * tests build TestApp without starting it and lay the database files out under Home/Documents
 * first, so the start finds them.
 */
using System;
using System.IO;
using System.Linq;
using SQLite;
using Xunit;

namespace DemoProject.Tests
{
    public class DataTests
    {
        [Fact]
        public void OldDatabaseIsRepairedOnStart()
        {
            using var oApp = new TestApp(bStart: false);
            // lOld is twenty months back, beyond the six months that are kept; lNew is one day
            // back, inside them.
            long lOld = DateTime.Now.AddMonths(-20).Ticks, lNew = DateTime.Now.AddDays(-1).Ticks;
            // A file of an earlier version under the old name: the columns added since (Sterne, Backend, Zeitpunkt, Adresse, Erstellung) are missing.
            using (var oOld = new SQLiteConnection(Path.Combine(oApp.Home, "Documents", ".mdb")))
            {
                oOld.Execute("CREATE TABLE ProfilClass (ID integer primary key, Email varchar, Kurs bigint, Rezept bigint)");
                oOld.Execute("INSERT INTO ProfilClass VALUES (1, NULL, ?, ?)", lNew, lNew);
                oOld.Execute("CREATE TABLE ErfolgClass (ID integer primary key autoincrement, Datum bigint, Gewicht float, Stern integer, Prozent integer)");
                // There are four weights: 90 is old with neither flag, 89 is old with a star, 88
                // is old with the percent flag, and 87 is new with a star. After the start, 90 is
                // dropped, 89 and 87 carry Sterne 1 with Stern cleared, and 88 stays with Sterne 0
                // because of its percent flag.
                oOld.Execute("INSERT INTO ErfolgClass (Datum, Gewicht, Stern, Prozent) VALUES (?, 90, 0, 0), (?, 89, 1, 0), (?, 88, 0, 1), (?, 87, 1, 0)", lOld, lOld, lOld, lNew);
                oOld.Execute("CREATE TABLE EssenClass (ID integer primary key autoincrement, Datum bigint, Name varchar, Punkte float)");
                oOld.Execute("INSERT INTO EssenClass (Datum, Name, Punkte) VALUES (?, 'Alt', 3), (?, 'Neu', 4)", lOld, lNew);
                oOld.Execute("CREATE TABLE BewegungClass (ID integer primary key autoincrement, Datum bigint, Minuten integer)");
                oOld.Execute("INSERT INTO BewegungClass (Datum, Minuten) VALUES (?, 30), (?, 40)", lOld, lNew);
                oOld.Execute("CREATE TABLE FragebogenClass (Nummer varchar primary key, Datum bigint)");
                oOld.Execute("INSERT INTO FragebogenClass VALUES ('F1', ?)", lNew);
                // The course table is created without an address column, and that is what makes
                // the start empty the courses.
                oOld.Execute("CREATE TABLE KursClass (Nummer varchar primary key, Name varchar, DateiDownloading integer)");
                oOld.Execute("INSERT INTO KursClass VALUES ('K1', 'Kurs', 1)");
                // The recipe row lacks Erstellung and carries a recent Aktualisierung and a set
                // downloading flag; the start resets both.
                oOld.Execute("CREATE TABLE RezeptClass (Nummer varchar primary key, Name varchar, Aktualisierung bigint, DateiDownloading integer)");
                oOld.Execute("INSERT INTO RezeptClass VALUES ('R1', 'Rezept', ?, 1)", lNew);
            }
            // The using block has already closed the old connection, so the start can read and
            // replace the file, and afterwards the old name is gone.
            oApp.Start();

            Assert.Contains("image StartZalneRia", oApp.Screen);
            Database oDatabase = oApp.App.Database;
            Assert.False(File.Exists(Path.Combine(oApp.Home, "Documents", ".mdb")));
            // Erfolge: no null stars, the star flag became a star, old unrated ones are gone.
            Assert.Equal(new[] { "89:1:False", "88:0:False", "87:1:False" }, oDatabase.SelectRows<ErfolgClass>().ConvertAll(o => o.Gewicht + ":" + o.Sterne + ":" + o.Stern));
            Assert.Equal(0, oDatabase.Count<ErfolgClass, int>("Sterne IS NULL OR Stern = 1"));
            // Essen and Bewegung older than six months are gone, the new flags are set.
            Assert.Equal("Neu", oDatabase.SelectRows<EssenClass>().Single().Name);
            Assert.Equal(0, oDatabase.Count<EssenClass, int>("Backend IS NULL OR Nuller IS NULL OR SmartPoints IS NULL"));
            Assert.Equal(40, oDatabase.SelectRows<BewegungClass>().Single().Minuten);
            FragebogenClass oFragebogen = oDatabase.SelectRows<FragebogenClass>().Single();
            Assert.Equal(oFragebogen.Datum, oFragebogen.Zeitpunkt);
            // A course without address empties the courses, a recipe without Erstellung is fetched again.
            Assert.Empty(oDatabase.SelectRows<KursClass>());
            RezeptClass oRezept = oDatabase.SelectRows<RezeptClass>().Single();
            Assert.Equal(DateTime.MinValue, oRezept.Aktualisierung);
            Assert.False(oRezept.DateiDownloading);
            ProfilClass oProfil = oDatabase.SelectRows<ProfilClass>().Single();
            // The profile's Kurs and Rezept times were stored as yesterday's ticks and are reset
            // to DateTime.MinValue as well.
            Assert.Equal(DateTime.MinValue, oProfil.Kurs);
            Assert.Equal(DateTime.MinValue, oProfil.Rezept);
        }

        [Fact]
        public void DamagedDatabaseShowsCorruptPageAndRestoresBackup()
        {
            using var oApp = new TestApp(bStart: false);
            string sFile = Path.Combine(oApp.Home, "Documents", "app.db");
            // Damaged, and no backup yet: a new database is made.
            File.WriteAllText(sFile, "kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt");
            oApp.Phone.Start();
            // The corrupt page stays until OK is tapped, and only then does the start page appear.
            Assert.Contains("Die Datenbank ist korrupt", oApp.Screen);
            Assert.Contains("Keine Sicherung vorhanden", oApp.Screen);
            oApp.Do("OK");
            Assert.Contains("image StartZalneRia", oApp.Screen);

            // A member's backup is kept on the phone; after the damage it is put back.
            oApp.Login();
            // Saving on the server is what creates the backup that the second damage restores.
            oApp.Tap("<Am Server sichern>");
            Assert.Contains("Daten wurden am Server gesichert", oApp.Screen);
            // Disconnecting first lets the test overwrite the file while the app holds no open
            // connection to it.
            oApp.App.Database.Disconnect();
            File.WriteAllText(sFile, "kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt kaputt");
            oApp.Phone.Start();
            Assert.Contains("Die Datenbank ist korrupt", oApp.Screen);
            Assert.Contains("Die letzte Sicherung wurde wiederhergestellt", oApp.Screen);
            oApp.Do("OK");
            Assert.Contains("image StartZalneRia", oApp.Screen);
            // The logged-in member's e-mail in the profile shows that the backup's data came back
            // rather than a new empty database.
            Assert.Equal("anna.berger@example.at", oApp.App.Profil.Email);
        }
    }
}

using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;

namespace DemoProject
{
    /// <summary>
    /// The one profile row (fixed key 1): login, membership, settings and crash journey.
    /// </summary>
    public class ProfilClass
    {
        /// <summary>
        /// SmartPoints calculations a day for users who are not paying members.
        /// </summary>
        public const int SMART_POINTS_LIMIT = 3;

        [PrimaryKey]
        public int ID { get; set; } = 1;

        public string Email { get; set; }

        public string Nummer { get; set; }

        public string Geheimnis { get; set; }

        public bool Angemeldet { get; set; }

        public bool Retro { get; set; }

        /// <summary>
        /// The programme: "G", "B" or "L".
        /// </summary>
        public string Farbe { get; set; }

        public string Vorname { get; set; }

        public string Nachname { get; set; }

        public string Name { get; set; }

        public string Geburt { get; set; }

        /// <summary>
        /// The first day of the last paid month; the year 2000 marks a start member.
        /// </summary>
        public DateTime Zahlung { get; set; }

        public double Startgewicht { get; set; }

        public double Wunschgewicht { get; set; }

        public string Wochenstart { get; set; }

        public int Tagespunkte { get; set; }

        public int Wochenpunkte { get; set; }

        public int Fragebogen { get; set; }

        /// <summary>
        /// Aktuell, Rezept, Video, Kurs, Info: the stand of each list; empty means it is to be loaded (and news are shown).
        /// </summary>
        public DateTime Aktuell { get; set; }

        public DateTime Rezept { get; set; }

        public DateTime Video { get; set; }

        public DateTime Kurs { get; set; }

        public DateTime Info { get; set; }

        public DateTime Abgleich { get; set; }

        public DateTime Sicherung { get; set; }

        public DateTime SmartPointsDatum { get; set; }

        public int SmartPointsAnzahl { get; set; }

        public int CrashCounter { get; set; }

        public DateTime CrashCreation { get; set; }

        public string CrashException { get; set; }

        public string CrashJourney { get; set; }

        public Color FarbeEx => (Color)ThisApp.CurrentApp.Resources[Farbe == "G" ? "GreenColor" : Farbe == "L" ? "LilaColor" : "BlueColor"];

        public string AbgleichEx => Abgleich.IsEmpty() ? "nie" : Abgleich.ToString("dd.MM.yyyy HH:mm");

        public string SicherungEx => Sicherung.ToString("dd.MM.yyyy HH:mm");

        /// <summary>
        /// Copies the server's profile into this one. A list whose stand on the server is newer
        /// than the stored one gets an empty stand, so it is loaded again.
        /// </summary>
        public void SetStatus(string sProfil)
        {
            DateTime[] aStand = { Aktuell, Rezept, Video, Kurs };
            JsonConvert.PopulateObject(sProfil, this);
            Aktuell = Aktuell > aStand[0] ? DateTime.MinValue : aStand[0];
            Rezept = Rezept > aStand[1] ? DateTime.MinValue : aStand[1];
            Video = Video > aStand[2] ? DateTime.MinValue : aStand[2];
            Kurs = Kurs > aStand[3] ? DateTime.MinValue : aStand[3];
        }

        /// <summary>
        /// Asks the server for the member's status and copies it into the profile (SetStatus).
        /// False when not logged in or on any failure.
        /// </summary>
        public async Task<bool> CheckStatus(Element oPage, string sAktion = "")
        {
            try
            {
                if (!ThisApp.CurrentApp.IsLoggedIn())
                {
                    return false;
                }
                string sResult = await ThisApp.CurrentApp.GetURLResponse(ThisApp.CurrentApp.StatusURL, oPage, ThisApp.CurrentApp.BuildPost("aktion", sAktion));
                if (!ThisApp.CurrentApp.IsResult(sResult, "STATUS_SUCCESS"))
                {
                    return false;
                }
                SetStatus(ThisApp.CurrentApp.GetResult(sResult, 1));
                Abgleich = DateTime.Now;
                ThisApp.CurrentApp.Database.Update(this);
                return true;
            }
            catch (Exception oException)
            {
                ThisApp.CurrentApp.Utils.TrackEvent("EXCEPTION", "Message", oException.Message);
                return false;
            }
        }

        /// <summary>
        /// Paying members calculate without limit; others SMART_POINTS_LIMIT times a day.
        /// </summary>
        public bool CheckLimitSmartPoints()
        {
            if (ThisApp.CurrentApp.IsLoggedIn(true))
            {
                return true;
            }
            if (SmartPointsDatum != DateTime.Today)
            {
                SmartPointsDatum = DateTime.Today;
                SmartPointsAnzahl = 0;
            }
            if (SmartPointsAnzahl >= SMART_POINTS_LIMIT)
            {
                return false;
            }
            SmartPointsAnzahl++;
            ThisApp.CurrentApp.Database.Update(this);
            return true;
        }

        public bool CheckLimitRezepte()
        {
            return ThisApp.CurrentApp.IsLoggedIn(true);
        }

        public bool CheckLimitVideos()
        {
            return ThisApp.CurrentApp.IsLoggedIn(true);
        }

        public bool CheckLimitAkuelles()
        {
            return ThisApp.CurrentApp.IsLoggedIn(true);
        }
    }
}

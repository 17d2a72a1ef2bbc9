namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Explains the stars (ErfolgePage.OnSterneClicked). A tap on the text closes it.
    /// </summary>
    public class ErfolgSternePopup : TextPopup
    {
        public ErfolgSternePopup() : base("Deine Sterne\n\nFür alle 5 Kilo, die du unter dein Startgewicht kommst, bekommst du einen Stern. Wenn du 10 Prozent deines Startgewichts abgenommen hast, wird der Eintrag mit 10% markiert. Oben siehst du, wie viele Sterne du schon hast.")
        {
        }
    }
}

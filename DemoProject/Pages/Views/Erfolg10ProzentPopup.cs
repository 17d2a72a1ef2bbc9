namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Congratulates on losing 10 % of the start weight (ErfolgePage.CheckEntries). A tap on the text closes it.
    /// </summary>
    public class Erfolg10ProzentPopup : TextPopup
    {
        public Erfolg10ProzentPopup() : base("Gratulation!\n\nDu hast 10 Prozent deines Startgewichts abgenommen. Der Eintrag ist mit 10% markiert.")
        {
        }
    }
}

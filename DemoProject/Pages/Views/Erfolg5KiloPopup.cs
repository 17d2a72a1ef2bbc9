namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Congratulates on a new 5 kg step, which earns a star (ErfolgePage.CheckEntries). A tap on the text closes it.
    /// </summary>
    public class Erfolg5KiloPopup : TextPopup
    {
        public Erfolg5KiloPopup() : base("Gratulation!\n\nDu hast wieder 5 Kilo abgenommen und dafür einen Stern bekommen.")
        {
        }
    }
}

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Shown after a logout (ProfilPage.OnAbmeldenClicked). A tap on the text closes it.
    /// </summary>
    public class ProfilAbmeldenPopup : TextPopup
    {
        public ProfilAbmeldenPopup() : base("Du bist abgemeldet\n\nDu kannst dich jederzeit wieder anmelden.")
        {
        }
    }
}

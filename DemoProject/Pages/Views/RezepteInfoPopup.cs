namespace DemoProject.Pages.Views
{
    /// <summary>
    /// Explains the filter bar of RezeptePage. A tap on the text closes it.
    /// </summary>
    public class RezepteInfoPopup : TextPopup
    {
        public RezepteInfoPopup() : base("Filter\n\n"
            + "Mahlzeit: nur Rezepte für Frühstück, Mittagessen, Abendessen, Desserts oder Snacks.\n\n"
            + "SP: nur Rezepte mit höchstens so vielen SmartPoints.\n\n"
            + "Lesezeichen: nur deine Favoriten. Ein Rezept merkst du dir mit dem Lesezeichen am Rezept.\n\n"
            + "Vegetarisch, vegan, glutenfrei, laktosefrei, nussfrei: nur Rezepte, die das sind. Mehrere Symbole gelten zusammen.\n\n"
            + "Suche: nur Rezepte, deren Name den Text enthält.\n\n"
            + "x: alle Filter zurücksetzen.")
        {
        }
    }
}

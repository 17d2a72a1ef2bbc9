namespace DemoProject
{
    public class InfoClass : CacheClass
    {
        public string Text { get; set; }

        public double FontSize { get; set; }

        public string TextColor { get; set; }

        public string BackgroundColor { get; set; }

        /// <summary>
        /// "S", "C" or "E" (start, centre, end).
        /// </summary>
        public string HorizontalTextAlignment { get; set; }

        public bool Gelesen { get; set; }
    }
}

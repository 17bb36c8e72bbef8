namespace JalleVia.Commons.Constanst
{
    /// <summary>
    /// Named values the view models hand to a toast: the icon it shows (a Font Awesome glyph) and
    /// its colour.
    /// </summary>
    public static class Constanst
    {
        public static class FontAwesomeIcons
        {
            public const string CheckCircle = "\uf058";
        }

        public static class IconToastMessagesColor
        {
            public const string Success = "#05c46b";
        }
    }
}

namespace JalleVia.Converters
{
    /// <summary>
    /// Sizes shared by the XAML through x:Static. IconSize is the font size of an icon glyph that
    /// fits the 14-unit icon column beside a line of text.
    /// </summary>
    public static class DeviceFunctions
    {
        public static double IconSize => 14d;
    }
}

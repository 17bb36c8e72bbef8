namespace JalleVia.Converters
{
    /// <summary>
    /// DaoNguocBoolConverter under the name the older search screen uses.
    /// </summary>
    public class TelmeRioInverter : DaoNguocBoolConverter { }
}

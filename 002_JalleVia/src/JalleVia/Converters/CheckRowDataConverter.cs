namespace JalleVia.Converters
{
    /// <summary>
    /// CheckNullConverter under the name the hot-news list and the older search screen use.
    /// </summary>
    public class CheckRowDataConverter : CheckNullConverter { }
}

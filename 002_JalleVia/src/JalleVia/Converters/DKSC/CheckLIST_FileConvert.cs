namespace JalleVia.Converters.DKSC
{
    /// <summary>
    /// CheckNullListObjConverter under the name the repair registration's detail uses.
    /// </summary>
    public class CheckLIST_FileConvert : CheckNullListObjConverter { }
}

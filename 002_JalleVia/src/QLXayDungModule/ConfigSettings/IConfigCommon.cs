/*
 * Declares shared helpers: SetPresented, plus GetPathFileBase64 and ConvertURLToBase64, which each
 * return a string.
 */
namespace QLXayDungModule.ConfigSettings
{
    public interface IConfigCommon
    {
        void SetPresented();
        string GetPathFileBase64(string tenfile, string fileid);
        string ConvertURLToBase64(string url);
    }
}

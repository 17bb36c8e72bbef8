/*
 * String helpers for Base64, Unicode removal, image URL replacement and file-list splitting; they
 * match the signatures in ICommon, but SplitStringToListFile has no default arguments here.
 */
using System.Collections.Generic;

namespace JalleVia.Commons
{
    public interface IStringProblems
    {
        string DecodeFrom64(string encodedData);
        string EncodeTo64(string toEncode);

        string RemoveUnicode(string text);

        string ReplaceImg(string url);
        List<string>SplitStringToListFile(string strFile, string[] arrSplit, string urlSub);
    }
}

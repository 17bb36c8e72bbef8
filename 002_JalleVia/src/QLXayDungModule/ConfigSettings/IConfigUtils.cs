/*
 * Declares assorted helpers: splitting a file string into a list with optional arrSplit and
 * urlSub, image and MIME lookups by file type, name lookup, RemoveUnicode, and getters for
 * dependency services.
 */
using JalleVia.CustomRenderers;
using JalleVia.Dependencys;
using JalleVia.Interfaces;
using System.Collections.Generic;
using Xamarin.Forms;

namespace QLXayDungModule.ConfigSettings
{
    public interface IConfigUtils
    {
        List<string> SplitStringToListFile(string stringFile, string[] arrSplit = null, string urlSub = "");
        /// <summary>
        /// isimage is an out parameter, so every implementation must assign it before returning.
        /// </summary>
        ImageSource GetImageByTypeFile(string typeFile, out bool isimage);
        string GetTypeMime(string str);
        string GetNameGroupCongViec(string groupCode);
        string RemoveUnicode(string text);
        ISettingPrompt GetSettingPrompt();
        IKeyboardHelper GetkeyboardHelper();
        ISavePhotosToAlbum GetSavePhotosToAlbum();
        IThumbnailVideo GetThumbnailVideo();
        IDependency GetDependency();
    }
}

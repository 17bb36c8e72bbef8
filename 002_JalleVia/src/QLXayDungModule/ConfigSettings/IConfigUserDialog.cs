/*
 * Declares dialog helpers built on Acr.UserDialogs types: show and hide a loading overlay, an
 * alert, two toast overloads, an action sheet returning a string, and a confirm returning a bool.
 */
using Acr.UserDialogs;
using System.Threading.Tasks;

namespace QLXayDungModule.ConfigSettings
{
    public interface IConfigUserDialog
    {
        /// <summary>
        /// maskType defaults to default(MaskType) and message to null.
        /// </summary>
        void ShowLoading(string message = null, MaskType maskType = default(MaskType));
        void HideLoading();
        void Alert(string title, string message, string cancelText);
        void Toast(string message, int time, int viTri, StyleMessageToast style);
        void Toast(string message, StyleMessageToast style = StyleMessageToast.DEFAULT);
        Task<string> ActionSheet(string title, string cancelText, string detrustion, params string[] buttons);
        Task<bool> Confirm(string title, string message, string okText, string cancelText);
    }

    /// <summary>
    /// Styles for Toast; the two-argument Toast overload defaults to DEFAULT.
    /// </summary>
    public enum StyleMessageToast
    {
        DEFAULT,
        SUCCESS,
        FAIL,
        WARNING,
        INFO,
        CUSTOM
    }
}

// Stand-in for Acr.UserDialogs: alerts and confirmations go through the app's own MainPage (which the
// phone stand-in shows and answers), loading indicators and toasts are shown on the phone stand-in's
// screen (Phone.Device.Screen).
using System;
using System.Threading.Tasks;
using Phone.Device;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Gradient, None }

    public class ConfirmConfig
    {
        public string Message { get; set; }
        public string OkText { get; set; } = "OK";
        public string CancelText { get; set; } = "Cancel";
    }

    public interface IProgressDialog
    {
        bool IsShowing { get; }
        void Hide();
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public Task AlertAsync(string message, string title = null, string okText = "OK") =>
            Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, okText));

        public Task<bool> ConfirmAsync(ConfirmConfig config) =>
            Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(null, config.Message, config.OkText, config.CancelText));

        public void Toast(string message) => Screen.Notice("toast", message);

        readonly ProgressDialog loading = new ProgressDialog(null);

        /// <summary>
        /// The maskType argument is ignored in this stub.
        /// </summary>
        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            loading.Message = title;
            loading.Show();
        }

        public void HideLoading() => loading.Hide();

        /// <summary>
        /// In this stub onCancel, cancelText and maskType are ignored, so no cancel button is
        /// shown, unlike Acr.UserDialogs, which shows one that calls onCancel.
        /// </summary>
        public IProgressDialog Loading(string message = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog(message);
            if (show)
                dialog.Show();
            return dialog;
        }

        class ProgressDialog : IProgressDialog
        {
            public ProgressDialog(string message) => Message = message;

            public string Message { get; set; }
            public bool IsShowing { get; private set; }

            public void Show()
            {
                IsShowing = true;
                Screen.Open("loading", Message);
            }

            public void Hide()
            {
                if (!IsShowing)
                    return;
                IsShowing = false;
                Screen.Close("loading");
            }
        }
    }
}

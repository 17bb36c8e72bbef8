/*
 * Shows the details of one directive, fetched by its ID, and lets the user open its attachments or
 * copy text from it. On first entry, OnNavigatedTo reads "ChiDaoID", which the list page's
 * GoChiTiet sends as a string, and passes it to InItData. InItData calls
 * _connectAPI.ChiDao_Detail, rewrites the epoch-millisecond date strings as dd/MM/yyyy local
 * dates, sets IsListFile, and publishes the record through ChiTiet_ChiDao. Every command checks
 * IsBusy first and skips a tap while another command is running. The copy commands pass text
 * through TextCopy, from opening the modal to copying or closing.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;

using Prism.Navigation;

using System;
using System.Diagnostics;

using System.Windows.Input;
using Xamarin.Forms;

using Microsoft.AppCenter.Crashes;


namespace JalleVia.ViewModels.ThongKe.ChiDao
{
    public class ChiDao_DetailViewModel : ViewModelBase
    { 
        /// <summary>
        /// Null until InItData assigns a fetched record, and InItData derives IsHaveData from
        /// whether it is still null.
        /// </summary>
        private ThongKeChiDao_List _chitiet_ChiDao;
        private bool _isModalCopy;
        private string _textCopy;
        public ChiDao_DetailViewModel(INavigationService navigationService,
            ICommon common,
            IAppSettings appSettings) :
            base(navigationService,
                common, appSettings)
        {
            // The shimmer stays on until InItData finishes or fails.
            IsLoadShimmer = true;
        }

        public ThongKeChiDao_List ChiTiet_ChiDao
        {
            get { return _chitiet_ChiDao; }
            set { SetProperty(ref _chitiet_ChiDao, value); }
        }

        /// <summary>
        /// The property builds a new Command each time it is read; IsBusy is cleared only after the
        /// awaited navigation to the root returns.
        /// </summary>
        public ICommand GoHomeCommand => new Xamarin.Forms.Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.GoBackToRootAsync();
            IsBusy = false;
        });

        /// <summary>
        /// Builds a relative download path from the file entry ID: fileentryid 42 gives
        /// "/tepdinhkem/get_taixuongbase64/42". That path is passed to OpenFileDocument with the
        /// "CD" tag and false. A null item only sets and clears IsBusy.
        /// </summary>
        public ICommand TapTinDinhKiem => new Xamarin.Forms.Command<AttachFile>((obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            if (obj != null)
            {
                string dinhKemUrl = $"/tepdinhkem/get_taixuongbase64/{obj.fileentryid.ToString()}";
                _common.OpenFileDocument(obj.title, obj.fileentryid.ToString(), dinhKemUrl, "CD", false);
            }
            IsBusy = false;
        });

        #region Copy tin nhắn or voice
        /// <summary>
        /// Đóng mở modalsheet contact
        /// </summary>
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }
        /// <summary>
        /// Từ khóa copy
        /// </summary>
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }
        /// <summary>
        /// Click copy text
        /// </summary>
        public ICommand ClickCopyText => new Xamarin.Forms.Command(() =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // The modal is closed before the text is put on the clipboard and the toast is shown.
            IsModalCopy = false;
            Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
            _common.Toast($"Đã sao chép", 2000, 3);
            IsBusy = false;
        });
        /// <summary>
        /// Command xử lý sự kiện OPen modal copy, lưu lại từ khóa copy
        /// </summary>
        public ICommand ClickOpenModalCopy => new Xamarin.Forms.Command<string>((str) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // A null or empty string leaves TextCopy unchanged and keeps the modal closed.
            if (!string.IsNullOrEmpty(str))
            {
                TextCopy = str;
                IsModalCopy = true;
            }
            IsBusy = false;
        });
        /// <summary>
        /// Command xử lý sự kiện đóng modal copy, xóa từ khóa copy
        /// </summary>
        public ICommand ClickCloseModalCopy => new Xamarin.Forms.Command(() =>
        {
            if (IsBusy) return;
            IsBusy = true;
            TextCopy = "";
            IsModalCopy = false;
            IsBusy = false;
        });
        #endregion

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Data is fetched only on New navigation, so coming back to this page keeps the record
            // already shown.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                InItData((string)parameters["ChiDaoID"]);
            }
        }
        async void InItData(string ChiDaoID)
        { 
            try
            {
                // Set to true before the fetch so the empty state stays hidden while the shimmer
                // is showing.
                IsHaveData=true;
                var data = await _connectAPI.ChiDao_Detail(ChiDaoID);
                if (data != null)
                {
                    // Server dates are Unix epoch milliseconds, converted to local time before
                    // formatting.
                    DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    // long.Parse throws on non-numeric text; the catch below then turns the
                    // shimmer off.
                    if (!string.IsNullOrEmpty(data?.hanXuLy)) data.hanXuLy = start.AddMilliseconds(long.Parse(data?.hanXuLy)).ToLocalTime().ToString("dd/MM/yyyy");
                    // Uses the same conversion as hanXuLy. For example, "86400000" is one day
                    // after the epoch, 02/01/1970 in UTC, and the shown date then follows the
                    // device's local offset.
                    if (!string.IsNullOrEmpty(data?.ngayVanBan)) data.ngayVanBan = start.AddMilliseconds(long.Parse(data?.ngayVanBan)).ToLocalTime().ToString("dd/MM/yyyy");
                    // A null attachFileEntrys makes the lifted comparison false, so IsListFile is
                    // true only for a non-empty list.
                    data.IsListFile = (data.attachFileEntrys?.Count > 0) ?  true :  false;
                     
                    ChiTiet_ChiDao = data;
                }
                // When the API returns null, ChiTiet_ChiDao keeps its earlier value, which is null
                // on first load, so the empty state is shown.
                IsHaveData = ( ChiTiet_ChiDao == null) ? false : true;
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // If the exception comes from long.Parse, ChiTiet_ChiDao was never assigned, so
                // IsHaveData becomes false unless a record was already set.
                IsHaveData = (ChiTiet_ChiDao == null) ? false : true;
                IsLoadShimmer = false;
                Debugger.Break();
            }
        }
    }
}

/*
 * Sends a reply to one GopY_Lst_Result that DanhSachGopYViewModel passes under the "obj" key.
 * GoReply checks NoiDungTraLoi and splits the item's ThongTinNguoiGui on '-' into two parts. It
 * passes those parts with the reply to GopY_Reply, then shows a toast and navigates back.
 */
using JalleVia.HttpConnect;
using JalleVia.Models.CaiDat;
using NugetNavigation;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.ViewModels.CaiDat
{
    class Reply_GopYViewModel : ViewModelBase
    {
        /// <summary>
        /// Set from the "obj" navigation parameter; stays null when that key is absent.
        /// </summary>
        GopY_Lst_Result objModal;
        public Reply_GopYViewModel(INavigationService navigationService) : base(navigationService)
        {

        }

        public string _noiDungTraLoi;
        public string NoiDungTraLoi { get => _noiDungTraLoi; set => SetProperty(ref _noiDungTraLoi, value); }


        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("obj"))
            {
                objModal = (GopY_Lst_Result)parameters["obj"];
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command GoReply
        { 
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        if (string.IsNullOrEmpty(NoiDungTraLoi))
                        {
                            // An empty reply shows a dialog, releases IsBusy and leaves the page
                            // open.
                            await App._common.ConfirmYes("Thông báo", "Vui lòng nhập nội dung", "Đóng");
                            IsBusy = false;
                            return;
                        }
                        string[] res = null;
                        // An empty ThongTinNguoiGui leaves res null, so nothing is sent, IsBusy is
                        // released and the page stays open.
                        if (!string.IsNullOrEmpty(objModal.ThongTinNguoiGui))
                        {
                            res = objModal.ThongTinNguoiGui.Split('-');

                        }

                        if (res != null && res?.Length>0)
                        {
                            // Sends the text before the first '-' and the text after it, spaces
                            // kept: "A - 0900" gives "A " and " 0900", and "A-B-0900" sends "A"
                            // and "B".
                            await App._connectAPI.GopY_Reply(objModal.Id, App._appSetting.UserName, res[0] + "", NoiDungTraLoi, res[1] + "");
                            App._common.Toast("Đã phản hồi ý kiến thành công", 3000, 3, "", "");
                            await NavigationService.NavigateBackAsync();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // Any exception inside the command ends here: a toast, IsBusy released,
                        // and no navigation.
                        App._common.Toast("Có lỗi xảy ra. Vui lòng thử lại.", 3000, 3, "", "");
                        IsBusy = false;
                        Debugger.Break();
                    }
                });
            }
        }


    }
}

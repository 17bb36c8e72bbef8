/*
 * Turns push-notification payloads into navigation to the page each notification concerns.
 * goPage_VPTT reads a "key" and an optional "ID" from the notification's dictionary; goPageChat
 * reads a chat item and branches on its groupCode. Each branch fills a NavigationParameters bag
 * and posts the navigation to the main thread. The posted call resolves INavigationService from
 * ServiceLocator and passes an ordered list of view model types that starts at
 * MasterDetailPageViewModel and ends at the target page. In goPage_VPTT a key that matches no
 * branch leaves the app where it is.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.Services;
using NugetNavigation;
using Autofac;
using JalleVia.Models;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Sharpnado.MaterialFrame;
using ShareXayDung;
using SQLite;
using FileManager.Plugin;
using CarouselView.FormsPlugin.Abstractions;
using JalleVia.Models.Chats.Lichsu;
using Plugin.Settings;
using JalleVia.ViewModels.MenuLeft;
using JalleVia.ViewModels;
using JalleVia.ViewModels.Chats;
using ShareXayDung.Models;
using JalleVia.ViewModels.DichVuCong;
using JalleVia.ViewModels.VPTT.PhanAnh;
using JalleVia.ViewModels.VPTT.TraCuu;
using JalleVia.Models.Chats;
using JalleVia.ViewModels.Dashboard;
using JalleVia.ViewModels.Dashboard.GiaoViec;
using JalleVia.Models.VPTT;
using Xamarin.Forms.Maps;
using JalleVia.ViewModels.XuLyHoSo;
using Syncfusion.Licensing;
using Microsoft.AspNet.SignalR.Client;
using Plugin.Clipboard;
using Plugin.FirebasePushNotification;

namespace JalleVia
{
    public partial class App : Xamarin.Forms.Application
    {
        #region PUSH NOTI PA
        /// <summary>
        /// The dictionary must hold "key", or the indexer throws; "ID" is optional and defaults to
        /// an empty string, so a detail page can receive an empty ViPhamID.
        /// </summary>
        public void goPage_VPTT(IDictionary<string, string> p)
        {
            if (p == null) // start app by url or something (not by Remote Noti)
                return;

            var param = new NavigationParameters();
            LichSuModel data = new LichSuModel();

            string key = p["key"];
            string ID = "";
            if (p.ContainsKey("ID"))
                ID = p["ID"];
            //PA chuyen doi
            if (key == "PADT" || key == "PAHT")//cong tac vien
            {
                param.Add("ViPhamID", ID);
                //Phai them vao moi mo dc man hinh Dashboard_Main 
                param.Add("fromPage", "BB");
                // The navigation is only queued on the main thread, so this method returns before
                // any page opens and the caller cannot await or observe failures.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Collaborator pages go through the dashboard to the violation detail, with
                    // "fromPage" set to "BB" alongside the ID.
                    await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync
                    (new List<Type>() {
                    typeof(MasterDetailPageViewModel),
                    typeof(MainTabbedPageViewModel),
                    typeof(Dashboard_MainViewModel),
                    typeof(ChiTietViPhamViewModel)},
                    param);
                });

            }
            //Xu ly ho so
            else if (key == "PAHS")
            {
                // The value is added as a bool, not as text, so the receiving view model has to
                // read it with that type.
                param.Add("ViPhamID", ID);
                param.Add("IsXuLy", true);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync
                    (new List<Type>() {
                    typeof(MasterDetailPageViewModel),
                    typeof(MainTabbedPageViewModel),
                    typeof(Dashboard_MainViewModel),
                    typeof(ChiTietPAHSViewModel) },
                    param);
                });
            }
            //Hoan tat, huy, kuong xu ly, ton dong
            else if (key == "PASXL")
            {
                // The ID packs two values joined by '@', for example "123@4" gives ViPhamID "123"
                // and TinhTrangID "4". Any parts after the second are ignored.
                string[] strID = new string[] { };
                if (ID != null)
                    strID = ID.ToString().Split('@');

                // Without an '@', including the empty default, Split returns one element, so the
                // list page opens instead of a single record.
                if (strID.Length > 1)
                {
                    // A separate bag holds the split values, which leaves param empty for the
                    // list-page branch.
                    var param1 = new NavigationParameters();
                    param1.Add("ViPhamID", strID[0]);
                    param1.Add("TinhTrangID", strID[1]);
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync
                        (new List<Type>() {
                        typeof(MasterDetailPageViewModel),
                        typeof(MainTabbedPageViewModel),
                        typeof(Dashboard_MainViewModel),
                        typeof(ChiTietPhanAnhViewModel)},
                        param1);
                    });
                }

                else
                {
                    // The list page receives the still-empty param, so it opens with no filter
                    // from the notification.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync
                        (new List<Type>() {
                        typeof(MasterDetailPageViewModel),
                        typeof(MainTabbedPageViewModel),
                        typeof(Dashboard_MainViewModel),
                        typeof(DanhSachViewModel)},
                        param);
                    });
                }
            }
            //Thong bao DVC
            else if (key == "DVDV")
            {
                // Public-service notifications carry no ID here; the list page opens with an empty
                // bag.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync
                           (new List<Type>() {
                        typeof(MasterDetailPageViewModel),
                        typeof(MainTabbedPageViewModel),
                        typeof(Dashboard_MainViewModel),
                        typeof(DanhSachDVTKViewModel)},
                           param);
                });
            }
            //Thong bao TD_GV
            else if (key == "TD_GV")
            {
                // The list of the user's followed tasks, as the side menu opens it, directly under
                // the master-detail page without the tab or dashboard pages.
                param.Add("LoaiTK", "TheoDoi");
                // userID is sent as text, taken from the current setting's PortalID at the moment
                // the notification is handled.
                param.Add("userID", _appSetting.PortalID.ToString());
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync
                           (new List<Type>() {
                        typeof(MasterDetailPageViewModel),
                        typeof(GiaoViecTheoDoiListViewModel) }, param);
                });
            }
        }

        #endregion

        #region PUSH NOTI CHAT
        /// <summary>
        /// groupCode is compared as a string: "6" opens a private chat, "2" a personal group, and
        /// every other value, null included, a work chat. Each target sits above the chat history
        /// page in the stack.
        /// </summary>
        public void goPageChat(objdata item)
        {
            NavigationParameters param = new NavigationParameters();
            LichSuModel data = new LichSuModel();

            if (item.groupCode == "6")//chat private
            {
                // Convert.ToInt64 yields 0 for a null input, so a missing user ID produces
                // senderid 0 rather than an exception.
                data.senderid = Convert.ToInt64(item.userID);//nguoi dc chat chu chua phai nguoi tham gia -> userId
                data.Avatar = item.avatar;
                data.FullName = item.fullName;
                data.groupId = Convert.ToInt64(item.groupId);
                // Private chats are passed under "infoUser"; both group branches use "infoGroup",
                // so the receiving view model must read the matching key.
                param.Add("infoUser", data);

                Device.BeginInvokeOnMainThread(async () => await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync(
                    new List<Type>() {
                        typeof(MasterDetailPageViewModel),
                        typeof(MainTabbedPageViewModel),
                        typeof(ChatLichSuViewModel),
                        typeof(ChatingPrivatedViewModel)
                    }
                    , param));
            }
            else if (item.groupCode == "2")//group nhom ca nhan
            {
                // The group name fills both FullName and groupName, which lets pages that show
                // FullName display the group title.
                data.groupCode = item.groupCode;
                data.FullName = item.groupName;
                data.groupName = item.groupName;
                data.groupId = Convert.ToInt64(item.groupId);
                // flagGroup is converted to a number as FlagIDGroup, the same way as in the
                // work-chat branch.
                data.FlagIDGroup= Convert.ToInt64(item.flagGroup);
                param.Add("infoGroup", data);
                Device.BeginInvokeOnMainThread(async () => await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync(
                    new List<Type>() {
                        typeof(MasterDetailPageViewModel),
                        typeof(MainTabbedPageViewModel),
                        typeof(ChatLichSuViewModel),
                        typeof(ChatNhomCaNhanViewModel)
                    }
                    , param));
            }
            else//con lai -> phai toi man hinh cha
            {
                // These fields match the personal-group branch exactly; only the final view model
                // in the stack differs.
                data.groupCode = item.groupCode;
                data.FullName = item.groupName;
                data.groupName = item.groupName;
                data.groupId = Convert.ToInt64(item.groupId);
                data.FlagIDGroup = Convert.ToInt64(item.flagGroup);
                param.Add("infoGroup", data);
                // ChatCongViecViewModel handles every group code other than "6" and "2".
                Device.BeginInvokeOnMainThread(async () => await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync(
                    new List<Type>() {
                        typeof(MasterDetailPageViewModel),
                        typeof(MainTabbedPageViewModel),
                        typeof(ChatLichSuViewModel),
                        typeof(ChatCongViecViewModel)
                    }
                    , param));
            }
        }

        #endregion

    }
}

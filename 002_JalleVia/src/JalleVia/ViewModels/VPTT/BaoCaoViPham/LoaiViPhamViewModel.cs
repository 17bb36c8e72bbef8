/*
 * Provides a two-level picker for violation reports. On each navigation it loads the report
 * categories for the literal "PADT", marks the first one active and loads that category's
 * violation types. Tapping another category recolors the chips and reloads the types. Tapping a
 * type opens "/ViPhamAdd" with that type's ID, name and category. Each type gets its icon from
 * CheckIcon, based on its ID.
 */
using Prism.Navigation;
using System;
using Xamarin.Forms;
using JalleVia.Models;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Acr.UserDialogs;
using Prism.Common;
using Prism;
using JalleVia.Models.VPTT;
using Xamarin.Essentials;
using Plugin.Media;
using Microsoft.AppCenter.Crashes;

namespace JalleVia.ViewModels.VPTT.BaoCaoViPham
{
    public class LoaiViPhamViewModel : ViewModelBase
    {
        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public LoaiViPhamViewModel(INavigationService navigationService, Commons.ICommon common, Commons.Settings.IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            // The shimmer covers the page until the category list request finishes.
            IsLoadShimmer = true;
        }
        private ObservableCollection<DMLoaiPA> _dm_LoaiPA;
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Runs on every navigation to the page, so the categories are fetched again and the
            // selection returns to the first one.
            Get_DM_LoaiPA();
        }
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set
            {
                SetProperty(ref _dmLoaiViPham, value);
            }
        }
        /// <summary>
        /// Passes the tapped type's ID, name and category as "LoaiVP", "TenVP" and "LoaiPA". IsBusy
        /// is reset after the try/catch, so it clears on both success and failure.
        /// </summary>
        public Command ItemTappedCommand => new Command<ListLoaiViPham>(async (obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                NavigationParameters naviVP = new NavigationParameters();
                naviVP.Add("LoaiVP", obj.LoaiViPhamID);
                naviVP.Add("TenVP", obj.TenLoaiViPham);
                naviVP.Add("LoaiPA", obj.LoaiPA);
                await NavigationService.NavigateAsync(new Uri("/ViPhamAdd", UriKind.Relative), naviVP);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Debugger.Break();
            }
            IsBusy = false;
        });
        /// <summary>
        /// loaipv is a category ID as a string. A null or empty result leaves DmLoaiViPham as it
        /// was, which is null after ChonLoaiPA has cleared it.
        /// </summary>
        private async void GetLoaiViPham(string loaipv)
        {
            try
            {
                // IsLoading covers only the type list, apart from the page shimmer.
                IsLoading = true;
                var loaivp = await _connectAPI.GetLoaiViPham(loaipv);
                if (loaivp?.Count > 0)
                {
                    foreach (var item in loaivp)
                    {
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString());
                    }
                    DmLoaiViPham = loaivp;
                }
                IsLoading = false;
            }
            catch (Exception ex)
            {
                IsLoading = false;
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
        public ObservableCollection<DMLoaiPA> Dm_LoaiPA
        {
            get { return _dm_LoaiPA; }
            set
            {
                SetProperty(ref _dm_LoaiPA, value);
            }
        }
        /// <summary>
        /// Clears the old types first so they do not show under the new category. GetLoaiViPham is
        /// not awaited, so IsBusy drops as soon as the request starts.
        /// </summary>
        public Command ChonLoaiPA => new Command<DMLoaiPA>((loai) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            DmLoaiViPham = null;
            foreach (var item in Dm_LoaiPA)
            {
                // Highlights the chip whose MaLoai matches and resets all others; the types are
                // then loaded by the chosen chip's ID.
                if (item.MaLoai == loai.MaLoai)
                {
                    item.IsActive = true;
                    item.BackColor = Color.FromHex("#EF9C0D");
                }
                else
                {
                    item.IsActive = false;
                    item.BackColor = Color.FromHex("#AAD6FF");
                }
            }
            GetLoaiViPham(loai.ID.ToString());
            IsBusy = false;
        });
        private async void Get_DM_LoaiPA()
        {
            try
            {
                var data = await _connectAPI.GetDMLoaiPA("PADT");
                if (data?.Count > 0)
                {
                    // Preselects the first category with the same active color and flag that
                    // ChonLoaiPA uses, so the first list of types matches the highlighted chip.
                    data[0].IsActive = true;
                    data[0].BackColor = Color.FromHex("#EF9C0D");
                    Dm_LoaiPA = new ObservableCollection<DMLoaiPA>(data);
                    GetLoaiViPham(data[0].ID.ToString());
                }
                //Hủy shimmer
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
        /// <summary>
        /// With isCheck false, the type ID maps to an icon: "1" to Trash.png, "2" to Road.png, "3"
        /// to Build.png, and anything else to Trash.png. With isCheck true, a file name swaps
        /// between its plain and _White variants, and unknown names give Trash_White.png. Example:
        /// CheckIcon("2") gives "Road.png", and CheckIcon("Road.png", true) gives "Road_White.png".
        /// </summary>
        private string CheckIcon(string param, bool isCheck = false)
        {
            string result = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            result = "Road_White.png";
                            break;
                        case "Trash.png":
                            result = "Trash_White.png";
                            break;
                        case "Build.png":
                            result = "Build_White.png";
                            break;
                        case "Road_White.png":
                            result = "Road.png";
                            break;
                        case "Trash_White.png":
                            result = "Trash.png";
                            break;
                        case "Build_White.png":
                            result = "Build.png";
                            break;
                        default:
                            result = "Trash_White.png";
                            break;
                    }
                    return result;
                }
                switch (param)
                {
                    case "1":
                        result = "Trash.png";
                        break;
                    case "2":
                        result = "Road.png";
                        break;
                    case "3":
                        result = "Build.png";
                        break;
                    default:
                        result = "Trash.png";
                        break;
                }
                return result;
            }
            catch (Exception)
            {
                // Any exception yields null, which leaves the item without an icon.
                return null;
            }
        }
    }
}

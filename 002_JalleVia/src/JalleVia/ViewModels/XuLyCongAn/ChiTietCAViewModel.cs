/*
 * Shows one report chosen by "ViPhamID". OnNavigatedTo loads it from the API, makes its media
 * paths absolute and ends the shimmer placeholder. Commands toggle the follow state and open a
 * media viewer with the report's images or attached files. The handling command routes to the
 * reply, transfer or handle pages, or marks the report as spam after confirmation. IsBusy stops
 * repeated taps in the follow and media commands.
 */
using System;
using System.Collections.Generic;
using JalleVia.Commons.Settings;
using JalleVia.Commons;
using Prism.Navigation;
using JalleVia.Models.VPTT;
using System.Windows.Input;
using System.Linq;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;

namespace JalleVia.ViewModels.XuLyCongAn{
	/*2.3 Xem chi tiết nội dung phản ánh*/
	public class ChiTietCAViewModel : ViewModelBase
	{
		public ChiTietCAViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
		{
			// The shimmer stays on until GetChiTietVP finishes, whether it loads data, gets null
			// or throws.
			IsLoadShimmer = true;
		}
		bool _isXuLy;
		public bool IsXuLy {
			get => _isXuLy;
			set => SetProperty(ref _isXuLy, value);
		}
		bool _isQuanTam;
		public bool IsQuanTam {
			get => _isQuanTam;
			set => SetProperty(ref _isQuanTam, value);
		}
		public ICommand QuanTamCommnand => new Command(async () => {
			// Ignores taps while another request runs or before the details have loaded.
			if (IsBusy || ChitietVP == null) return;
			IsBusy = true;
			var quantam = await _connectAPI.ViPhamQuanTam(ChitietVP.ViPhamID.ToString(), _appSetting.UserID.ToString(), _appSetting.DonViID.ToString());
			if (quantam != null)
			{
				// Any subscriber to "_itemViPham" receives the report ID as a string, so it can
				// react to the change.
				MessagingCenter.Send(ChitietVP.ViPhamID.ToString(), "_itemViPham");
				// FirstOrDefault on an empty list returns null, and then the current value is
				// kept.
				IsQuanTam = quantam.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
			}
			IsBusy = false;
		});
		public ICommand XemMediaCommand => new Command<object>(async (object url) =>
		{
			try
			{
				if (IsBusy) return;
				IsBusy = true;
				NavigationParameters navigationParameters = new NavigationParameters();
				// Pos is taken from the tapped object's Vitri and indexes the filtered list below.
				// For example, if URL1 is empty and URL2 is set, URL2 sits at index 0.
				int? v = (int?)_common.GetValObjDy(url, "Vitri");
				string link = (string)_common.GetValObjDy(url, "Url");
				List<string> imgs = new List<string>();
				// These URLs are already absolute, because GetChiTietVP prefixed them with
				// Url_Web.
				if (!string.IsNullOrEmpty(ChitietVP?.URL1))
				{
					imgs.Add(ChitietVP?.URL1);
				}
				if (!string.IsNullOrEmpty(ChitietVP?.URL2))
				{
					imgs.Add(ChitietVP?.URL2);
				}
				if (!string.IsNullOrEmpty(ChitietVP?.URL3))
				{
					imgs.Add(ChitietVP?.URL3);
				}
				navigationParameters.Add("ImgURL", imgs);
				navigationParameters.Add("Loai", "Link");
				navigationParameters.Add("Pos", v);
				await NavigationService.NavigateAsync(new Uri("Modal_ViewMedia", UriKind.Relative), navigationParameters);
				IsBusy = false;
			}
			catch (Exception ex)
			{
				IsBusy = false;
				Crashes.TrackError(ex);
				System.Diagnostics.Debugger.Break();
			}

		});

		public ICommand XemTapTin => new Command<string>(async (string tep) =>
		{
			if (IsBusy) return;
			IsBusy = true;
			NavigationParameters navigationParameters = new NavigationParameters();
			List<string> imgs = new List<string>();
			
			if (!string.IsNullOrEmpty(tep))
			{
				// The text is a list of relative paths separated by '@'. For example,
				// "a.jpg@@b.pdf" gives Url_Web+"a.jpg" and Url_Web+"b.pdf", and the empty middle
				// piece is skipped. With null or empty text, the viewer opens with an empty list
				// at position 0.
				var arrayTep = tep.Split('@');
				foreach (var str in arrayTep)
				{
					if (!string.IsNullOrEmpty(str))
					{
						imgs.Add(_connectAPI.Url_Web + str);
					}
				}
			}
			navigationParameters.Add("ImgURL", imgs);
			navigationParameters.Add("Loai", "Link");
			navigationParameters.Add("Pos", 0);
			await NavigationService.NavigateAsync(new Uri("Modal_ViewMedia", UriKind.Relative), navigationParameters);
			IsBusy = false;

		});
		public override void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);
			if (parameters.ContainsKey("ViPhamID"))
			{
				// The parameter is boxed and turned into text, so it works whatever numeric type
				// the caller passed.
				GetChiTietVP(((object)parameters["ViPhamID"]).ToString());
			}
			if (parameters.ContainsKey("IsXuLy"))
			{
				// Only the presence of the key matters; its value is ignored.
				IsXuLy = true;
			}
		}
		ViPhamDetail _chitietVP;
		public ViPhamDetail ChitietVP
		{
			get => _chitietVP;
			set => SetProperty(ref _chitietVP, value);
		}
		async void GetChiTietVP(string viphamID)
		{
			try
			{
				var chitiet = await _connectAPI.ChiTietViPham(viphamID, _appSetting.UserName);
				if (chitiet != null)
				{
					// Only non-empty paths are prefixed, so empty ones stay empty and
					// XemMediaCommand can skip them.
					if (!string.IsNullOrEmpty(chitiet.URL1))
					{
						chitiet.URL1 = _connectAPI.Url_Web + chitiet.URL1;
					}
					if (!string.IsNullOrEmpty(chitiet.URL2))
					{
						chitiet.URL2 = _connectAPI.Url_Web + chitiet.URL2;
					}
					if (!string.IsNullOrEmpty(chitiet.URL3))
					{
						chitiet.URL3 = _connectAPI.Url_Web + chitiet.URL3;
					}
					ChitietVP = chitiet;
					// Seeds the follow state from the loaded report; QuanTamCommnand updates it
					// later.
					IsQuanTam = ChitietVP.QuanTam;
				}
				IsLoadShimmer = false;
			}
			catch (Exception ex)
			{
				IsLoadShimmer = false;
				Crashes.TrackError(ex);
				System.Diagnostics.Debugger.Break();
			}
			
		}
		/// <summary>
		/// Expects "1" to "4"; any other value does nothing. Every route receives the loaded
		/// report's ID and IsChiTiet set to true, so ChitietVP must already be loaded.
		/// </summary>
		public Command GoXuLyCommnand => new Command<string>(async (string xlparam)=> {
			/*2.4 Chức Năng Xử lý*/
			NavigationParameters navigationParameters = new NavigationParameters();
			navigationParameters.Add("ViPhamID", ChitietVP.ViPhamID);
			navigationParameters.Add("IsChiTiet", true);
			
			switch (xlparam)
			{
				case "1":
					//phan hoi
					await NavigationService.NavigateAsync(new Uri("PhanHoiCA", UriKind.Relative), navigationParameters);
					break;
				case "2":
					//chuyen CA
					await NavigationService.NavigateAsync(new Uri("ChuyenCongAn", UriKind.Relative), navigationParameters);
					break;
				case "3":
					//xu lý
					await NavigationService.NavigateAsync(new Uri("XuLyCA", UriKind.Relative), navigationParameters);
					break;
				case "4":
					//tin rac
					var isTinRac = await Application.Current.MainPage.DisplayAlert("Thông Báo", "Bạn có muốn đưa tin này vào mục tin rác ?", "Có", "Không");
					if (isTinRac)
					{
						_common.ShowLoading("Đang xử lý");
						// On a false result, the page stays open.
						bool daGui = false;
						// The send is wrapped so HideLoading always runs. After an exception,
						// daGui stays false and the page stays open.
						try
						{
							daGui = await _connectAPI.SendTinRac(ViPhamID: ChitietVP.ViPhamID.ToString(), DonViID: _appSetting.DonViID.ToString(), UserID: _appSetting.UserName, FullName: _appSetting.FullName, ChucNang: "PACA");
						}
						catch (Exception ex)
						{
							Crashes.TrackError(ex);
						}
						_common.HideLoading();
						if (daGui)
						{
							// Goes back without animation once the report has been marked as spam.
							await NavigationService.GoBackAsync(null, false);
						}
					}
					break;
			}
		});
        public override void Destroy()
        {
            base.Destroy();
			// Removes this instance's string-sender subscription to "TepTinCT", so MessagingCenter
			// no longer holds it after the page is destroyed.
			MessagingCenter.Unsubscribe<string, string>(this, "TepTinCT");
        }
    }


}

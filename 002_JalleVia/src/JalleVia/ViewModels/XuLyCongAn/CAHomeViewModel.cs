/*
 * Builds a fixed list of four feature tiles for the police handling home screen, each with an
 * Avatar character, a title, a description and a relative route. Selecting a tile navigates to its
 * route.
 */
using System;
using System.Collections.ObjectModel;
using JalleVia.Commons.Settings;
using JalleVia.Commons;
using Prism.Navigation;
using Xamarin.Forms;
using JalleVia.Models.VPTT;

namespace JalleVia.ViewModels.XuLyCongAn{
	/*2.1 Màn hình HOME (Chức năng&Tiện ích)*/
	public class CAHomeViewModel : ViewModelBase{
		ObservableCollection<ListChucNangVPTT> _chucNangViPtt;
		public CAHomeViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings){
			
			// The list is built in the constructor, so it is already bound when the page first
			// appears.
			ListChucNang();
		}
		public ObservableCollection<ListChucNangVPTT> ChucNangViPtt{
			get => _chucNangViPtt;
			set => SetProperty(ref _chucNangViPtt, value);
		}
		private void ListChucNang(){
			// The IDs are 1, 2, 9 and 10; nothing in this class reads them.
			ChucNangViPtt = new ObservableCollection<ListChucNangVPTT>(){
				new ListChucNangVPTT(){ID = 1,Avatar = "\ue895",Ten = "Xử lý",Detail = "Xử lý các phản ánh",Navigation = "/DanhSachXuLyCA"},
				new ListChucNangVPTT(){ID = 2, Avatar = "\ue002", Ten = "Tra cứu", Detail = "Tra cứu các phản ánh đã được xử lý", Navigation = "/TraCuuCA"},
				new ListChucNangVPTT(){ID = 9, Avatar = "\ue16c", Ten = "Tin rác, tin lặp", Detail = "Danh sách các tin rác, tin lặp", Navigation = "/TinRacCongAnList"},
				new ListChucNangVPTT(){ID = 10 ,Avatar = "\ue7f7", Ten = "Tin phản ánh sau xử lý", Detail = "Các nội dung phản ánh chưa hài lòng từ kết quả xử lý", Navigation = "/DanhSachCA"},
			};
		}
		/// <summary>
		/// The getter creates a new Command each time it is read. The tapped item's Navigation
		/// string is used as a relative URI, so a null item fails inside the lambda.
		/// </summary>
		public Command SelectChucNangCommand => new Command<ListChucNangVPTT>(async (chucnang)=> {
			await NavigationService.NavigateAsync(new Uri(chucnang.Navigation, UriKind.Relative));
		});
	}
}

/*
 * Builds a fixed menu of four ListChucNangVPTT entries in the constructor and, when one is
 * selected, navigates to the view model type stored in its Navigation property. IDs 2 and 10 both
 * target TraCuuPAHSViewModel, and only ID 10 adds "isPhanAnhLai" = true, so that flag is the only
 * thing telling the two apart on arrival.
 */
using JalleVia.Models.VPTT;
using NugetNavigation;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace JalleVia.ViewModels.XuLyHoSo
{
    public class PAHSHomeViewModel : ViewModelBase
    {
        private ObservableCollection<ListChucNangVPTT> _chucNangViPtt;

        public ObservableCollection<ListChucNangVPTT> ChucNangViPtt
        {
            get { return _chucNangViPtt; }
            set { SetProperty(ref _chucNangViPtt, value); }
        }

        public Command SelectChucNangCommand
        {
            get
            {
                return new Command<ListChucNangVPTT>(async (obj) =>
                {
                    var _par = new NavigationParameters();

                    // Every other entry navigates with an empty parameter set.
                    if(obj.ID == 10)
                    {
                        _par.Add("isPhanAnhLai", true);
                    }

                    // Navigation holds a Type, so the non-generic overload is used; an entry whose
                    // Navigation is unset would pass null here.
                    await NavigationService.NavigateToAsync(obj.Navigation, _par);
                });
            }
        }

        public PAHSHomeViewModel(INavigationService navigationService) : base(navigationService)
        {
            ListChucNang();
        }

        void ListChucNang()
        {
            // The list order (1, 2, 10, 3) sets the display order; the IDs are used only for the
            // check in SelectChucNangCommand.
            ChucNangViPtt = new ObservableCollection<ListChucNangVPTT>
            {
                new ListChucNangVPTT
                {
                    ID = 1,
                    UrlImage = "\ue895",
                    Ten = "Xử lý",
                    Detail = "Xử lý các phản ánh",
                    Navigation = typeof(DanhSachXuLyPAHSViewModel)
                },
                new ListChucNangVPTT
                {
                    ID = 2,
                    UrlImage = "\ue002",
                    Ten ="Tra cứu",
                    Detail ="Tra cứu các phản ánh đã được xử lý",
                    Navigation = typeof(TraCuuPAHSViewModel)
                },
                new ListChucNangVPTT
                {
                    ID = 10,
                    UrlImage = "\ue7f7",
                    Ten ="Tin phản ánh sau xử lý",
                    Detail ="Các nội dung phản ánh chưa hài lòng từ kết quả xử lý",
                    Navigation = typeof(TraCuuPAHSViewModel)
                },
                new ListChucNangVPTT
                {
                    ID = 3,
                    UrlImage = "\ue16c",
                    Ten ="Tin rác, tin lặp",
                    Detail ="Danh sách các tin rác, tin lặp",
                    Navigation = typeof(TinRacList_HSViewModel)
                }
            };
        }
    }
}

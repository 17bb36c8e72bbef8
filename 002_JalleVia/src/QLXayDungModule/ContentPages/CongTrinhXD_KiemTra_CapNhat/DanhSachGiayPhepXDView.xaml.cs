using QLXayDungModule.CommonsView;
using QLXayDungModule.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachGiayPhepXDView : ContentPage
    {
        bool isShowFiles;

        public DanhSachGiayPhepXDView()
        {
            InitializeComponent();
            kiemtrakhongphep.ItemTemplate = new DataTemplate(new UnpermittedItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        private sealed partial class UnpermittedItemTemplate
        {
            internal object[] parentValues;
        }

        void ShowSearch_Clicked(object sender, System.EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        void CancelSearch_Clicked(object sender, System.EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        private void Template_CongTrinh_TapXemFile(object sender, System.Collections.Generic.List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, System.EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        private async void OnAnimationViewFilesState(bool isShow)
        {
            if (isShowFiles == isShow)
                return;
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
    }
}

using Plugin.Geolocator;
using QLXayDungModule.Model;
using QLXayDungModule.ModelView;
using System.Linq.Expressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachTraCuuView : ContentPage
    {
        /// <summary>
        /// Builds the page from the compiled XAML; all controls and bindings come from that markup,
        /// not from code here.
        /// </summary>
        public DanhSachTraCuuView()
        {
            InitializeComponent();
        }
    }
}

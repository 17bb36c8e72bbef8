using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    /// <summary>
    /// The page of LapBienBanViewModel: the report, the kind of violation, the site's address and
    /// plots (building without a permit), the record's number, date, members, content and photos.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapBienBan : ContentPage
    {
        public LapBienBan()
        {
            InitializeComponent();
        }
    }
}

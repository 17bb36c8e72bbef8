using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    /// <summary>
    /// The page of a handling step that takes a content text: the report, the unit to transfer to
    /// (transfer only) and the content. Each step's view model has its page by name below.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyPhanAnhView : ContentPage
    {
        public XuLyPhanAnhView()
        {
            InitializeComponent();
        }
    }

    public class ChuyenBienBanView : XuLyPhanAnhView { }

    public class PhanHoiView : XuLyPhanAnhView { }

    public class TinRacView : XuLyPhanAnhView { }

    public class XuLyTaiChoView : XuLyPhanAnhView { }
}

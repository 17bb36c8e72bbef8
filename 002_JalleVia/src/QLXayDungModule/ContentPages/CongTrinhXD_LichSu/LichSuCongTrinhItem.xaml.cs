using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    /// <summary>
    /// A site built without a permit in the history list: its address and, when there are any, its
    /// reports and inspections, each opening its list.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LichSuCongTrinhItem : ContentView
    {
        public LichSuCongTrinhItem()
        {
            InitializeComponent();
        }
    }
}

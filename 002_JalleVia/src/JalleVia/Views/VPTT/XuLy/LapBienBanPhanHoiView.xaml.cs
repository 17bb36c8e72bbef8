using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.XuLy
{
    public partial class LapBienBanPhanHoiView : ContentPage
    {
        /// <summary>
        /// Sets no BindingContext; the caller must supply one exposing GuiPhanHoiCommnand and
        /// NoiDungPH.
        /// </summary>
        public LapBienBanPhanHoiView()
        {
            InitializeComponent();
        }
    }
}

using JalleVia.ContentPages.VPTT.PhanAnh;
using JalleVia.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JalleVia.ContentPages.VPTT.ThongBao.ChiTietThongBao;
using JalleVia.Service.ModelView;
using JalleVia.Service.ModelView.VPTT.PhanAnh;
using PanCardView;
using PanCardView.EventArgs;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using JalleVia.Service.ModelView.VPTT.ThongBao;
using JalleVia.Service.ModelView.Converter;
using Newtonsoft.Json;
using JalleVia.ContentPages.VPTT.ThongBao;
using Plugin.FileManager;

namespace JalleVia.Views.VPTT.PhanAnh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietPhanAnh : ContentPage
    {
        /// <summary>
        /// Neither this class nor its XAML sets a BindingContext, so every binding, including the
        /// IsLoadShimmer loading toggle, stays empty until one is assigned.
        /// </summary>
        public ChiTietPhanAnh()
        {
            // Builds the compiled XAML tree; the ListPhanAnh field stays null until this runs.
            InitializeComponent();
        }
    }
}

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.ResModel;
using JalleVia.Services.Thread;
using Newtonsoft.Json;
using JalleVia.Services.Http;
using JalleVia.Services.Settings;
using System.Linq.Expressions;
using JalleVia.Services.InternetConnect;
using JalleVia.Services.Notify;
using Acr.UserDialogs;
using JalleVia.Services.Resources;
using JalleVia.Models.General;
using JalleVia.Services.ShowError;

namespace JalleVia.Views.VPTT.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachTKVP : ContentPage
    {
        /// <summary>
        /// The XAML bindings, such as DSDaGui and IsHaveData, resolve only once a BindingContext is
        /// assigned to the page.
        /// </summary>
        public DanhSachTKVP()
        {
            // Builds the page's XAML; named elements such as listquyetdinh stay null until this
            // runs.
            InitializeComponent();
        }
    }
}

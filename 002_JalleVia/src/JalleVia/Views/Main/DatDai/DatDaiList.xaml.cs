/*
 * A Xamarin.Forms page whose layout is declared in XAML, compiled ahead of time, with no behaviour
 * in code beyond building that layout.
 */
using JalleVia.ApiServices;
using JalleVia.CustomLayout;
using JalleVia.Helpers;
using JalleVia.Models;
using JalleVia.Services.InfiniteScrolling;
using Syncfusion.DataSource;
using Syncfusion.DataSource.Extensions;
using Syncfusion.Licensing;
using Syncfusion.ListView.XForms;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.Views.Main.DatDai
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatDaiList : ContentPage
    {
        public DatDaiList()
        {
            // This builds the elements declared in the XAML, so any named element stays null until
            // this call and later constructor code must come after it.
            InitializeComponent();
        }
    }
}

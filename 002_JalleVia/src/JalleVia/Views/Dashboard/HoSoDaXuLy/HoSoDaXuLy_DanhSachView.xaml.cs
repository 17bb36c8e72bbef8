/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using System;
using System.Runtime.CompilerServices;
using JalleVia.Models;
using JalleVia.ViewModels;
using NugetNavigation;
using ShareXayDung;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.HoSoDaXuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HoSoDaXuLy_DanhSachView : ContentPage
    {
        public HoSoDaXuLy_DanhSachView()
        {
            // Builds the page from its XAML; named elements are null until this runs, so page code
            // that uses them must come after it.
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }

    }
}

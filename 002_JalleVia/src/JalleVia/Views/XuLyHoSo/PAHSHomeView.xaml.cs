/*
 * Xamarin.Forms page whose code-behind only loads its XAML-defined layout.
 */
using JalleVia.ViewModels.XuLyHoSo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyHoSo
{
    public partial class PAHSHomeView : ContentPage
    {
        public PAHSHomeView()
        {
            // Builds the XAML controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}

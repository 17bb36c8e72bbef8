/*
 * Page whose two handlers control the visibility of the mdl_taptin element: one always hides it,
 * the other toggles it between shown and hidden.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuaGiaoViecView : ContentPage
    {
        public SuaGiaoViecView ()
		{
			// Must run before either handler, because it loads the XAML and assigns the named
			// mdl_taptin field.
			InitializeComponent ();
		}
        void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }
        void click_Chonfile(object sender, EventArgs e)
        {
             mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }
    }
}

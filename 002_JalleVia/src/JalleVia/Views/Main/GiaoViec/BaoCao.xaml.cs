/*
 * Code-behind for a XAML page whose handlers show and hide two markup elements: a file list and a
 * file modal.
 */
using JalleVia.ValueConverters;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BaoCao : ContentPage
	{
		public BaoCao()
		{
			InitializeComponent();
		}

		private void ShowListGV_Tapped(object sender, EventArgs e)
		{
            lstFileGV.IsVisible = !lstFileGV.IsVisible;
		}

        /// <summary>
        /// Always hides the modal whatever its current state, whereas click_Chonfile flips it.
        /// </summary>
        private void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }

        private void click_Chonfile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }
    }
}

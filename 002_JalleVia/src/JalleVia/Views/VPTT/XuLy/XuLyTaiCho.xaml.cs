/*
 * Page that shows or hides a media list when MessagingCenter string messages arrive, sizing its
 * image row to match.
 */
namespace JalleVia.Views.VPTT.XuLy {
	using System;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class XuLyTaiCho : ContentPage{
		public XuLyTaiCho() {
			InitializeComponent();
            // The string payload is ignored, so any sender of this message shows the list at a
            // fixed 80-unit row height.
            MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", (loai)=> {
                    r_hinhanh.Height = 80;
                    listmedia.IsVisible = true;
                    
            });
            MessagingCenter.Subscribe<string>(this, "NullMedia", (loai) => {
                listmedia.IsVisible = false;
                // Auto height sizes the row to its remaining content once the list is hidden.
                r_hinhanh.Height =GridLength.Auto;
            });
        }
	}
}

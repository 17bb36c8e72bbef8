/*
 * Page whose constructor subscribes to two messages: one shows the media list and fixes the image
 * row at 80 units, the other hides the list and lets that row size to its content.
 */
using FFImageLoading.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyCongAn
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class XuLyCA : ContentPage
	{
		public XuLyCA()
		{
			InitializeComponent();
			// The string sender passed to each callback is ignored; only the message name chooses
			// the layout.
			MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", loai =>
			{
				r_hinhanh.Height = 80;
				listmedia.IsVisible = true;
			});
			MessagingCenter.Subscribe<string>(this, "NullMedia", loai =>
			{
				listmedia.IsVisible = false;
				r_hinhanh.Height = GridLength.Auto;
			});
		}
	}
}

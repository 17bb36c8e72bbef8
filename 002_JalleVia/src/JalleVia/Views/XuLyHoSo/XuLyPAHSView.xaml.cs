/*
 * Page that listens for two string messages, showing the media list in an 80-unit row or hiding it
 * and letting the row size itself.
 */
using JalleVia.ViewModels;
using System;
using Xamarin.Forms;

namespace JalleVia.Views.XuLyHoSo
{
	public partial class XuLyPAHSView : ContentPage
	{
		public XuLyPAHSView()
		{
			InitializeComponent();
			MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", (loai) =>
			{
				r_hinhanh.Height = 80;
				listmedia.IsVisible = true;
			});
			MessagingCenter.Subscribe<string>(this, "NullMedia", (loai) =>
			{
				listmedia.IsVisible = false;
				r_hinhanh.Height = GridLength.Auto;
			});
		}
	}
}

/*
 * Lays out a content page whose constructor subscribes to two MessagingCenter string messages:
 * "VisibleDSMedia" shows the media list in an 80-unit row, while "NullMedia" hides it and lets the
 * row shrink to its content.
 */
using JalleVia.CustomRenderers;
using JalleVia.Interfaces;
using JalleVia.Views.VPTT.BaoCaoViPham;
using FFImageLoading.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.BaoCaoViPham
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoiDungBaoCaoView : ContentPage
    {
        public NoiDungBaoCaoView()
        {
            InitializeComponent();

            // The string payload is ignored, so only the message name decides which layout
            // applies.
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

/*
 * Shows or hides the media list when MessagingCenter string messages arrive, and resizes the image
 * row to match: 80 units when the list is shown, automatic height when it is hidden.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyPAHS : ContentPage
    {
        public XuLyPAHS()
        {
            InitializeComponent();

            // The string payload is ignored, so only the message name decides which layout is
            // applied.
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

/*
 * Page that shows or hides a media list when it receives two MessagingCenter messages, resizing
 * the grid row that holds it.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyTaiChoView : ContentPage
    {
        public XuLyTaiChoView()
        {
            InitializeComponent();

            // Handlers use elements created by InitializeComponent, so they are subscribed after
            // it. The sender must be sent as a string; its value is ignored. Showing the list
            // fixes the row at 80 units.
            MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", (loai) =>
            {
                r_hinhanh.Height = 80;
                listmedia.IsVisible = true;
            });

            MessagingCenter.Subscribe<string>(this, "NullMedia", (loai) =>
            {
                listmedia.IsVisible = false;
                // Auto lets the row shrink to fit its remaining content.
                r_hinhanh.Height = GridLength.Auto;
            });
        }

    }
}

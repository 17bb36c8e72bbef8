/*
 * Shows or hides a media list in response to MessagingCenter string messages, resizing the grid
 * row that holds it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapQuyetDinh : ContentPage
    {
        public LapQuyetDinh()
        {
            InitializeComponent();
            // The string payload is ignored; only the message name matters.
            MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", loai =>
            {
                r_hinhanh.Height = 80;
                listmedia.IsVisible = true;
            }
            );
            MessagingCenter.Subscribe<string>(this, "NullMedia", loai =>
            {
                // Hiding the list and setting the row height to Auto lets the row shrink to fit
                // what remains.
                listmedia.IsVisible = false;
                r_hinhanh.Height = GridLength.Auto;
            });
        }
    }
}

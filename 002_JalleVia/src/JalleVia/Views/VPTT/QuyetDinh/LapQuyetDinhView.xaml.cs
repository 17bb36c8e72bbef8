/*
 * A page that shows or hides its media list and resizes the list's grid row when other code sends
 * the string messages "VisibleDSMedia" or "NullMedia".
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapQuyetDinhView : ContentPage
    {
        public LapQuyetDinhView()
        {
            InitializeComponent();
            MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", (loai) => {
                // Gives the row a fixed height of 80 so the list has room.
                r_hinhanh.Height = 80;
                listmedia.IsVisible = true;
            });

            MessagingCenter.Subscribe<string>(this, "NullMedia", (loai) => {
                listmedia.IsVisible = false;
                // An Auto row fits its content, so it shrinks once the list is hidden.
                r_hinhanh.Height = new GridLength(1, GridUnitType.Auto);
            });
        }
    }
}

/*
 * Shows or hides the page's media list when string-sent messages arrive, resizing its grid row to
 * a fixed 80 units or to automatic.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.BaoCaoViPham {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class NoiDungBaoCao : ContentPage {
        public NoiDungBaoCao()  {
            InitializeComponent();
            // The sender string is ignored, so any String sender posting this message applies the
            // change.
            MessagingCenter.Subscribe<String>(this, "VisibleDSMedia", loai => {
                r_hinhanh.Height = new GridLength(80);
                listmedia.IsVisible = true;
            });
            MessagingCenter.Subscribe<String>(this, "NullMedia", loai => {
                listmedia.IsVisible = false;
                // Auto sizes the row to its content now that the list is hidden.
                r_hinhanh.Height = GridLength.Auto;
            });
        }
  }
}

/*
 * A content view whose tap handler shows or hides the listiso list and keeps the lbl_expand
 * caption in step with it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ISODienTuView : ContentView
    {
        public ISODienTuView()
        {
            InitializeComponent();
        }

        void ShowListISO_Tapped(object sender, EventArgs e)
        {
            // The list is toggled first, so the check below picks the caption from its new
            // visibility.
            listiso.IsVisible = !listiso.IsVisible;
            if (listiso.IsVisible)
                lbl_expand.Text = "Thu gọn";
            else
                lbl_expand.Text = "Xem thêm";
        }
    }
}

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Modal
{
    /// <summary>
    /// Adds or edits a reminder (Modal_ThemNhacViecViewModel); the chosen alert time and repeat go to
    /// the view model as the "ThoiGianNhacNho" and "Recurring" messages it listens for.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Modal_ThemNhacViecView : ContentPage
    {
        public Modal_ThemNhacViecView()
        {
            InitializeComponent();
        }

        private void NhacTruoc_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerNhacTruoc.SelectedItem != null)
                MessagingCenter.Send<object>(pickerNhacTruoc.SelectedItem, "ThoiGianNhacNho");
        }

        private void LapLai_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pickerLapLai.SelectedItem != null)
                MessagingCenter.Send<object>(pickerLapLai.SelectedItem, "Recurring");
        }
    }
}

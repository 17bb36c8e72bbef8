/*
 * Shows a construction project's inspection history page: the constructor builds a
 * LichSuKiemTraViewModel from the given project and binds to it, and a tap handler opens the
 * detail page for the tapped record.
 */
using Acr.UserDialogs;
using JalleVia.Common;
using Plugin.Media;
using Plugin.Media.Abstractions;
using QLXayDungModule.ContentPages.CongTrinhQuanLyKey;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using System;
using Xamarin.Forms;
using CarouselView.FormsPlugin.Abstractions;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    public partial class LichSuKiemTraView : ContentPage
    {
        LichSuKiemTraViewModel vm;
        public LichSuKiemTraView(CongTrinhModel congTrinhDetail)
        {
            InitializeComponent();
            vm = new LichSuKiemTraViewModel(congTrinhDetail);            
            this.BindingContext = vm;
        }


        Models.LichSuKiemTraModel ItemSelected;
        private void TappedViewAnimation_TappedView(object sender, EventArgs e)
        {
            try
            {
                // The tap sender is cast directly to the inspection record; a different sender
                // type throws here, and its message appears as a toast.
                ItemSelected = (Models.LichSuKiemTraModel)sender;
                Navigation.PushAsync(new CongTrinhXD_LichSu.LichSuKiemTraDetailView(ItemSelected));
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Toast(ex.Message);
            }
        }
    }
}

/*
 * Keeps the contact list page scrolled to the top of its first usable group: while the page is
 * visible it listens for "ItemChange" messages from the view model and jumps the list there.
 */
using JalleVia.Models.Main;
using JalleVia.ViewModels.Main;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhBa : ContentPage
    {
        public DanhBa()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Receive Data Sent
            MessagingCenter.Subscribe<DanhBaViewModel>(this, "ItemChange", (sender) =>
            {
                // The scroll touches the ListView, so it is marshalled to the UI thread whatever
                // thread sent the message.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // If no group has non-null DanhBas, or that group is empty, nothing scrolls.
                    Grouping<string, DanhBaObject> gr = sender.DanhbaGrouped
                    .Where(dg => dg.DanhBas != null).FirstOrDefault();
                    if (gr != null && gr.Count > 0)
                        listviewdanhba.ScrollTo(gr[0], ScrollToPosition.Start, false);

                });
            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscribe in OnAppearing, so reappearing never adds a second handler.
            MessagingCenter.Unsubscribe<DanhBaViewModel>(this, "ItemChange");
        }
    }
}

/*
 * Code-behind for a lookup page: a switch shows or hides the advanced search panel, label taps
 * force a row to re-measure, and date picker changes run the view model's DateChange command. The
 * view model is taken from BindingContext in OnAppearing, so the date handlers rely on that having
 * run first.
 */
using JalleVia.Models.CheckTokenAPI;
using JalleVia.ViewModels.DangKySuaChua;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DangKySuaChua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TraCuuDKSC_AllView : ContentPage
    {
        /// <summary>
        /// Null until OnAppearing assigns it from BindingContext.
        /// </summary>
        TraCuuDKSC_AllViewModel vm;
        public TraCuuDKSC_AllView()
        {
            InitializeComponent();
        }

        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            Switch isToggled = (Switch)sender;
            tknc.IsVisible = isToggled.IsToggled;
        }

        private void forceUpdateGrid(object sender, EventArgs e)
        {

            if (Device.RuntimePlatform == "iOS")
            {
                // On iOS the enclosing ViewCell sits five parents above the label; ForceUpdateSize
                // re-measures the row so its height fits changed content.
                var view = (sender as Label).Parent.Parent.Parent.Parent.Parent as ViewCell;
                view.ForceUpdateSize();
            }

            if (Device.RuntimePlatform == "Android")
            {
                // On Android the named FlexLayout is relaid out instead of the cell.
                var view = (sender as Label).FindByName("fileDinhKem") as FlexLayout;
                view.ForceLayout();
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                // Same as forceUpdateGrid, but targets "fileDinhKemXM" on Android.
                var view = (sender as Label).Parent.Parent.Parent.Parent.Parent as ViewCell;
                view.ForceUpdateSize();
            }

            if (Device.RuntimePlatform == "Android")
            {
                var view = (sender as Label).FindByName("fileDinhKemXM") as FlexLayout;
                view.ForceLayout();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            vm = this.BindingContext as TraCuuDKSC_AllViewModel;

            // Detaching first keeps each picker at one subscription when the page appears again.
            tungay.DateSelected -= Tungay_DateSelected;
            denngay.DateSelected -= Denngay_DateSelected;
            tungay.DateSelected += Tungay_DateSelected;
            denngay.DateSelected += Denngay_DateSelected;
        }

        private void Tungay_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Both pickers run the same command with a null parameter.
            vm.DateChange.Execute(null);
        }

        private void Denngay_DateSelected(object sender, DateChangedEventArgs e)
        {
            vm.DateChange.Execute(null);
        }
    }
}

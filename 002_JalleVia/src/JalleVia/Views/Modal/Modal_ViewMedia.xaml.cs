/*
 * Code-behind for a media-viewing page. When the carousel settles on a position, the selected
 * ArrayImage gets a XemFile command that forwards its string argument to the bound view model's
 * XemFileCommand.
 */
using CarouselView.FormsPlugin.Abstractions;
using FFImageLoading.Forms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.ViewModels.Modal;

namespace JalleVia.Views.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Modal_ViewMedia : ContentPage
    {
        Modal_ViewMediaViewModel vm;
        public Modal_ViewMedia()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This is read on every appearance, so vm stays null until OnAppearing runs; the
            // forwarding lambdas only dereference it when they execute.
            vm = BindingContext as Modal_ViewMediaViewModel;
        }
        

        private void Slide_ca_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
            var slide = (CarouselViewControl)sender;
            if (slide != null)
            {
                var arrImage = slide.ItemsSource.Cast<ArrayImage>().ToList();
                if (arrImage != null && arrImage.Count() > 0)
                {
                    // e.NewValue indexes the freshly cast list, so a value of 2 assigns the
                    // command to the third ArrayImage.
                    arrImage[e.NewValue].XemFile = new Command<string>((obj) =>
                    {
                        vm.XemFileCommand.Execute(obj);
                    });
                }
            }
        }
    }
}

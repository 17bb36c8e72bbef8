/*
 * Code-behind for a Xamarin.Forms page that shows a result frame over a background box when its
 * static handler is raised with an App_Get_DGHL_Result. It stores that item so a later tap can
 * pass it to the view model's ShowCommand.
 */
using JalleVia.Interfaces;
using JalleVia.Models.Main;
using JalleVia.ViewModels.Dashboard.DGCanBo;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.DGCanBo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListDGCanBoView : ContentPage
    {
        ViewCell cell = null;
        /// <summary>
        /// Static, so each new page's constructor replaces the handler set by earlier pages.
        /// </summary>
        public static EventHandler _eventShowframelstKQDanhGia;
        App_Get_DGHL_Result dataBinding;
        public ListDGCanBoView()
        {
            InitializeComponent();
            MessagingCenter.Subscribe<string>(this, "Update_CB", item =>
            {
                cell?.ForceUpdateSize();
            });

            framelstKQDanhGia.IsVisible = false;

            _eventShowframelstKQDanhGia = delegate (object o, EventArgs e)
            {
                // o must be an App_Get_DGHL_Result, or the cast throws.
                dataBinding = (App_Get_DGHL_Result)o;
                framelstKQDanhGia.BindingContext = dataBinding;
                framelstKQDanhGia.IsVisible = dataBinding.IsShow;
                boxBackground.IsVisible = dataBinding.IsShow;
            };

        }
        private void UpdateCell_Tapped(object sender, EventArgs e)
        {
            ((sender as Label).Parent.Parent.Parent.Parent.Parent.Parent as CollectionView).Focus();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            (this.BindingContext as ListDGCanBoViewModel).ShowCommand.Execute(dataBinding);
        }
    }
}

/*
 * Code-behind for a page that shows two bindable layouts and gives each an item template after the
 * XAML loads. The media template draws each item as an image view that shows the item's upload
 * state and progress, and whose taps go to commands on the layout's view model.
 */
namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    using Xamarin.Forms;
    using QLXayDungModule.Controls;

    public partial class LapBienBanView : ContentPage
    {
        public LapBienBanView()
        {
            // Must run first, because thuadatview and listmedia are created by the XAML and are
            // null before this call.
            InitializeComponent();
            BindableLayout.SetItemTemplate(thuadatview, LoadThuaDatTemplate());
            BindableLayout.SetItemTemplate(listmedia, LoadDataTemplate());
        }

        private DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                var imageView = new ImageViewLoading
                {
                    IsUseProgressBar = true
                };

                imageView.SetBinding(ImageViewLoading.ImageViewSourceProperty, new Binding("IMGShow"));
                imageView.SetBinding(ImageViewLoading.IsLoadingProperty, new Binding("IsUpload"));
                imageView.SetBinding(ImageViewLoading.ProgressCunrentProperty, new Binding("Progress"));
                imageView.SetBinding(ImageViewLoading.TenImageProperty, new Binding("TenFile"));
                // The commands are read from listmedia's BindingContext rather than the item's,
                // because each generated view's BindingContext is the item itself. The "."
                // parameter bindings then pass that item to the command.
                imageView.SetBinding(ImageViewLoading.ClickedCommandProperty, new Binding("BindingContext.ClickedCommand", source: listmedia));
                imageView.SetBinding(ImageViewLoading.ClickedCommandParameterProperty, new Binding("."));
                imageView.SetBinding(ImageViewLoading.LongClickedCommandProperty, new Binding("BindingContext.LongClickedCommand", source: listmedia));
                imageView.SetBinding(ImageViewLoading.LongClickedCommandParameterProperty, new Binding("."));

                return imageView;
            });
        }
    }
}

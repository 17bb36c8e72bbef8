/*
 * Builds the cell template for the media list, where each cell is an ImageViewLoading whose image,
 * upload state, progress and file name come from its item.
 */
using QLXayDungModule.Controls;
using QLXayDungModule.Utils;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD {
    
    
    public partial class LapQuyetDinhView : global::Xamarin.Forms.ContentPage {
        
        private global::Xamarin.Forms.DataTemplate CreateMediaItemTemplate() {
            return new global::Xamarin.Forms.DataTemplate(() => {
                var item = new ImageViewLoading();
                item.SetBinding(ImageViewLoading.ImageViewSourceProperty, "IMGShow");
                item.SetBinding(ImageViewLoading.IsLoadingProperty, "IsUpload");
                // The progress bar is switched on as a fixed value for every cell, not bound.
                item.SetValue(ImageViewLoading.IsUseProgressBarProperty, true);
                item.SetBinding(ImageViewLoading.ProgressCunrentProperty, "Progress");
                item.SetBinding(ImageViewLoading.TenImageProperty, "TenFile");
                // The cell's binding context is the media item, so commands are read from
                // listmedia's BindingContext.
                item.SetBinding(ImageViewLoading.ClickedCommandProperty, new Binding("BindingContext.ClickedCommand", source: listmedia));
                // "." passes the whole item as the command parameter.
                item.SetBinding(ImageViewLoading.ClickedCommandParameterProperty, ".");
                item.SetBinding(ImageViewLoading.LongClickedCommandProperty, new Binding("BindingContext.LongClickedCommand", source: listmedia));
                item.SetBinding(ImageViewLoading.LongClickedCommandParameterProperty, ".");
                return item;
            });
        }
    }
}

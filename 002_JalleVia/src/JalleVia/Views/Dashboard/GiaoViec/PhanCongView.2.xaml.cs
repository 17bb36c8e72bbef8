/*
 * Hooks the view model's attachment command to a handler that opens a file popup for the tapped
 * attachment. The constructor binds the view model and replaces its TapTinDinhKiem command. The
 * handler skips null items or empty file names, clears and pushes the popup, loads the file,
 * stores the item, and reapplies the popup button's visual state.
 */
using System;
using System.Threading.Tasks;
using JalleVia.CustomRenderers;
using JalleVia.Effects;
using JalleVia.Model.GiaoViec;
using JalleVia.Models;
using JalleVia.ModelView;
using JalleVia.Views.Dashboard.GiaoViec.Partial;
using JalleVia.Views.Modal;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanCongView : ContentPage
    {
        PhanCongVM vm;
        public PhanCongView(PhanCongVM vm)
        {
            InitializeComponent();
            this.BindingContext = vm;
            this.vm = vm;

            this.vm.TapTinDinhKiem = new Command<THONGTINFILE>(async (item) => await ExcutesaveAttachFile(item));
        }
        async Task ExcutesaveAttachFile(THONGTINFILE item)
        {
            try
            {
                if (item == null)
                    return;


                if (string.IsNullOrEmpty(item.tenfile) == true)
                    return;

                // If ParentPage is not a PhanCongView, the cast throws and the catch below ends
                // the handler.
                var baseView = ((PhanCongView)((BaseViewModel)this.vm).ParentPage);
                mdl_taptin.SetRecord(null);
                await baseView.Navigation.PushPopupAsync(mdl_taptin);
                // The file is loaded after the popup is pushed.
                await mdl_taptin.SETDONGBO(item, EffectsEnum.SendDataFileTuTrongThanhPho);
                mdl_taptin.TapTinDinhKiem = item;
                // The state name comes from the button's own CurentState.
                VisualStateManager.GoToState(baseView.mdl_taptin.btnlogin_giaoviec, baseView.mdl_taptin.btnlogin_giaoviec.CurentState.ToString());
            }
            catch (Exception ex)
            { }

        }
    }
}

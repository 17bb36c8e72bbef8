/*
 * A compiled-XAML popup page that holds no logic of its own: its constructor builds the visual
 * tree from the markup and then hands the injected services, a repair result and a command to
 * PopupHenKiemTraViewModel, which becomes the source for the markup's bindings.
 */
using System.Windows.Input;
using NugetNavigation;
using Rg.Plugins.Popup.Pages;
using ShareXayDung.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Modules.QLXayDung.ContentPages.PopupPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupHenKiemTraView : PopupPage
    {
        /// <summary>
        /// Every argument is passed on unchanged to the view model; the page keeps no field for any
        /// of them.
        /// </summary>
        public PopupHenKiemTraView(INavigationService navigationService,
                                            QLXayDungModule.ConfigSettings.IConfigUserDialog configUserDialog,
                                            IXacNhanCongTrinhServiceAPI confirmServiceAPI,
                                            QLXayDungModule.ConfigSettings.IConfigData configData,
                                            ShareXayDung.Models.SuaChuaResult suaChuaResult,
                                            ICommand command)
        {
            // Creates the elements declared in the XAML, which then inherit the BindingContext
            // assigned next.
            InitializeComponent();
            // Each page instance gets its own view model.
            BindingContext = new PopupHenKiemTraViewModel(navigationService, 
                                                                            configUserDialog, 
                                                                            confirmServiceAPI,
                                                                            configData,
                                                                            suaChuaResult,
                                                                            command);
        }
    }
}

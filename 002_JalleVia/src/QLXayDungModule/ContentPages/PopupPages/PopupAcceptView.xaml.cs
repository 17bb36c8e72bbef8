/*
 * Shows a confirmation popup whose behaviour lives in a PopupButtonViewModel built from the
 * constructor arguments and set as the binding context. When no category collection is given and
 * ThamDinh is true, the back image is swapped for the unaccept image. Tapping close forwards to
 * the view model's close command, using the reference cached when the page appears.
 */
using JalleVia.Modules.QLXayDung.ContentPages.PopupPages;
using NugetNavigation;
using Rg.Plugins.Popup.Pages;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PopupPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupAcceptView : PopupPage
    {
        /// <summary>
        /// Assigned in OnAppearing from BindingContext; CloseClick reads it.
        /// </summary>
        private PopupButtonViewModel viewmodel;
        public PopupAcceptView(INavigationService navigation,
            object suachua,
            ObservableCollection<DanhMucSelectedModel> danhmuc,
            string NoiDung,
            List<TepDinhKemResult> file,
            IXacNhanCongTrinhServiceAPI confirmServiceAPI, IConfigData configData, bool ThamDinh = false, ICommand command = null)
        {
            InitializeComponent();
            // The images change only when danhmuc is null and ThamDinh is true; otherwise they
            // keep their XAML visibility.
            if(danhmuc == null)
            {
                if(ThamDinh)
                {
                    imageCircleBack.IsVisible = false;
                    imageUnAccept.IsVisible = true;
                }
            }    
            // Every argument, including a null danhmuc or command, is passed to the view model
            // unchanged.
            BindingContext =  new PopupButtonViewModel(navigation, suachua, danhmuc, NoiDung, file, confirmServiceAPI, configData, ThamDinh, command);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The "as" cast yields null if BindingContext is not a PopupButtonViewModel.
            viewmodel = BindingContext as PopupButtonViewModel;
        }
        void CloseClick(object sender, EventArgs e)
        {
            viewmodel.ClosePopupAcceptCommand.Execute(null);
        }
    }
}

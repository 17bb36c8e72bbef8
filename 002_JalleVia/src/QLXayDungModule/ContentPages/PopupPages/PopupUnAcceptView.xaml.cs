/*
 * Shows a popup whose binding context is a PopupButtonViewModel built from every constructor
 * argument, and closes through that view model's close command. The view model reference is cached
 * only in OnAppearing, so the close handler relies on the page having appeared first. The page
 * also declares three bindable properties (a tap command, a reason list and a command parameter),
 * each with two-way binding.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using QLXayDungModule.Models;
using ShareXayDung.Interfaces;
using NugetNavigation;

using System;
using JalleVia.ViewModels;
using QLXayDungModule.ConfigSettings;

namespace QLXayDungModule.ContentPages.PopupPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupUnAcceptView : PopupPage
    {
        /// <summary>
        /// Cached copy of the binding context; stays null until OnAppearing runs.
        /// </summary>
        private PopupButtonViewModel viewmodel;
     
        /// <summary>
        /// Plain CLR property, not bindable; the constructor sends its command argument to the view
        /// model and never assigns this.
        /// </summary>
        public System.Windows.Input.ICommand Command { get; set; }
        public PopupUnAcceptView(INavigationService navigation, object suachua, ObservableCollection<DanhMucSelectedModel> danhmuc, string NoiDung, List<ShareXayDung.Models.TepDinhKemResult> FileP, IXacNhanCongTrinhServiceAPI confirmServiceAPI, IConfigData configData, bool ThamDinh , System.Windows.Input.ICommand command = null)
        {
            InitializeComponent();
            // Arguments pass through in the same order; command is null when the caller omits it.
            BindingContext = new PopupButtonViewModel(navigation,suachua,danhmuc,NoiDung,FileP, confirmServiceAPI, configData , ThamDinh,command);
        }
        public static readonly BindableProperty SecondFolder_TappedProperty =
         BindableProperty.Create(nameof(SecondFolder_Tapped),
                 typeof(System.Windows.Input.ICommand),
                 typeof(PopupUnAcceptView),
                 null,
                 BindingMode.TwoWay);

        public System.Windows.Input.ICommand SecondFolder_Tapped
        {
            get { return (System.Windows.Input.ICommand)GetValue(SecondFolder_TappedProperty); }
            set { SetValue(SecondFolder_TappedProperty, value); }
        }
        /// <summary>
        /// Runs on every change of DanhMucLyDo_Results; the as-cast yields null for any other
        /// bindable type, which the check guards against.
        /// </summary>
        private static void DanhMucLyDo_ResultsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PopupUnAcceptView view = bindable as PopupUnAcceptView;
            if (view != null)
            {

            }
        }
        public static readonly BindableProperty DanhMucLyDo_ResultsProperty =
       BindableProperty.Create(nameof(DanhMucLyDo_Results),
               typeof(ObservableCollection<ShareXayDung.Models.DanhMucLyDoResult>),
               typeof(PopupUnAcceptView),
               null,
               BindingMode.TwoWay, null, propertyChanged: DanhMucLyDo_ResultsPropertyChanged);
        public ObservableCollection<ShareXayDung.Models.DanhMucLyDoResult> DanhMucLyDo_Results
        {
            get { return (ObservableCollection<ShareXayDung.Models.DanhMucLyDoResult>)GetValue(DanhMucLyDo_ResultsProperty); }
            set { SetValue(DanhMucLyDo_ResultsProperty, value); }
        }
        public static readonly BindableProperty TappedCommandParamProperty =
            BindableProperty.Create<PopupUnAcceptView, object>(w => w.TappedCommandParam, null, BindingMode.TwoWay);

        public object TappedCommandParam
        {
            get { return GetValue(TappedCommandParamProperty); }
            set { SetValue(TappedCommandParamProperty, value); }
        }

        private void TapGestureRecognizer_Tapped_Detail(object sender, System.EventArgs e)
        {

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The as-cast leaves viewmodel null if BindingContext holds some other type.
            viewmodel = BindingContext as PopupButtonViewModel;
        }

        private void CloseClick(object sender, System.EventArgs e)
        {
            // Throws NullReferenceException if viewmodel is still null; the command receives null
            // as its parameter.
            viewmodel.ClosePopupUnAcceptCommand.Execute(null);
        }
    }
}

/*
 * Code-behind for a XAML-compiled ContentView that holds a ListLoaiViPham item and a Command as
 * bindable properties. When the XuLy_Tapped handler runs, it executes that command with the item
 * as its argument.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.Models.VPTT;
using Microsoft.AppCenter.Crashes;

namespace JalleVia.CustomLayout
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoaiViPham_VPTTView : ContentView
    {
        public LoaiViPham_VPTTView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds TwoWay by default, so a bound source is updated when Parameter is set on the view.
        /// Its default value is null.
        /// </summary>
        public static BindableProperty ParameterProperty = BindableProperty.Create("Parameter", typeof(ListLoaiViPham), typeof(LoaiViPham_VPTTView), null, BindingMode.TwoWay);
        public ListLoaiViPham Parameter
        {
            get { return (ListLoaiViPham)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }

        public static readonly BindableProperty TappedXuLyProperty =
BindableProperty.Create("TappedXuLy", typeof(Command), typeof(LoaiViPham_VPTTView), null, BindingMode.OneWay);
        public Command TappedXuLy
        {
            get { return (Command)GetValue(TappedXuLyProperty); }
            set { SetValue(TappedXuLyProperty, value); }
        }


        void XuLy_Tapped(System.Object sender, System.EventArgs e)
        {
            // Nothing happens when no command is bound. CanExecute is not checked, so the command
            // runs even when it reports it cannot.
            TappedXuLy?.Execute(Parameter);
        }
    }


}

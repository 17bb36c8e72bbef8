/*
 * A tap view for the ThiHanhQuyetDinh processing kind, built the same way as
 * ViewButtonLapQuyetDinh. One handler runs the bound ICommand and then raises TappedView. Command
 * and CommandParameter are both held in bindable properties and read at tap time.
 */
using QLXayDungModule.Controls;
using QLXayDungModule.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewButtonThiHanhQuyetDinh : ContentView
    {
        /// <summary>
        /// Subscribers receive CommandParameter as the sender and LoaiXuLy.ThiHanhQuyetDinh as the
        /// argument.
        /// </summary>
        public event EventHandler<LoaiXuLy> TappedView;
        public ViewButtonThiHanhQuyetDinh()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command",
                                    typeof(ICommand),
                                    typeof(ViewButtonThiHanhQuyetDinh),
                                    defaultValue: default(ICommand),
                                    defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Defaults to null and binds two-way. Its value reaches subscribers only as the event
        /// sender and is never passed to the command.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create("CommandParameter",
                                    typeof(object),
                                    typeof(ViewButtonThiHanhQuyetDinh),
                                    defaultValue: default(object),
                                    defaultBindingMode: BindingMode.TwoWay);

        public ICommand Command
        {
            set
            {
                SetValue(CommandProperty, value);
            }
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
        }

        public object CommandParameter
        {
            set
            {
                SetValue(CommandParameterProperty, value);
            }
            get
            {
                return GetValue(CommandParameterProperty);
            }
        }

        private void ThiHanhQuyetDinh_TappedView(object sender, EventArgs e)
        {
            // The command receives the processing kind itself. With no Command bound, nothing
            // executes here, but TappedView is still raised.
            Command?.Execute(LoaiXuLy.ThiHanhQuyetDinh);
            TappedView?.Invoke(CommandParameter, LoaiXuLy.ThiHanhQuyetDinh);
        }
    }
}

/*
 * A list cell that shows a name, four count buttons and a line, each driven by a bindable
 * property. Each value property's change callback writes the new value into its named XAML
 * element: the text of lblTen, a thousands-formatted count on one of four buttons (which also
 * makes that button visible), or the visibility of bxv. Each click handler runs its own bound
 * command with the shared TappedCommandParam, but only when that button's count is nonzero and a
 * command is bound. The callbacks work only on instances of this cell.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeMainViewCell : ViewCell
    {
        public ThongKeMainViewCell()
        {
            // Builds the XAML tree and assigns lblTen, bxv and the four buttons that every change
            // callback below dereferences.
            InitializeComponent();
        }

        #region  ** property **

        /// <summary>
        /// The default is null, so the callback first fires when a non-null string arrives; a later
        /// reset to null still fires it, but the callback skips null.
        /// </summary>
        public static BindableProperty TenProperty = BindableProperty.Create(nameof(Ten), typeof(string), typeof(ThongKeMainViewCell),null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: TenPropertyChanged);
        /// <summary>
        /// One argument shared by all four buttons: whichever command runs receives this value.
        /// </summary>
        public object TappedCommandParam
        {
            get { return GetValue(TappedCommandParamProperty); }
            set { SetValue(TappedCommandParamProperty, value); }
        }

        /// <summary>
        /// The default of -1 matters because propertyChanged fires only when the value differs from
        /// the current one: binding -1 never reaches the callback, while 0 or any other count does.
        /// </summary>
        public static BindableProperty QuaHanProperty = BindableProperty.Create(nameof(QuaHan), typeof(Int32), typeof(ThongKeMainViewCell), -1, defaultBindingMode: BindingMode.TwoWay, propertyChanged: QuaHanPropertyChanged);
        public static BindableProperty ConHanProperty = BindableProperty.Create(nameof(ConHan), typeof(Int32), typeof(ThongKeMainViewCell), -1, defaultBindingMode: BindingMode.TwoWay, propertyChanged: ConHanPropertyChanged);
        public static BindableProperty QuaHan_2Property = BindableProperty.Create(nameof(QuaHan_2), typeof(Int32), typeof(ThongKeMainViewCell), -1, defaultBindingMode: BindingMode.TwoWay, propertyChanged: QuaHan_2PropertyChanged);
        public static BindableProperty ConHan_2Property = BindableProperty.Create(nameof(ConHan_2), typeof(Int32), typeof(ThongKeMainViewCell), -1, defaultBindingMode: BindingMode.TwoWay, propertyChanged: ConHan_2PropertyChanged);

        /// <summary>
        /// Defaults to false, so binding false to a fresh cell raises no callback and bxv keeps
        /// whatever visibility the XAML gives it.
        /// </summary>
        public static BindableProperty IsLineProperty = BindableProperty.Create(nameof(IsLine), typeof(bool), typeof(ThongKeMainViewCell), false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: IsLinePropertyChanged);

        /// <summary>
        /// The command properties use the default binding mode and a null default; while a command
        /// is null, its button's click does nothing.
        /// </summary>
        public static readonly BindableProperty QuaHanTappedProperty = BindableProperty.Create(nameof(QuaHanTapped), typeof(ICommand), typeof(ThongKeMainViewCell), null);
        public static readonly BindableProperty ConHanTappedProperty = BindableProperty.Create(nameof(ConHanTapped), typeof(ICommand), typeof(ThongKeMainViewCell), null);
        public static readonly BindableProperty QuaHan_2TappedProperty = BindableProperty.Create(nameof(QuaHan_2Tapped), typeof(ICommand), typeof(ThongKeMainViewCell), null);
        public static readonly BindableProperty ConHan_2TappedProperty = BindableProperty.Create(nameof(ConHan_2Tapped), typeof(ICommand), typeof(ThongKeMainViewCell), null);
        public static readonly BindableProperty TappedCommandParamProperty = BindableProperty.Create(nameof(TappedCommandParam), typeof(object), typeof(ThongKeMainViewCell), null);

        public ICommand QuaHanTapped
        {
            get { return (ICommand)GetValue(QuaHanTappedProperty); }
            set { SetValue(QuaHanTappedProperty, value); }
        }

        public ICommand ConHanTapped
        {
            get { return (ICommand)GetValue(ConHanTappedProperty); }
            set { SetValue(ConHanTappedProperty, value); }
        }

        public ICommand QuaHan_2Tapped
        {
            get { return (ICommand)GetValue(QuaHan_2TappedProperty); }
            set { SetValue(QuaHan_2TappedProperty, value); }
        }

        public ICommand ConHan_2Tapped
        {
            get { return (ICommand)GetValue(ConHan_2TappedProperty); }
            set { SetValue(ConHan_2TappedProperty, value); }
        }

        public string Ten
        {
            get { return (string)GetValue(TenProperty); }
            set { SetValue(TenProperty, value); }
        }

        public int QuaHan
        {
            get { return (int)GetValue(QuaHanProperty); }
            set { SetValue(QuaHanProperty, value); }
        }

        public int ConHan
        {
            get { return (int)GetValue(ConHanProperty); }
            set { SetValue(ConHanProperty, value); }
        }      

        public int QuaHan_2
        {
            get { return (int)GetValue(QuaHan_2Property); }
            set { SetValue(QuaHan_2Property, value); }
        }

        public int ConHan_2
        {
            get { return (int)GetValue(ConHan_2Property); }
            set { SetValue(ConHan_2Property, value); }
        }

        public bool IsLine
        {
            get { return (bool)GetValue(IsLineProperty); }
            set { SetValue(IsLineProperty, value); }
        }

        #endregion

        private static void TenPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ThongKeMainViewCell;
            // A null name is ignored, so the label keeps its previous text instead of being
            // cleared.
            if (control != null && newValue != null)
            {
                control.lblTen.Text = newValue.ToString();
            }

        }

        private static void IsLinePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ThongKeMainViewCell;
            if (control != null && newValue != null)
            {
                // The cast cannot fail for a non-null value, because the property is declared as
                // bool.
                control.bxv.IsVisible = (bool)newValue;
            }
        }

        private static void QuaHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var control = bindable as ThongKeMainViewCell;

                // For an int property, newValue is a boxed int and is never null here, so the
                // check in practice only guards the cast of the cell.
                if (control != null && newValue != null)
                {
                    control.btnQuaHan_1.IsVisible = true;
                    // "#,##0" groups thousands using the current culture: with en-US, 1234567
                    // becomes "1,234,567", 0 becomes "0" and -5 becomes "-5".
                    control.btnQuaHan_1.Text = string.Format("{0:#,##0}", newValue);

                    // Only this callback sets the widths, and it sets all four; until QuaHan
                    // changes from its -1 default, every button keeps the width from the XAML.
                    control.btnConHan_1.WidthRequest = 50;
                    control.btnQuaHan_1.WidthRequest = 50;
                    control.btnConHan_2.WidthRequest = 50;
                    control.btnQuaHan_2.WidthRequest = 50;


                }
            }
            catch (Exception)
            {
                // The exception is swallowed and a break into the debugger is requested, so the
                // cell keeps working with whatever was set before the failure.
                System.Diagnostics.Debugger.Break();
            }
        }

        private static void ConHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var control = bindable as ThongKeMainViewCell;
                if (control != null && newValue != null)
                {
                    // Once shown, the button is never hidden again by this class, even if the
                    // count later changes back.
                    control.btnConHan_1.IsVisible = true;
                    control.btnConHan_1.Text = string.Format("{0:#,##0}", newValue);
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private static void QuaHan_2PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var control = bindable as ThongKeMainViewCell;
                if (control != null && newValue != null)
                {
                    // Same pattern as the first pair: show the button, then write the formatted
                    // count, with no width changes.
                    control.btnQuaHan_2.IsVisible = true;
                    control.btnQuaHan_2.Text = string.Format("{0:#,##0}", newValue);

                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private static void ConHan_2PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var control = bindable as ThongKeMainViewCell;
                if (control != null && newValue != null)
                {
                    control.btnConHan_2.IsVisible = true;
                    control.btnConHan_2.Text = string.Format("{0:#,##0}", newValue);
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }


        private void btnConHan_1_Clicked(object sender, EventArgs e)
        {
            // A count of exactly 0 makes the button inert, while a count still at the -1 default
            // passes this guard and runs the command.
            if (ConHan != 0)
                if (ConHanTapped != null)
                {
                    ConHanTapped.Execute(TappedCommandParam);
                }
        }

        private void btnQuaHan_1_Clicked(object sender, EventArgs e)
        {
            // Same rule for the QuaHan button: the command runs only when QuaHan is not 0 and a
            // command is bound.
            if (QuaHan != 0)
                if (QuaHanTapped != null)
                {
                    QuaHanTapped.Execute(TappedCommandParam);
                }
        }

        private void btnConHan_2_Clicked(object sender, EventArgs e)
        {
            // The second pair of buttons checks its own values, ConHan_2 and QuaHan_2, not those
            // of the first pair.
            if (ConHan_2 != 0)
                if (ConHan_2Tapped != null)
                {
                    ConHan_2Tapped.Execute(TappedCommandParam);
                }
        }

        private void btnQuaHan_2_Clicked(object sender, EventArgs e)
        {
            // All four handlers pass the same TappedCommandParam, so the bound command, not the
            // parameter, tells the four buttons apart.
            if (QuaHan_2 != 0)
                if (QuaHan_2Tapped != null)
                {
                    QuaHan_2Tapped.Execute(TappedCommandParam);
                }
        }
    }
}

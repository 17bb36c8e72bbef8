/*
 * Displays one row of a statistics list: a label and two count buttons, whose text and colour come
 * from three string bindable properties, plus three command properties that the row's click
 * handlers run with one shared parameter. Each text property's change callback writes straight
 * into the named XAML elements, so the cell keeps no values of its own beyond the bindables. The
 * click handlers in this class are wired from XAML and pass TappedCommandParam, so one bound
 * command can tell which row was tapped.
 */
using System.Windows.Input;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThongKeMainViewCell : ViewCell
	{
        /// <summary>
        /// Static and shared by both count callbacks, so counts are grouped with the vi-VN number
        /// format; for example, 1234567 shows as 1.234.567.
        /// </summary>
        private static System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.GetCultureInfo("vi-VN");

		public ThongKeMainViewCell ()
		{
			// Must run before any property callback touches lblTen or the buttons, because those
			// fields are created here.
			InitializeComponent();
        }
        /// <summary>
        /// The callbacks on these three properties push new values into the visual elements; a null
        /// value is ignored, so the previous text stays on screen.
        /// </summary>
        public static BindableProperty TenProperty = BindableProperty.Create("Ten", typeof(string), typeof(ThongKeMainViewCell), null, BindingMode.TwoWay, propertyChanged: TenPropertyChanged);
        public static BindableProperty QuaHan_2Property = BindableProperty.Create("QuaHan_2", typeof(string), typeof(ThongKeMainViewCell), null, BindingMode.TwoWay, propertyChanged: QuaHan_2PropertyChanged);
        public static BindableProperty ConHan_2Property = BindableProperty.Create("ConHan_2", typeof(string), typeof(ThongKeMainViewCell), null, BindingMode.TwoWay, propertyChanged: ConHan_2PropertyChanged);

        /// <summary>
        /// While one of these command properties is left null, the matching tap does nothing.
        /// </summary>
        public static readonly BindableProperty TenTappedProperty = BindableProperty.Create("TenTapped", typeof(ICommand), typeof(ThongKeMainViewCell), null);
        public static readonly BindableProperty QuaHan_2TappedProperty = BindableProperty.Create("QuaHan_2Tapped", typeof(ICommand), typeof(ThongKeMainViewCell), null);
        public static readonly BindableProperty ConHan_2TappedProperty = BindableProperty.Create("ConHan_2Tapped", typeof(ICommand), typeof(ThongKeMainViewCell), null);
        /// <summary>
        /// Passed as the argument to the command executed by each of the three click handlers.
        /// </summary>
        public static readonly BindableProperty TappedCommandParamProperty = BindableProperty.Create<ThongKeMainViewCell, object>(w => w.TappedCommandParam, default(object));

        public object TappedCommandParam
        {
            get { return GetValue(TappedCommandParamProperty); }
            set { SetValue(TappedCommandParamProperty, value); }
        }

        public ICommand TenTapped
        {
            get { return (ICommand)GetValue(TenTappedProperty); }
            set { SetValue(TenTappedProperty, value); }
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
        public string QuaHan_2
        {
            get { return (string)GetValue(QuaHan_2Property); }
            set { SetValue(QuaHan_2Property, value); }
        }
        public string ConHan_2
        {
            get { return (string)GetValue(ConHan_2Property); }
            set { SetValue(ConHan_2Property, value); }
        }
        private static void TenPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ThongKeMainViewCell;
            if (control != null && newValue != null)
            {
                // Any non-null value is shown through ToString, with no number formatting.
                control.lblTen.Text = newValue.ToString();
            }
        }
        /// <summary>
        /// Converts the value to int; a positive count gets grouped text and the colour from
        /// TrangThaiColor("qh"). Zero or negative shows the raw string and enables the button,
        /// leaving TextColor as it was. A string that is not a whole number makes Convert.ToInt32
        /// throw FormatException.
        /// </summary>
        private static void QuaHan_2PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ThongKeMainViewCell;
            if (control != null && newValue != null)
            {
                int num = Convert.ToInt32(newValue);
                if (num > 0)
                {
                    control.btnQuaHan_2.IsVisible = true;
                    control.btnQuaHan_2.Text = num.ToString("#,##0.####", culture.NumberFormat);
                    control.btnQuaHan_2.TextColor = TrangThaiColor("qh");
                }
                else
                {
                    control.btnQuaHan_2.Text = newValue.ToString();
                    control.btnQuaHan_2.IsVisible = true;
                    control.btnQuaHan_2.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Same steps as QuaHan_2PropertyChanged, applied to btnConHan_2 with the "ch" colour.
        /// </summary>
        private static void ConHan_2PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ThongKeMainViewCell;
            if (control != null && newValue != null)
            {
                int num = Convert.ToInt32(newValue);
                if (num > 0)
                {
                    control.btnConHan_2.IsVisible = true;
                    control.btnConHan_2.Text = num.ToString("#,##0.####", culture.NumberFormat);
                    control.btnConHan_2.TextColor = TrangThaiColor("ch");
                }
                else
                {
                    control.btnConHan_2.Text = newValue.ToString();
                    control.btnConHan_2.IsVisible = true;
                    control.btnConHan_2.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Only "ch" maps to ColorBlue; any other string, including "qh", falls through to
        /// ColorRed. Both keys must exist in Application.Current.Resources, or the lookup throws.
        /// </summary>
        static Color TrangThaiColor(string parameter)
        {
            if (parameter == "ch")
            {
                return (Color)Application.Current.Resources["ColorBlue"];
            }
            return (Color)Application.Current.Resources["ColorRed"];
        }

        private void lblTen_Clicked(object sender, EventArgs e)
        {
            // Runs TenTapped with the row's parameter only when a command is bound; the two button
            // handlers below do the same for their own commands.
            TenTapped?.Execute(TappedCommandParam);
        }

        private void btnConHan_2_Clicked(object sender, EventArgs e)
        {
            if (ConHan_2Tapped != null)
            {
                ConHan_2Tapped.Execute(TappedCommandParam);
            }
        }

        private void btnQuaHan_2_Clicked(object sender, EventArgs e)
        {
            if (QuaHan_2Tapped != null)
            {
                QuaHan_2Tapped.Execute(TappedCommandParam);
            }
        }
    }
}

/*
 * Displays two whole-number totals, QuaHan and ConHan, as the text of the XAML buttons btnQH and
 * btnCH. Each bindable property has a change callback that parses the new string with
 * Convert.ToInt32 and writes it with Vietnamese digit grouping to its own button. A null value
 * leaves the button text unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class TongView : ContentView
    {
        public TongView()
        {
            InitializeComponent();
        }
        public static BindableProperty QuaHanProperty =
          BindableProperty.Create("QuaHan",
          typeof(string),
          typeof(TongView),
          null, propertyChanged: QuaHanPropertyChanged);

        public string QuaHan
        {
            get { return (string)GetValue(QuaHanProperty); }
            set { SetValue(QuaHanProperty, value); }
        }
        public static BindableProperty ConHanProperty =
          BindableProperty.Create("ConHan",
          typeof(string),
          typeof(TongView),
          null, propertyChanged: ConHanPropertyChanged);

        public string ConHan
        {
            get { return (string)GetValue(ConHanProperty); }
            set { SetValue(ConHanProperty, value); }
        }
        /// <summary>
        /// Shared by both callbacks; the vi-VN number format groups thousands with a dot.
        /// </summary>
        static CultureInfo culture = CultureInfo.GetCultureInfo("vi-VN");
        private static void QuaHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TongView mycontrol = bindable as TongView;
            if (mycontrol != null && newValue != null)
            {

                // Text that is not a whole number throws FormatException here.
                int n = Convert.ToInt32(newValue);
                // An int has no fraction, so the optional #### emits nothing: 1234567 becomes
                // "1.234.567".
                mycontrol.btnQH.Text = n.ToString("#,##0.####", culture.NumberFormat);
            }
        }
        private static void ConHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TongView mycontrol = bindable as TongView;
            if (mycontrol != null && newValue != null)
            {

                int n = Convert.ToInt32(newValue);
                mycontrol.btnCH.Text = n.ToString("#,##0.####", culture.NumberFormat);
            }
        }
    }
}

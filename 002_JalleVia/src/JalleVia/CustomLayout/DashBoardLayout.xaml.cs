/*
 * A StackLayout that shows a title, three counts and forwards taps to a bindable command. Each
 * bindable property's changed callback copies its new value into a label named in the XAML, so
 * bindings drive the labels without further code. TongSo fills lbl_dangxuly, ConHan fills
 * lbl_conhan and QuaHan fills lbl_quahan. GoThongKe_Tapped executes the ThongKeTapped command with
 * a null parameter.
 */
using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoardLayout : StackLayout
    {
        public DashBoardLayout()
        {
            // InitializeComponent creates the named label fields, so it must run before any label
            // is touched here or in a callback.
            InitializeComponent();
            // The int? properties default to null, and setting null again raises no change
            // callback, so a count that is never bound keeps showing this "0".
            lbl_dangxuly.Text = "0";
            lbl_conhan.Text = "0";
            lbl_quahan.Text = "0";
        }
        public string Title
        {
            set
            {
                SetValue(TitleProperty, value);
            }
            get
            {
                return (string)GetValue(TitleProperty);
            }
        }

        public static BindableProperty TitleProperty =
         BindableProperty.Create(nameof(Title),
         typeof(string),
         typeof(DashBoardLayout),
         default(string),
         propertyChanged: TitlePropertyChanged);

        private static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {

                var self = bindable as DashBoardLayout;
                // Null or empty titles are ignored, so the label keeps its earlier text: setting
                // "A" and then "" still shows "A".
                if (self != null && !string.IsNullOrEmpty((string)newValue))
                {
                    self.lbl_title.Text = (string)newValue;
                }
            }
            catch (Exception)
            {
                // Any exception in the callback is swallowed here; Debugger.Break only pauses when
                // a debugger is attached.
                Debugger.Break();
            }
        }

        public int? TongSo
        {
            set
            {
                SetValue(TongSoProperty, value);
            }
            get
            {
                return (int?)GetValue(TongSoProperty);
            }
        }

        /// <summary>
        /// The callback gets the boxed int?, so a value of 12 arrives as 12 and a null value
        /// arrives as null.
        /// </summary>
        public static BindableProperty TongSoProperty =
         BindableProperty.Create(nameof(TongSo),
         typeof(int?),
         typeof(DashBoardLayout),
         default(int?),
         propertyChanged: TongSoPropertyChanged);

        private static void TongSoPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {

                var self = bindable as DashBoardLayout;
                if (self != null)
                {
                    // Unlike the title, null is written through: changing TongSo from 5 to null
                    // sets the label text to null and blanks it instead of restoring "0".
                    self.lbl_dangxuly.Text = newValue?.ToString();
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        public int? ConHan
        {
            set
            {
                SetValue(ConHanProperty, value);
            }
            get
            {
                return (int?)GetValue(ConHanProperty);
            }
        }

        public static BindableProperty ConHanProperty =
         BindableProperty.Create(nameof(ConHan),
         typeof(int?),
         typeof(DashBoardLayout),
         default(int?),
         propertyChanged: ConHanPropertyChanged);

        private static void ConHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {

                var self = bindable as DashBoardLayout;
                if (self != null)
                {
                    // ConHan is handled like TongSo, with null clearing the label.
                    self.lbl_conhan.Text = newValue?.ToString();
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        public int? QuaHan
        {
            set
            {
                SetValue(QuaHanProperty, value);
            }
            get
            {
                return (int?)GetValue(QuaHanProperty);
            }
        }

        public static BindableProperty QuaHanProperty =
         BindableProperty.Create(nameof(QuaHan),
         typeof(int?),
         typeof(DashBoardLayout),
         default(int?),
         propertyChanged: QuaHanPropertyChanged);

        private static void QuaHanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var self = bindable as DashBoardLayout;
                if (self != null)
                {
                    // QuaHan is handled like TongSo, with null clearing the label.
                    self.lbl_quahan.Text = newValue?.ToString();
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        public Command ThongKeTapped
        {
            set
            {
                SetValue(ThongKeTappedProperty, value);
            }
            get
            {
                return (Command)GetValue(ThongKeTappedProperty);
            }
        }

        /// <summary>
        /// When no command is bound, the tap does nothing.
        /// </summary>
        private void GoThongKe_Tapped(object sender, EventArgs e)
        {
            if (ThongKeTapped != null)
            {
                ThongKeTapped.Execute(null);
            }
        }
        /// <summary>
        /// There is no default value and no change callback, so the command is only read at the
        /// moment a tap occurs.
        /// </summary>
        public static readonly BindableProperty ThongKeTappedProperty =
           BindableProperty.Create(
               nameof(ThongKeTapped),
               typeof(Command),
               typeof(DashBoardLayout));

    }
}

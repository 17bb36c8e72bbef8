/*
 * Reusable Xamarin.Forms view for one module row: a title label, a background frame, a menu glyph
 * and a hide/show glyph. Setting TenModule, BackgroundModule or IconHideShow runs a static change
 * callback that copies the new value straight into the matching named XAML element. The two tap
 * handlers each execute one bound command, both with the shared TappedCommandParam string. The
 * commands and the parameter have no change callback and are read only when a tap arrives.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrameThietLapHeThong : ContentView
    {
        public FrameThietLapHeThong()
        {
            // Must run before the next line, because it creates imgMenu and the other named
            // elements that the callbacks write to.
            InitializeComponent();
            // The menu glyph is fixed in code rather than bound, so only the hide/show glyph can
            // change from outside.
            imgMenu.Text = "\uE03B";
        }

        /// <summary>
        /// The callback fires only when the value changes, so LblTenModule keeps its XAML text
        /// until TenModule is first set to a different value.
        /// </summary>
        public static readonly BindableProperty TenModuleProperty =
            BindableProperty.Create(nameof(TenModule), typeof(string), typeof(FrameThietLapHeThong), "", BindingMode.TwoWay, propertyChanged: TenModulePropertyChanged);

        static void TenModulePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            FrameThietLapHeThong item = (FrameThietLapHeThong)bindable;
            // Null values are skipped, so setting TenModule to null leaves the previous label text
            // in place instead of clearing it.
            if (item != null && newValue != null)
            {
                item.LblTenModule.Text = newValue.ToString();
            }
        }

        public string TenModule
        {
            get { return (string)GetValue(TenModuleProperty); }
            set { SetValue(TenModuleProperty, value); }
        }



        public static readonly BindableProperty BackgroundModuleProperty =
            BindableProperty.Create(nameof(BackgroundModule), typeof(Color), typeof(FrameThietLapHeThong), default(Color), BindingMode.TwoWay, propertyChanged: BackgroundModulePropertyChanged);
        static void BackgroundModulePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            FrameThietLapHeThong item = (FrameThietLapHeThong)bindable;
            if (item != null && newValue != null)
            {
                item.frameModule.BackgroundColor = (Color)newValue;
            }
        }
        public Color BackgroundModule
        {
            get { return (Color)GetValue(BackgroundModuleProperty); }
            set { SetValue(BackgroundModuleProperty, value); }
        } 
        
        
        
        public static readonly BindableProperty IconHideShowProperty =
            BindableProperty.Create(nameof(IconHideShow), typeof(string), typeof(FrameThietLapHeThong), "", BindingMode.TwoWay, propertyChanged: IconHideShowPropertyChanged);

        static void IconHideShowPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            FrameThietLapHeThong item = (FrameThietLapHeThong)bindable;
            if (item != null && newValue != null)
            {
                item.imgHideShow.Text = newValue.ToString();
            }
        }

        public string IconHideShow
        {
            get { return (string)GetValue(IconHideShowProperty); }
            set { SetValue(IconHideShowProperty, value); }
        }


        /// <summary>
        /// Uses the generic Create overload with no change callback, so a new value takes effect
        /// only at the next tap.
        /// </summary>
        public static readonly BindableProperty TappedCommandParamProperty =
        BindableProperty.Create<FrameThietLapHeThong, string>(w => w.TappedCommandParam, default(string), BindingMode.TwoWay);
        public string TappedCommandParam
        {
            get { return (string)GetValue(TappedCommandParamProperty); }
            set { SetValue(TappedCommandParamProperty, value); }
        }

        public static readonly BindableProperty TappedCommand_ShowModalProperty =
            BindableProperty.Create(nameof(TappedCommand_ShowModal), typeof(ICommand), typeof(FrameThietLapHeThong), default(ICommand), BindingMode.TwoWay, propertyChanged: null);
        public ICommand TappedCommand_ShowModal
        {
            get { return (ICommand)GetValue(TappedCommand_ShowModalProperty); }
            set { SetValue(TappedCommand_ShowModalProperty, value); }
        }       
        
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(FrameThietLapHeThong), default(ICommand), BindingMode.TwoWay, propertyChanged: null);
        public ICommand TappedCommand
        {
            get { return (ICommand)GetValue(TappedCommandProperty); }
            set { SetValue(TappedCommandProperty, value); }
        }
        #region TapGestureRecognizer
        /// <summary>
        /// Does nothing when no command is bound; otherwise the parameter passed may be null, since
        /// its default is default(string).
        /// </summary>
        private void TapGestureRecognizer_imgMenu(object sender, EventArgs e)
        {
            if (TappedCommand_ShowModal != null)
            {
                TappedCommand_ShowModal.Execute(TappedCommandParam);
            }
        }

        /// <summary>
        /// Passes the same parameter as the menu tap, so a view model can tell the two taps apart
        /// only by which command it bound.
        /// </summary>
        private void TapGestureRecognizer_imgHideShow(object sender, EventArgs e)
        {
            if (TappedCommand != null)
            {
                TappedCommand.Execute(TappedCommandParam);
            }
        }
        #endregion

    }
}

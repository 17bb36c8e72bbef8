/*
 * Provides a reusable image view whose image, loading flag, progress settings and tap commands are
 * bindable properties, so a page or view model can drive it through data binding. Each CLR
 * property reads or writes its static BindableProperty, so values set from XAML, bindings or code
 * all end up in the same store. Two event handlers turn taps and long presses into calls on
 * whichever ICommand is bound, passing the matching parameter property.
 */
using JalleVia.Extensions;
using JalleVia.Models;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewLoading : ContentView
    {
        /// <summary>
        /// TwoWay is the default binding mode here, so changes the control writes back reach a
        /// bound source; the default null means no image until one is supplied.
        /// </summary>
        public static readonly BindableProperty ImageViewSourceProperty = BindableProperty.Create("ImageViewSource", typeof(Xamarin.Forms.ImageSource), typeof(ImageViewLoading), null, Xamarin.Forms.BindingMode.TwoWay, null, null);
        public static readonly BindableProperty TenImageProperty = BindableProperty.Create("TenImage", typeof(string), typeof(ImageViewLoading), null, Xamarin.Forms.BindingMode.TwoWay, null, null);
        /// <summary>
        /// Defaults to false until set or bound.
        /// </summary>
        public static readonly BindableProperty IsUseProgressBarProperty = BindableProperty.Create("IsUseProgressBar", typeof(bool), typeof(ImageViewLoading), false, Xamarin.Forms.BindingMode.TwoWay, null, null);
        /// <summary>
        /// Unlike its siblings, this property binds OneWay by default and registers
        /// ProgressCunrentPropertyChanged, which runs whenever the stored value changes; its
        /// default is 0.
        /// </summary>
        public static readonly BindableProperty ProgressCunrentProperty = BindableProperty.Create("ProgressCunrent", typeof(int), typeof(ImageViewLoading), 0, Xamarin.Forms.BindingMode.OneWay, null, ProgressCunrentPropertyChanged);
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create("IsLoading", typeof(bool), typeof(ImageViewLoading), false, Xamarin.Forms.BindingMode.TwoWay, null, null);
        
        public System.Windows.Input.ICommand ClickedCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ClickedCommandProperty); }
            set { SetValue(ClickedCommandProperty, value); }
        }
        /// <summary>
        /// Defaults to null, so a tap does nothing until a command is bound.
        /// </summary>
        public static readonly BindableProperty ClickedCommandProperty = Xamarin.Forms.BindableProperty.Create(nameof(ClickedCommand), typeof(System.Windows.Input.ICommand), typeof(ImageViewLoading), null, Xamarin.Forms.BindingMode.TwoWay, null, null);

        public System.Windows.Input.ICommand LongClickedCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(LongClickedCommandProperty); }
            set { SetValue(LongClickedCommandProperty, value); }
        }
        /// <summary>
        /// Kept separate from ClickedCommand, so a long press can run different logic from a plain
        /// tap.
        /// </summary>
        public static readonly BindableProperty LongClickedCommandProperty = Xamarin.Forms.BindableProperty.Create(nameof(LongClickedCommand), typeof(System.Windows.Input.ICommand), typeof(ImageViewLoading), null, Xamarin.Forms.BindingMode.TwoWay, null, null);

        public object ClickedCommandParameter
        {
            get { return GetValue(ClickedCommandParameterProperty); }
            set { SetValue(ClickedCommandParameterProperty, value); }
        }
        /// <summary>
        /// Typed as object, so any value, including null, reaches the command's Execute without
        /// change.
        /// </summary>
        public static readonly BindableProperty ClickedCommandParameterProperty = Xamarin.Forms.BindableProperty.Create(nameof(ClickedCommandParameter), typeof(object), typeof(ImageViewLoading), null, Xamarin.Forms.BindingMode.TwoWay, null, null);

        public object LongClickedCommandParameter
        {
            get { return GetValue(LongClickedCommandParameterProperty); }
            set { SetValue(LongClickedCommandParameterProperty, value); }
        }
        public static readonly BindableProperty LongClickedCommandParameterProperty = Xamarin.Forms.BindableProperty.Create(nameof(LongClickedCommandParameter), typeof(object), typeof(ImageViewLoading), null, Xamarin.Forms.BindingMode.TwoWay, null, null);

        public Xamarin.Forms.ImageSource ImageViewSource { get { return (Xamarin.Forms.ImageSource)GetValue(ImageViewSourceProperty); } set { SetValue(ImageViewSourceProperty, value); } }
        public bool IsLoading { get { return (bool)GetValue(IsLoadingProperty); } set { SetValue(IsLoadingProperty, value); } }
        public bool IsUseProgressBar { get { return (bool)GetValue(IsUseProgressBarProperty); } set { SetValue(IsUseProgressBarProperty, value); } }
        public int ProgressCunrent { get { return (int)GetValue(ProgressCunrentProperty); } set { SetValue(ProgressCunrentProperty, value); } }
        public string TenImage { get { return (string)GetValue(TenImageProperty); } set { SetValue(TenImageProperty, value); } }
        /// <summary>
        /// InitializeComponent builds the compiled XAML content and must run before any named child
        /// element is touched.
        /// </summary>
        public ImageViewLoading()
        {
            InitializeComponent();
        }

        private static void ProgressCunrentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The callback is static and receives the owning control as a BindableObject, so the
            // pattern match recovers the typed instance.
            if (bindable is ImageViewLoading imageViewLoading)
            {
            }
        }

        private void View_ClickEvent(object sender, EventArgs e)
        {
            // The null-conditional call skips execution when no command is bound; the parameter is
            // passed as currently stored, possibly null.
            ClickedCommand?.Execute(ClickedCommandParameter);
        }

        private void View_LongClickEvent(object sender, EventArgs e)
        {
            // Mirrors the click handler, using the long-press command and its own parameter, so
            // the two gestures stay independent.
            LongClickedCommand?.Execute(LongClickedCommandParameter);
        }
    }
}

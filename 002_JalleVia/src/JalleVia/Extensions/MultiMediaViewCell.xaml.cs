/*
 * Shows an image together with a loading indicator, and turns taps into a bound command call.
 * Setting MediaSource passes the string to the imgShow element. IsUploadMedia shows or hides the
 * loading element and starts or stops its animation. The tap handler runs SelectMedia with the
 * CameraModel held in Parameter as its argument.
 */
using System;
using JalleVia.Models.VPTT;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiMediaViewCell : ContentView
    {
        public MultiMediaViewCell()
        {
            // Creates the elements named in the XAML, including imgShow and loading, which the
            // change callbacks below write to.
            InitializeComponent();
        }

        /// <summary>
        /// Uses two-way binding with a null default. The change callback copies each new value onto
        /// the image.
        /// </summary>
        public static BindableProperty MediaSourceProperty = BindableProperty.Create(
                                         "MediaSource",
                                         typeof(string),
                                         typeof(MultiMediaViewCell),
                                         null,
                                         BindingMode.TwoWay,
                                         propertyChanged: MediaSourcePropertyChanged);

        private static void MediaSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (MultiMediaViewCell)bindable;
            // A null value is ignored, so clearing MediaSource leaves the previous image on
            // screen.
            if (control != null && newValue != null)
            {
                // The string is assigned as it is and converted implicitly into an image source.
                control.imgShow.Source = newValue.ToString();

            }
        }
        public string MediaSource
        {
            get { return (string)GetValue(MediaSourceProperty); }
            set { SetValue(MediaSourceProperty, value); }
        }

        /// <summary>
        /// Declared as bool, and each change is pushed to the loading element by the callback
        /// below.
        /// </summary>
        public static BindableProperty IsUploadMediaProperty = BindableProperty.Create(
                                      "IsUploadMedia",
                                      typeof(bool),
                                      typeof(MultiMediaViewCell),
                                      null,
                                      BindingMode.TwoWay,
                                      propertyChanged: IsUploadMediaPropertyChanged);

        private static void IsUploadMediaPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (MultiMediaViewCell)bindable;
            if (control != null && newValue != null)
            {
                // One flag drives both visibility and animation. For example, true shows the
                // indicator and makes it spin, and false hides and stops it.
                var isVisible = (bool)newValue;
                control.loading.IsVisible = isVisible;
                control.loading.IsRunningActivity = isVisible;
            }
        }
        public bool IsUploadMedia
        {
            get { return (bool)GetValue(IsUploadMediaProperty); }
            set { SetValue(IsUploadMediaProperty, value); }
        }

        /// <summary>
        /// Typed as Command rather than ICommand, so the bound value must be a Command.
        /// </summary>
        public static readonly BindableProperty SelectMediaProperty =
              BindableProperty.Create("SelectMedia", typeof(Command), typeof(MultiMediaViewCell), null, BindingMode.OneWay);
        public Command SelectMedia
        {
            get
            {
                return (Command)this.GetValue(SelectMediaProperty);
            }
            set
            {
                this.SetValue(SelectMediaProperty, value);
            }
        }

        /// <summary>
        /// Holds the model that is handed to SelectMedia on each tap.
        /// </summary>
        public static BindableProperty ParameterProperty = BindableProperty.Create(
                                             "Parameter",
                                             typeof(CameraModel),
                                             typeof(MultiMediaViewCell),
                                             null,
                                             BindingMode.TwoWay);
        public CameraModel Parameter
        {
            get { return (CameraModel)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }
        private void SelectMedia_Tapped(object sender, EventArgs e)
        {
            // With no command bound, a tap does nothing. Parameter is passed even when it is null.
            if (SelectMedia != null)
            {
                SelectMedia.Execute(Parameter);
            }
        }
    }
}

/*
 * Shows one media image with an upload busy indicator and passes taps on to a bound command.
 * Static change callbacks copy the bound MediaSource and IsUploadMedia values into the image and
 * activity controls named in the XAML. A tap runs SelectMedia with whatever CameraModel is bound
 * to Parameter, so Parameter should be bound for the command to get a model.
 */
using JalleVia.Models.VPTT;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaViewCell : ContentView
    {
        public static BindableProperty MediaSourceProperty = BindableProperty.Create(propertyName: nameof(MediaSource), returnType: typeof(string), declaringType: typeof(MediaViewCell), defaultValue: default(string), defaultBindingMode: BindingMode.OneWay, propertyChanged: MediaSourcePropertyChanged);
        /// <summary>
        /// Runs only when the stored value actually changes. A null new value is skipped, so
        /// setting MediaSource back to null leaves the previous image on screen.
        /// </summary>
        private static void MediaSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = bindable as MediaViewCell;
            if (_this != null && newValue != null)
            {
                // The string converts to an ImageSource implicitly. An absolute non-file URI loads
                // as a URI source; anything else, such as "photo.jpg", loads as a file.
                _this.imgMedia.Source = newValue.ToString();
            }
        }
        public string MediaSource
        {
            get { return (string)GetValue(MediaSourceProperty); }
            set { SetValue(MediaSourceProperty, value); }
        }


        public static BindableProperty IsUploadMediaProperty = BindableProperty.Create(propertyName: nameof(IsUploadMedia), returnType: typeof(bool), declaringType: typeof(MediaViewCell), defaultValue: default(bool), defaultBindingMode: BindingMode.OneWay, propertyChanged: IsUploadMediaPropertyChanged);
        /// <summary>
        /// Visibility and the running flag both follow the one value: true shows a spinning
        /// indicator, and false hides it and stops it.
        /// </summary>
        private static void IsUploadMediaPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = bindable as MediaViewCell;
            if (_this != null && newValue != null)
            {
                var value = (bool)newValue;
                _this.activityUpload.IsVisible = value;
                _this.activityUpload.IsRunningActivity = value;
            }
        }
        public bool IsUploadMedia
        {
            get { return (bool)GetValue(IsUploadMediaProperty); }
            set { SetValue(IsUploadMediaProperty, value); }
        }

        /// <summary>
        /// It has no change callback, so the command is only read when a tap happens.
        /// </summary>
        public static readonly BindableProperty SelectMediaProperty = BindableProperty.Create(propertyName: nameof(SelectMedia),
            returnType: typeof(Command),
            declaringType: typeof(MediaViewCell),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

        public Command SelectMedia
        {
            get { return (Command)GetValue(SelectMediaProperty); }
            set { SetValue(SelectMediaProperty, value); }
        }

        public static BindableProperty ParameterProperty = BindableProperty.Create(propertyName: nameof(Parameter), returnType: typeof(CameraModel), declaringType: typeof(MediaViewCell), defaultValue: default(CameraModel));

        public CameraModel Parameter
        {
            get { return (CameraModel)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }

        public MediaViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The XAML wires up this tap handler. With no command bound, the tap does nothing.
        /// Otherwise the current Parameter, which may be null, is the command argument.
        /// </summary>
        private void SelectMedia_Tapped(object sender, EventArgs e)
        {
            if (SelectMedia != null)
            {
                SelectMedia.Execute(Parameter);
            }
        }
    }
}

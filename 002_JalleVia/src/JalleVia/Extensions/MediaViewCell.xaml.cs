/*
 * Reusable content view that shows a media image, an upload activity indicator and a tap target,
 * all driven by bindable properties. Setting MediaSource pushes the string into the imgMedia
 * image, and setting IsUploadMedia toggles activityUpload. A tap runs the bound SelectMedia
 * command with the bound Parameter camera model, so the parent decides what selection does.
 */
using JalleVia.Models.VPTT;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaViewCell : ContentView
    {
        /// <summary>
        /// Two-way by default, so a value set inside the view flows back to the bound source
        /// property.
        /// </summary>
        public static BindableProperty MediaSourceProperty = BindableProperty.Create(
               propertyName: nameof(MediaSource),
               returnType: typeof(string),
           declaringType: typeof(MediaViewCell),
               defaultValue: default(string),
               defaultBindingMode: BindingMode.TwoWay,
               propertyChanged: MediaSourcePropertyChanged);
        static void MediaSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (MediaViewCell)bindable;
            // A null new value leaves the previous image in place instead of clearing it; any
            // other value goes through its string form and Xamarin.Forms' implicit
            // string-to-ImageSource conversion.
            if (control != null && newValue != null)
            {
                control.imgMedia.Source = newValue.ToString();
            }
        }
        public string MediaSource
        {
            get { return (string)GetValue(MediaSourceProperty); }
            set { SetValue(MediaSourceProperty, value); }
        }

        public static BindableProperty IsUploadMediaProperty = BindableProperty.Create(
              propertyName: nameof(IsUploadMedia),
              returnType: typeof(bool),
          declaringType: typeof(MediaViewCell),
              defaultValue: null,
              defaultBindingMode: BindingMode.TwoWay,
              propertyChanged: IsUploadMediaPropertyChanged);

        static void IsUploadMediaPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (MediaViewCell)bindable;
            if (control != null && newValue != null)
            {
                // One flag drives both visibility and spinning: true shows a running indicator,
                // false hides and stops it.
                var value = (bool)newValue;
                control.activityUpload.IsVisible = value;
                control.activityUpload.IsRunningActivity = value;
            }
        }
        public bool IsUploadMedia
        {
            get { return (bool)GetValue(IsUploadMediaProperty); }
            set { SetValue(IsUploadMediaProperty, value); }
        }

        /// <summary>
        /// Uses the default binding mode and has no change callback; it is read only when the tap
        /// handler fires.
        /// </summary>
        public static readonly BindableProperty SelectMediaProperty =
        BindableProperty.Create("SelectMedia",
                                typeof(Command),
                                typeof(MediaViewCell));
        public Command SelectMedia
        {
            get { return (Command)this.GetValue(SelectMediaProperty); }
            set { this.SetValue(SelectMediaProperty, value); }
        }

        /// <summary>
        /// Only stored for the tap handler, so it needs no change callback.
        /// </summary>
        public static BindableProperty ParameterProperty = BindableProperty.Create(
              propertyName: nameof(Parameter),
              returnType: typeof(CameraModel),
          declaringType: typeof(MediaViewCell),
              defaultValue: default(CameraModel),
              defaultBindingMode: BindingMode.TwoWay,
              propertyChanged: null);

        public CameraModel Parameter
        {
            get { return (CameraModel)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }

        public MediaViewCell()
        {
            InitializeComponent();
        }

        void SelectMedia_Tapped(object sender, EventArgs e)
        {
            // Without a bound command a tap does nothing; CanExecute is not consulted before
            // Execute.
            if (SelectMedia != null)
            {
                this.SelectMedia.Execute(Parameter);
            }
        }
    }
}

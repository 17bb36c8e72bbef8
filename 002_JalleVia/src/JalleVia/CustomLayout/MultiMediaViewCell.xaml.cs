/*
 * Shows a media thumbnail with a loading indicator and turns taps into a bound command call
 * carrying a CameraModel. Bound values pass through static change callbacks into the XAML-named
 * image and loading controls, so the view never reads them back on its own. Bindings for
 * MediaSource and IsUploadMedia drive the visuals. SelectMedia and Parameter together decide what
 * a tap does.
 */
using JalleVia.Models.VPTT;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiMediaViewCell : ContentView
    {
        public static BindableProperty MediaSourceProperty = BindableProperty.Create(propertyName: nameof(MediaSource), returnType: typeof(string), declaringType: typeof(MultiMediaViewCell), defaultValue: default(string), defaultBindingMode: BindingMode.OneWay, propertyChanged: MediaSourcePropertyChanged);
        /// <summary>
        /// A change to null is skipped, so clearing MediaSource keeps the image already shown in
        /// the image control.
        /// </summary>
        private static void MediaSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = bindable as MultiMediaViewCell;
            if (_this != null && newValue != null)
            {
                // The implicit string-to-ImageSource conversion picks a URI source for an absolute
                // non-file URI, and a file source for any other string.
                _this.imgShow.Source = newValue.ToString();
            }
        }
        public string MediaSource
        {
            get { return (string)GetValue(MediaSourceProperty); }
            set { SetValue(MediaSourceProperty, value); }
        }


        public static BindableProperty IsUploadMediaProperty = BindableProperty.Create(propertyName: nameof(IsUploadMedia), returnType: typeof(bool), declaringType: typeof(MultiMediaViewCell), defaultValue: default(bool), defaultBindingMode: BindingMode.OneWay, propertyChanged: IsUploadMediaPropertyChanged);
        /// <summary>
        /// Setting true makes the loading control visible and running. Setting false both hides it
        /// and stops it, so the two flags never disagree.
        /// </summary>
        private static void IsUploadMediaPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var _this = bindable as MultiMediaViewCell;
            if (_this != null && newValue != null)
            {
                var value = (bool)newValue;
                _this.loading.IsVisible = value;
                _this.loading.IsRunningActivity = value;
            }
        }
        public bool IsUploadMedia
        {
            get { return (bool)GetValue(IsUploadMediaProperty); }
            set { SetValue(IsUploadMediaProperty, value); }
        }

        /// <summary>
        /// It is only read when a tap happens, so rebinding it needs no callback to take effect.
        /// </summary>
        public static readonly BindableProperty SelectMediaProperty = BindableProperty.Create(propertyName: nameof(SelectMedia),
            returnType: typeof(Command),
            declaringType: typeof(MultiMediaViewCell),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

        public Command SelectMedia
        {
            get { return (Command)GetValue(SelectMediaProperty); }
            set { SetValue(SelectMediaProperty, value); }
        }

        public static BindableProperty ParameterProperty = BindableProperty.Create(propertyName: nameof(Parameter), returnType: typeof(CameraModel), declaringType: typeof(MultiMediaViewCell), defaultValue: default(CameraModel));

        public CameraModel Parameter
        {
            get { return (CameraModel)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }

        public MultiMediaViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised by the tap gesture declared in the XAML. Nothing runs if SelectMedia is unset.
        /// Otherwise the command receives the current Parameter, which is null unless Parameter was
        /// bound.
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

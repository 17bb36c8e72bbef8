/*
 * A reusable media control that lets a page bind a collection and four commands into its markup.
 * The code only registers five bindable properties with their wrappers and loads the XAML in the
 * constructor; it handles no taps and holds no state of its own beyond those values.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.Commons
{
    /// <summary>
    /// The photos and videos attached to a record: a button that adds one (CommandAddImage) and the
    /// list of ItemSource, each opened by CommandClickImage and removed by CommandDelete.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewCommon : ContentView
    {
        /// <summary>
        /// Registered without default values, so every property starts null and binds one way by
        /// default; nameof keeps each registered name equal to its wrapper's name, which binding by
        /// name relies on.
        /// </summary>
        public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource), typeof(IEnumerable), typeof(ImageViewCommon));
        public static readonly BindableProperty CommandAddImageProperty = BindableProperty.Create(nameof(CommandAddImage), typeof(ICommand), typeof(ImageViewCommon));
        public static readonly BindableProperty CommandClickImageProperty = BindableProperty.Create(nameof(CommandClickImage), typeof(ICommand), typeof(ImageViewCommon));
        public static readonly BindableProperty CommandDeleteProperty = BindableProperty.Create(nameof(CommandDelete), typeof(ICommand), typeof(ImageViewCommon));
        public static readonly BindableProperty CommandUploadProperty = BindableProperty.Create(nameof(CommandUpload), typeof(ICommand), typeof(ImageViewCommon));

        /// <summary>
        /// The wrappers only read and write the bindable store, so values set in XAML, from code or
        /// through bindings all land in the same place.
        /// </summary>
        public IEnumerable ItemSource { get => (IEnumerable)GetValue(ItemSourceProperty); set => SetValue(ItemSourceProperty, value); }
        public ICommand CommandAddImage { get => (ICommand)GetValue(CommandAddImageProperty); set => SetValue(CommandAddImageProperty, value); }
        public ICommand CommandClickImage { get => (ICommand)GetValue(CommandClickImageProperty); set => SetValue(CommandClickImageProperty, value); }
        public ICommand CommandDelete { get => (ICommand)GetValue(CommandDeleteProperty); set => SetValue(CommandDeleteProperty, value); }
        public ICommand CommandUpload { get => (ICommand)GetValue(CommandUploadProperty); set => SetValue(CommandUploadProperty, value); }

        public ImageViewCommon()
        {
            InitializeComponent();
        }
    }
}

/*
 * Loads this compiled XAML style dictionary, then sets a shared, mostly opaque gray color in the
 * application-wide resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QLXayDungStyles : ResourceDictionary
    {
        public QLXayDungStyles()
        {
            InitializeComponent();

            // Alpha 216 of 255 makes the gray about 85% opaque; each new instance rewrites this
            // app-wide key.
            Application.Current.Resources["ColorTransparentGray"] = Color.FromRgba(97, 97, 97, 216);
        }
    }
}

/*
 * Code-behind whose constructor builds the view from XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatModalImageView
    {
        public ChatModalImageView()
        {
            InitializeComponent();
        }
    }
}

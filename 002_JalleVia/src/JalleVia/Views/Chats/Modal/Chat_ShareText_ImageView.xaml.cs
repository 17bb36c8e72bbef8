/*
 * Code-behind for a XAML page whose constructor only loads the compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chat_ShareText_ImageView : ContentPage
    {
        public Chat_ShareText_ImageView()
        {
            // Creates the controls declared in the XAML; named elements stay unset until this
            // runs.
            InitializeComponent();
        }
    }
}

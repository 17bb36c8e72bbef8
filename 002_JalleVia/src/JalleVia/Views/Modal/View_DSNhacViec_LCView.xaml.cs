using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Modal
{
    /// <summary>The user's reminders in the device calendar, with complete, edit and delete on each (View_DSNhacViec_LCViewModel).</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_DSNhacViec_LCView : ContentPage
    {
        public View_DSNhacViec_LCView()
        {
            InitializeComponent();
        }
    }
}

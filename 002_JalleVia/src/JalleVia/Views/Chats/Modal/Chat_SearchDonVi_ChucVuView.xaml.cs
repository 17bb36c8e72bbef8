/*
 * Code-behind for a XAML page whose only work is loading its compiled markup on construction.
 */
using JalleVia.ViewModels.Chats.Modal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.Views.Chats;
using ShareXayDung;
using System.Net.Http;

namespace JalleVia.Views.Chats.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chat_SearchDonVi_ChucVuView : ContentPage
    {
        public Chat_SearchDonVi_ChucVuView()
        {
            // Builds the page's elements from the XAML, so named controls exist only after this
            // call.
            InitializeComponent();
        }
    }
}

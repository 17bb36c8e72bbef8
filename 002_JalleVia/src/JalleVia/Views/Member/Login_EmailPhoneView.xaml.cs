using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Member
{
    /// <summary>First sign-in: the e-mail and phone that the activation code goes to (Login_EmailPhoneViewModel).</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login_EmailPhoneView : ContentPage
    {
        public Login_EmailPhoneView()
        {
            InitializeComponent();
        }
    }
}

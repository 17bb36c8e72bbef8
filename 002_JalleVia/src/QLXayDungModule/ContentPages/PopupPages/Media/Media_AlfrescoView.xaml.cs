using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PopupPages.Media
{
    /// <summary>
    /// Trang view image
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ContentPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Media_AlfrescoView : ContentPage
    {
	#region Contructor
	/// <summary>
	/// Initializes a new instance of the <see cref="Media_AlfrescoView" /> class.
	/// </summary>
	public Media_AlfrescoView() {
	    // Builds the XAML content; the image appears only after a BindingContext exposing ImageURL
	    // is set.
	    InitializeComponent();
	}
	#endregion
    }
}

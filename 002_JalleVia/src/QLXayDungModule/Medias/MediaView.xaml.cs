/*
 * Defines a Xamarin.Forms page whose layout comes entirely from its paired XAML markup.
 */
using Xamarin.Forms;

namespace QLXayDungModule.Medias
{
    public partial class MediaView : ContentPage
    {
        public MediaView()
        {
            InitializeComponent();
        }
    }
}

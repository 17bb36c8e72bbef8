/*
 * A Xamarin.Forms page built from compiled XAML; its constructor does nothing but load that
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.ViewModels.CaiDat;
using JalleVia.Models;

namespace JalleVia.Views.CaiDat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Reply_GopYView : ContentPage
    {
      
        public Reply_GopYView()
        {          
            // Builds the controls declared in the XAML, which must happen before any named element
            // is used.
            InitializeComponent();
           
        }
    }
}

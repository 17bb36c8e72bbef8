/*
 * Code-behind for a XAML-compiled page; its constructor just builds the layout declared in markup.
 */
using JalleVia.ModelData;
using JalleVia.SingleTon;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.DatDai
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatDaiMain : ContentPage
    {
        public DatDaiMain()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }
    }
}

/*
 * Xamarin.Forms page code-behind whose only work is loading its compiled XAML layout.
 */
using JalleVia.Converters;
using JalleVia.Extensions;
using JalleVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_ListByLinhVucView : ContentPage
    {
        public Iso_ListByLinhVucView()
        {
            // Named XAML elements exist only after this call.
            InitializeComponent();
        }
    }
}

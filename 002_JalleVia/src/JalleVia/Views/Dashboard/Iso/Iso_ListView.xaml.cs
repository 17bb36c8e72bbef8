/*
 * Code-behind for a XAML page that builds its controls at construction and clears the list's
 * selection after each item tap.
 */
using System.CodeDom.Compiler;
using JalleVia.CustomCell.Partial;
using JalleVia.Effects;
using JalleVia.Extensions;
using JalleVia.Converters;
using JalleVia.InfiniteScrolling;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_ListView : ContentPage
    {
        public Iso_ListView()
        {
            // Builds the page from its compiled XAML and sets the listIso field, which the tap
            // handler uses.
            InitializeComponent();
        }

        private void listIso_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Resetting the selection leaves no row shown as selected after a tap.
            listIso.SelectedItem = null;
        }
    }
}

/*
 * Xamarin.Forms page code-behind whose selection handler clears the list's selection after each
 * pick.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiDao_ListView : ContentPage
    {
        public ChiDao_ListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resetting SelectedItem to null lets the same row fire a selection change again when
        /// tapped.
        /// </summary>
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}

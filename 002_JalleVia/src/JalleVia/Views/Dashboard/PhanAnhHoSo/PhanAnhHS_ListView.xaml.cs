/*
 * Code-behind for a list page: tapping a row clears its selection, and tapping a label broadcasts
 * that label's second span text with the tap's parameter through MessagingCenter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.PhanAnhHoSo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhanAnhHS_ListView : ContentPage
	{
		public PhanAnhHS_ListView()
		{
			InitializeComponent();
		}

        private void listPhanAnhHS_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection removes the row highlight after each tap.
            listPhanAnhHS.SelectedItem = null;
        }

        private void XemTepTin_Tapped(object sender, EventArgs e)
        {
            Label lb = (Label)sender;
            TappedEventArgs ee = (TappedEventArgs)e;
            // The label's formatted text needs at least two spans, or this indexing throws.
            string text = lb.FormattedText.Spans[1].Text;
            if (text != null)
            {
                // Subscribers need string sender and string argument types to receive this.
                MessagingCenter.Send(text, "TepTin", ee.Parameter.ToString());
            }
		}
	}
}

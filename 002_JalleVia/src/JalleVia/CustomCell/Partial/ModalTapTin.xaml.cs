/*
 * A Xamarin.Forms view whose close handler re-raises HideModalFile, leaving the hiding to
 * subscribers.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomCell.Partial
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalTapTin : ContentView
    {
        public event EventHandler HideModalFile;
        public ModalTapTin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the original sender and arguments through unchanged.
        /// </summary>
        void ClosedFile(object sender, EventArgs e)
        {
            HideModalFile(sender, e);
        }
    }
}

/*
 * Code-behind for a page that loads its compiled XAML and forwards radio-button checks to the
 * bound view model's pass or fail command, passing the item bound to the checked button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;






namespace QLXayDungModule.ContentPages.SuaChua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThamDinhView : ContentPage
    {
    
        public ThamDinhView()
        {
           
            InitializeComponent();
        }

        // The radio buttons of Xamarin.Forms 5 have no Command: a check runs the view model's rating command.
        void HangMucDat_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Only a check (e.Value true) runs the command, so unchecking a button does not record
            // a rating.
            if (e.Value) ((ThamDinhViewModel)BindingContext).CheckBoxHangMucTrueCommand.Execute(((BindableObject)sender).BindingContext);
        }

        /// <summary>
        /// Mirrors the handler above for the fail rating.
        /// </summary>
        void HangMucKhongDat_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.Value) ((ThamDinhViewModel)BindingContext).CheckBoxHangMucFalseCommand.Execute(((BindableObject)sender).BindingContext);
        }


    }
}

/*
 * Reusable search bar view: the bindable SearchCommand receives the current text of keySearch when
 * the search handler runs, and the cancel handler raises CancelClick before clearing that text.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchView : ContentView
    {
        /// <summary>
        /// Defaults to null, so searching does nothing until a command is bound.
        /// </summary>
        public static BindableProperty SearchCommandProperty =
            BindableProperty.Create(
                propertyName: "SearchCommand",
                returnType: typeof(Command),
                declaringType: typeof(SearchView),
                defaultValue: null);

        public Command SearchCommand
        {
            get { return (Command)(GetValue(SearchCommandProperty)); }
            set { SetValue(SearchCommandProperty, value); }
        }
        public event EventHandler CancelClick;
        public SearchView()
        {
            InitializeComponent();
        }

        void SearchCommand_Clicked(System.Object sender, System.EventArgs e)
        {
            SearchCommand?.Execute(keySearch.Text);
        }

        void btn_cancel_Clicked(System.Object sender, System.EventArgs e)
        {
            // Subscribers are notified before the text is cleared; with none attached, only the
            // clear happens.
            CancelClick?.Invoke(sender, e);
            keySearch.Text = string.Empty;
        }
    }
}

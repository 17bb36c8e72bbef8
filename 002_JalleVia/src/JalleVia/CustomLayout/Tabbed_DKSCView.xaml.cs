/*
 * Renders a row of up to three tab buttons whose labels, selected tab and tap command come from
 * bindable properties. Setting a label property copies its text onto the matching button through
 * OnPropertyChanged. Changing TapActive to "1", "2" or "3" highlights that button in white on blue
 * and gives the other two blue text on a transparent background. A click on a tab that is not
 * already active repaints the buttons at once, then runs TappedCommand with that tab's number as a
 * string.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;


namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tabbed_DKSCView : ContentView
    {
        /// <summary>
        /// Label for the third button; when it is null or empty at the moment TapActive changes,
        /// the third button is hidden.
        /// </summary>
        public static readonly BindableProperty TextTap3Property = BindableProperty.Create("TextTap3", typeof(string), typeof(Tabbed_DKSCView), "", BindingMode.TwoWay, null, null, null, null, null);
        public static readonly BindableProperty TextTap1Property = BindableProperty.Create("TextTap1", typeof(string), typeof(Tabbed_DKSCView), "", BindingMode.TwoWay, null, null, null, null, null);
        public static readonly BindableProperty TextTap2Property = BindableProperty.Create("TextTap2", typeof(string), typeof(Tabbed_DKSCView), "", BindingMode.TwoWay, null, null, null, null, null);

        /// <summary>
        /// Holds the selected tab as "1", "2" or "3"; the change callback only runs when the value
        /// actually changes, so the default "" never triggers it.
        /// </summary>
        public static readonly BindableProperty TapActiveProperty = BindableProperty.Create("TapActive", typeof(string), typeof(Tabbed_DKSCView), "", BindingMode.TwoWay, null, TapActivePropertyChanged, null, null, null);

        /// <summary>
        /// Command run by the click handlers with the tapped tab's number; with no command bound,
        /// clicks do nothing at all.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create("TappedCommand", typeof(ICommand), typeof(Tabbed_DKSCView), null, BindingMode.TwoWay, null, null, null, null, null);

        public Tabbed_DKSCView()
        {
            InitializeComponent();
        }
        public String TextTap3
        {
            get { return (String)GetValue(Tabbed_DKSCView.TextTap3Property); }
            set
            {
                SetValue(Tabbed_DKSCView.TextTap3Property, value);
            }
        }
        public String TextTap1
        {
            get { return (String)GetValue(Tabbed_DKSCView.TextTap1Property); }
            set
            {
                SetValue(Tabbed_DKSCView.TextTap1Property, value);
            }
        }
        public String TextTap2
        {
            get { return (String)GetValue(Tabbed_DKSCView.TextTap2Property); }
            set
            {
                SetValue(Tabbed_DKSCView.TextTap2Property, value);
            }
        }

        /// <summary>
        /// Repaints the buttons for the new TapActive value, then decides whether the third button
        /// is shown. For example, "2" makes button 2 white on #1E88E5 and buttons 1 and 3 #1E88E5
        /// on transparent. Any value other than "1", "2" or "3" leaves the colors as they were.
        /// </summary>
        static void TapActivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            Tabbed_DKSCView view = (Tabbed_DKSCView)bindable;

            if (view != null && newValue != null)
            {
                if (newValue != null)
                {
                    switch (newValue.ToString())
                    {
                        case "1":
                            view.TextTap1_Btn.TextColor = Color.White;
                            view.TextTap1_Btn.BackgroundColor = Color.FromHex("#1E88E5");

                            view.TextTap2_Btn.TextColor = Color.FromHex("#1E88E5");
                            view.TextTap2_Btn.BackgroundColor = Color.Transparent;

                            view.TextTap3_Btn.TextColor = Color.FromHex("#1E88E5");
                            view.TextTap3_Btn.BackgroundColor = Color.Transparent;
                            break;

                        case "2":

                            view.TextTap2_Btn.TextColor = Color.White;
                            view.TextTap2_Btn.BackgroundColor = Color.FromHex("#1E88E5");

                            view.TextTap1_Btn.TextColor = Color.FromHex("#1E88E5");
                            view.TextTap1_Btn.BackgroundColor = Color.Transparent;

                            view.TextTap3_Btn.TextColor = Color.FromHex("#1E88E5");
                            view.TextTap3_Btn.BackgroundColor = Color.Transparent;

                            break;
                        case "3":

                            view.TextTap3_Btn.TextColor = Color.White;
                            view.TextTap3_Btn.BackgroundColor = Color.FromHex("#1E88E5");

                            view.TextTap1_Btn.TextColor = Color.FromHex("#1E88E5");
                            view.TextTap1_Btn.BackgroundColor = Color.Transparent;

                            view.TextTap2_Btn.TextColor = Color.FromHex("#1E88E5");
                            view.TextTap2_Btn.BackgroundColor = Color.Transparent;

                            break;
                    }
                }

                // TextTap3 is read at the moment TapActive changes, so it must already be set by
                // then; setting it later neither hides nor reshows the button.
                if (String.IsNullOrEmpty(view.TextTap3))
                {
                    view.TextTap3_Btn.IsVisible = false;
                    // Returning here skips the font size step, so with an empty third label all
                    // buttons keep their existing font size.
                    return;
                }
                // Only reached when a third label exists; all three buttons then get the same size
                // of 14.
                view.TextTap1_Btn.FontSize = 14;
                view.TextTap2_Btn.FontSize = 14;
                view.TextTap3_Btn.FontSize = 14;


            }
        }
        public String TapActive
        {
            get { return (String)GetValue(Tabbed_DKSCView.TapActiveProperty); }
            set
            {
                SetValue(Tabbed_DKSCView.TapActiveProperty, value);
            }
        }
        public ICommand TappedCommand
        {
            get { return (ICommand)GetValue(Tabbed_DKSCView.TappedCommandProperty); }
            set
            {
                SetValue(Tabbed_DKSCView.TappedCommandProperty, value);
            }
        }

        /// <summary>
        /// Runs for every property change, so the base call must come first to keep the normal
        /// notifications; only the three label properties are handled here.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == Tabbed_DKSCView.TextTap1Property.PropertyName)
            {
                TextTap1_Btn.Text = this.TextTap1;
            }
            if (propertyName == Tabbed_DKSCView.TextTap2Property.PropertyName)
            {
                TextTap2_Btn.Text = this.TextTap2;
            }
            if (propertyName == Tabbed_DKSCView.TextTap3Property.PropertyName)
            {
                TextTap3_Btn.Text = this.TextTap3;
            }
        }
        /// <summary>
        /// Repaints the tabs itself instead of going through TapActive. TapActive is not assigned
        /// here, so repeated clicks on this button keep running the command until TapActive becomes
        /// "1".
        /// </summary>
        private void TextTap1_Btn_Clicked(object sender, EventArgs e)
        {
            if (TappedCommand != null)
            {
                // Skips both the repaint and the command when this tab is already the active one.
                if (TapActive != "1")
                {
                    TextTap1_Btn.TextColor = Color.White;
                    TextTap1_Btn.BackgroundColor = Color.FromHex("#1E88E5");

                    TextTap2_Btn.TextColor = Color.FromHex("#1E88E5");
                    TextTap2_Btn.BackgroundColor = Color.Transparent;

                    TextTap3_Btn.TextColor = Color.FromHex("#1E88E5");
                    TextTap3_Btn.BackgroundColor = Color.Transparent;

                    // The colors are already changed before the command runs, so the row shows tab
                    // 1 as selected even if the command does nothing.
                    TappedCommand.Execute("1");
                }
            }
        }

        /// <summary>
        /// Same flow as the first button, for tab "2": it repaints and then runs the command only
        /// when a command is bound and TapActive is not already "2".
        /// </summary>
        private void TextTap2_Btn_Clicked(object sender, EventArgs e)
        {
            if (TappedCommand != null)
            {
                if (TapActive != "2")
                {
                    TextTap2_Btn.TextColor = Color.White;
                    TextTap2_Btn.BackgroundColor = Color.FromHex("#1E88E5");

                    TextTap1_Btn.TextColor = Color.FromHex("#1E88E5");
                    TextTap1_Btn.BackgroundColor = Color.Transparent;

                    TextTap3_Btn.TextColor = Color.FromHex("#1E88E5");
                    TextTap3_Btn.BackgroundColor = Color.Transparent;

                    TappedCommand.Execute("2");
                }
            }
        }

        /// <summary>
        /// Same flow for tab "3"; this still runs if the third button is visible and clicked,
        /// regardless of how TextTap3 is set.
        /// </summary>
        private void TextTap3_Btn_Clicked(object sender, EventArgs e)
        {
            if (TappedCommand != null)
            {
                if (TapActive != "3")
                {
                    TextTap3_Btn.TextColor = Color.White;
                    TextTap3_Btn.BackgroundColor = Color.FromHex("#1E88E5");

                    TextTap1_Btn.TextColor = Color.FromHex("#1E88E5");
                    TextTap1_Btn.BackgroundColor = Color.Transparent;

                    TextTap2_Btn.TextColor = Color.FromHex("#1E88E5");
                    TextTap2_Btn.BackgroundColor = Color.Transparent;

                    TappedCommand.Execute("3");
                }
            }
        }
    }
}

/*
 * Builds a bordered card in code, with a large icon label above a bold centred title label. Each
 * bindable property's changed handler copies the new string straight into its label, so the labels
 * change only when a property changes.
 */
using Xamarin.Forms;

namespace JalleVia.Extensions
{
    /// <summary>
    /// A tile of the statistics menu: an icon (TitleImage, a MaterialIcons glyph) above its title
    /// (TitleText); the page adds the tap that opens the statistic.
    /// </summary>
    public class FrameThongKeView : Frame
    {
        /// <summary>
        /// The default is null, so the handler does not run until a different value is assigned,
        /// and until then the title label stays empty.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(nameof(TitleText), typeof(string), typeof(FrameThongKeView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((FrameThongKeView)bindable).title.Text = (string)newValue);

        public static readonly BindableProperty TitleImageProperty =
            BindableProperty.Create(nameof(TitleImage), typeof(string), typeof(FrameThongKeView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((FrameThongKeView)bindable).icon.Text = (string)newValue);

        private readonly Label icon;
        private readonly Label title;

        public FrameThongKeView()
        {
            Margin = new Thickness(5);
            Padding = new Thickness(5);
            CornerRadius = 5;
            HasShadow = false;
            BorderColor = Color.FromHex("#DDDDDD");
            icon = new Label { FontSize = 40, HorizontalOptions = LayoutOptions.Center };
            // Dynamic resources keep the icon's font and colour in step with the app's
            // MaterialIcons and ColorPrimary entries, even if those entries are replaced at run
            // time.
            icon.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
            icon.SetDynamicResource(Label.TextColorProperty, "ColorPrimary");
            title = new Label { FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center };
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { icon, title }
            };
        }

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public string TitleImage
        {
            get => (string)GetValue(TitleImageProperty);
            set => SetValue(TitleImageProperty, value);
        }
    }
}

/*
 * Builds the item template for the status list and resolves colors by resource key. Each item
 * nests a centered label bound to TenTinhTrang inside a bordered frame, which sits inside a
 * tappable TappedViewAnimation. Data triggers on the item's IsSelected restyle the label and
 * frame. A tap runs the page view model's SelectedTinhTrangCommand with the item as parameter.
 * FindStaticResource supplies the colors, checking page resources before application resources.
 */
using QLXayDungModule.Controls;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
	public partial class DanhSachTraCuuView : ContentPage
	{
        private DataTemplate CreateTinhTrangItemTemplate()
        {
            // The factory lambda runs for every generated item, so each item gets its own label,
            // frame and trigger instances.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    TextColor = (Color)FindStaticResource("ColorBlack"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, new Binding("TenTinhTrang"));
                // When IsSelected matches, the text turns white so it stays readable on the green
                // frame background set below.
                var labelTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True"
                };
                labelTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
                label.Triggers.Add(labelTrigger);

                var frame = new Frame
                {
                    BorderColor = (Color)FindStaticResource("ColorGrey"),
                    BackgroundColor = Color.White,
                    HasShadow = false,
                    HeightRequest = 50,
                    Padding = new Thickness(2)
                };
                var frameTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True"
                };
                frameTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.White });
                // Setter.Value is an object, so the looked-up resource is passed without the Color
                // cast used elsewhere.
                frameTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindStaticResource("ColorGreen") });
                frame.Triggers.Add(frameTrigger);
                frame.Content = label;

                var item = new TappedViewAnimation
                {
                    Padding = new Thickness(3)
                };
                // The source is the page, so the path reads the page's BindingContext, not the
                // item's, while the "." binding below passes the item itself as the parameter.
                item.SetBinding(TappedViewAnimation.CommandProperty, new Binding("BindingContext.SelectedTinhTrangCommand", source: this));
                item.SetBinding(TappedViewAnimation.CommandParameterProperty, new Binding("."));
                item.Content = frame;
                return item;
            });
        }

        /// <summary>
        /// Page resources win over application resources. The fallback uses the indexer without a
        /// check, so a key missing from both dictionaries throws.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
	}
}

/*
 * Builds the dashboard's NhacViec module as a ViewCell in code rather than XAML. The cell holds a
 * styled frame with a header (a bound title and a round add button) above a body that holds both
 * an empty-result view and a card carousel. Styles and colours are looked up through
 * GetStaticResource, first on the page and then at application level. Header bindings use
 * dashboardlst as their source, while the body's bindings use whatever BindingContext the cell
 * inherits. Named elements are registered in a NameScope attached to the cell, and each carousel
 * card is built by CreateNhacViecItem.
 */
using JalleVia.Controls;
using JalleVia.Converters;
using JalleVia.CustomLayout;
using JalleVia.Reports;
using JalleVia.ViewModels.Main;
using Syncfusion.SfChart.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.Views.Main
{
    public partial class DashBoard : ContentPage
    {
        private object GetStaticResource(string key)
        {
            // Page-level resources win over application-level ones with the same key; a key found
            // in neither falls through to the application indexer, which throws rather than
            // returning null.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private ViewCell LoadNhacViecTemplate()
        {
            var cell = new ViewCell();
            // Attaching a NameScope to the cell scopes the names registered below to this cell, so
            // each cell keeps its own btnThemNhacViec and csel_nhacviec.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            var moduleFrame = new MaterialFrame
            {
                Style = (Style)GetStaticResource("FrameDashboardModule")
            };
            var moduleContent = new StackLayout();

            var header = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                BackgroundColor = Color.White
            };

            var title = new Label
            {
                Style = (Style)GetStaticResource("LabelTitleDashboardModule"),
                VerticalOptions = LayoutOptions.Center
            };
            // The source is dashboardlst, so the title follows that control's BindingContext
            // rather than the item bound to this cell.
            title.SetBinding(Label.TextProperty, new Binding("BindingContext.TitleNhacViec", source: dashboardlst));
            header.Children.Add(title);

            var addFrame = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = (Color)GetStaticResource("ColorPrimary"),
                WidthRequest = 36,
                HeightRequest = 36,
                CornerRadius = 18,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HasShadow = Device.RuntimePlatform == Device.Android
            };
            var addTap = new TapGestureRecognizer();
            addTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ThemNhacViecCommand", source: dashboardlst));
            addFrame.GestureRecognizers.Add(addTap);

            var btnThemNhacViec = new Image
            {
                StyleId = "btnThemNhacViec",
                Source = "ic_plus_white.png",
                WidthRequest = 24,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center
            };
            ((INameScope)nameScope).RegisterName("btnThemNhacViec", btnThemNhacViec);
            addFrame.Content = btnThemNhacViec;
            header.Children.Add(addFrame);
            moduleContent.Children.Add(header);

            var body = new StackLayout();

            var noResultView = new KhongCoKetQuaView
            {
                IsVisible = false
            };
            // A MultiTrigger applies its setters only while every condition matches, so the
            // empty-result view appears only when both converted values equal "False"; otherwise
            // it keeps IsVisible = false.
            var noResultTrigger = new MultiTrigger(typeof(ContentView));
            noResultTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("lstNhacViec", converter: new CheckNullListObjConverter(), converterParameter: "local"),
                Value = "False"
            });
            // Unlike the first condition, this one checks DanhSachNhacViec with the "db"
            // parameter, so a non-empty result here keeps the empty view hidden even when
            // lstNhacViec is empty.
            noResultTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("DanhSachNhacViec", converter: new CheckNullListObjConverter(), converterParameter: "db"),
                Value = "False"
            });
            noResultTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.IsVisibleProperty,
                Value = true
            });
            noResultView.Triggers.Add(noResultTrigger);
            body.Children.Add(noResultView);

            var nhacViecCarousel = new PanCardView.CarouselView
            {
                StyleId = "csel_nhacviec"
            };
            ((INameScope)nameScope).RegisterName("csel_nhacviec", nhacViecCarousel);
            nhacViecCarousel.SetBinding(PanCardView.CardsView.ItemsSourceProperty, new Binding("lstNhacViec"));
            // Visibility uses the same converter and parameter as the first trigger condition, so
            // the carousel and the empty view react to the same lstNhacViec test.
            nhacViecCarousel.SetBinding(VisualElement.IsVisibleProperty, new Binding("lstNhacViec", converter: new CheckNullListObjConverter(), converterParameter: "local"));
            nhacViecCarousel.SetValue(PanCardView.CardsView.SlideShowDurationProperty, 3000);
            // The carousel starts on the first card.
            nhacViecCarousel.SetValue(PanCardView.CardsView.SelectedIndexProperty, 0);
            // The template uses a factory, so every card is created fresh by CreateNhacViecItem.
            nhacViecCarousel.SetValue(PanCardView.CardsView.ItemTemplateProperty, new DataTemplate(CreateNhacViecItem));
            body.Children.Add(nhacViecCarousel);

            moduleContent.Children.Add(body);
            moduleFrame.Content = moduleContent;
            cell.View = moduleFrame;
            return cell;
        }
    }
}

/*
 * Builds, in code, a list cell template for the assigned-work card ("GIAO VIỆC"). The card has a
 * header with an icon, a title and a round add button, then a tappable line showing the soon-due
 * count, then three count columns for total, in-date and overdue work. Commands and the add
 * button's visibility bind through dashboardlst's BindingContext, so they reach the page-level
 * context. The count texts bind to the cell's own item. Styles, fonts and colours are looked up by
 * key with FindResource, page resources first and then application resources.
 */
namespace JalleVia.Views.Main
{
    using System;
    using System.Net.Http;
    using Xamarin.Forms;
    using Prism.Unity;
    using Prism.Services;
    using Model.XacThuc;
    using ViewModels.Main;
    using Model.Main.DashBoard;
    using Helper.DependencyService;
    using JalleVia.Services;
    using JalleVia.Controls;
    using Newtonsoft.Json;
    using Syncfusion.ListView.XForms;
    using Plugin.Media;
    using Plugin.Media.Abstractions;
    using Helper;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
        public DashBoard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The factory lambda runs once per cell the list creates, so each cell gets its own fresh
        /// controls and gesture recognizers rather than sharing instances.
        /// </summary>
        private DataTemplate CreateGiaoViecTemplate()
        {
            return new DataTemplate(() =>
            {
                var header = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                header.Children.Add(new Label
                {
                    Text = "notifications",
                    FontFamily = FindResource<string>("MaterialIcons"),
                    TextColor = FindResource<Color>("BorderBottom"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 24,
                    WidthRequest = 28
                });
                header.Children.Add(new Label
                {
                    Text = "GIAO VIỆC",
                    Style = FindResource<Style>("LabelTitleDashboardModule")
                });

                var addTap = new TapGestureRecognizer();
                // A cell's BindingContext is its list item, so the command is reached through the
                // list's BindingContext by naming dashboardlst as the binding source.
                addTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoThemGiaoViec", source: dashboardlst));
                // A 36 by 36 frame with corner radius 18 renders as a circle, and it casts a
                // shadow only on Android.
                var addFrame = new Frame
                {
                    Padding = new Thickness(0),
                    BackgroundColor = FindResource<Color>("ColorPrimary"),
                    WidthRequest = 36,
                    HeightRequest = 36,
                    CornerRadius = 18,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HasShadow = Device.RuntimePlatform == Device.Android,
                    Content = new Image
                    {
                        Source = "ic_plus_white.png",
                        WidthRequest = 24,
                        HeightRequest = 24,
                        HorizontalOptions = LayoutOptions.Center
                    }
                };
                // The add button shows or hides according to IsThemViec on the list's context, not
                // on the item.
                addFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsThemViec", source: dashboardlst));
                addFrame.GestureRecognizers.Add(addTap);
                header.Children.Add(addFrame);

                // All three tappable parts share the GoGiaoViec command and tell themselves apart
                // by parameter: "STH" here, "CH" and "QH" for the in-date and overdue columns.
                var dueTap = new TapGestureRecognizer { CommandParameter = "STH" };
                dueTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoGiaoViec", source: dashboardlst));
                var dueCount = new Span
                {
                    FontSize = 36,
                    FontFamily = FindResource<string>("BoldFont"),
                    TextColor = Color.FromHex("#FF9F43")
                };
                // With no source given, SapDenHan is read from the cell's item, while the literal
                // prefix span next to it stays fixed.
                dueCount.SetBinding(Span.TextProperty, "SapDenHan");
                var dueText = new FormattedString();
                dueText.Spans.Add(new Span { Text = "Công việc sắp đến hạn: " });
                dueText.Spans.Add(dueCount);
                var dueLabel = new Label { FormattedText = dueText };
                dueLabel.GestureRecognizers.Add(dueTap);

                var counts = new FlexLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    JustifyContent = FlexJustify.Center,
                    HeightRequest = 100,
                    AlignItems = FlexAlignItems.Stretch
                };
                // The total column passes a null parameter, so CreateGiaoViecColumn adds no tap
                // recognizer to it and it does not react to taps.
                counts.Children.Add(CreateGiaoViecColumn("TỔNG", "Tong", "ColorGiaoViecGreen", Color.FromHex("#F2FAF4"), null));
                counts.Children.Add(CreateGiaoViecColumn("CÒN HẠN", "ConHan", "ColorGiaoViecBlue", Color.FromHex("#EAF0FF"), "CH"));
                counts.Children.Add(CreateGiaoViecColumn("QUÁ HẠN", "QuaHan", "ColorGiaoViecRed", Color.FromHex("#F6ECEC"), "QH"));

                var body = new StackLayout { StyleId = "stckGV" };
                body.Children.Add(header);
                body.Children.Add(dueLabel);
                body.Children.Add(counts);

                var card = new MaterialFrame
                {
                    Style = FindResource<Style>("FrameDashboardModule"),
                    Content = body
                };
                return new ViewCell { View = card };
            });
        }

        /// <summary>
        /// Builds one count column: a coloured frame holding the bound number, above a bold title
        /// in the same colour. When commandParameter is null, the column gets no tap handling.
        /// </summary>
        private FlexLayout CreateGiaoViecColumn(string title, string countPath, string colorKey, Color background, string commandParameter)
        {
            var column = new FlexLayout
            {
                Margin = new Thickness(0, 0, 4, 0),
                Direction = FlexDirection.Column,
                AlignItems = FlexAlignItems.Stretch,
                JustifyContent = FlexJustify.SpaceBetween
            };
            // Every column grows with factor 1, so the three columns split the row's width
            // equally.
            FlexLayout.SetGrow(column, 1f);
            if (commandParameter != null)
            {
                var tap = new TapGestureRecognizer { CommandParameter = commandParameter };
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoGiaoViec", source: dashboardlst));
                column.GestureRecognizers.Add(tap);
            }

            var count = new Label
            {
                TextColor = FindResource<Color>(colorKey),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Style = FindResource<Style>("GiaoViec_Item_Numberic")
            };
            // countPath is resolved against the inherited BindingContext, which is the cell's
            // item.
            count.SetBinding(Label.TextProperty, countPath);
            var countFrame = new Frame
            {
                Style = FindResource<Style>("GiaoViec_Item"),
                BackgroundColor = background,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = count
            };
            // Growing the frame fills the column height left over after the 25-unit title.
            FlexLayout.SetGrow(countFrame, 1f);
            column.Children.Add(countFrame);

            var titleLabel = new Label
            {
                FontFamily = FindResource<string>("BoldFont"),
                Text = title,
                HeightRequest = 25,
                TextColor = FindResource<Color>(colorKey)
            };
            FlexLayout.SetAlignSelf(titleLabel, FlexAlignSelf.Center);
            column.Children.Add(titleLabel);
            return column;
        }

        /// <summary>
        /// Looks a key up first in the page's resources and then in the application's, returning
        /// the first value whose type matches T. A value found on the page but of another type is
        /// skipped, and the application dictionary is tried instead. If neither dictionary has a
        /// match, the default of T is returned, which is null for Style and string.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value) && value is T pageValue)
            {
                return pageValue;
            }
            // The null-conditional guard means that, with no current application, the method falls
            // through to the default.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value) && value is T appValue)
            {
                return appValue;
            }
            return default(T);
        }
    }
}

/*
 * Builds, in code, the header cell for grouped lists on this page: a grey 30-unit row whose label
 * shows the group's Key in blue and its DanhBas count in red. Styles and colours are looked up by
 * key, from page resources first and then application resources.
 */
using System;
using JalleVia.ClientModel;
using JalleVia.Helpers;

using JalleVia.Services;
using JalleVia.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    public partial class ChatLichSuView : ContentPage
    {
        /// <summary>
        /// Each read yields a new template whose factory builds a fresh header cell per group.
        /// </summary>
        private DataTemplate GroupHeaderTemplate => new DataTemplate(CreateGroupHeaderCell);

        private object CreateGroupHeaderCell()
        {
            var grid = new Grid
            {
                Padding = new Thickness(5),
                BackgroundColor = Color.FromRgb(227, 227, 227)
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

            var keySpan = new Span();
            keySpan.SetBinding(Span.TextProperty, "Key");
            keySpan.Style = (Style)FindStaticResource("SpanBold");
            // The key must resolve somewhere, since a null result cannot be unboxed to Color.
            keySpan.TextColor = (Color)FindStaticResource("ColorBlue");

            var countSpan = new Span();
            // A group holding 4 entries renders as " (4)" right after the key.
            countSpan.SetBinding(Span.TextProperty, new Binding("DanhBas.Count", stringFormat: " ({0})"));
            countSpan.Style = (Style)FindStaticResource("SpanBold");
            countSpan.TextColor = (Color)FindStaticResource("ColorRed");

            var formattedText = new FormattedString();
            formattedText.Spans.Add(keySpan);
            formattedText.Spans.Add(countSpan);

            var label = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FormattedText = formattedText
            };
            grid.Children.Add(label);

            return new ViewCell { View = grid };
        }

        private object FindStaticResource(string key)
        {
            // Checking the page first lets a page resource override an application one with the
            // same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

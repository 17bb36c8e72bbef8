/*
 * Builds the search results page's list cell for one document in code: a bordered frame holding a
 * two-column grid with the number, the type, a shortened subject with a trailing span, issuer and
 * date captions with their values, and a list of attachments. Each value label binds to a property
 * of the row item. Each also gets a TappedAndLongTappedEffect whose command is read from
 * listVanBan's BindingContext, so the page's view model handles copying rather than the item. The
 * subject row is built differently on iOS and Android. Colours and styles are looked up in the
 * page resources first, then in the application resources.
 */
using System;
using JalleVia.Converters;
using JalleVia.DataAccess;
using JalleVia.Effects;
using JalleVia.Models;
using JalleVia.ViewModels.Main.TimKiem;
using Prism.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.TimKiem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiemQH : ContentPage
    {
        public TimKiemQH()
        {
            // Runs first so that the XAML-declared elements, including listVanBan and the page
            // Resources, exist before anything below reads them.
            InitializeComponent();
            // Assigned before FirstLoadList runs, so that call already sees the value 20.
            OffsetList = 20;
            FirstLoadList();
        }

        private object GetStaticResource(string key)
        {
            // Resources can be null when the page declares none. Keys missing here fall through to
            // the application dictionary, whose indexer throws KeyNotFoundException if the key is
            // absent there too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Inside a cell, BindingContext is the row item, so the command is bound through
        /// listVanBan to reach ClickOpenModalCopy on the list's view model. The caller supplies the
        /// parameter binding, so each label passes its own field's value to the copy command.
        /// </summary>
        private void AddCopyEffect(Label label, BindingBase parameterBinding)
        {
            label.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                new Binding("BindingContext.ClickOpenModalCopy", source: listVanBan));
            label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, parameterBinding);
            label.Effects.Add(new TappedAndLongTappedEffect());
        }

        private ViewCell CreateVanBanCell()
        {
            var viewCell = new ViewCell();
            var frame = new Frame
            {
                Margin = new Thickness(10, 5),
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HasShadow = false,
                BorderColor = Color.FromHex("#BDBDBD"),
                Padding = new Thickness(0)
            };

            var grid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Every row is Auto, so each row takes the height of its content. The subject and
            // attachment rows can be hidden by their converters.
            for (int row = 0; row < 7; row++)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Document number
            var docNumLabel = new Label
            {
                Margin = new Thickness(10, 5),
                TextColor = (Color)GetStaticResource("ColorRed"),
                FontSize = 20,
                FontAttributes = FontAttributes.Bold
            };
            // With no row set, the label stays in row 0; the column span lets the number use the
            // full width of the card.
            Grid.SetColumnSpan(docNumLabel, 2);
            docNumLabel.SetBinding(Label.TextProperty, "DocNum");
            AddCopyEffect(docNumLabel, new Binding("DocNum"));
            grid.Children.Add(docNumLabel);

            // Document type
            var docTypeLabel = new Label
            {
                Margin = new Thickness(10, 0),
                TextColor = (Color)GetStaticResource("ColorGreen"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(docTypeLabel, 1);
            Grid.SetColumnSpan(docTypeLabel, 2);
            docTypeLabel.SetBinding(Label.TextProperty, "DocType");
            AddCopyEffect(docTypeLabel, new Binding("DocType"));
            grid.Children.Add(docTypeLabel);

            // Subject
            if (Device.RuntimePlatform == Device.iOS)
            {
                var subjectLabel = new Label { Margin = new Thickness(10, 0) };
                // Visibility depends on Subject through CheckRowDataConverter, but the visible
                // text comes from NoiDungRutGon and IsText.
                subjectLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Subject", converter: new CheckRowDataConverter()));
                Grid.SetRow(subjectLabel, 2);
                Grid.SetColumnSpan(subjectLabel, 2);
                subjectLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
                AddCopyEffect(subjectLabel, new Binding("Subject"));

                var formatted = new FormattedString();
                var contentSpan = new Span { Style = (Style)GetStaticResource("SpanNormal") };
                contentSpan.SetBinding(Span.TextProperty, "NoiDungRutGon", BindingMode.TwoWay);
                formatted.Spans.Add(contentSpan);

                // On iOS the tap is attached to the trailing span itself. A tap raises the Tapped
                // event and also runs XemThemCommand with the row item as its parameter.
                var moreSpan = new Span { TextColor = Color.Blue };
                moreSpan.SetBinding(Span.TextProperty, "IsText", BindingMode.TwoWay);
                var moreTap = new TapGestureRecognizer();
                moreTap.Tapped += TapGestureRecognizer_Tapped;
                moreTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.XemThemCommand", source: listVanBan));
                moreTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                moreSpan.GestureRecognizers.Add(moreTap);
                formatted.Spans.Add(moreSpan);

                subjectLabel.FormattedText = formatted;
                grid.Children.Add(subjectLabel);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                var subjectLabel = new Label { Margin = new Thickness(10, 0) };
                subjectLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Subject", converter: new CheckRowDataConverter()));
                Grid.SetRow(subjectLabel, 2);
                Grid.SetColumnSpan(subjectLabel, 2);
                // On Android, XemThemCommand is attached to the whole label through the effect's
                // tapped command, with the row item as its parameter.
                subjectLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty,
                    new Binding("BindingContext.XemThemCommand", source: listVanBan));
                subjectLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
                AddCopyEffect(subjectLabel, new Binding("Subject"));

                var formatted = new FormattedString();
                var contentSpan = new Span { Style = (Style)GetStaticResource("SpanNormal") };
                contentSpan.SetBinding(Span.TextProperty, "NoiDungRutGon", BindingMode.TwoWay);
                formatted.Spans.Add(contentSpan);

                // This span gets no gesture recognizer here; the label-level effect set above
                // handles taps.
                var moreSpan = new Span { TextColor = Color.Blue };
                moreSpan.SetBinding(Span.TextProperty, "IsText", BindingMode.TwoWay);
                formatted.Spans.Add(moreSpan);

                subjectLabel.FormattedText = formatted;
                grid.Children.Add(subjectLabel);
            }

            // Headers
            var orgHeader = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Đơn vị"
            };
            // Rows 3 and 4 split into two columns: row 3 holds the fixed captions, row 4 the bound
            // values beneath them.
            Grid.SetColumn(orgHeader, 0);
            Grid.SetRow(orgHeader, 3);
            grid.Children.Add(orgHeader);

            var dateHeader = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Ngày văn bản"
            };
            Grid.SetColumn(dateHeader, 1);
            Grid.SetRow(dateHeader, 3);
            grid.Children.Add(dateHeader);

            // Issuing organisation
            var orgLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(orgLabel, 0);
            Grid.SetRow(orgLabel, 4);
            orgLabel.SetBinding(Label.TextProperty, "PubOrgName");
            // A dynamic resource follows later replacements of ColorBlue. Colours taken through
            // GetStaticResource are read once, when the cell is built.
            orgLabel.SetDynamicResource(Label.TextColorProperty, "ColorBlue");
            AddCopyEffect(orgLabel, new Binding("PubOrgName"));
            grid.Children.Add(orgLabel);

            // Document date
            var dateLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            Grid.SetColumn(dateLabel, 1);
            Grid.SetRow(dateLabel, 4);
            dateLabel.SetDynamicResource(Label.TextColorProperty, "ColorBlue");
            // The format pads day and month to two digits and gives a four-digit year, separated
            // by slashes.
            dateLabel.SetBinding(Label.TextProperty, new Binding("DocDate", stringFormat: "{0:dd/MM/yyyy}"));
            // It uses the same format as the display, so the copied text matches what the user
            // sees.
            AddCopyEffect(dateLabel, new Binding("DocDate", stringFormat: "{0:dd/MM/yyyy}"));
            grid.Children.Add(dateLabel);

            // Attached files
            var listFile = new StackLayout
            {
                StyleId = "listfile",
                BackgroundColor = Color.FromHex("#EEEEEE"),
                Margin = new Thickness(0, 8, 0, 0),
                Padding = new Thickness(8)
            };
            Grid.SetRow(listFile, 5);
            Grid.SetColumnSpan(listFile, 2);
            // CheckNullListObjConverter decides visibility from the attachment list, so the grey
            // box is shown or hidden based on that list.
            listFile.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("attachFileEntryDTOS", converter: new CheckNullListObjConverter()));
            listFile.SetBinding(BindableLayout.ItemsSourceProperty, "attachFileEntryDTOS");
            // BindableLayout calls CreateAttachFileCell to build one child view for each item in
            // attachFileEntryDTOS.
            BindableLayout.SetItemTemplate(listFile, new DataTemplate(CreateAttachFileCell));
            grid.Children.Add(listFile);

            // Grid into frame into cell; each cell built this way gets its own set of labels and
            // effects.
            frame.Content = grid;
            viewCell.View = frame;
            return viewCell;
        }
    }
}

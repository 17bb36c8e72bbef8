/*
 * Builds, in code, the list cell that shows one document item: a framed vertical stack of labels
 * bound to the item's docNum, subject, docType, pubOrgName and docDate properties, followed by a
 * shaded layout that repeats a view for each entry of attachFileEntryDTOS. The labels bind to the
 * item, but their tap commands bind to ClickOpenModalCopy on the page-level binding context of
 * listVanBan. Styles and colors come from FindStaticResource, which checks the page's resources
 * before the application's.
 */
using System;
using JalleVia.Converters;
using JalleVia.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.TimKiem
{
    public partial class TimKiemView : ContentPage
    {
        /// <summary>
        /// Called once per template use, so each cell gets its own labels, spans and effect
        /// instances; none are shared between rows.
        /// </summary>
        private ViewCell CreateVanBanCell()
        {
            var content = new StackLayout { Spacing = 0 };

            var docNumLabel = new Label();
            docNumLabel.TextColor = (Color)FindStaticResource("ColorRed");
            docNumLabel.SetBinding(Label.TextProperty, "docNum");
            docNumLabel.Style = (Style)FindStaticResource("LabelBold");
            SetOpenModalCopyCommand(docNumLabel, "docNum");
            docNumLabel.Effects.Add(new TappedAndLongTappedEffect());
            content.Children.Add(docNumLabel);

            // The subject line is added on Android and iOS only, so on other platforms the stack
            // starts with the number and goes straight to the type.
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
            {
                content.Children.Add(CreateSubjectLabel());
            }

            var docTypeLabel = new Label();
            SetOpenModalCopyCommand(docTypeLabel, "docType");
            docTypeLabel.Effects.Add(new TappedAndLongTappedEffect());
            var docTypeText = new FormattedString();
            docTypeText.Spans.Add(CreateCaptionSpan("Loại văn bản: "));
            docTypeText.Spans.Add(CreateValueSpan("docType"));
            docTypeLabel.FormattedText = docTypeText;
            content.Children.Add(docTypeLabel);

            var pubOrgLabel = new Label();
            pubOrgLabel.Style = (Style)FindStaticResource("LabelBold");
            SetOpenModalCopyCommand(pubOrgLabel, "pubOrgName");
            var pubOrgText = new FormattedString();
            pubOrgText.Spans.Add(CreateCaptionSpan("Đơn vị thực hiện: "));
            pubOrgText.Spans.Add(CreateValueSpan("pubOrgName"));
            pubOrgLabel.FormattedText = pubOrgText;
            content.Children.Add(pubOrgLabel);

            var docDateLabel = new Label();
            // Visibility follows docDate through CheckNullConverter rather than the label text, so
            // the caption can be hidden together with its value.
            docDateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("docDate", converter: new CheckNullConverter()));
            docDateLabel.Style = (Style)FindStaticResource("LabelBold");
            var docDateText = new FormattedString();
            docDateText.Spans.Add(CreateCaptionSpan("Ngày văn bản: "));
            docDateText.Spans.Add(CreateValueSpan("docDate"));
            docDateLabel.FormattedText = docDateText;
            content.Children.Add(docDateLabel);

            var attachFiles = new StackLayout
            {
                BackgroundColor = Color.FromHex("#EEEEEE"),
                Margin = new Thickness(0, 8, 0, 0),
                Padding = new Thickness(8)
            };
            // Each element of the bound collection gets a view from CreateAttachFileView; an empty
            // collection leaves only the padded gray box.
            attachFiles.SetBinding(BindableLayout.ItemsSourceProperty, "attachFileEntryDTOS");
            BindableLayout.SetItemTemplate(attachFiles, new DataTemplate(CreateAttachFileView));
            content.Children.Add(attachFiles);

            var frame = new Frame
            {
                Margin = new Thickness(8, 13, 8, 0),
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HasShadow = false,
                BorderColor = Color.FromHex("#DDDDDD"),
                Padding = new Thickness(8),
                Content = content
            };

            return new ViewCell { View = frame };
        }

        private Label CreateSubjectLabel()
        {
            var subjectLabel = new Label();
            subjectLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("subject", converter: new CheckNullConverter()));
            subjectLabel.SetBinding(Label.TextProperty, "subject");
            subjectLabel.Style = (Style)FindStaticResource("LabelNormal");
            SetOpenModalCopyCommand(subjectLabel, "subject");
            subjectLabel.Effects.Add(new TappedAndLongTappedEffect());
            return subjectLabel;
        }

        /// <summary>
        /// Inside a cell the binding context is the row item, so the command is read from
        /// listVanBan's own context, while the parameter path resolves against the item: for
        /// "docNum" the command receives that item's docNum value.
        /// </summary>
        private void SetOpenModalCopyCommand(BindableObject target, string parameterPath)
        {
            target.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listVanBan));
            target.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, parameterPath);
        }

        private Span CreateCaptionSpan(string text)
        {
            return new Span
            {
                Text = text,
                Style = (Style)FindStaticResource("SpanBold")
            };
        }

        /// <summary>
        /// The value comes from a binding on the row item, while the caption span beside it holds
        /// fixed text.
        /// </summary>
        private Span CreateValueSpan(string path)
        {
            var span = new Span();
            span.SetBinding(Span.TextProperty, path);
            span.TextColor = (Color)FindStaticResource("ColorBlue");
            span.Style = (Style)FindStaticResource("SpanBold");
            return span;
        }

        /// <summary>
        /// The page dictionary wins when both define a key. A cast at the call site fails if the
        /// found value is not of the expected type.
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

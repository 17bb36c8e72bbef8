/*
 * Builds, in code, the list cell that shows one dossier: its receipt number, type, sender with
 * address, received and due dates, and a green status bar at the bottom. Each data label is bound
 * to a property of the row's binding context, the dossier item, and most also get a tap/long-tap
 * effect. That effect sends the bound value to a command found on the binding context of listHoso,
 * so the list must already have its context set for taps to do anything. Colours and styles come
 * from FindResource, which checks the page's resources before the application's.
 */
using System;
using JalleVia.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.TimKiem
{
    public partial class TimKiemView : ContentPage
    {
        /// <summary>
        /// Looks a key up in the page's own Resources first, so page entries override
        /// application-wide ones with the same key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Falls back to the application dictionary; its indexer throws KeyNotFoundException
            // when the key is in neither place, and callers then cast the result, so a wrong value
            // type fails at the cast.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Attaches the shared tap/long-tap effect to a label, with the command coming from the
        /// list and the parameter from the row item.
        /// </summary>
        private void AddCopyEffect(Label label, string parameterPath)
        {
            // The path is resolved against listHoso, not the cell, because the cell's
            // BindingContext is the row item; BindingContext.ClickOpenModalCopy reads the command
            // from whatever object the list itself is bound to.
            label.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                new Binding("BindingContext.ClickOpenModalCopy", source: listHoso));
            // A plain string path binds to the label's own BindingContext, so the parameter is the
            // row item's value, e.g. its soBienNhan text.
            label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, parameterPath);
            label.Effects.Add(new TappedAndLongTappedEffect());
        }

        /// <summary>
        /// Returns a new cell each time it is called; all item data arrives through bindings.
        /// </summary>
        private ViewCell CreateHoSoCell()
        {
            var cell = new ViewCell();

            var frame = new Frame
            {
                Margin = new Thickness(10, 5),
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HasShadow = false,
                BorderColor = Color.FromHex("#BDBDBD"),
                Padding = new Thickness(0)
            };

            var grid = new Grid
            {
                RowSpacing = 5,
                ColumnSpacing = 0
            };
            // Two equal star columns split the width in half, one for the received date and one
            // for the due date.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Rows 0–4 size to their content; row 5 is fixed at 45 units and holds the status bar.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

            // Receipt number
            var soBienNhanLabel = new Label
            {
                Margin = new Thickness(10, 5, 10, 0)
            };
            // No row or column is set, so the label sits at row 0, column 0 and spans both
            // columns.
            Grid.SetColumnSpan(soBienNhanLabel, 2);
            soBienNhanLabel.TextColor = (Color)FindResource("ColorRed");
            soBienNhanLabel.SetBinding(Label.TextProperty, "soBienNhan");
            soBienNhanLabel.Style = (Style)FindResource("LabelBold");
            AddCopyEffect(soBienNhanLabel, "soBienNhan");
            grid.Children.Add(soBienNhanLabel);

            // Dossier type
            var loaiHoSoLabel = new Label
            {
                Margin = new Thickness(10, 0)
            };
            Grid.SetRow(loaiHoSoLabel, 1);
            Grid.SetColumnSpan(loaiHoSoLabel, 2);
            loaiHoSoLabel.SetBinding(Label.TextProperty, "tenLoaiHoSo");
            loaiHoSoLabel.TextColor = (Color)FindResource("ColorPrimary");
            loaiHoSoLabel.Style = (Style)FindResource("LabelBold");
            AddCopyEffect(loaiHoSoLabel, "tenLoaiHoSo");
            grid.Children.Add(loaiHoSoLabel);

            // Sender and address
            var nguoiGuiLabel = new Label
            {
                Margin = new Thickness(10, 0)
            };
            Grid.SetRow(nguoiGuiLabel, 2);
            Grid.SetColumnSpan(nguoiGuiLabel, 2);
            nguoiGuiLabel.Style = (Style)FindResource("LabelNormal");
            // The parameter is only diaChiThuongTru, although the label shows both the sender name
            // and the address.
            AddCopyEffect(nguoiGuiLabel, "diaChiThuongTru");

            var tenNguoiGuiSpan = new Span();
            tenNguoiGuiSpan.SetBinding(Span.TextProperty, "tenNguoiGui");
            tenNguoiGuiSpan.Style = (Style)FindResource("SpanBold");

            var diaChiSpan = new Span();
            // StringFormat prefixes the address with a comma and space, so a name "A" and an
            // address "B" render together as "A, B".
            diaChiSpan.SetBinding(Span.TextProperty, new Binding("diaChiThuongTru", stringFormat: ", {0}"));

            var formattedText = new FormattedString();
            formattedText.Spans.Add(tenNguoiGuiSpan);
            formattedText.Spans.Add(diaChiSpan);
            nguoiGuiLabel.FormattedText = formattedText;
            grid.Children.Add(nguoiGuiLabel);

            // Date headers
            var ngayNhanHeader = new Label();
            // The header row (3) and value row (4) put received on the left and due on the right,
            // each centred in its half.
            Grid.SetColumn(ngayNhanHeader, 0);
            Grid.SetRow(ngayNhanHeader, 3);
            ngayNhanHeader.Style = (Style)FindResource("LabelBold");
            ngayNhanHeader.HorizontalOptions = LayoutOptions.Center;
            ngayNhanHeader.Text = "Ngày nhận";
            grid.Children.Add(ngayNhanHeader);

            var ngayHenTraHeader = new Label();
            Grid.SetColumn(ngayHenTraHeader, 1);
            Grid.SetRow(ngayHenTraHeader, 3);
            ngayHenTraHeader.Style = (Style)FindResource("LabelBold");
            ngayHenTraHeader.HorizontalOptions = LayoutOptions.Center;
            ngayHenTraHeader.Text = "Ngày hẹn trả";
            grid.Children.Add(ngayHenTraHeader);

            // Date values
            var ngayNhanLabel = new Label();
            Grid.SetColumn(ngayNhanLabel, 0);
            Grid.SetRow(ngayNhanLabel, 4);
            ngayNhanLabel.HorizontalOptions = LayoutOptions.Center;
            ngayNhanLabel.SetBinding(Label.TextProperty, "ngayNhan");
            ngayNhanLabel.TextColor = (Color)FindResource("ColorPrimary");
            ngayNhanLabel.Style = (Style)FindResource("LabelBold");
            AddCopyEffect(ngayNhanLabel, "ngayNhan");
            grid.Children.Add(ngayNhanLabel);

            var ngayHenTraLabel = new Label();
            Grid.SetColumn(ngayHenTraLabel, 1);
            Grid.SetRow(ngayHenTraLabel, 4);
            ngayHenTraLabel.HorizontalOptions = LayoutOptions.Center;
            ngayHenTraLabel.TextColor = (Color)FindResource("ColorRed");
            ngayHenTraLabel.SetBinding(Label.TextProperty, "ngayHenTra");
            ngayHenTraLabel.Style = (Style)FindResource("LabelBold");
            AddCopyEffect(ngayHenTraLabel, "ngayHenTra");
            grid.Children.Add(ngayHenTraLabel);

            // Status bar
            var statusFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 0,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#81C784")
            };
            // Spans both columns in the last row; the outer frame's zero padding lets the bar
            // reach the frame's border.
            Grid.SetColumnSpan(statusFrame, 2);
            Grid.SetRow(statusFrame, 5);

            var statusGrid = new Grid
            {
                RowSpacing = 0
            };
            // One star column lets the status label use the full width of the bar.
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var tinhTrangLabel = new Label
            {
                Margin = new Thickness(10, 0)
            };
            tinhTrangLabel.SetBinding(Label.TextProperty, "tinhTrang");
            tinhTrangLabel.Style = (Style)FindResource("LabelBold");
            tinhTrangLabel.TextColor = Color.White;
            // Start alignment keeps the text on the left; vertical centring places it in the
            // middle of the fixed 45-unit row.
            tinhTrangLabel.HorizontalOptions = LayoutOptions.Start;
            tinhTrangLabel.VerticalOptions = LayoutOptions.Center;
            statusGrid.Children.Add(tinhTrangLabel);

            statusFrame.Content = statusGrid;
            grid.Children.Add(statusFrame);

            // The grid goes inside the bordered frame, and the frame becomes the cell's view.
            frame.Content = grid;
            cell.View = frame;
            return cell;
        }
    }
}

using System.Linq;
using JalleVia.Converters;
using Xamarin.Forms;

namespace JalleVia.CustomCell.ListItemTemplate
{
    /// <summary>
    /// The row of a task list (App_ThongKe_GiaoViecByUserID_Result): its content (a tap shows all
    /// of it), dates, people, report, reason for a return, task and report files, approval state,
    /// and buttons that run the commands of the list's BindingContext with the row's task. kind
    /// picks the buttons besides chat and detail: "TT" a leader's tasks given (options, and approve
    /// or return while a report waits), "CV" tasks to do (report), "TP" both, the first while
    /// IsHideButton (tab "Tôi giao") and delegate and report otherwise. attachmentTemplate is the
    /// page's own attachment row.
    /// </summary>
    public class ItemTemplateLoader
    {
        const string DateFormat = "{0:HH:mm dd/MM/yyyy}";

        /// <summary>The page that holds the list.</summary>
        public Page root;
        /// <summary>The list and the elements around it; the first ListView gives the commands.</summary>
        public object[] parentValues;
        public string kind;
        public DataTemplate attachmentTemplate;

        public object LoadDataTemplate()
        {
            var list = parentValues.OfType<ListView>().First();
            var row = new StackLayout { Padding = new Thickness(10, 5) };
            var noiDung = Line(row, "Nội dung: ", "noiDungRutGon");
            var xemThem = new Span();
            xemThem.SetBinding(Span.TextProperty, "TextXemThem");
            noiDung.FormattedText.Spans.Add(xemThem);
            noiDung.GestureRecognizers.Add(Tap(list, "XemThemCommand"));
            Line(row, "Ngày giao: ", "NgayGiaoViec", DateFormat);
            Line(row, "Người giao: ", "TenNguoiGiaoViec");
            Line(row, "Giao cho: ", "TenNguoiThucHien");
            Line(row, "Hạn xử lý: ", "HanXuLy", DateFormat);
            Line(row, "Ngày báo cáo: ", "NgayBaoCao", DateFormat);
            Line(row, "Nội dung báo cáo: ", "NoiDungBaoCao");
            Line(row, "Nội dung trả lại: ", "NoiDungTraLai")
                .SetBinding(VisualElement.IsVisibleProperty, new Binding("TinhTrangID", converter: new CheckTTTraLaiGiaoViecConverter()));
            Files(row, list, "Tệp giao việc", "IsListFile", "ShowCommand", "attachFileEntrys", "IsShow", attachmentTemplate);
            Files(row, list, "Tệp báo cáo", "IsListFileBaoCao", "ShowCommand_BC", "attachFileBaoCao", "IsShow_BC", attachmentTemplate);
            var trangThai = new Label { HorizontalOptions = LayoutOptions.End, FontAttributes = FontAttributes.Bold };
            trangThai.SetBinding(Label.TextProperty, "DuyetBaoCao");
            trangThai.SetBinding(Label.TextColorProperty, new Binding("TinhTrangID", converter: new TrangThaiGVConverter()));
            row.Children.Add(trangThai);

            var buttons = Group(row, null);
            buttons.HorizontalOptions = LayoutOptions.End;
            if (kind == "TT" || kind == "TP")
            {
                var giao = Group(buttons, kind == "TP" ? new Binding("IsHideButton") : null);
                Button(giao, list, "more_vert", "GoOption");
                var duyet = Group(giao, new Binding("TinhTrangID", converter: new CheckTinhTrangGiaoViecConverter()));
                Button(duyet, list, "Duyệt", "GoDuyetGiaoViec");
                Button(duyet, list, "Trả lại", "GoTraLaiGiaoViec");
            }
            if (kind == "TP" || kind == "CV")
            {
                var lam = Group(buttons, kind == "TP" ? new Binding("IsHideButton", converter: new DaoNguocBoolConverter()) : null);
                if (kind == "TP")
                    Button(lam, list, "Phân công", "GoPhanCongGiaoViec");
                Button(lam, list, "Báo cáo", "GoBaoCao");
            }
            Button(buttons, list, "Trao đổi", "GoChat");
            Button(buttons, list, "Chi tiết", "GoDetail");
            return new ViewCell { View = new Frame { Content = row, Margin = new Thickness(5), Padding = new Thickness(0), HasShadow = false } };
        }

        /// <summary>A bold title and the task's value at path; the line shows only when there is a value.</summary>
        static Label Line(StackLayout row, string title, string path, string format = null)
        {
            var value = new Span();
            value.SetBinding(Span.TextProperty, new Binding(path, stringFormat: format));
            var label = new Label { FormattedText = new FormattedString { Spans = { new Span { Text = title, FontAttributes = FontAttributes.Bold }, value } } };
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: new CheckNullConverter()));
            row.Children.Add(label);
            return label;
        }

        /// <summary>A title that opens or closes the task's files (items, shown while open, each drawn by template).</summary>
        static void Files(StackLayout row, ListView list, string title, string hasFiles, string toggle, string items, string open, DataTemplate template)
        {
            var header = new Label { Text = title, TextColor = Color.Blue };
            header.SetBinding(VisualElement.IsVisibleProperty, hasFiles);
            header.GestureRecognizers.Add(Tap(list, toggle));
            var files = new StackLayout { Margin = new Thickness(10, 0, 0, 0) };
            files.SetBinding(VisualElement.IsVisibleProperty, open);
            files.SetBinding(BindableLayout.ItemsSourceProperty, items);
            BindableLayout.SetItemTemplate(files, template);
            row.Children.Add(header);
            row.Children.Add(files);
        }

        static StackLayout Group(Layout<View> parent, Binding visible)
        {
            var group = new StackLayout { Orientation = StackOrientation.Horizontal };
            if (visible != null)
                group.SetBinding(VisualElement.IsVisibleProperty, visible);
            parent.Children.Add(group);
            return group;
        }

        static void Button(StackLayout group, ListView list, string text, string command)
        {
            var button = new Button { Text = text };
            button.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("BindingContext." + command, source: list));
            button.SetBinding(Xamarin.Forms.Button.CommandParameterProperty, ".");
            group.Children.Add(button);
        }

        static TapGestureRecognizer Tap(ListView list, string command)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + command, source: list));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            return tap;
        }
    }
}

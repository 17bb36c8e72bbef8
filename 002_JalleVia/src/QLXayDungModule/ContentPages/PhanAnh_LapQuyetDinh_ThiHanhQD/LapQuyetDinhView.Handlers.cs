/*
 * Builds each row of the decision list in code and drives the page's show/hide interactions. The
 * constructor gives viewXuLyQD an item template in which every item gets a tappable number label
 * and two image buttons whose commands live on the page's binding context. Tapping a label fills a
 * detail panel from that item and scales it in, and the close handler scales it out and hides it
 * again. Two section headers toggle their content and rotate an icon. GetResource supplies the
 * template's colors and font family.
 */
using QLXayDungModule.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapQuyetDinhView : ContentPage
    {
        public LapQuyetDinhView()
        {
            InitializeComponent();

            // The factory runs once per item, so every row gets its own grid, converter and tap
            // recognizer. It must run after InitializeComponent, which creates viewXuLyQD.
            BindableLayout.SetItemTemplate(this.viewXuLyQD, new DataTemplate(() =>
            {
                var backgroundColorByIndexConverter = new BackgroundColorByIndexConverter();
                var root = new Grid()
                {
                    RowSpacing = 0
                };
                // The row background is derived from the item's ID through
                // BackgroundColorByIndexConverter; the mapping itself lives in that converter.
                root.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ID") { Converter = backgroundColorByIndexConverter });
                // LEFT COLUMN : SoQuyetDinh, SufixSoQuyetDinh
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                // RIGHT COLUMN
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("35") });
                // The label column takes all remaining width and the two button columns are fixed
                // at 35 units each. The single Auto row sizes the row to its tallest child.
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("35") });
                root.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

                #region LEFT COLUMN : SoQuyetDinh, SufixSoQuyetDinh
                var spanSoQuyetDinh = new Span();
                spanSoQuyetDinh.SetBinding(Span.TextProperty, new Binding("SoQuyetDinh"));
                var spanSufixSoQuyetDinh = new Span();
                spanSufixSoQuyetDinh.SetBinding(Span.TextProperty, new Binding("SufixSoQuyetDinh"));

                // Only the two bound spans change per item, so SoQuyetDinh 12 with
                // SufixSoQuyetDinh "A" reads "Số QĐ: 12/A".
                var lblQD = new Label
                {
                    TextDecorations = (TextDecorations)new TextDecorationConverter().ConvertFromInvariantString("Underline"),
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span(){Text = "Số QĐ: "},
                            spanSoQuyetDinh,
                            new Span(){ Text = "/" },
                            spanSufixSoQuyetDinh
                        }
                    },
                };
                Grid.SetColumn(lblQD, 0);

                var tapQD = new TapGestureRecognizer();
                tapQD.Tapped += XuLyQD_Tapped;
                // Binding "." passes the whole row item, which XuLyQD_Tapped reads back from
                // TappedEventArgs.Parameter.
                tapQD.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                lblQD.GestureRecognizers.Add(tapQD);
                #endregion

                #region RIGHT COLUMN : EditImageButton && DeleteImageButton 
                var btnEdit = new ImageButton
                {
                    BackgroundColor = Color.Transparent,
                    Source = new FontImageSource
                    {
                        Glyph = "\uE150",
                        Color = (Color)GetResource("ColorRed"),
                        FontFamily = (string)GetResource("MaterialIcons"),
                        Size = (double)new FontSizeConverter().ConvertFromInvariantString("16")
                    }
                };
                Grid.SetColumn(btnEdit, 1);
                // Inside a template the binding context is the row item, so the source is set to
                // this.contentpage to reach the page's command. The item itself arrives through
                // the "." parameter binding below.
                btnEdit.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.SuaXuLyQDCommand", source: this.contentpage));
                btnEdit.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));

                var btnDelete = new ImageButton
                {
                    BackgroundColor = Color.Transparent,
                    Source = new FontImageSource
                    {
                        Glyph = "\uE14C",
                        Color = (Color)GetResource("ColorRed"),
                        FontFamily = (string)GetResource("MaterialIcons"),
                        Size = (double)new FontSizeConverter().ConvertFromInvariantString("20")
                    }
                };
                Grid.SetColumn(btnDelete, 2);
                btnDelete.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.XoaXuLyQDCommand", source: this.contentpage));
                btnDelete.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                #endregion

                root.Children.Add(lblQD);
                root.Children.Add(btnEdit);
                root.Children.Add(btnDelete);
                return root;
            }));

        }

        void TitleThongTinViPham_Tapped(object sender, System.EventArgs e)
        {
            viphamview.IsVisible = !viphamview.IsVisible;
            // The angle follows the state after the toggle: 45 degrees when the panel is open, 0
            // when it is closed, over 250 ms. The call is not awaited, so the handler returns
            // immediately.
            lblIconViPham.RotateTo(viphamview.IsVisible ? 45 : 0, 250);
        }

        void TitleThongTinXuLy_Tapped(object sender, System.EventArgs e)
        {
            xulyview.IsVisible = !xulyview.IsVisible;
            lblIconXuLy.RotateTo(xulyview.IsVisible ? 45 : 0, 250);
        }

        /// <summary>
        /// Shows the tapped decision with its files over the page.
        /// </summary>
        async void XuLyQD_Tapped(object sender, System.EventArgs e)
        {
            // A parameter that is not an XuLyLapQuyetDinhModel leaves the panel unchanged.
            if (!(((TappedEventArgs)e).Parameter is Models.XuLyLapQuyetDinhModel item)) return;
            lblSoQD.Text = "Số quyết định: " + item.SoQuyetDinh + "/" + item.SufixSoQuyetDinh;
            lblNgayQD.Text = "Ngày quyết định: " + item.NgayXuLy.ToString("dd/MM/yyyy");
            // When LoaiQuyetDinh is null, the concatenation adds nothing and only the prefix is
            // shown.
            lblLoaiQD.Text = "Loại quyết định: " + item.LoaiQuyetDinh?.TenLoaiQuyetDinh;
            lblNoiDung.Text = "Nội dung: " + item.NoiDungXuLy;
            // The file list is rebuilt from the tapped item's Medias on every tap.
            BindableLayout.SetItemsSource(listFileQD, item.Medias);
            // The overlay and panel are made visible before scaling, otherwise the grow animation
            // would not be seen.
            stackContainFilter.IsVisible = true;
            detailXuLy.IsVisible = true;
            await detailXuLy.ScaleTo(1, 250);
        }

        async void TappedCloseXuLy_TappedView(object sender, System.EventArgs e)
        {
            // The panel shrinks first and is hidden only after the animation finishes, the reverse
            // of the opening order. This also leaves the scale at 0 for the next ScaleTo(1).
            await detailXuLy.ScaleTo(0, 250);
            detailXuLy.IsVisible = false;
            stackContainFilter.IsVisible = false;
        }

        /// <summary>
        /// Returns null when the key is found in neither dictionary.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

/*
 * Builds a dashboard page in Xamarin.Forms whose reminder list, lstNhacViec, gets a row template
 * built in code rather than in XAML. When the binding context becomes a DashboardMainViewModel,
 * four of the view model's commands are handed to the per-unit child views. Each row shows a title
 * and three count columns. Two of those count buttons run commands on the page's view model and
 * pass the row's own item as the parameter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace QLXayDungModule.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardMainView : ContentPage
    {
        public DashboardMainView()
        {
            InitializeComponent();
            // The factory delegate runs once per item, so each row gets its own controls. This has
            // to follow InitializeComponent, which creates lstNhacViec.
            BindableLayout.SetItemTemplate(lstNhacViec, new DataTemplate(LoadDataTemplate));
        }

        /// <summary>Hands the per-unit tables the view model's commands that open their lists.</summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // This runs again whenever the context changes, so a new view model replaces the
            // earlier commands. A null context or any other type leaves the child views as they
            // were.
            if (BindingContext is DashboardMainViewModel viewModel)
            {
                capPhepTheoDonVi.SetGoDanhSachCommand(viewModel.CapPhepByDonViCommand);
                kiemTraTheoDonVi.SetGoDanhSachCommand(viewModel.KiemTraByDonViCommand);
                khongDangKyMain.SetGoDanhSachCommand(viewModel.KhongDangKyByDonViCommand);
                quyetDinhTheoDonVi.SetGoDanhSachCommand(viewModel.QuyetDinhByDonViCommand);
            }
        }

        #region Load Data Template for Phan Anh, Kien Nghi
        private object LoadDataTemplate()
        {
            #region col 0 : label
            var lblTitle = new Label();

            lblTitle.SetBinding(Label.TextProperty, new Binding("TenLoai"));
            lblTitle.VerticalOptions = LayoutOptions.Center;
            // The ResourceDictionary indexer throws KeyNotFoundException if "BoldFont" is not
            // defined in the application resources.
            lblTitle.FontFamily = (string)Application.Current.Resources["BoldFont"];
            #endregion

            #region col 1 : cb Chua Han
            var btnChuaHan = new Button();

            btnChuaHan.SetBinding(Button.TextProperty, new Binding("DangXL"));
            btnChuaHan.SetValue(Grid.ColumnProperty, 1);
            btnChuaHan.BackgroundColor = Color.Transparent;
            btnChuaHan.TextColor = Color.Green;
            btnChuaHan.SetValue(Button.PaddingProperty, new Thickness(0));
            btnChuaHan.FontSize = 16;
            btnChuaHan.FontFamily = (string)Application.Current.Resources["BoldFont"];
            #endregion

            #region col 2 : cb Con Han
            var btnConHan = new Button();

            btnConHan.SetBinding(Button.TextProperty, new Binding("ConHan"));
            btnConHan.SetValue(Grid.ColumnProperty, 2);
            btnConHan.BackgroundColor = Color.Transparent;
            btnConHan.TextColor = Color.Blue;
            btnConHan.SetValue(Button.PaddingProperty, new Thickness(0));
            btnConHan.FontSize = 16;
            btnConHan.FontFamily = (string)Application.Current.Resources["BoldFont"];
            
            // The binding source is the list, because each row's BindingContext is its own item.
            // Going through the list's BindingContext reaches the page's view model.
            btnConHan.SetBinding(Button.CommandProperty, new Binding("BindingContext.Go_ListPhanAnh_CH_Command",
                                                                        source: lstNhacViec));
            // The "." path passes the whole row item, not just the count, as the command
            // parameter.
            btnConHan.SetBinding(Button.CommandParameterProperty, new Binding("."));
            #endregion

            #region col 3 : cb Qua Han
            var btnHetHan = new Button();

            btnHetHan.SetBinding(Button.TextProperty, new Binding("QuaHan"));
            btnHetHan.SetValue(Grid.ColumnProperty, 3);
            btnHetHan.BackgroundColor = Color.Transparent;
            btnHetHan.TextColor = Color.Red;
            btnHetHan.SetValue(Button.PaddingProperty, new Thickness(0));
            btnHetHan.FontSize = 16;
            btnHetHan.FontFamily = (string)Application.Current.Resources["BoldFont"];

            btnHetHan.SetBinding(Button.CommandProperty, new Binding("BindingContext.Go_ListPhanAnh_QH_Command",
                                                                        source: lstNhacViec));
            btnHetHan.SetBinding(Button.CommandParameterProperty, new Binding("."));

            #endregion

            #region row break
            var boxBreak = new BoxView();

            // The separator sits in row 1 and spans all four columns. Its 0.5 height matches that
            // row's fixed height.
            boxBreak.SetValue(Grid.RowProperty, 1);
            boxBreak.SetValue(Grid.ColumnSpanProperty, 4);
            boxBreak.HeightRequest = 0.5;
            boxBreak.Color = Color.LightGray;
            #endregion

            #region tong hop all above
            // The title label sets no row or column, so it falls into cell 0,0. The star column
            // takes whatever width the three 65-unit count columns leave. For example, a 360-wide
            // row leaves 360 − 195 = 165 for the title.
            Grid gridBuilder = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions = 
                {
                    new ColumnDefinition { Width = GridLength.Star},
                    new ColumnDefinition { Width = new GridLength(65)},
                    new ColumnDefinition { Width = new GridLength(65)},
                    new ColumnDefinition { Width = new GridLength(65)},
                },
                RowDefinitions = 
                {
                    new RowDefinition { Height = GridLength.Auto},
                    new RowDefinition { Height = new GridLength(0.5)}
                },
                Children =
                {
                    lblTitle,
                    btnChuaHan,
                    btnConHan,
                    btnHetHan,
                    boxBreak
                }
            };

            // A new grid is built on every call, so rows never share view instances.
            return gridBuilder;
            #endregion
        }

        #endregion
    }
}

/*
 * Builds the dashboard page in code: registers per-row item templates, adds a refresh button bound
 * to RefreshData, and shows a list bound to MainFirstLoad whose rows a selector styles.
 */
using JalleVia.CustomLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
        private ToolbarItem refresh;
        private ListView dashboardlst;

        public DashBoard()
        {  

            InitializeComponent();

            Title = "Trang chủ";
            Icon = "ic_home_primary.png";
            IsBusy = true;
            BackgroundColor = Color.FromHex("#F3F5F7");
        }

        /// <summary>
        /// Each template is added before a selector reads it back by key, because a missing key
        /// makes the dictionary lookup throw.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add("DGHL", new DataTemplate(LoadDGHLTemplate));
            resources.Add("LIST_DGKHL", new DataTemplate(LoadLIST_DGKHLTemplate));
            resources.Add("QH_ThongKeViPham", new DataTemplate(LoadQH_ThongKeViPhamTemplate));
            resources.Add("QH_ThongKePhanAnh", new DataTemplate(LoadQH_ThongKePhanAnhTemplate));
            resources.Add("QH_DuongDayNong", new DataTemplate(LoadQH_DuongDayNongTemplate));
            resources.Add("QH_ThongKeDN", new DataTemplate(LoadQH_ThongKeDNTemplate));
            resources.Add("QH_ThongKeDD", new DataTemplate(LoadQH_ThongKeDDTemplate));

            var haiLongDataTemplate = new HaiLongDataTemplateSelector
            {
                DGHL = (DataTemplate)resources["DGHL"],
                LIST_DGKHL = (DataTemplate)resources["LIST_DGKHL"]
            };
            resources.Add("haiLongDataTemplate", haiLongDataTemplate);

            resources.Add("QH_DGHL", new DataTemplate(LoadQH_DGHLTemplate));
            resources.Add("QH_GiaoViec", new DataTemplate(LoadQH_GiaoViecTemplate));
            resources.Add("QH_HoSoCongViec", new DataTemplate(LoadQH_HoSoCongViecTemplate));
            resources.Add("QH_NhacViec", new DataTemplate(LoadQH_NhacViecTemplate));
            resources.Add("QH_Temp", new DataTemplate(LoadQH_TempTemplate));

            var mainDataTemplateSelector = new MainDataTemplateSelector
            {
                QH_ThongKeViPham = (DataTemplate)resources["QH_ThongKeViPham"],
                QH_ThongKeDN = (DataTemplate)resources["QH_ThongKeDN"],
                QH_ThongKeDD = (DataTemplate)resources["QH_ThongKeDD"],
                QH_DGHL = (DataTemplate)resources["QH_DGHL"],
                QH_HoSoCongViec = (DataTemplate)resources["QH_HoSoCongViec"],
                QH_NhacViec = (DataTemplate)resources["QH_NhacViec"],
                QH_GiaoViec = (DataTemplate)resources["QH_GiaoViec"],
                QH_Temp = (DataTemplate)resources["QH_Temp"],
                QH_DuongDayNong = (DataTemplate)resources["QH_DuongDayNong"],
                QH_ThongKePhanAnh = (DataTemplate)resources["QH_ThongKePhanAnh"]
            };
            resources.Add("MainDataTemplateSelector", mainDataTemplateSelector);

            refresh = new ToolbarItem
            {
                Icon = "ic_refresh_white.png"
            };
            refresh.SetBinding(MenuItem.CommandProperty, "RefreshData");
            ToolbarItems.Add(refresh);

            var layout = new StackLayout
            {
                BackgroundColor = Color.Transparent
            };
            layout.Children.Add(new DongBoLayout());

            dashboardlst = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                BackgroundColor = Color.FromHex("#E6E6E6"),
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            dashboardlst.ItemTemplate = (DataTemplate)resources["MainDataTemplateSelector"];
            dashboardlst.SetBinding(ListView.ItemsSourceProperty, "MainFirstLoad");
            layout.Children.Add(dashboardlst);

            Content = layout;
        }
    }
}

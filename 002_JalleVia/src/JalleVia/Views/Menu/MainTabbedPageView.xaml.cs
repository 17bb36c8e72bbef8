using JalleVia.Views.Chats;
using JalleVia.Views.Dashboard;
using JalleVia.Views.DanhBa;
using JalleVia.Views.Main;
using JalleVia.Views.TimKiem;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Menu
{
    /// <summary>
    /// The main tabs (MainTabbedPageViewModel): home, directory, chat history, the schedule and the
    /// search. The tabs' view models come from the navigation service.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPageView : TabbedPage
    {
        public MainTabbedPageView()
        {
            InitializeComponent();
            // The home tab stays first: "SetHome" selects the first tab.
            Children.Add(new Dashboard_MainView());
            Children.Add(new DanhBaView());
            Children.Add(new ChatLichSu());
            Children.Add(new LichCongTac());
            Children.Add(new TimKiemView());
            MessagingCenter.Subscribe<string>(this, "SetHome", (sender) => CurrentPage = Children[0]);
            Title = CurrentPage?.Title;
            CurrentPageChanged += (sender, e) => Title = CurrentPage?.Title;
        }
    }
}

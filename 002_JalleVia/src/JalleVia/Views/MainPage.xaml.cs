/*
 * Builds the app's main tabbed screen: three tabs are always added, and two more only when flags
 * on a new ConnectAPI instance are true. A "SetHome" message jumps back to the first tab, and each
 * tab change retitles the page by matching the current tab's icon file name. Any exception during
 * setup is reported to App Center and breaks into an attached debugger.
 */
using JalleVia.Services.ApiConnect;
using JalleVia.Views.Chats;
using JalleVia.Views.Main;
using JalleVia.Views.Main.TimKiem;
using Microsoft.AppCenter.Crashes;
using Syncfusion.Data.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : TabbedPage {
        public MainPage() {
            InitializeComponent();
            try {
                ConnectAPI info = new ConnectAPI();
                    Children.Add(new DashBoard());
                    Children.Add(new DanhBa());
                    Children.Add(new ChatLichSu());
                if (info.IsLichCongTac == true) { Children.Add(new LichCongTac()); }
                if (info.IsTimKiem==true){ Children.Add(new TimKiemQH()); }
                // Any string-sender "SetHome" message selects the first child, which is DashBoard
                // because of the Add order above.
                MessagingCenter.Subscribe<string>(this, "SetHome", (sender) =>
                {

                    var enumerator = Children.GetEnumerator();
                    enumerator.MoveNext();
                    CurrentPage = enumerator.Current;
                });
                // Starting title comes from the app resource "QuanOfApp"; the null-conditional
                // only guards a null stored value.
                Title = Xamarin.Forms.Application.Current.Resources["QuanOfApp"]?.ToString();
                CurrentPageChanged += (sender, e) =>
                {
                    // A tab whose icon is not a FileImageSource, or matches none of these names,
                    // keeps the previous title.
                    var icon = (CurrentPage?.IconImageSource as FileImageSource)?.File;
                    if (icon == "ic_home_primary.png")
                        Title = "Trang chủ";
                    if (icon == "ic_LichLamViec_primary.png")
                        Title = "Lịch công tác";
                    if (icon == "ic_TraoDoi_primary.png")
                        Title = "Trao đổi";
                    if (icon == "ic_DanhBa_primary.png")
                        Title = "Danh bạ";
                    if (icon == "ic_TimKiem_primary.png")
                        Title = "Tìm kiếm";
                };
            }
            catch(Exception ex)
            {
                // Tags the report so App Center shows where the error came from.
                var properties = new Dictionary<string, string> {{ "Erro", "MainPage" } };
                Crashes.TrackError(ex,properties);
                Debugger.Break();
            }
        }
    }
}

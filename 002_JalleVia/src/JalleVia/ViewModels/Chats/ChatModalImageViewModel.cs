/*
 * Shows one chat photo: navigation copies the "myUrl" parameter into UrlImage, and both commands
 * read that property when they run, so they act on whatever address was set last. SavePhoto hands
 * it to the file manager plugin and reports the result by toast, while ShareImage passes it to the
 * system share sheet.
 */
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using NugetNavigation;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Chats
{
    /// <summary>
    /// A photo of a chat shown on its own page (ChatModalImageView). Its address comes in the
    /// "myUrl" parameter; SavePhoto downloads it to the phone and ShareImage shares its address.
    /// </summary>
    public class ChatModalImageViewModel : ViewModelBase
    {
        string _urlImage;
        public string UrlImage { get => _urlImage; set => SetProperty(ref _urlImage, value); }

        public ChatModalImageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Without "myUrl", UrlImage keeps its earlier value, which is null on a fresh page,
            // and both commands then use that value.
            if (parameters.ContainsKey("myUrl"))
                UrlImage = parameters["myUrl"].ToString();
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public Command SavePhoto => new Command(() =>
        {
            var download = CrossFileManager.Current.CreateFileDownload(UrlImage);
            // The handler is attached before the download starts, and a status other than Success
            // or Error shows no toast.
            download.FileDownloadCallback += (file, result) =>
            {
                if (result.StatusCode == FileStatus.Success)
                    App._common.Toast("Đã lưu hình ảnh", 2000, 3);
                else if (result.StatusCode == FileStatus.Error)
                    App._common.Toast("Tải file không thành công", 3000, 3);
            };
            CrossFileManager.Current.StartDownloadFile(download);
        });

        public Command ShareImage => new Command(async () =>
        {
            // Only the address is shared as text, not the image file itself.
            await Share.RequestAsync(new ShareTextRequest { Text = UrlImage, Title = "Chia sẻ hình ảnh" });
        });
    }
}

using NugetNavigation;

namespace QLXayDungModule.Medias
{
    /// <summary>
    /// The module's media viewer (MediaView) on the app's viewer model: files in "ImgURL", opened at "Pos".
    /// </summary>
    public class MediaViewModel : JalleVia.ViewModels.Modal.Modal_ViewMediaViewModel
    {
        public MediaViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}

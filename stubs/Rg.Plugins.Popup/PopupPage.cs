// Stand-in for Rg.Plugins.Popup: a popup is a ContentPage pushed onto the app's modal stack, so
// the phone stand-in shows it on top like any modal page. Animations are held, not played.
using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        public IPopupAnimation Animation { get => (IPopupAnimation)GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }

        /// <summary>Raised when the area around the popup is tapped.</summary>
        public event EventHandler BackgroundClicked;

        /// <summary>What a tap outside the popup does; the phone stand-in calls it.</summary>
        public void SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        static INavigation Navigation => Application.Current.MainPage.Navigation;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Navigation.PushModalAsync(page, animate);
        }

        /// <summary>Closes the popup on top; it must be the top modal page.</summary>
        public Task PopAsync(bool animate = true)
        {
            if (!(Navigation.ModalStack.LastOrDefault() is PopupPage))
                throw new InvalidOperationException("No popup page is open on top");
            return Navigation.PopModalAsync(animate);
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public interface IPopupAnimation { }

    public class ScaleAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center }
}

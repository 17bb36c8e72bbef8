using JalleVia.Tabbar;
using Xamarin.Forms;

namespace JalleVia.Controls.Tabbar
{
    /// <summary>
    /// Badge of a page's tab, set on the page as attached properties: BadgeText (an empty text
    /// shows no badge), its BadgePosition on the tab icon and BadgeMargin from there. The tabbed
    /// page's renderer draws it.
    /// </summary>
    public static class TabBadge
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.CreateAttached("BadgeText", typeof(string), typeof(TabBadge), default(string));

        public static readonly BindableProperty BadgePositionProperty =
            BindableProperty.CreateAttached("BadgePosition", typeof(BadgePosition), typeof(TabBadge), BadgePosition.PositionTopRight);

        public static readonly BindableProperty BadgeMarginProperty =
            BindableProperty.CreateAttached("BadgeMargin", typeof(Thickness), typeof(TabBadge), default(Thickness));

        public static string GetBadgeText(BindableObject view) => (string)view.GetValue(BadgeTextProperty);

        public static void SetBadgeText(BindableObject view, string value) => view.SetValue(BadgeTextProperty, value);

        public static BadgePosition GetBadgePosition(BindableObject view) => (BadgePosition)view.GetValue(BadgePositionProperty);

        public static void SetBadgePosition(BindableObject view, BadgePosition value) => view.SetValue(BadgePositionProperty, value);

        public static Thickness GetBadgeMargin(BindableObject view) => (Thickness)view.GetValue(BadgeMarginProperty);

        public static void SetBadgeMargin(BindableObject view, Thickness value) => view.SetValue(BadgeMarginProperty, value);
    }
}

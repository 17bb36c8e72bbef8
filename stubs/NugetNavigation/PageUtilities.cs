// Stands in for the app maker's own NugetNavigation library (not available), written from the app's
// calls: which page the user sees.
using System.Linq;
using Xamarin.Forms;

namespace NugetNavigation
{
    public static class PageUtilities
    {
        /// <summary>
        /// The page on top: the last modal page if any, then through a master-detail page's detail,
        /// a navigation page's current page and a tabbed page's current tab.
        /// </summary>
        public static Page GetCurrentPage(Page mainPage)
        {
            if (mainPage == null) return null;
            var modals = mainPage.Navigation.ModalStack;
            return Inner(modals.Count > 0 ? modals.Last() : mainPage);
        }

        internal static Page Inner(Page page)
        {
            while (true)
            {
                var next = Child(page);
                if (next == null) return page;
                page = next;
            }
        }

        /// <summary>The page a container shows: detail, current page or current tab; null for any other page.</summary>
        internal static Page Child(Page page)
        {
            switch (page)
            {
                case FlyoutPage flyout: return flyout.Detail;
                case NavigationPage navigation: return navigation.CurrentPage;
                case MultiPage<Page> tabs: return tabs.CurrentPage;
                default: return null;
            }
        }
    }
}

// Stands in for Prism.Forms (not served here): which page the user sees, as the chat cells ask.
using System.Linq;
using Xamarin.Forms;

namespace Prism.Common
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
            var page = modals.Count > 0 ? modals.Last() : mainPage;
            while (true)
            {
                switch (page)
                {
                    case FlyoutPage flyout: page = flyout.Detail; break;
                    case NavigationPage navigation: page = navigation.CurrentPage; break;
                    case MultiPage<Page> tabs: page = tabs.CurrentPage; break;
                    default: return page;
                }
            }
        }
    }
}

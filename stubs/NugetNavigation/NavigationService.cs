// Stands in for the app maker's own NugetNavigation library (not available), written from the app's
// calls: navigation by view model type. The page of a view model is found by name in the app's
// assembly, gets the view model from the container as its BindingContext, and the view model is told
// of each arrival and return.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Autofac;
using NugetNavigation.Mvvm;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace NugetNavigation
{
    public interface INavigationService
    {
        Task NavigateToAsync(Type viewModelType);
        Task NavigateToAsync(Type viewModelType, INavigationParameters parameters);
        Task NavigateToAsync(Type viewModelType, PageMode containNavigationPage);
        Task NavigateToAsync(Type viewModelType, INavigationParameters parameters, PageMode containNavigationPage);
        Task NavigateToAsync(List<Type> pageStack);
        Task NavigateToAsync(List<Type> pageStack, INavigationParameters parameters);
        Task NavigateToAsync<TViewModel>();
        Task NavigateToAsync<TViewModel>(INavigationParameters parameters);
        Task NavigateToAsync<TViewModel>(PageMode containNavigationPage);
        Task NavigateToAsync<TViewModel>(INavigationParameters parameters, PageMode containNavigationPage);
        Task NavigateToAsync<TView, TViewModel>(INavigationParameters parameters);
        Task NavigateToAsyncWithPage(Type viewModelType, INavigationParameters parameters);
        Task NavigateToAsyncWithPage(Type viewModelType, INavigationParameters parameters, NavigationType navigationType);
        Task NavigateToAsyncWithPage(Type viewModelType, INavigationParameters parameters, int removePages);
        Task NavigateToAsyncWithPage(Type viewModelType, int removePages);
        Task NavigateBackAsync();
        Task NavigateBackAsync(INavigationParameters parameters);
        Task NavigateBackToMainPageAsync();
    }

    public class NavigationService : INavigationService
    {
        static IContainer container;
        static Assembly assembly;
        static readonly Dictionary<Type, Type> pageTypes = new Dictionary<Type, Type>();
        static readonly ConditionalWeakTable<NavigationPage, object> watched = new ConditionalWeakTable<NavigationPage, object>();
        static Application watchedApp;
        /// <summary>More than zero while this service pops pages itself.</summary>
        static int ownPops;

        /// <summary>Keeps the container the view models are resolved from and the assembly that holds the pages.</summary>
        public static void Init(IContainer viewModelContainer, Assembly pagesAssembly)
        {
            container = viewModelContainer;
            assembly = pagesAssembly;
            pageTypes.Clear();
        }

        static Application App => Application.Current;

        #region Navigate to
        public Task NavigateToAsync(Type viewModelType) => NavigateToAsync(viewModelType, null, PageMode.NewPage);

        public Task NavigateToAsync(Type viewModelType, INavigationParameters parameters) => NavigateToAsync(viewModelType, parameters, PageMode.NewPage);

        public Task NavigateToAsync(Type viewModelType, PageMode containNavigationPage) => NavigateToAsync(viewModelType, null, containNavigationPage);

        public Task NavigateToAsync(Type viewModelType, INavigationParameters parameters, PageMode containNavigationPage)
            => Open(viewModelType, PageTypeOf(viewModelType), parameters, containNavigationPage, NavigationType.New, 0);

        public Task NavigateToAsync<TViewModel>() => NavigateToAsync(typeof(TViewModel), null, PageMode.NewPage);

        public Task NavigateToAsync<TViewModel>(INavigationParameters parameters) => NavigateToAsync(typeof(TViewModel), parameters, PageMode.NewPage);

        public Task NavigateToAsync<TViewModel>(PageMode containNavigationPage) => NavigateToAsync(typeof(TViewModel), null, containNavigationPage);

        public Task NavigateToAsync<TViewModel>(INavigationParameters parameters, PageMode containNavigationPage)
            => NavigateToAsync(typeof(TViewModel), parameters, containNavigationPage);

        /// <summary>Opens the page TView (not found by name) with the view model TViewModel.</summary>
        public Task NavigateToAsync<TView, TViewModel>(INavigationParameters parameters)
            => Open(typeof(TViewModel), typeof(TView), parameters, PageMode.NewPage, NavigationType.New, 0);

        public Task NavigateToAsyncWithPage(Type viewModelType, INavigationParameters parameters)
            => NavigateToAsyncWithPage(viewModelType, parameters, NavigationType.New);

        /// <summary>Pushes the view model's page; the view model is told navigationType on arrival.</summary>
        public Task NavigateToAsyncWithPage(Type viewModelType, INavigationParameters parameters, NavigationType navigationType)
            => Open(viewModelType, PageTypeOf(viewModelType), parameters, PageMode.NewPage, navigationType, 0);

        /// <summary>
        /// Pushes the view model's page, then removes the removePages pages below it; with no view
        /// model, removes the removePages pages below the page on top. A navigation page's first page stays.
        /// </summary>
        public async Task NavigateToAsyncWithPage(Type viewModelType, INavigationParameters parameters, int removePages)
        {
            if (viewModelType != null)
                await Open(viewModelType, PageTypeOf(viewModelType), parameters, PageMode.NewPage, NavigationType.New, removePages);
            else
                RemoveBelowTop(CurrentNavigationPage(), removePages);
        }

        public Task NavigateToAsyncWithPage(Type viewModelType, int removePages) => NavigateToAsyncWithPage(viewModelType, null, removePages);

        public Task NavigateToAsync(List<Type> pageStack) => NavigateToAsync(pageStack, null);

        /// <summary>
        /// Rebuilds the app's pages from root to top. The first view model's page becomes the main
        /// page. Each next one goes into the page before it: as a master-detail page's detail (in a
        /// new navigation page), as the tab of a tabbed page that shows its page (that tab is
        /// selected), or else pushed onto the navigation page that holds the page before it. Every
        /// view model on the way is told of its arrival, with the same parameters.
        /// </summary>
        public async Task NavigateToAsync(List<Type> pageStack, INavigationParameters parameters)
        {
            var arrived = new List<Page>();
            Page root = CreatePage(pageStack[0], PageTypeOf(pageStack[0]), arrived);
            Page last = root;
            NavigationPage navigation = root as NavigationPage;
            foreach (var viewModelType in pageStack.Skip(1))
            {
                if (last is FlyoutPage flyout)
                {
                    last = CreatePage(viewModelType, PageTypeOf(viewModelType), arrived);
                    flyout.Detail = navigation = Wrap(last);
                    continue;
                }
                if (last is TabbedPage tabbed && TabOf(tabbed, viewModelType) is Page tab)
                {
                    tabbed.CurrentPage = tab;
                    last = tab;
                    if (tab is NavigationPage tabNavigation)
                    {
                        navigation = tabNavigation;
                        last = tabNavigation.RootPage;
                    }
                    if (last.BindingContext?.GetType() != viewModelType)
                    {
                        Bind(last, viewModelType);
                        if (!arrived.Contains(last)) arrived.Add(last);
                    }
                    continue;
                }
                var page = CreatePage(viewModelType, PageTypeOf(viewModelType), arrived);
                if (navigation == null)
                {
                    root = navigation = Wrap(root);
                }
                await navigation.PushAsync(page, false);
                last = page;
            }
            if (!(root is FlyoutPage || root is NavigationPage || root is MultiPage<Page>))
                root = Wrap(root);
            await SetMainPage(root);
            await Arrive(arrived, parameters, NavigationType.New);
        }
        #endregion

        #region Back
        public Task NavigateBackAsync() => NavigateBackAsync(null);

        /// <summary>
        /// Pops the page on top: from the visible navigation page when it holds more than one page,
        /// else the top modal page. The popped view models are destroyed; those now visible are told
        /// of the return, with the parameters.
        /// </summary>
        public async Task NavigateBackAsync(INavigationParameters parameters)
        {
            var main = App?.MainPage;
            if (main == null) return;
            var navigation = CurrentNavigationPage();
            Page popped, shown;
            ownPops++;
            try
            {
                if (navigation != null && navigation.Navigation.NavigationStack.Count > 1)
                {
                    popped = await navigation.PopAsync();
                    shown = navigation.CurrentPage;
                }
                else if (main.Navigation.ModalStack.Count > 0)
                {
                    popped = await main.Navigation.PopModalAsync();
                    shown = TopPage();
                }
                else return;
            }
            finally
            {
                ownPops--;
            }
            await Returned(popped, shown, parameters);
        }

        /// <summary>Closes every modal page and pops the visible navigation page to its first page.</summary>
        public async Task NavigateBackToMainPageAsync()
        {
            var main = App?.MainPage;
            if (main == null) return;
            var popped = new List<Page>();
            NavigationPage navigation;
            ownPops++;
            try
            {
                while (main.Navigation.ModalStack.Count > 0)
                    popped.Add(await main.Navigation.PopModalAsync());
                navigation = CurrentNavigationPage();
                if (navigation != null)
                {
                    popped.AddRange(navigation.Navigation.NavigationStack.Skip(1));
                    await navigation.PopToRootAsync();
                }
            }
            finally
            {
                ownPops--;
            }
            popped.ForEach(Destroy);
            await Arrive(Visible(navigation?.CurrentPage ?? main), null, NavigationType.Back);
        }

        /// <summary>
        /// A page popped other than by this service (the back button, a popup closing): its view
        /// models are destroyed and those now visible are told of the return (not after a popup).
        /// </summary>
        static async void OnPopped(object sender, NavigationEventArgs e)
        {
            if (ownPops == 0)
                await Returned(e.Page, ((NavigationPage)sender).CurrentPage, null);
        }

        static async void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            if (ownPops == 0)
                await Returned(e.Modal, TopPage(), null);
        }

        /// <summary>A popup closing is no return to the page below it: only the popup's view model is destroyed.</summary>
        static async Task Returned(Page popped, Page shown, INavigationParameters parameters)
        {
            Destroy(popped);
            if (!(popped is PopupPage))
                await Arrive(Visible(shown), parameters, NavigationType.Back);
        }
        #endregion

        #region Pages
        /// <summary>
        /// Creates the page and places it as the mode says; with removePages, that many pages below it
        /// are removed from its navigation page. Its view models are then told of their arrival.
        /// </summary>
        async Task Open(Type viewModelType, Type pageType, INavigationParameters parameters, PageMode mode, NavigationType navigationType, int removePages)
        {
            var arrived = new List<Page>();
            var page = CreatePage(viewModelType, pageType, arrived);
            var main = App.MainPage;
            if (mode == PageMode.Reset)
                await SetMainPage(Wrap(page));
            else if (mode == PageMode.ClearOnlyNavigation)
                await SetMainPage(page);
            else if (main == null)
                App.MainPage = Wrap(page);
            else
            {
                var navigation = CurrentNavigationPage();
                if (navigation != null)
                {
                    await navigation.PushAsync(page);
                    if (mode == PageMode.ClearBackStack)
                        RemoveBelowTop(navigation, int.MaxValue, false);
                    else
                        RemoveBelowTop(navigation, removePages);
                }
                else
                    await main.Navigation.PushModalAsync(page);
            }
            await Arrive(arrived, parameters, navigationType);
        }

        /// <summary>
        /// The page type of a view model, by name in the pages assembly: X.ViewModels.Y.FooViewModel
        /// is X.Views.Y.FooView or X.Views.Y.Foo; else FooView or Foo in the view model's own
        /// namespace; else a page of either name anywhere, the one whose namespace shares most with it.
        /// </summary>
        static Type PageTypeOf(Type viewModelType)
        {
            lock (pageTypes)
            {
                if (pageTypes.TryGetValue(viewModelType, out var known)) return known;
                var name = viewModelType.Name;
                var baseName = name.EndsWith("ViewModel") ? name.Substring(0, name.Length - "ViewModel".Length) : name;
                var space = viewModelType.Namespace ?? "";
                var names = new List<string>();
                var viewsSpace = ReplaceSegment(space, "ViewModels", "Views");
                if (viewsSpace != null)
                    names.AddRange(new[] { viewsSpace + "." + baseName + "View", viewsSpace + "." + baseName });
                names.AddRange(new[] { space + "." + baseName + "View", space + "." + baseName });
                var pages = assembly.GetTypes().Where(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract).ToList();
                var found = names.Select(n => pages.FirstOrDefault(t => t.FullName == n)).FirstOrDefault(t => t != null)
                    ?? pages.Where(t => t.Name == baseName + "View" || t.Name == baseName)
                            .OrderByDescending(t => SharedSegments(t.Namespace, space))
                            .ThenBy(t => t.Name == baseName ? 1 : 0)
                            .FirstOrDefault();
                if (found == null)
                    throw new InvalidOperationException("No page found for " + viewModelType.FullName);
                pageTypes[viewModelType] = found;
                return found;
            }
        }

        /// <summary>The view model type of a page, by the same names the other way round; null when none.</summary>
        static Type ViewModelTypeOf(Type pageType)
        {
            var name = pageType.Name.EndsWith("View") ? pageType.Name.Substring(0, pageType.Name.Length - "View".Length) : pageType.Name;
            var space = pageType.Namespace ?? "";
            var models = assembly.GetTypes().Where(t => typeof(AbstractViewModel).IsAssignableFrom(t) && !t.IsAbstract && t.Name == name + "ViewModel").ToList();
            var modelsSpace = ReplaceSegment(space, "Views", "ViewModels");
            return models.FirstOrDefault(t => t.Namespace == modelsSpace)
                ?? models.FirstOrDefault(t => t.Namespace == space)
                ?? models.OrderByDescending(t => SharedSegments(t.Namespace, space)).FirstOrDefault();
        }

        static string ReplaceSegment(string space, string from, string to)
        {
            var segments = space.Split('.');
            var index = Array.IndexOf(segments, from);
            if (index < 0) return null;
            segments[index] = to;
            return string.Join(".", segments);
        }

        static int SharedSegments(string a, string b)
        {
            var x = (a ?? "").Split('.');
            var y = (b ?? "").Split('.');
            int n = 0;
            while (n < x.Length && n < y.Length && x[n] == y[n]) n++;
            return n;
        }

        /// <summary>
        /// Creates the page with its view model from the container. The tabs of a tabbed page that
        /// have no view model of their own get theirs (found by name); all are added to arrived.
        /// </summary>
        static Page CreatePage(Type viewModelType, Type pageType, List<Page> arrived)
        {
            var page = (Page)Activator.CreateInstance(pageType);
            var tabs = new List<Page>();
            if (page is TabbedPage tabbed)
            {
                foreach (var tab in tabbed.Children)
                {
                    var content = tab is NavigationPage tabNavigation ? tabNavigation.RootPage : tab;
                    if (content.BindingContext == null && ViewModelTypeOf(content.GetType()) is Type tabModel)
                        Bind(content, tabModel);
                    if (content.BindingContext != null)
                        tabs.Add(content);
                }
            }
            Bind(page, viewModelType);
            arrived.Add(page);
            arrived.AddRange(tabs);
            if (page is TabbedPage tabbedPage)
            {
                SetActiveTab(tabbedPage);
                tabbedPage.CurrentPageChanged += (sender, e) => SetActiveTab(tabbedPage);
            }
            return page;
        }

        static void Bind(Page page, Type viewModelType)
        {
            page.BindingContext = container.Resolve(viewModelType);
        }

        /// <summary>The tab of a tabbed page that shows the view model's page or already has that view model.</summary>
        static Page TabOf(TabbedPage tabbed, Type viewModelType)
        {
            var pageType = PageTypeOf(viewModelType);
            return tabbed.Children.FirstOrDefault(tab =>
            {
                var content = tab is NavigationPage tabNavigation ? tabNavigation.RootPage : tab;
                return content.GetType() == pageType || content.BindingContext?.GetType() == viewModelType;
            });
        }

        /// <summary>Tells the tabs' view models that take part which tab is the current one.</summary>
        static void SetActiveTab(TabbedPage tabbed)
        {
            foreach (var tab in tabbed.Children)
            {
                var content = tab is NavigationPage tabNavigation ? tabNavigation.CurrentPage : tab;
                if (content.BindingContext is IActiveAware aware)
                    aware.IsActive = tab == tabbed.CurrentPage;
            }
        }

        /// <summary>Closes the modal pages and makes root the main page; the view models of the pages left are destroyed.</summary>
        static async Task SetMainPage(Page root)
        {
            var main = App.MainPage;
            if (main != null)
            {
                var popped = new List<Page>();
                ownPops++;
                try
                {
                    while (main.Navigation.ModalStack.Count > 0)
                        popped.Add(await main.Navigation.PopModalAsync(false));
                }
                finally
                {
                    ownPops--;
                }
                popped.ForEach(Destroy);
                App.MainPage = root;
                Destroy(main);
            }
            else
                App.MainPage = root;
            Watch(null);
        }

        /// <summary>The innermost navigation page that holds the page on top; null when none does.</summary>
        static NavigationPage CurrentNavigationPage()
        {
            var main = App?.MainPage;
            if (main == null) return null;
            Watch(null);
            var navigation = Visible(TopPage()).OfType<NavigationPage>().LastOrDefault();
            if (navigation != null) Watch(navigation);
            return navigation;
        }

        /// <summary>The top modal page, else the main page.</summary>
        static Page TopPage()
        {
            var modals = App.MainPage.Navigation.ModalStack;
            return modals.Count > 0 ? modals.Last() : App.MainPage;
        }

        static NavigationPage Wrap(Page root)
        {
            var navigation = new CustomNavigationPage(root);
            Watch(navigation);
            return navigation;
        }

        /// <summary>Follows the pops of the navigation page and the modal pops of the app.</summary>
        static void Watch(NavigationPage navigation)
        {
            if (App != watchedApp)
            {
                watchedApp = App;
                App.ModalPopped += OnModalPopped;
            }
            if (navigation != null && !watched.TryGetValue(navigation, out _))
            {
                watched.Add(navigation, null);
                navigation.Popped += OnPopped;
            }
        }

        /// <summary>The page and the pages it shows inside it, outermost first.</summary>
        static List<Page> Visible(Page page)
        {
            var chain = new List<Page>();
            for (; page != null; page = PageUtilities.Child(page))
                chain.Add(page);
            return chain;
        }

        /// <summary>Removes count pages below the top one; the first page stays unless keepFirst is false.</summary>
        static void RemoveBelowTop(NavigationPage navigation, int count, bool keepFirst = true)
        {
            if (navigation == null) return;
            var stack = navigation.Navigation.NavigationStack;
            for (int i = 0; i < count && stack.Count > (keepFirst ? 2 : 1); i++)
            {
                var below = stack[stack.Count - 2];
                navigation.Navigation.RemovePage(below);
                Destroy(below);
            }
        }

        /// <summary>Tells each page's view model of the arrival or return, in order.</summary>
        static async Task Arrive(IEnumerable<Page> pages, INavigationParameters parameters, NavigationType navigationType)
        {
            foreach (var page in pages.ToList())
            {
                if (page.BindingContext is AbstractViewModel viewModel)
                    await viewModel.OnNavigationAsync(parameters ?? new NavigationParameters(), navigationType);
            }
        }

        /// <summary>Destroys the view models of the page and of the pages it holds.</summary>
        static void Destroy(Page page)
        {
            switch (page)
            {
                case FlyoutPage flyout:
                    Destroy(flyout.Flyout);
                    Destroy(flyout.Detail);
                    break;
                case NavigationPage navigation:
                    foreach (var inner in navigation.Navigation.NavigationStack.ToList()) Destroy(inner);
                    break;
                case MultiPage<Page> tabs:
                    foreach (var tab in tabs.Children) Destroy(tab);
                    break;
            }
            if (page?.BindingContext is AbstractViewModel viewModel && !(page.Parent is Page parent && parent.BindingContext == viewModel))
                viewModel.Destroy();
        }
        #endregion
    }
}

// Stands in for the app maker's own NugetNavigation library (not available), written from the app's
// calls: the parameters handed from page to page, how a view model was reached, and the page modes.
using System.Collections;
using System.Collections.Generic;

namespace NugetNavigation
{
    public interface INavigationParameters
    {
        object this[string key] { get; }
        bool ContainsKey(string key);
        void Add(string key, object value);
    }

    /// <summary>Values by key; written with Add or a collection initializer.</summary>
    public class NavigationParameters : INavigationParameters, IEnumerable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>The value under the key; null when there is none (the app reads absent keys as null).</summary>
        public object this[string key] => values.TryGetValue(key, out var value) ? value : null;

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public void Add(string key, object value) => values[key] = value;

        public IEnumerator GetEnumerator() => values.GetEnumerator();
    }

    /// <summary>
    /// How a view model is reached. The app's view models test for arrival under many names (New,
    /// Forward, Initialize, Create, Push, ...) and for a return under others (Back, Backward, Return,
    /// BackTo, PopPopup, ...), so each name is one of those two values; Destroy, a page being
    /// destroyed, is neither.
    /// </summary>
    public enum NavigationType
    {
        New,
        Back,
        Destroy,
        Add = New,
        Animated = New,
        Appearing = New,
        Create = New,
        DEFAULT = New,
        First = New,
        Forward = New,
        ForwardTo = New,
        Init = New,
        Initial = New,
        Initialize = New,
        Load = New,
        NavigatingTo = New,
        NewView = New,
        Push = New,
        BackNavigation = Back,
        BackTo = Back,
        Backward = Back,
        PopPopup = Back,
        PreviousInTab = Back,
        Return = Back,
    }

    /// <summary>Where a page goes when it is navigated to.</summary>
    public enum PageMode
    {
        /// <summary>Pushed onto the visible navigation page, as a navigation without a mode does.</summary>
        NewPage,
        /// <summary>The only page: the app's main page becomes a new navigation page holding it.</summary>
        Reset,
        /// <summary>Pushed onto the visible navigation page, whose pages below it are removed.</summary>
        ClearBackStack,
        /// <summary>The only page, as the app's main page with no navigation page around it.</summary>
        ClearOnlyNavigation,
    }
}

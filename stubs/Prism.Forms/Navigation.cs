// Stands in for Prism.Forms (not served here): the navigation types the app's older view models use.
// No navigation service comes with it: those view models are never navigated to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
        Task NavigateAsync(Uri uri, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
        Task GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
        Task GoBackToRootAsync(INavigationParameters parameters = null);
    }

    public interface INavigationParameters
    {
        object this[string key] { get; }
        bool ContainsKey(string key);
        void Add(string key, object value);
    }

    public enum NavigationMode
    {
        New,
        Back,
    }

    /// <summary>Values by key, and how the page that receives them was reached.</summary>
    public class NavigationParameters : INavigationParameters, IEnumerable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal NavigationMode Mode { get; set; }

        public object this[string key] => values[key];

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public void Add(string key, object value) => values[key] = value;

        public IEnumerator GetEnumerator() => values.GetEnumerator();
    }

    public static class NavigationParametersExtensions
    {
        /// <summary>How the receiving page was reached: New unless a navigation recorded otherwise.</summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            return (parameters as NavigationParameters)?.Mode ?? NavigationMode.New;
        }
    }
}

using System;
using Xamarin.Forms;

namespace QLXayDungModule.Controls
{
    /// <summary>
    /// The app's tab strip (JalleVia.CustomLayout.TabbedView) for pages that handle a tab change
    /// by an event rather than a bound command: a tap on another tab makes it active and raises
    /// TappedEventHandler with the tab's key ("1", "2" or "3") as the sender.
    /// </summary>
    public class TabbedView : JalleVia.CustomLayout.TabbedView
    {
        public event EventHandler TappedEventHandler;

        public TabbedView()
        {
            TappedCommand = new Command<string>(key =>
            {
                TapActive = key;
                TappedEventHandler?.Invoke(key, EventArgs.Empty);
            });
        }
    }
}

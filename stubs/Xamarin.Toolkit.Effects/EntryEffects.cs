// Stand-in for Xamarin.Toolkit.Effects: the entry effects the XAML attaches. They are routing
// effects with no platform part here, so they change nothing on the screen.
using Xamarin.Forms;

namespace Xamarin.Toolkit.Effects
{
    public class EntryRemoveLine : RoutingEffect
    {
        public EntryRemoveLine() : base("Xamarin.Toolkit.Effects.EntryRemoveLine") { }
    }

    public class EntryRemoveBorder : RoutingEffect
    {
        public EntryRemoveBorder() : base("Xamarin.Toolkit.Effects.EntryRemoveBorder") { }
    }

    public class EntryClear : RoutingEffect
    {
        public EntryClear() : base("Xamarin.Toolkit.Effects.EntryClear") { }
    }
}

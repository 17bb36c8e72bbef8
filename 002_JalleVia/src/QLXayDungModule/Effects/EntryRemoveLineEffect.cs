using Xamarin.Forms;

namespace QLXayDungModule.Effects
{
    /// <summary>
    /// Asks the platform to draw an Entry without its underline (effect "QLXayDungModule.EntryRemoveLineEffect").
    /// </summary>
    public class EntryRemoveLineEffect : RoutingEffect
    {
        public EntryRemoveLineEffect() : base("QLXayDungModule.EntryRemoveLineEffect")
        {
        }
    }
}

/*
 * Map pin that adds selection state, a pin type, and an icon-replacement flag set by CustomMap.
 */
using QLXayDungModule.Models;
using Xamarin.Forms.Maps;

namespace QLXayDungModule.Utils
{
    public class CustomPin:Pin
    {
        public PinStateSelect PinState { get; set; }

        public LoaiCustomPin LoaiPin { get; set; }

        public bool IsNotReplaceIcon { get; set; }

    }
}

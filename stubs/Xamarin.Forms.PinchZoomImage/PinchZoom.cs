// Stand-in for Xamarin.Forms.PinchZoomImage: PinchZoom shows its Content; there are no fingers
// here to pinch or pan it.
namespace Xamarin.Forms.PinchZoomImage
{
    public class PinchZoom : ContentView { }
}

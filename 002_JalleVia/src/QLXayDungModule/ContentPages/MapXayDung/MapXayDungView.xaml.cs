/*
 * Connects the map page to its view model's events whenever a MapXayDungViewModel becomes the
 * binding context. A pin event adds a location pin at the sender's coordinates. A polyline event
 * adds a site pin at the path's final point.
 */
using QLXayDungModule.Models;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.MapXayDung
{
    /// <summary>
    /// The map of a site: the device's position, and the site where the route found by the view
    /// model ends.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapXayDungView : ContentPage
    {
        public MapXayDungView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is MapXayDungViewModel viewModel)
            {
                viewModel.AddPinHandler += (sender, loaiPin) =>
                {
                    // The pin's position travels as the event sender. The loaiPin argument is not
                    // used here.
                    var point = (Coordinates)sender;
                    map.AddPinLocationToMaps(point.Latitude, point.Longitude);
                };
                viewModel.AddPolylineHandler += (sender, paths) =>
                {
                    // An empty path gives null, so no site pin is added.
                    var end = paths.LastOrDefault();
                    if (end != null)
                        map.AddPinXayDungMaps(0, end.Latitude, end.Longitude, LoaiCustomPin.XDSP);
                };
            }
        }
    }
}

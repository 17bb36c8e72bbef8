/*
 * Map control for construction data that tells pins apart by their Label text and reports pin taps
 * through public delegate fields. Setting the bindable LocationCurrent property to a new object
 * recentres the map. Construction pins get labels like "XDSP_42". The current-location pin and the
 * XDKP report pin use the enum's numeric value as their label, so the add methods can find and
 * drop the earlier one before adding. OnChangeStatePin shows selection by rewriting each pin's
 * PinState.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using System.Windows.Input;
using System.Linq;
using QLXayDungModule.Models;
using Xamarin.Essentials;

namespace QLXayDungModule.Utils
{
    public class CustomMap : Map
    {
        public static BindableProperty LocationCurrentProperty = BindableProperty.CreateAttached(
            nameof(LocationCurrent), typeof(Xamarin.Essentials.Location), typeof(CustomMap),
            default(Xamarin.Essentials.Location), BindingMode.OneWay, null, propertyChanged: LocationCurrentPropertyChanged);



        public static BindableProperty CameraChangeCommandProperty = BindableProperty.CreateAttached(
            nameof(CameraChangeCommand), typeof(ICommand), typeof(CustomMap),
           default(ICommand), BindingMode.OneWay);

        /// <summary>
        /// This class raises only PushModalGiayPhepXDDetailHandler, PushModalXDKPDetailHandler and
        /// PushModalPhanAnhXDKPHandler, each with the pin as sender.
        /// </summary>
        public EventHandler PushModalGiayPhepXDDetailHandler;
        public EventHandler CloseModalGiayPhepXDDetailHandler;
        public EventHandler<LoaiCustomPin> PushSnapshotHandler;
        public EventHandler<CustomPin> ReceiverSnapshotHandler;
        public EventHandler PushCameraPositionTargetHandler;
        public EventHandler<Xamarin.Essentials.Location> ReceiverCameraPositionTargetHandler;
        public EventHandler PushModalPhanAnhXDKPHandler;
        public EventHandler PushModalXDKPDetailHandler;

        public Xamarin.Essentials.Location LocationCurrent
        {
            get => GetValue(LocationCurrentProperty) as Xamarin.Essentials.Location;
            set => SetValue(LocationCurrentProperty, value);
        }

        public ICommand CameraChangeCommand
        {
            get => GetValue(CameraChangeCommandProperty) as ICommand;
            set => SetValue(CameraChangeCommandProperty, value);
        }




        static void LocationCurrentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customMap = bindable as CustomMap;

            // The comparison is by reference, so a new Location with the same coordinates still
            // moves the map; null is ignored.
            if (newValue != null && newValue != oldValue)
            {
                var zoomLevel = 15;
                // Span in degrees for each side: 360 / 2^15 = 360 / 32768 ≈ 0.011, used for both
                // latitude and longitude.
                var latlongDegrees = 360 / Math.Pow(2, zoomLevel);
                var location = newValue as Xamarin.Essentials.Location;
                customMap.MoveToRegion(new MapSpan(new Position(location.Latitude, location.Longitude), latlongDegrees, latlongDegrees));
            }
        }
        public List<CustomPin> CustomPins { get; set; }

        #region MAPS

        /// <summary>
        /// id only feeds the label, e.g. LoaiCustomPin.XDSP with id 42 gives "XDSP_42";
        /// OnChangeStatePin relies on these labels to tell pins apart.
        /// </summary>
        public void AddPinXayDungMaps(long id, double lat, double lng, LoaiCustomPin loaiCustomPin)
        {
            Position position = new Position(lat, lng);
            CustomPin pin = new CustomPin
            {
                Type = PinType.Place,
                Position = position,
                Label = loaiCustomPin.ToString() + "_" + id.ToString(),
                LoaiPin = loaiCustomPin,
            };
            pin.MarkerClicked += OnMarkerXayDungClicked;
            Pins.Add(pin);

        }

        public void AddPinLocationToMaps(double lat, double lng)
        {

            // Drops any earlier current-location pin so only the newest position shows; this pin
            // gets no click handler.
            var pinLocation = Pins.FirstOrDefault(x => x.Label == ((int)LoaiCustomPin.LocationCurrent).ToString());
            if (pinLocation != null)
            {
                Pins.Remove(pinLocation);
            }
            Position position = new Position(lat, lng);
            CustomPin pin = new CustomPin
            {
                Type = PinType.Place,
                Position = position,
                Label = ((int)LoaiCustomPin.LocationCurrent).ToString(),
                LoaiPin = LoaiCustomPin.LocationCurrent
            };
            Pins.Add(pin);

        }

        public void AddPinPhanAnhXDKPToMaps(double lat, double lng, string address = null)
        {
            // Replaces any earlier report pin, so repeated calls keep only one.
            RemovePhanAnhXDKPToMaps();
            Position position = new Position(lat, lng);
            CustomPin pin = new CustomPin
            {
                Type = PinType.Place,
                Position = position,
                Label = ((int)LoaiCustomPin.XDKP).ToString(),
                LoaiPin = LoaiCustomPin.XDKP,
                IsNotReplaceIcon = true,
                Address=address
            };
            pin.MarkerClicked += OnMarkerXDKPClicked;
            // Invoked without a null check and before the pin joins Pins, so a handler must be
            // subscribed first or this throws.
            PushModalPhanAnhXDKPHandler.Invoke(pin, null);
            Pins.Add(pin);
        }

        public void RemovePhanAnhXDKPToMaps()
        {
            var pinLocation = Pins.FirstOrDefault(x => x.Label == ((int)LoaiCustomPin.XDKP).ToString());
            if (pinLocation != null)
            {
                Pins.Remove(pinLocation);
            }
        }

        /// <summary>
        /// Report pins only suppress the info window; tapping them raises no handler.
        /// </summary>
        private void OnMarkerXDKPClicked(object sender, PinClickedEventArgs e)
        {
            e.HideInfoWindow = true;

        }

        /// <summary>
        /// XDSP taps raise the detail handler and then mark that pin selected. XDKP taps raise
        /// their handler without changing selection. Other types only hide the info window.
        /// </summary>
        public void OnMarkerXayDungClicked(object sender, PinClickedEventArgs e)
        {
            var customPin = sender as CustomPin;
            e.HideInfoWindow = true;

            switch (customPin.LoaiPin)
            {
                case LoaiCustomPin.XDSP:
                    PushModalGiayPhepXDDetailHandler?.Invoke(customPin, new EventArgs());
                    OnChangeStatePin(PinStateSelect.PinSelected, customPin);
                    break;
                case LoaiCustomPin.XDKP:
                    PushModalXDKPDetailHandler?.Invoke(customPin, new EventArgs());
                    break;
                default:
                    break;
            }
        }

        public void OnChangeStatePin(PinStateSelect stateSelect, CustomPin custompin = null)
        {
            if (Pins.Count == 0)
            {
                return;
            }
            if (custompin != null)
            {
                // Loops over a ToList snapshot because the loop body changes Pins. Every pin must
                // be a CustomPin, or the cast yields null and setting PinState throws. Selecting
                // "XDSP_42" leaves that pin PinSelected and every other pin PinUnSelected.
                foreach (var item in Pins.ToList())
                {
                    var pin = item as CustomPin;
                    // PinState is a plain property with no change notification; removing and
                    // re-adding the pin is what raises a change on the Pins collection.
                    Pins.Remove(pin);
                    pin.PinState = (pin.Label == custompin.Label) ? PinStateSelect.PinSelected : PinStateSelect.PinUnSelected;
                    Pins.Add(pin);
                }
            }
            else
            {
                foreach (var item in Pins.ToList())
                {
                    var pin = item as CustomPin;
                    Pins.Remove(pin);
                    pin.PinState = PinStateSelect.PinUnSelected;
                    Pins.Add(pin);
                }
            }


        }


        #endregion

    }
}

// Stands in for Xamarin.Forms.GoogleMaps: a map view that keeps its pins, camera and settings as data.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType { Street }

    public enum PinType { Place }

    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public bool Equals(Position other) => Latitude == other.Latitude && Longitude == other.Longitude;
        public override bool Equals(object obj) => obj is Position p && Equals(p);
        public override int GetHashCode() => (Latitude, Longitude).GetHashCode();
        public static bool operator ==(Position a, Position b) => a.Equals(b);
        public static bool operator !=(Position a, Position b) => !a.Equals(b);
    }

    public class CameraUpdate
    {
        internal CameraUpdate(Position position, double zoom) { Position = position; Zoom = zoom; }
        public Position Position { get; }
        public double Zoom { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewPositionZoom(Position position, double zoom) => new CameraUpdate(position, zoom);
    }

    public class BitmapDescriptor
    {
        internal BitmapDescriptor(View view) { View = view; }
        public View View { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromView(View view) => new BitmapDescriptor(view);
    }

    public class Pin
    {
        public PinType Type { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public BitmapDescriptor Icon { get; set; }
        public object Tag { get; set; }
    }

    /// <summary>
    /// These settings are plain auto-properties here, unlike the library's Map, where they are
    /// bindable properties. So in this stub, setting one raises no property change and data binding
    /// does not reach them.
    /// </summary>
    public class Map : View
    {
        public MapType MapType { get; set; }
        public CameraUpdate InitialCameraUpdate { get; set; }
        public bool HasScrollEnabled { get; set; }
        public bool HasZoomEnabled { get; set; }
        public bool IsShowingUser { get; set; }
        public bool MyLocationEnabled { get; set; }
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
    }
}

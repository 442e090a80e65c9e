namespace MMO
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using MapData;

    /// <summary>
    /// A layer of the map. The statics describe the map every layer belongs to: whether its
    /// coordinates are longitude/latitude in degrees, the metres per map unit, and the view
    /// transform between map and screen that the map view sets when it draws.
    /// </summary>
    [TypeConverter(typeof(MapPropertiesConverter))]
    public abstract class MapLayer
    {
        public bool isVisible = true;

        public static bool isLatLon;
        public static double unitsToMeters = 1.0;

        /// <summary>
        /// Raised (with the layer as sender) when a layer's symbology changes.
        /// </summary>
        public static event EventHandler SettingsChanged;

        // WGS 84 ellipsoid, to turn metres into degrees on a geographic map.
        private const double SemiMajorAxis = 6378137.0;
        private const double EccentricitySquared = 0.00669437999014;

        // The view transform: map coordinates of the view's top-left pixel and map units per pixel.
        private static double viewLeft;
        private static double viewTop;
        private static double unitsPerPixelX = 1.0;
        private static double unitsPerPixelY = 1.0;

        public string LayerName { get { return GetName(); } }

        [DisplayName("File")]
        public string LayerFile { get { return GetFilePath(); } }

        public abstract string GetName();
        public abstract string GetFilePath();
        public virtual string GetCoordSystemWkt() { return ""; }

        /// <summary>
        /// The 16x16 icon of the layer in the layer tree.
        /// </summary>
        public abstract Image GetLayerImage();

        public abstract bool GetBounds(ref MapRectangle bounds);
        public virtual void Close() { }

        protected internal static void OnSettingsChanged(MapLayer layer)
        {
            if (SettingsChanged != null)
                SettingsChanged(layer, EventArgs.Empty);
        }

        /// <summary>
        /// Set by the map view whenever it zooms or pans: (left, top) are the map coordinates of
        /// the view's top-left pixel, and unitsPerPixelX/Y the map units a pixel covers across and
        /// down (north up: y decreases downwards).
        /// </summary>
        public static void SetViewTransform(double left, double top, double unitsPerPixelX, double unitsPerPixelY)
        {
            viewLeft = left;
            viewTop = top;
            MapLayer.unitsPerPixelX = unitsPerPixelX;
            MapLayer.unitsPerPixelY = unitsPerPixelY;
        }

        public static void ScreenToLayer(Point screenPoint, ref MapPoint point)
        {
            point.x = viewLeft + screenPoint.X * unitsPerPixelX;
            point.y = viewTop - screenPoint.Y * unitsPerPixelY;
        }

        public static PointF LayerToScreen(double x, double y)
        {
            return new PointF((float)((x - viewLeft) / unitsPerPixelX), (float)((viewTop - y) / unitsPerPixelY));
        }

        /// <summary>
        /// True when the two points are less than a millimetre apart on the ground.
        /// </summary>
        public static bool AreCoincidingPoints(double x1, double y1, double x2, double y2)
        {
            double east, north;
            MetersPerUnit((y1 + y2) / 2, out east, out north);
            double dx = (x2 - x1) * east;
            double dy = (y2 - y1) * north;
            return dx * dx + dy * dy < 1e-6;
        }

        /// <summary>
        /// Moves (x, y, z) by horizontalOffset metres along bearing offsetBearing (degrees clockwise
        /// from north) and up by verticalOffset metres; x, y, z are in map units (degrees for
        /// longitude and latitude on a geographic map).
        /// </summary>
        public static void ApplyOffset(ref double x, ref double y, ref double z, double horizontalOffset, double offsetBearing, double verticalOffset)
        {
            double east, north;
            MetersPerUnit(y, out east, out north);
            double bearing = offsetBearing * Math.PI / 180;
            x += horizontalOffset * Math.Sin(bearing) / east;
            y += horizontalOffset * Math.Cos(bearing) / north;
            z += verticalOffset / unitsToMeters;
        }

        /// <summary>
        /// Metres per map unit eastwards and northwards at map ordinate y: unitsToMeters on a
        /// projected map; on a geographic map the length of a degree of longitude and of latitude
        /// at latitude y on the WGS 84 ellipsoid.
        /// </summary>
        private static void MetersPerUnit(double y, out double east, out double north)
        {
            if (!isLatLon)
            {
                east = north = unitsToMeters;
                return;
            }
            double latitude = y * Math.PI / 180;
            double w = 1 - EccentricitySquared * Math.Sin(latitude) * Math.Sin(latitude);
            east = SemiMajorAxis / Math.Sqrt(w) * Math.Cos(latitude) * Math.PI / 180;
            north = SemiMajorAxis * (1 - EccentricitySquared) / (w * Math.Sqrt(w)) * Math.PI / 180;
        }
    }
}

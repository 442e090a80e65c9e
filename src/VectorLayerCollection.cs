namespace MMO
{
    using System.Collections;
    using System.Linq;
    using MapData;

    /// <summary>
    /// The vector layers to export.
    /// </summary>
    public class VectorLayerCollection : CollectionBase
    {
        public void Add(VectorLayer layer) { List.Add(layer); }

        public VectorLayer this[int index] { get { return (VectorLayer)List[index]; } }

        /// <summary>
        /// Puts point layers first, then line layers, then polygon layers (the order GPX wants its
        /// waypoints, routes and tracks), keeping the map order within each kind.
        /// </summary>
        public void Sort()
        {
            VectorLayer[] sorted = InnerList.Cast<VectorLayer>().OrderBy(layer => Rank(layer.GetStorage().GetGeometryType())).ToArray();
            InnerList.Clear();
            InnerList.AddRange(sorted);
        }

        private static int Rank(GeometryType geometryType)
        {
            switch (geometryType)
            {
                case GeometryType.Point: return 0;
                case GeometryType.Line: return 1;
                default: return 2;
            }
        }
    }
}

namespace MMO
{
    using System.Collections;
    using MapData;

    /// <summary>
    /// The vector layers to export.
    /// </summary>
    public class VectorLayerCollection : CollectionBase
    {
        public void Add(VectorLayer layer) { List.Add(layer); }

        /// <summary>
        /// Puts point layers first, then line layers, then polygon layers (the order GPX wants its
        /// waypoints, routes and tracks), keeping the map order within each kind.
        /// </summary>
        public void Sort()
        {
            ArrayList sorted = new ArrayList();
            for (int rank = 0; rank <= 2; rank++)
            {
                foreach (VectorLayer layer in InnerList)
                {
                    if (Rank(layer.GetStorage().GetGeometryType()) == rank)
                        sorted.Add(layer);
                }
            }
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

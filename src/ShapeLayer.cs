/*
 * Wraps a shape-file storage opened from a file name and presents it as a vector layer, forwarding
 * the name, path, storage, new-line creation, coordinate-system text and closing to that storage.
 * Only bounds reporting adds its own logic.
 */
using System;

namespace MMO
{
    public class ShapeLayer : VectorLayer
    {
        protected MapData.ShapeStorage storage;

        public ShapeLayer(String fileName)
        {
            storage = new MapData.ShapeStorage(fileName);
        }

        public override String GetName() { return storage.GetFileName(); }
        public override String GetFilePath() { return storage.GetFilePath(); }
        public override MapData.VectorStorage GetStorage() { return storage; }
        public override MapData.Line NewLine() { return storage.NewLine(); }
        public override String GetCoordSystemWkt() { return storage.GetWkt(); }

        public override bool GetBounds(ref MapData.MapRectangle bounds)
        {
            // A hidden layer leaves bounds unchanged and returns false.
            if (isVisible)
            {
                storage.GetBounds(ref bounds);
                return true;
            }

            return false;
        }

        public override void Close() { storage.Close(); }
    }

}

/*
 * Holds a fixed table of predefined attribute fields and answers which of them apply to a layer.
 * PredefinedAttributeDefinition is a read-only record of one field's name, geometry, type, width,
 * precision and data tag. PredefinedAttributes builds eleven of these once, in a private
 * singleton, and exposes only static lookups. Callers set CurrentLayerGeometry first, because the
 * name list and the per-layer lookup filter on it, while the name-and-type lookup ignores it.
 */
namespace MMO
{
    using System;
    using System.Collections.Generic;
    using MMO.Properties;

    /// <summary>
    /// Every value is fixed by the constructor and exposed read-only, so a definition can be shared
    /// from the singleton list without being changed.
    /// </summary>
    public class PredefinedAttributeDefinition
    {
        private string fieldName;
        /// <summary>
        /// Unknown here means the field is offered on layers of every geometry.
        /// </summary>
        private MapData.GeometryType layerGeometry;
        private MapData.AttributeType fieldType;
        private int fieldWidth;
        private int fieldPrecision;
        private PredefinedData fieldData;

        public PredefinedAttributeDefinition(string fieldName, MapData.GeometryType layerGeometry, MapData.AttributeType fieldType, int fieldWidth, int fieldPrecision, PredefinedData fieldData)
        {
            this.fieldName = fieldName;
            this.layerGeometry = layerGeometry;
            this.fieldType = fieldType;
            this.fieldWidth = fieldWidth;
            this.fieldPrecision = fieldPrecision;
            this.fieldData = fieldData;
        }

        public string FieldName
        {
            get { return this.fieldName; }
        }

        public MapData.GeometryType LayerGeometry
        {
            get { return this.layerGeometry; }
        }

        public MapData.AttributeType FieldType
        {
            get { return this.fieldType; }
        }

        public int FieldWidth
        {
            get { return this.fieldWidth; }
        }

        public int FieldPrecision
        {
            get { return this.fieldPrecision; }
        }

        public PredefinedData FieldData
        {
            get { return this.fieldData; }
        }
    }

    public class PredefinedAttributes
    {
        /// <summary>
        /// Created by the static initializer before any static member is used. The instance itself
        /// is never exposed; only its list is reached, through the static members.
        /// </summary>
        private static PredefinedAttributes theSingleInstance = new PredefinedAttributes();
        
        /// <summary>
        /// Current layer geometry type to get the correct predefined names for this layer type
        /// </summary>
        private static MapData.GeometryType currentLayerGeometry;
        private List<PredefinedAttributeDefinition> list;

        /// <summary>
        /// Field names come from the resource strings, so they follow the localized resources. The
        /// three Unknown entries apply to every layer. Five more apply only to point layers, Length
        /// only to polylines, and Perimeter and Area only to polygons. All three measures are
        /// Double with width 15; Area has precision 6 and the others 3.
        /// </summary>
        private PredefinedAttributes()
        {
            currentLayerGeometry = MapData.GeometryType.Unknown;
            list = new List<PredefinedAttributeDefinition>();
            list.Add(new PredefinedAttributeDefinition(Resources.Picture, MapData.GeometryType.Unknown, MapData.AttributeType.String, 250, 0, PredefinedData.None));
            list.Add(new PredefinedAttributeDefinition(Resources.Sound, MapData.GeometryType.Unknown, MapData.AttributeType.String, 250, 0, PredefinedData.None));
            list.Add(new PredefinedAttributeDefinition(Resources.Time, MapData.GeometryType.Unknown, MapData.AttributeType.String, 8, 0, PredefinedData.None));
            list.Add(new PredefinedAttributeDefinition(Resources.Satellites, MapData.GeometryType.Points, MapData.AttributeType.String, 3, 0, PredefinedData.Satellites));
            list.Add(new PredefinedAttributeDefinition(Resources.PDOP, MapData.GeometryType.Points, MapData.AttributeType.String, 6, 0, PredefinedData.PDOP));
            list.Add(new PredefinedAttributeDefinition(Resources.Status, MapData.GeometryType.Points, MapData.AttributeType.String, 10, 0, PredefinedData.Status));
            list.Add(new PredefinedAttributeDefinition(Resources.HRMS, MapData.GeometryType.Points, MapData.AttributeType.String, 8, 0, PredefinedData.HRMS));
            list.Add(new PredefinedAttributeDefinition(Resources.VRMS, MapData.GeometryType.Points, MapData.AttributeType.String, 8, 0, PredefinedData.VRMS));
            list.Add(new PredefinedAttributeDefinition(Resources.Length, MapData.GeometryType.Polylines, MapData.AttributeType.Double, 15, 3, PredefinedData.Length));
            list.Add(new PredefinedAttributeDefinition(Resources.Perimeter, MapData.GeometryType.Polygons, MapData.AttributeType.Double, 15, 3, PredefinedData.Perimeter));
            list.Add(new PredefinedAttributeDefinition(Resources.Area, MapData.GeometryType.Polygons, MapData.AttributeType.Double, 15, 6, PredefinedData.Area));
        }

        public static MapData.GeometryType CurrentLayerGeometry
        {
            get { return currentLayerGeometry; }
            set { currentLayerGeometry = value; }
        }

        /// <summary>
        /// Builds a new list in table order on each call. With CurrentLayerGeometry set to
        /// Polygons, it holds the Picture, Sound, Time, Perimeter and Area names. With Points it
        /// holds eight names, and left at Unknown only the three generic ones.
        /// </summary>
        public static List<string> CurrentNameList
        {
            get
            {
                List<string> nameList = new List<string>();
                foreach (PredefinedAttributeDefinition def in theSingleInstance.list)
                {
                    if (def.LayerGeometry == MapData.GeometryType.Unknown || def.LayerGeometry == CurrentLayerGeometry)
                        nameList.Add(def.FieldName);
                }
                return nameList;
            }
        }

        /// <summary>
        /// Returns the predefined attribute definition, null if it is not one
        /// </summary>
        public static PredefinedAttributeDefinition IsPredefinedNameForCurrentLayer(string name)
        {
            // Applies the same geometry filter as CurrentNameList, then returns the first entry
            // whose name matches exactly, with case-sensitive comparison. A name that is
            // predefined only for another geometry yields null.
            foreach (PredefinedAttributeDefinition def in theSingleInstance.list)
            {
                if (def.LayerGeometry == MapData.GeometryType.Unknown || def.LayerGeometry == CurrentLayerGeometry)
                {
                    if (def.FieldName == name)
                        return def;
                }
            }
            return null;
        }

        /// <summary>
        /// Ignores the layer geometry and requires both name and type to match. The Length entry is
        /// found with Double on any layer, but not with String; null means no match.
        /// </summary>
        public static PredefinedAttributeDefinition IsPredefinedNameAndType(string name, MapData.AttributeType type)
        {
            foreach (PredefinedAttributeDefinition def in theSingleInstance.list)
            {
                if (def.FieldName == name && def.FieldType == type)
                    return def;
            }
            return null;
        }
    }
}

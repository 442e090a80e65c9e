namespace MMO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using MapData;
    using MMO.Properties;
    using AttributeCollection = MapData.AttributeCollection;

    /// <summary>
    /// A feature of a vector layer (layer, index) with its current vertex (pointIndex). In the
    /// property grid it shows the feature's attribute values, one row per field of the layer.
    /// </summary>
    [TypeConverter(typeof(MapPropertiesConverter))]
    public class VectorFeature
    {
        public VectorLayer layer;
        public int index = -1;
        public int pointIndex;

        public bool IsValid { get { return layer != null && index >= 0 && index < layer.GetStorage().GetFeatureCount(); } }

        /// <summary>
        /// 1 for a point, the number of vertices of a line or polygon.
        /// </summary>
        public int PointCount { get { return GetLine().GetPointCount(); } }

        /// <summary>
        /// The vertex at pointIndex; false when there is none.
        /// </summary>
        public bool GetCurrentPoint(ref double x, ref double y, ref double z)
        {
            return IsValid && GetLine().GetPoint(pointIndex, ref x, ref y, ref z);
        }

        /// <summary>
        /// The feature's vertices; a point feature gives its one point.
        /// </summary>
        public Line GetLine()
        {
            VectorStorage storage = layer.GetStorage();
            Line line = new Line();
            double x = 0, y = 0, z = 0;
            if (storage.GetGeometryType() != GeometryType.Point)
                storage.GetLine(index, line);
            else if (storage.GetPoint(index, ref x, ref y, ref z))
                line.AddPoint(x, y, z);
            return line;
        }
    }

    /// <summary>
    /// What the property grid shows of the map, its layers and the selected feature: for a feature
    /// its attribute values; for the others their browsable properties, each named by the resource
    /// text whose key is the property's DisplayName (its name unless set).
    /// </summary>
    public class MapPropertiesConverter : TypeConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) { return true; }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            VectorFeature feature = value as VectorFeature;
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            if (feature != null)
            {
                for (int field = 0; field < feature.layer.LayerAttributes.Count; field++)
                    properties.Add(new AttributeDescriptor(feature, field));
            }
            else
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value, attributes))
                    properties.Add(new PropertyDescriptorEx(property, Resources.ResourceManager.GetString(property.DisplayName)));
            }
            return new PropertyDescriptorCollection(properties.ToArray());
        }

        /// <summary>
        /// One attribute value of the feature: a number, a yes/no, or a text (a menu offers the
        /// layer's choices). A change is written to the layer at once and the map redrawn.
        /// </summary>
        private class AttributeDescriptor : PropertyDescriptor
        {
            private VectorFeature feature;
            private int field;
            private VectorLayer.MapLayerAttributeDefinition definition;

            public AttributeDescriptor(VectorFeature feature, int field)
                : base(feature.layer.LayerAttributes[field].name, null)
            {
                this.feature = feature;
                this.field = field;
                definition = feature.layer.LayerAttributes[field];
            }

            public override Type ComponentType { get { return typeof(VectorFeature); } }
            public override bool IsReadOnly { get { return false; } }

            public override Type PropertyType
            {
                get { return definition.type == AttributeType.Number ? typeof(double) : definition.type == AttributeType.Boolean ? typeof(bool) : typeof(string); }
            }

            public override TypeConverter Converter { get { return definition.isMenu ? new MenuConverter(definition.menuItems) : base.Converter; } }

            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }

            public override object GetValue(object component)
            {
                AttributeCollection values = GetValues();
                if (PropertyType == typeof(double))
                    return values.GetNumber(field);
                if (PropertyType == typeof(bool))
                    return values.IsTrue(field);
                return values.GetText(field);
            }

            public override void SetValue(object component, object value)
            {
                AttributeCollection values = GetValues();
                if (value is double)
                    values.SetNumber(field, (double)value);
                else if (value is bool)
                    values.SetTrue(field, (bool)value);
                else
                    values.SetText(field, (string)value);
                feature.layer.GetStorage().SetAttributes(feature.index, values);
                MapLayer.OnSettingsChanged(feature.layer);
            }

            private AttributeCollection GetValues()
            {
                AttributeCollection values = new AttributeCollection();
                feature.layer.GetStorage().GetAttributes(feature.index, ref values);
                return values;
            }
        }

        private class MenuConverter : StringConverter
        {
            private List<string> choices;

            public MenuConverter(List<string> choices) { this.choices = choices; }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) { return new StandardValuesCollection(choices); }
        }
    }
}

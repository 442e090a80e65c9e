namespace MMO
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using MapData;

    /// <summary>
    /// A layer of features kept in a vector storage, with its attribute definitions and its
    /// symbology. The symbology is kept in the layer's .drw file (lines "Symbol=Circle",
    /// "Color=Blue", "Style=Thin", "Fill=None", "Scale=100"), written as soon as it changes and
    /// read when first needed; a layer without .drw draws with those defaults.
    /// </summary>
    public abstract class VectorLayer : MapLayer
    {
        /// <summary>
        /// Each colour but BrightGreen is the known colour of that name (see ToColor).
        /// </summary>
        public enum LayerColorType { Black, White, LightGray, DarkGray, Red, BrightGreen, Green, Blue, Yellow, Orange, Magenta, Cyan, Brown }
        public enum LayerStyleType { Thin, Medium, Thick, Dashed, Dotted }
        public enum LayerSymbolType { Circle, Square, Triangle, Diamond, Cross }
        public enum LayerFillType { None, Solid, Hatched }
        public enum MapLayerAttributeType { Text, Numeric, Boolean, Menu }

        /// <summary>
        /// The map view's point symbols, one per LayerSymbolType, white with a black outline
        /// (MainForm hands in the view's list).
        /// </summary>
        public static ImageList symbols;

        private MapLayerAttributeCollection layerAttributes;
        private bool drawingLoaded;
        private LayerSymbolType layerSymbol = LayerSymbolType.Circle;
        private LayerColorType layerColor = LayerColorType.Blue;
        private LayerStyleType layerStyle = LayerStyleType.Thin;
        private LayerFillType layerFill = LayerFillType.None;
        private int layerScale = 100;

        public abstract VectorStorage GetStorage();
        public abstract Line NewLine();

        /// <summary>
        /// The attribute definitions as the storage holds them, read when first needed. Changes
        /// reach the storage through Save.
        /// </summary>
        [Browsable(false)]
        public MapLayerAttributeCollection LayerAttributes
        {
            get
            {
                if (layerAttributes == null)
                    layerAttributes = new MapLayerAttributeCollection(this);
                return layerAttributes;
            }
        }

        [TypeConverter(typeof(GlobalizedEnumConverter<LayerSymbolType>))]
        public LayerSymbolType LayerSymbol
        {
            get { LoadDrawing(); return layerSymbol; }
            set { LoadDrawing(); layerSymbol = value; SaveDrawing(); }
        }

        [TypeConverter(typeof(GlobalizedEnumConverter<LayerColorType>))]
        public LayerColorType LayerColor
        {
            get { LoadDrawing(); return layerColor; }
            set { LoadDrawing(); layerColor = value; SaveDrawing(); }
        }

        [TypeConverter(typeof(GlobalizedEnumConverter<LayerStyleType>))]
        public LayerStyleType LayerStyle
        {
            get { LoadDrawing(); return layerStyle; }
            set { LoadDrawing(); layerStyle = value; SaveDrawing(); }
        }

        [TypeConverter(typeof(GlobalizedEnumConverter<LayerFillType>))]
        public LayerFillType LayerFill
        {
            get { LoadDrawing(); return layerFill; }
            set { LoadDrawing(); layerFill = value; SaveDrawing(); }
        }

        /// <summary>
        /// Size of the point symbols and width of the lines, in percent of normal.
        /// </summary>
        public int LayerScale
        {
            get { LoadDrawing(); return layerScale; }
            set { LoadDrawing(); layerScale = value; SaveDrawing(); }
        }

        public static Color ToColor(LayerColorType color)
        {
            return color == LayerColorType.BrightGreen ? Color.Lime : Color.FromName(color.ToString());
        }

        /// <summary>
        /// A pen of the layer's colour and style at normal scale (1 to 3 pixels).
        /// </summary>
        public Pen CreatePen()
        {
            Pen pen = new Pen(ToColor(LayerColor), LayerStyle == LayerStyleType.Medium ? 2 : LayerStyle == LayerStyleType.Thick ? 3 : 1);
            if (LayerStyle == LayerStyleType.Dashed)
                pen.DashStyle = DashStyle.Dash;
            else if (LayerStyle == LayerStyleType.Dotted)
                pen.DashStyle = DashStyle.Dot;
            return pen;
        }

        /// <summary>
        /// The brush polygons are filled with; null for LayerFillType.None.
        /// </summary>
        public Brush CreateFillBrush()
        {
            switch (LayerFill)
            {
                case LayerFillType.Solid: return new SolidBrush(ToColor(LayerColor));
                case LayerFillType.Hatched: return new HatchBrush(HatchStyle.BackwardDiagonal, ToColor(LayerColor), Color.Transparent);
                default: return null;
            }
        }

        /// <summary>
        /// Draws the layer's point symbol centred on each point, size pixels wide: the symbol's
        /// image with its white tinted in the layer's colour.
        /// </summary>
        public void DrawSymbols(Graphics graphics, PointF[] points, float size)
        {
            Color color = ToColor(LayerColor);
            using (Image image = symbols.Images[(int)LayerSymbol])
            using (ImageAttributes attributes = new ImageAttributes())
            {
                ColorMatrix matrix = new ColorMatrix();
                matrix.Matrix00 = color.R / 255f;
                matrix.Matrix11 = color.G / 255f;
                matrix.Matrix22 = color.B / 255f;
                attributes.SetColorMatrix(matrix);
                foreach (PointF point in points)
                    graphics.DrawImage(image, new Rectangle((int)(point.X - size / 2), (int)(point.Y - size / 2), (int)size, (int)size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// The point symbol, a line or a polygon, drawn with the layer's symbology.
        /// </summary>
        public override Image GetLayerImage()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Pen pen = CreatePen())
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                switch (GetStorage().GetGeometryType())
                {
                    case GeometryType.Point:
                        DrawSymbols(graphics, new PointF[] { new PointF(8, 8) }, 15);
                        break;
                    case GeometryType.Line:
                        graphics.DrawLines(pen, new Point[] { new Point(1, 14), new Point(5, 4), new Point(10, 11), new Point(14, 1) });
                        break;
                    default:
                        Point[] outline = { new Point(2, 2), new Point(14, 4), new Point(12, 14), new Point(3, 11) };
                        using (Brush brush = CreateFillBrush())
                            if (brush != null)
                                graphics.FillPolygon(brush, outline);
                        graphics.DrawPolygon(pen, outline);
                        break;
                }
            }
            return bitmap;
        }

        private void LoadDrawing()
        {
            if (drawingLoaded)
                return;
            drawingLoaded = true;
            string drawingPath = Path.ChangeExtension(GetFilePath(), ".drw");
            if (!File.Exists(drawingPath))
                return;
            foreach (string line in File.ReadAllLines(drawingPath))
            {
                string[] parts = line.Split(new char[] { '=' }, 2);
                if (parts.Length < 2)
                    continue;
                string value = parts[1].Trim();
                switch (parts[0].Trim())
                {
                    case "Symbol": Enum.TryParse(value, out layerSymbol); break;
                    case "Color": Enum.TryParse(value, out layerColor); break;
                    case "Style": Enum.TryParse(value, out layerStyle); break;
                    case "Fill": Enum.TryParse(value, out layerFill); break;
                    case "Scale": int.TryParse(value, out layerScale); break;
                }
            }
        }

        private void SaveDrawing()
        {
            File.WriteAllLines(Path.ChangeExtension(GetFilePath(), ".drw"), new string[]
            {
                "Symbol=" + layerSymbol, "Color=" + layerColor, "Style=" + layerStyle, "Fill=" + layerFill, "Scale=" + layerScale
            });
            OnSettingsChanged(this);
        }

        /// <summary>
        /// One attribute field of a layer. A Menu attribute is a text field whose value is picked
        /// from menuItems.
        /// </summary>
        public class MapLayerAttributeDefinition
        {
            public string name = "";
            public AttributeType type = AttributeType.Text;
            public int width;
            public int precision;
            public bool isMenu;
            public List<string> menuItems = new List<string>();

            public MapLayerAttributeDefinition() { }

            public MapLayerAttributeDefinition(MapLayerAttributeDefinition definition)
            {
                name = definition.name;
                type = definition.type;
                width = definition.width;
                precision = definition.precision;
                isMenu = definition.isMenu;
                menuItems = new List<string>(definition.menuItems);
            }

            public string LayerAttributeName { get { return name; } }

            public MapLayerAttributeType LayerAttributeType
            {
                get
                {
                    if (isMenu)
                        return MapLayerAttributeType.Menu;
                    return type == AttributeType.Number ? MapLayerAttributeType.Numeric : type == AttributeType.Boolean ? MapLayerAttributeType.Boolean : MapLayerAttributeType.Text;
                }
            }
        }

        /// <summary>
        /// The attribute definitions of a layer, in field order. Menu attributes are listed in the
        /// layer's .mnd file (one name a line) and the choices of each in "&lt;layer&gt;&lt;attribute&gt;.mnu"
        /// (one choice a line), both beside the layer.
        /// </summary>
        public class MapLayerAttributeCollection : IEnumerable<MapLayerAttributeDefinition>
        {
            private VectorLayer layer;
            private List<MapLayerAttributeDefinition> definitions = new List<MapLayerAttributeDefinition>();

            internal MapLayerAttributeCollection(VectorLayer layer)
            {
                this.layer = layer;
                VectorStorage storage = layer.GetStorage();
                string menuListPath = BasePath + ".mnd";
                List<string> menuNames = new List<string>();
                if (File.Exists(menuListPath))
                {
                    foreach (string line in File.ReadAllLines(menuListPath))
                        menuNames.Add(line.Trim());
                }
                for (int i = 0; i < storage.GetFieldCount(); i++)
                {
                    AttributeField field = storage.GetField(i);
                    MapLayerAttributeDefinition definition = new MapLayerAttributeDefinition();
                    definition.name = field.Name;
                    definition.type = field.Type;
                    definition.width = field.Width;
                    definition.precision = field.Precision;
                    if (field.Type == AttributeType.Text)
                    {
                        foreach (string menuName in menuNames)
                        {
                            if (string.Equals(menuName, field.Name, StringComparison.OrdinalIgnoreCase))
                                definition.isMenu = true;
                        }
                    }
                    string menuPath = BasePath + field.Name + ".mnu";
                    if (definition.isMenu && File.Exists(menuPath))
                    {
                        foreach (string line in File.ReadAllLines(menuPath))
                        {
                            if (line.Length > 0)
                                definition.menuItems.Add(line);
                        }
                    }
                    definitions.Add(definition);
                }
            }

            public int Count { get { return definitions.Count; } }

            public MapLayerAttributeDefinition this[int index] { get { return definitions[index]; } }

            public void Add(MapLayerAttributeDefinition definition) { definitions.Add(definition); }

            public void Clear() { definitions.Clear(); }

            public GeometryType GetLayerGeometryType() { return layer.GetStorage().GetGeometryType(); }

            /// <summary>
            /// Gives the storage these fields (features keep the values of fields whose name
            /// stays) and writes the .mnd and .mnu files of the menu attributes.
            /// </summary>
            public bool Save()
            {
                try
                {
                    List<AttributeField> fields = new List<AttributeField>();
                    foreach (MapLayerAttributeDefinition definition in definitions)
                        fields.Add(new AttributeField(definition.name, definition.isMenu ? AttributeType.Text : definition.type, definition.width, definition.precision));
                    bool saved = layer.GetStorage().SetFields(fields);
                    List<string> menuNames = new List<string>();
                    foreach (MapLayerAttributeDefinition definition in definitions)
                    {
                        if (definition.isMenu)
                            menuNames.Add(definition.name);
                    }
                    if (menuNames.Count > 0)
                        File.WriteAllLines(BasePath + ".mnd", menuNames);
                    else
                        File.Delete(BasePath + ".mnd");
                    foreach (MapLayerAttributeDefinition definition in definitions)
                    {
                        if (definition.isMenu)
                            File.WriteAllLines(BasePath + definition.name + ".mnu", definition.menuItems);
                    }
                    return saved;
                }
                catch (IOException)
                {
                    return false;
                }
            }

            public IEnumerator<MapLayerAttributeDefinition> GetEnumerator() { return definitions.GetEnumerator(); }

            IEnumerator IEnumerable.GetEnumerator() { return definitions.GetEnumerator(); }

            // The layer's path without extension.
            private string BasePath { get { return Path.ChangeExtension(layer.GetFilePath(), null); } }
        }
    }
}

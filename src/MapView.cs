namespace MMO
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using MapData;

    /// <summary>
    /// Draws the visible layers of MainForm.map, the first layer of the list on top, and the
    /// selected feature with its current vertex. The wheel zooms about the cursor, a left drag
    /// pans and a left click selects the nearest feature. Every view change goes to
    /// MapLayer.SetViewTransform.
    /// </summary>
    public class MapView : UserControl
    {
        // How far (in pixels) from a feature a click still picks it.
        private const float PickTolerance = 5;

        private ImageList symbolList = new ImageList();
        private double left, top, unitsPerPixelX = 1, unitsPerPixelY = 1;
        private Point downPoint;
        private double downLeft, downTop;
        private bool dragging;
        private VectorLayer shownLayer;
        private int shownIndex;
        private int shownPointIndex;

        public MapView()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            SetStyle(ControlStyles.Selectable, true);
            Application.Idle += CheckSelection;
            // The point symbols in the order of LayerSymbolType (Circle, Square, Triangle, Diamond,
            // Cross) as outlines in a 32-pixel square, white with a black edge.
            symbolList.ColorDepth = ColorDepth.Depth32Bit;
            symbolList.ImageSize = new Size(32, 32);
            float[][] outlines = { null, new float[] { 2, 2, 30, 2, 30, 30, 2, 30 }, new float[] { 16, 2, 30, 30, 2, 30 }, new float[] { 16, 2, 30, 16, 16, 30, 2, 16 },
                new float[] { 12, 2, 20, 2, 20, 12, 30, 12, 30, 20, 20, 20, 20, 30, 12, 30, 12, 20, 2, 20, 2, 12, 12, 12 } };
            foreach (float[] outline in outlines)
            {
                Bitmap bitmap = new Bitmap(32, 32);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (GraphicsPath path = new GraphicsPath())
                using (Pen pen = new Pen(Color.Black, 2))
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    if (outline == null)
                        path.AddEllipse(2, 2, 28, 28);
                    else
                    {
                        PointF[] corners = new PointF[outline.Length / 2];
                        for (int i = 0; i < corners.Length; i++)
                            corners[i] = new PointF(outline[2 * i], outline[2 * i + 1]);
                        path.AddPolygon(corners);
                    }
                    graphics.FillPath(Brushes.White, path);
                    graphics.DrawPath(pen, path);
                }
                symbolList.Images.Add(bitmap);
            }
        }

        public ImageList SymbolList { get { return symbolList; } }

        protected override void Dispose(bool disposing)
        {
            Application.Idle -= CheckSelection;
            base.Dispose(disposing);
        }

        // MainForm changes the selected feature without telling the view, so the view looks for a
        // change whenever the program is idle.
        private void CheckSelection(object sender, EventArgs e)
        {
            VectorFeature selected = ((MainForm)FindForm()).selectedFeature;
            if (selected.layer != shownLayer || selected.index != shownIndex || selected.pointIndex != shownPointIndex)
                Invalidate();
        }

        /// <summary>
        /// Shows the visible layers whole and centred, at the same ground scale across and down
        /// (on a geographic map a degree of longitude is cos(latitude) of one of latitude).
        /// </summary>
        public void ZoomToFit()
        {
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            foreach (MapLayer layer in DrawnLayers())
            {
                MapRectangle bounds = new MapRectangle();
                // An empty layer gives an inverted rectangle.
                if (layer.GetBounds(ref bounds) && bounds.left <= bounds.right)
                {
                    minX = Math.Min(minX, bounds.left);
                    maxX = Math.Max(maxX, bounds.right);
                    minY = Math.Min(minY, bounds.bottom);
                    maxY = Math.Max(maxY, bounds.top);
                }
            }
            if (minX > maxX)
                minX = maxX = minY = maxY = 0;
            double aspect = MapLayer.isLatLon ? Math.Cos((minY + maxY) / 2 * Math.PI / 180) : 1;
            int width = Math.Max(ClientSize.Width, 1), height = Math.Max(ClientSize.Height, 1);
            // A tenth of the view is left as margin; a single point gets a scale of its own.
            unitsPerPixelY = Math.Max((maxY - minY) / height, (maxX - minX) * aspect / width) * 1.1;
            if (unitsPerPixelY == 0)
                unitsPerPixelY = MapLayer.isLatLon ? 1e-6 : 0.1;
            unitsPerPixelX = unitsPerPixelY / aspect;
            SetView((minX + maxX) / 2 - width / 2.0 * unitsPerPixelX, (minY + maxY) / 2 + height / 2.0 * unitsPerPixelY);
        }

        private void SetView(double left, double top)
        {
            this.left = left;
            this.top = top;
            MapLayer.SetViewTransform(left, top, unitsPerPixelX, unitsPerPixelY);
            Invalidate();
        }

        // The visible layers from the last of the list to the first, the order they are drawn in.
        private static List<MapLayer> DrawnLayers()
        {
            List<MapLayer> drawnLayers = new List<MapLayer>();
            for (int i = MainForm.map.GetLayerCount() - 1; i >= 0; i--)
            {
                MapLayer layer = MainForm.map.GetLayer(i);
                if (layer.isVisible)
                    drawnLayers.Add(layer);
            }
            return drawnLayers;
        }

        private static PointF[] ScreenPoints(VectorLayer layer, int index)
        {
            VectorFeature feature = new VectorFeature();
            feature.layer = layer;
            feature.index = index;
            Line line = feature.GetLine();
            PointF[] points = new PointF[line.GetPointCount()];
            MapPoint point = new MapPoint();
            for (int k = 0; k < points.Length; k++)
            {
                line.GetPoint(k, ref point);
                points[k] = MapLayer.LayerToScreen(point.x, point.y);
            }
            return points;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (MapLayer mapLayer in DrawnLayers())
            {
                VectorLayer layer = mapLayer as VectorLayer;
                if (layer == null)
                {
                    MapRectangle bounds = new MapRectangle();
                    mapLayer.GetBounds(ref bounds);
                    PointF topLeft = MapLayer.LayerToScreen(bounds.left, bounds.top), bottomRight = MapLayer.LayerToScreen(bounds.right, bounds.bottom);
                    graphics.DrawImage(((RasterLayer)mapLayer).Image, RectangleF.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y));
                    continue;
                }
                GeometryType type = layer.GetStorage().GetGeometryType();
                int featureCount = layer.GetStorage().GetFeatureCount();
                if (type == GeometryType.Point)
                {
                    PointF[] symbolPoints = new PointF[featureCount];
                    for (int i = 0; i < featureCount; i++)
                        symbolPoints[i] = ScreenPoints(layer, i)[0];
                    layer.DrawSymbols(graphics, symbolPoints, 12 * layer.LayerScale / 100f);
                    continue;
                }
                using (Pen pen = layer.CreatePen())
                using (Brush brush = layer.CreateFillBrush())
                {
                    pen.Width *= layer.LayerScale / 100f;
                    for (int i = 0; i < featureCount; i++)
                    {
                        PointF[] points = ScreenPoints(layer, i);
                        if (points.Length <= 1)
                            continue;
                        if (type == GeometryType.Line)
                            graphics.DrawLines(pen, points);
                        else
                        {
                            if (brush != null)
                                graphics.FillPolygon(brush, points);
                            graphics.DrawPolygon(pen, points);
                        }
                    }
                }
            }

            // The selected feature is traced in translucent cyan, its current vertex boxed in red.
            VectorFeature selected = ((MainForm)FindForm()).selectedFeature;
            shownLayer = selected.layer;
            shownIndex = selected.index;
            shownPointIndex = selected.pointIndex;
            if (selected.IsValid)
            {
                PointF[] points = ScreenPoints(selected.layer, selected.index);
                using (Pen pen = new Pen(Color.FromArgb(160, Color.Cyan), 5))
                {
                    if (points.Length == 1)
                        graphics.DrawEllipse(pen, points[0].X - 10, points[0].Y - 10, 20, 20);
                    else if (selected.layer.GetStorage().GetGeometryType() == GeometryType.Polygon)
                        graphics.DrawPolygon(pen, points);
                    else
                        graphics.DrawLines(pen, points);
                }
                if (selected.pointIndex < points.Length)
                    graphics.DrawRectangle(Pens.Red, points[selected.pointIndex].X - 4, points[selected.pointIndex].Y - 4, 8, 8);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The focus lets the Delete key reach the selected feature (MainForm_KeyDown).
            Focus();
            downPoint = e.Location;
            downLeft = left;
            downTop = top;
            dragging = false;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // A press becomes a drag once the mouse has moved a few pixels.
            if (e.Button == MouseButtons.Left && (dragging || Math.Abs(e.X - downPoint.X) + Math.Abs(e.Y - downPoint.Y) > 3))
            {
                dragging = true;
                SetView(downLeft - (e.X - downPoint.X) * unitsPerPixelX, downTop + (e.Y - downPoint.Y) * unitsPerPixelY);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !dragging)
                Pick(e.Location);
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Each notch forward zooms in by a quarter, keeping the map point under the cursor.
            MapPoint point = new MapPoint();
            MapLayer.ScreenToLayer(e.Location, ref point);
            double factor = Math.Pow(1.25, -e.Delta / 120.0);
            unitsPerPixelX *= factor;
            unitsPerPixelY *= factor;
            SetView(point.x - e.X * unitsPerPixelX, point.y + e.Y * unitsPerPixelY);
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Selects the feature of a visible vector layer nearest to location, within PickTolerance
        /// pixels: points by distance, lines and polygon edges by distance to their segments. The
        /// inside of a polygon counts as at the tolerance, so a point or edge nearby wins; on a tie
        /// the feature drawn on top wins. Nothing found clears the selection.
        /// </summary>
        private void Pick(Point location)
        {
            VectorLayer bestLayer = null;
            int bestIndex = -1;
            double best = PickTolerance;
            foreach (MapLayer mapLayer in DrawnLayers())
            {
                VectorLayer layer = mapLayer as VectorLayer;
                if (layer == null)
                    continue;
                bool polygon = layer.GetStorage().GetGeometryType() == GeometryType.Polygon;
                for (int i = 0; i < layer.GetStorage().GetFeatureCount(); i++)
                {
                    double distance = Distance(location, ScreenPoints(layer, i), polygon);
                    if (distance <= best)
                    {
                        best = distance;
                        bestLayer = layer;
                        bestIndex = i;
                    }
                }
            }
            MainForm form = (MainForm)FindForm();
            // The property grid ignores being given the object it already shows, so the selection
            // is cleared first to make it show the new feature's fields.
            form.SelectFeature(null, -1);
            if (bestLayer != null)
                form.SelectFeature(bestLayer, bestIndex);
        }

        private static double Distance(PointF p, PointF[] points, bool polygon)
        {
            double distance = double.MaxValue;
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                PointF a = points[j], b = points[i];
                // (a, b) is the edge ending at vertex i; a line has no closing edge.
                if (polygon || i > 0 || points.Length == 1)
                {
                    double dx = b.X - a.X, dy = b.Y - a.Y, length = dx * dx + dy * dy;
                    double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length));
                    distance = Math.Min(distance, Math.Sqrt(Math.Pow(a.X + t * dx - p.X, 2) + Math.Pow(a.Y + t * dy - p.Y, 2)));
                }
                // Even-odd rule: count the edges crossing the ray from p to the right.
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < a.X + (p.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
                    inside = !inside;
            }
            return polygon && inside ? Math.Min(distance, PickTolerance) : distance;
        }
    }
}

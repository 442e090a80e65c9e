namespace MMO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.IO;
    using MapData;

    /// <summary>
    /// A georeferenced image (.bmp, .gif, .tif, .jpg) placed by its world file: the image's first
    /// letter and last letter plus "w" (.bpw, .gfw, .tfw, .jgw), its first letter plus "fw" (.bfw),
    /// its extension plus "w" (.tifw), or .wld. The image is read into memory, so its file stays
    /// closed.
    /// </summary>
    public class RasterLayer : MapLayer
    {
        private string filePath;
        private Image image;
        private double pixelWidth, pixelHeight, left, top;

        /// <summary>
        /// Throws when the image or its world file cannot be read.
        /// </summary>
        public RasterLayer(string fileName)
        {
            filePath = Path.GetFullPath(fileName);
            string extension = Path.GetExtension(filePath).ToLowerInvariant().TrimStart('.');
            string worldFilePath = null;
            foreach (string worldExtension in new string[] { "" + extension[0] + extension[extension.Length - 1] + "w", extension[0] + "fw", extension + "w", "wld" })
            {
                string candidatePath = Path.ChangeExtension(filePath, worldExtension);
                if (File.Exists(candidatePath))
                {
                    worldFilePath = candidatePath;
                    break;
                }
            }
            if (worldFilePath == null)
                throw new FileNotFoundException();
            // A, D, B, E, C, F: pixel width, two rotation terms (not used), pixel height (negative
            // for north up), then the map coordinates of the centre of the top-left pixel.
            List<double> terms = new List<double>();
            foreach (string line in File.ReadAllLines(worldFilePath))
            {
                if (line.Trim().Length > 0)
                    terms.Add(double.Parse(line, NumberStyles.Float, CultureInfo.InvariantCulture));
            }
            pixelWidth = terms[0];
            pixelHeight = terms[3];
            left = terms[4] - pixelWidth / 2;
            top = terms[5] - pixelHeight / 2;
            using (FileStream stream = File.OpenRead(filePath))
            using (Image fileImage = Image.FromStream(stream))
                image = new Bitmap(fileImage);
        }

        /// <summary>
        /// The picture, drawn over GetBounds.
        /// </summary>
        [Browsable(false)]
        public Image Image { get { return image; } }

        public override string GetName() { return Path.GetFileNameWithoutExtension(filePath); }

        public override string GetFilePath() { return filePath; }

        /// <summary>
        /// The text of the image's .prj, empty when there is none.
        /// </summary>
        public override string GetCoordSystemWkt()
        {
            string prjPath = Path.ChangeExtension(filePath, ".prj");
            return File.Exists(prjPath) ? File.ReadAllText(prjPath).Trim() : "";
        }

        /// <summary>
        /// As ShapeLayer: only a visible layer fills bounds (the image's outer edges) and returns
        /// true.
        /// </summary>
        public override bool GetBounds(ref MapRectangle bounds)
        {
            if (!isVisible || image == null)
                return false;
            bounds.left = left;
            bounds.top = top;
            bounds.right = left + image.Width * pixelWidth;
            bounds.bottom = top + image.Height * pixelHeight;
            return true;
        }

        /// <summary>
        /// The picture shrunk to 16x16.
        /// </summary>
        public override Image GetLayerImage()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                if (image != null)
                    graphics.DrawImage(image, 0, 0, 16, 16);
            }
            return bitmap;
        }

        public override void Close()
        {
            if (image != null)
                image.Dispose();
            image = null;
        }
    }
}

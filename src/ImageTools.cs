using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace C1.Win.CynoLio
{
    /// <summary>
    /// Makes styled (colorized) copies of images and keeps them until it is disposed.
    /// </summary>
    internal class ImageTools : IDisposable
    {
        // The styled copy made for each source image, with the color it was made with.
        private Dictionary<Image, KeyValuePair<int, Image>> _cache = new Dictionary<Image, KeyValuePair<int, Image>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageTools"/> class.
        /// </summary>
        internal ImageTools()
        {
        }

        /// <summary>
        /// Returns a copy of an image painted in a color: every pixel gets the red, green and blue
        /// of <paramref name="color"/>, and its alpha is multiplied by the alpha of the color, so the
        /// shape and transparency of the image are kept.
        /// </summary>
        /// <param name="src">The source image; null gives null.</param>
        /// <param name="color">The color; <see cref="Color.Empty"/> returns the source image itself.</param>
        /// <param name="refresh">
        /// True to make the copy again even if a copy of the same image in the same color was made
        /// before (for example, because the source image was drawn on since).
        /// </param>
        /// <returns>
        /// The styled copy. It belongs to this object, which disposes it when it is disposed or when
        /// a copy of the same source image is made in another color.
        /// </returns>
        internal Image GetStyledImage(Image src, Color color, bool refresh)
        {
            if (src == null || color.IsEmpty)
                return src;

            int argb = color.ToArgb();
            KeyValuePair<int, Image> entry;
            if (_cache.TryGetValue(src, out entry))
            {
                if (!refresh && entry.Key == argb)
                    return entry.Value;
                entry.Value.Dispose();
                _cache.Remove(src);
            }

            Image styled = Colorize(src, color);
            _cache[src] = new KeyValuePair<int, Image>(argb, styled);
            return styled;
        }

        private static Image Colorize(Image src, Color color)
        {
            // The color components replace those of each pixel (the translation row), and the
            // alpha of each pixel is scaled by the alpha of the color.
            ColorMatrix cm = new ColorMatrix(new float[][]
            {
                new float[] { 0, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, color.A / 255f, 0 },
                new float[] { color.R / 255f, color.G / 255f, color.B / 255f, 0, 1 }
            });
            int width = src.Width;
            int height = src.Height;
            Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (ImageAttributes ia = new ImageAttributes())
            using (Graphics g = Graphics.FromImage(result))
            {
                ia.SetColorMatrix(cm);
                g.DrawImage(src, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, ia);
            }
            return result;
        }

        /// <summary>
        /// Disposes the styled copies made by this object.
        /// </summary>
        public void Dispose()
        {
            if (_cache == null)
                return;
            foreach (KeyValuePair<int, Image> entry in _cache.Values)
                entry.Value.Dispose();
            _cache = null;
        }
    }
}

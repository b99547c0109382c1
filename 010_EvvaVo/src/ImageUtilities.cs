using System.Drawing;
using System.Drawing.Drawing2D;

namespace EvvaVo
{
    /// <summary>
    /// Draws an image into a new bitmap of a fixed size. The caller owns the returned Bitmap and
    /// must dispose it.
    /// </summary>
    public static class ImageUtilities
    {
        /// <summary>
        /// Метод для создания масштабированного изображения Image на основе переданного, с заданными размерами newSize,
        /// выровненного по верхнему левому краю если получившийся размер не кратен исходному и
        /// заполненному цветом Color.Transparent
        /// </summary>
        /// <param name="source">исходное изображение</param>
        /// <param name="newSize">желаемые размеры</param>
        /// <returns>новый объект Image</returns>
        public static Image CreateScaledImage(Image source, Size newSize)
        {
            return CreateScaledImage(source, newSize, Color.Transparent, true);
        }

        /// <summary>
        /// Метод для создания масштабированного изображения Image на основе переданного, с заданными размерами newSize,
        /// выровненного по верхнему левому краю если получившийся размер не кратен исходному и
        /// заполненному цветом backColor.
        /// </summary>
        /// <param name="source">исходное изображение</param>
        /// <param name="newSize">желаемые размеры</param>
        /// <param name="backColor">цвет фона нового изображения</param>
        /// <returns>новый объект Image</returns>
        public static Image CreateScaledImage(Image source, Size newSize, Color backColor)
        {
            return CreateScaledImage(source, newSize, backColor, true);
        }

        /// <summary>
        /// Метод для создания масштабированного изображения Image на основе переданного, с заданными размерами newSize,
        /// выровненного по верхнему левому краю если получившийся размер не кратен исходному и
        /// заполненному цветом Color.Transparent
        /// </summary>
        /// <param name="source">исходное изображение</param>
        /// <param name="newSize">желаемые размеры</param>
        /// <param name="keepAspectRatio">сохранять ли отношение размеров</param>
        /// <returns>новый объект Image</returns>
        public static Image CreateScaledImage(Image source, Size newSize, bool keepAspectRatio)
        {
            return CreateScaledImage(source, newSize, Color.Transparent, keepAspectRatio);
        }

        /// <summary>
        /// Метод для создания масштабированного изображения Image на основе переданного, с заданными размерами newSize,
        /// выровненного по верхнему левому краю если получившийся размер не кратен исходному и
        /// заполненному цветом backColor.
        /// </summary>
        /// <param name="source">исходное изображение</param>
        /// <param name="newSize">желаемые размеры</param>
        /// <param name="backColor">цвет фона нового изображения</param>
        /// <param name="keepAspectRatio">сохранять ли отношение размеров</param>
        /// <returns>новый объект Image</returns>
        public static Image CreateScaledImage(Image source, Size newSize, Color backColor, bool keepAspectRatio)
        {
            // Returns null for a null source or for a width or height of zero or less. It never
            // returns an empty bitmap.
            if (source != null && newSize.Width > 0 && newSize.Height > 0)
            {
                var dest = new Bitmap(newSize.Width, newSize.Height);
                var graphics = Graphics.FromImage(dest);
                graphics.PageUnit = GraphicsUnit.Pixel;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.CompositingMode = CompositingMode.SourceOver;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                // The whole bitmap is filled with backColor first, so areas outside the scaled
                // image keep that color, which is transparent by default.
                graphics.Clear(backColor);
                GraphicsUnit sourceUnit = graphics.PageUnit;
                RectangleF sourceBounds = source.GetBounds(ref sourceUnit);
                GraphicsUnit destUnit = graphics.PageUnit;
                RectangleF destBounds = dest.GetBounds(ref destUnit);
                // Shrinks destBounds along one axis so the image keeps its proportions and stays
                // centered. Example: a 200x100 source into 100x100 gives ratios 2 and 1, so delta
                // = 100 - 100*100/200 = 50. The rectangle loses 25 at top and bottom and becomes
                // 100x50 at y = 25.
                if (keepAspectRatio)
                {
                    var source_ratio = sourceBounds.Width / sourceBounds.Height;
                    var dest_ratio = destBounds.Width / destBounds.Height;
                    if (source_ratio >= dest_ratio)
                    {
                        float delta = destBounds.Height - (sourceBounds.Height * destBounds.Width) / sourceBounds.Width;
                        destBounds.Inflate(0, -(delta / 2.0f));
                    }
                    else
                    {
                        float delta = destBounds.Width - (sourceBounds.Width * destBounds.Height) / sourceBounds.Height;
                        destBounds.Inflate(-(delta / 2.0f), 0);
                    }
                }
                // Without keepAspectRatio the full source is stretched over the whole bitmap.
                graphics.DrawImage(source, destBounds, sourceBounds, sourceUnit);
                return dest;
            }

            return null;
        }
    }
}

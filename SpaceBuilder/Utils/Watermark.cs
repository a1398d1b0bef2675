using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace SpaceBuilder.Utils
{
    /// <summary>
    /// 水印在图片上的位置
    /// Where the watermark goes on an image.
    /// </summary>
    public enum WatermarkPosition
    {
        LeftTop,
        CenterTop,
        RightTop,
        LeftMiddle,
        Center,
        RightMiddle,
        LeftBottom,
        CenterBottom,
        RightBottom
    }

    /// <summary>
    /// 给图片加文字或图像水印
    /// Puts a text or image watermark on images.
    /// </summary>
    public static class Watermark
    {
        private static readonly int Margin = 10;

        #region 在图片上画 Drawing on a graphics surface

        /// <summary>
        /// 在绘图面上写文字水印，alpha 为不透明度（0 到 1）
        /// Writes a text watermark on a surface of the given size; alpha is the opacity, 0 to 1.
        /// </summary>
        public static void AddWatermarkText(Graphics graphics, int width, int height, string text, WatermarkPosition position, float alpha)
        {
            if (string.IsNullOrEmpty(text))
                return;
            using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(10, Math.Min(width, height) / 20), FontStyle.Bold, GraphicsUnit.Pixel))
            using (Brush brush = new SolidBrush(Color.FromArgb(Opacity(alpha), Color.White)))
            {
                SizeF size = graphics.MeasureString(text, font);
                PointF point = Locate(width, height, (int)size.Width, (int)size.Height, position);
                graphics.DrawString(text, font, brush, point);
            }
        }

        /// <summary>
        /// 在绘图面上画图像水印
        /// Draws an image watermark, read from its file, on a surface of the given size.
        /// </summary>
        public static void AddWatermarkImage(Graphics graphics, int width, int height, string imagePath, WatermarkPosition position, float alpha)
        {
            if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
                return;
            using (Image mark = Image.FromFile(imagePath))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                ColorMatrix matrix = new ColorMatrix();
                matrix.Matrix33 = Math.Max(0f, Math.Min(1f, alpha));
                attributes.SetColorMatrix(matrix);
                PointF point = Locate(width, height, mark.Width, mark.Height, position);
                graphics.DrawImage(mark, new Rectangle((int)point.X, (int)point.Y, mark.Width, mark.Height),
                    0, 0, mark.Width, mark.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        #endregion

        #region 处理位图 Processing a bitmap

        /// <summary>
        /// 给位图加文字水印，结果以 JPEG（quality 为质量 0 到 100）写入新的流
        /// Puts a text watermark on the bitmap and writes it as JPEG of the given quality (0 to
        /// 100) into a new stream.
        /// </summary>
        public static void AddWatermarkText(Bitmap bitmap, string text, WatermarkPosition position, float alpha, int quality, out Stream stream)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
                AddWatermarkText(graphics, bitmap.Width, bitmap.Height, text, position, alpha);
            stream = SaveJpeg(bitmap, quality);
        }

        public static void AddWatermarkImage(Bitmap bitmap, string imagePath, WatermarkPosition position, float alpha, int quality, out Stream stream)
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
                AddWatermarkImage(graphics, bitmap.Width, bitmap.Height, imagePath, position, alpha);
            stream = SaveJpeg(bitmap, quality);
        }

        #endregion

        #region 辅助方法 Helpers

        private static Stream SaveJpeg(Bitmap bitmap, int quality)
        {
            MemoryStream stream = new MemoryStream();
            ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Math.Max(0, Math.Min(100, quality)));
            bitmap.Save(stream, jpeg, parameters);
            stream.Position = 0;
            return stream;
        }

        private static int Opacity(float alpha)
        {
            return (int)(255 * Math.Max(0f, Math.Min(1f, alpha)));
        }

        /// <summary>
        /// 水印左上角的位置，离边缘留出边距
        /// The watermark's top left corner, kept a margin away from the edges.
        /// </summary>
        private static PointF Locate(int width, int height, int markWidth, int markHeight, WatermarkPosition position)
        {
            int column = (int)position % 3, row = (int)position / 3;
            float x = column == 0 ? Margin : column == 1 ? (width - markWidth) / 2f : width - markWidth - Margin;
            float y = row == 0 ? Margin : row == 1 ? (height - markHeight) / 2f : height - markHeight - Margin;
            return new PointF(Math.Max(0, x), Math.Max(0, y));
        }

        #endregion
    }
}

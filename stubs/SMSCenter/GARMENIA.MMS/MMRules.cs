// Stand-in for the maker's MMS composition library GARMENIA.MMS (absent): the MMS content rules for images.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace GARMENIA.MMS
{
    public static class MMRules
    {
        /// <summary>Largest image an MMS may carry (the MMS conformance "image rich" class).</summary>
        public static readonly Size MaxImageSize = new Size(640, 480);

        /// <summary>
        /// Converts <paramref name="data"/> into an MMS image of type <paramref name="fileType"/> (jpg, jpeg, png, gif,
        /// bmp): scaled to fit both <paramref name="size"/> and <see cref="MaxImageSize"/>, keeping its aspect ratio.
        /// A GIF that needs no scaling keeps its bytes (and so its animation).
        /// </summary>
        public static byte[] ConvertImage(byte[] data, Size size, string fileType)
        {
            using (var input = new MemoryStream(data))
            using (var image = Image.FromStream(input))
            {
                double scale = 1;
                if (size.Width > 0 && size.Height > 0)
                    scale = Math.Min(scale, Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height));
                scale = Math.Min(scale, Math.Min((double)MaxImageSize.Width / image.Width, (double)MaxImageSize.Height / image.Height));

                ImageFormat format = GetFormat(fileType);
                if (scale >= 1 && format.Guid == ImageFormat.Gif.Guid && image.RawFormat.Guid == ImageFormat.Gif.Guid)
                    return data;

                int width = Math.Max(1, (int)Math.Round(image.Width * Math.Min(scale, 1)));
                int height = Math.Max(1, (int)Math.Round(image.Height * Math.Min(scale, 1)));
                using (var bitmap = new Bitmap(width, height))
                {
                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        if (format.Guid == ImageFormat.Jpeg.Guid || format.Guid == ImageFormat.Bmp.Guid)
                            graphics.Clear(Color.White);
                        graphics.DrawImage(image, 0, 0, width, height);
                    }
                    using (var output = new MemoryStream())
                    {
                        bitmap.Save(output, format);
                        return output.ToArray();
                    }
                }
            }
        }

        private static ImageFormat GetFormat(string fileType)
        {
            switch ((fileType ?? "").Trim('.').ToLowerInvariant())
            {
                case "png":
                    return ImageFormat.Png;
                case "gif":
                    return ImageFormat.Gif;
                case "bmp":
                    return ImageFormat.Bmp;
                default:
                    return ImageFormat.Jpeg;
            }
        }
    }
}

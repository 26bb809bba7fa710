using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Utilities.ImageProcessing
{
    /// <summary>
    /// Copies a bitmap into an indexed bitmap with a grey palette of 2, 16 or 256 shades; the
    /// source bitmap is not modified.
    /// </summary>
    public static class GrayscaleImage
    {
        public static Bitmap CopyTo2ColorsGrey(Bitmap bmp)
        {
            // brightness 128 and above is white
            return CopyToGrey(bmp, PixelFormat.Format1bppIndexed, 1);
        }

        public static Bitmap CopyTo16ColorsGrey(Bitmap bmp)
        {
            return CopyToGrey(bmp, PixelFormat.Format4bppIndexed, 4);
        }

        public static Bitmap CopyTo256ColorsGrey(Bitmap bmp)
        {
            return CopyToGrey(bmp, PixelFormat.Format8bppIndexed, 8);
        }

        /// <summary>
        /// Brightness of every pixel (0..255), row by row.
        /// </summary>
        internal static byte[] GetBrightness(Bitmap bmp)
        {
            int width = bmp.Width;
            int height = bmp.Height;
            byte[] brightness = new byte[width * height];
            using (Bitmap argb = new Bitmap(bmp))
            {
                BitmapData data = argb.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    byte[] row = new byte[width * 4];
                    for (int y = 0; y < height; y++)
                    {
                        Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + y * data.Stride), row, 0, row.Length);
                        for (int x = 0; x < width; x++)
                        {
                            // bytes are B, G, R, A
                            brightness[y * width + x] = (byte)((row[x * 4 + 2] * 299 + row[x * 4 + 1] * 587 + row[x * 4] * 114) / 1000);
                        }
                    }
                }
                finally
                {
                    argb.UnlockBits(data);
                }
            }
            return brightness;
        }

        /// <summary>
        /// Writes palette indexes (one per pixel, row by row) into a new indexed bitmap of the
        /// given bit depth with an even grey palette.
        /// </summary>
        internal static Bitmap CreateIndexedBitmap(int width, int height, PixelFormat format, int bitsPerPixel, byte[] indexes)
        {
            Bitmap result = new Bitmap(width, height, format);
            result.SetResolution(96, 96);
            int colors = 1 << bitsPerPixel;
            ColorPalette palette = result.Palette;
            for (int i = 0; i < colors; i++)
            {
                int grey = i * 255 / (colors - 1);
                palette.Entries[i] = Color.FromArgb(grey, grey, grey);
            }
            result.Palette = palette;

            BitmapData data = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, format);
            try
            {
                byte[] row = new byte[data.Stride];
                int pixelsPerByte = 8 / bitsPerPixel;
                for (int y = 0; y < height; y++)
                {
                    Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < width; x++)
                    {
                        // the first pixel sits in the highest bits of a byte
                        int shift = (pixelsPerByte - 1 - x % pixelsPerByte) * bitsPerPixel;
                        row[x / pixelsPerByte] |= (byte)(indexes[y * width + x] << shift);
                    }
                    Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + y * data.Stride), row.Length);
                }
            }
            finally
            {
                result.UnlockBits(data);
            }
            return result;
        }

        private static Bitmap CopyToGrey(Bitmap bmp, PixelFormat format, int bitsPerPixel)
        {
            byte[] indexes = GetBrightness(bmp);
            int shift = 8 - bitsPerPixel;
            for (int i = 0; i < indexes.Length; i++)
                indexes[i] = (byte)(indexes[i] >> shift);
            return CreateIndexedBitmap(bmp.Width, bmp.Height, format, bitsPerPixel, indexes);
        }
    }

    /// <summary>
    /// Copies a bitmap into a black and white bitmap, spreading each pixel's rounding error onto
    /// its neighbours (Floyd-Steinberg: 7/16 right, 3/16 below left, 5/16 below, 1/16 below right).
    /// </summary>
    public static class FloydSteinbergDithering
    {
        public static Bitmap Transform(Bitmap bmp)
        {
            int width = bmp.Width;
            int height = bmp.Height;
            byte[] brightness = GrayscaleImage.GetBrightness(bmp);
            int[] values = new int[brightness.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = brightness[i];

            byte[] indexes = new byte[values.Length];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = y * width + x;
                    int white = values[i] >= 128 ? 1 : 0;
                    int error = values[i] - white * 255;
                    indexes[i] = (byte)white;

                    if (x + 1 < width)
                        values[i + 1] += error * 7 / 16;
                    if (y + 1 < height)
                    {
                        if (x > 0)
                            values[i + width - 1] += error * 3 / 16;
                        values[i + width] += error * 5 / 16;
                        if (x + 1 < width)
                            values[i + width + 1] += error / 16;
                    }
                }
            }
            return GrayscaleImage.CreateIndexedBitmap(width, height, PixelFormat.Format1bppIndexed, 1, indexes);
        }
    }
}

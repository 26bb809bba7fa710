/*
 * Converts a bitmap to a chosen colour depth and returns a new bitmap. BitmapConversion only
 * dispatches on the requested depth to helper classes; the Color256 path is implemented here by
 * Color8BppImage. That path locks both bitmaps, copies the source rows into a packed byte array,
 * maps each pixel to the nearest entry of the new 8-bit image's palette, and writes the indices
 * back row by row. Palette lookups for opaque or straight-alpha pixels are memoised in a static
 * cache that all calls and threads share.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Utilities.ImageProcessing
{
    public static class BitmapConversion
    {
        public enum ColorDepths
        {
            BlackWhite             = 0,
            BlackWhiteDithered     = 1,
            Grayscale16            = 2,
            Grayscale256           = 3,
            Color256               = 4,
            Color16m               = 5,
        }
        /// <summary>
        /// The source bitmap is passed on as is; Color16m and any value outside the enum throw
        /// ArgumentException instead of returning an image.
        /// </summary>
        public static Bitmap CopyAndConvertImage(Bitmap bmp, ColorDepths colorDepth)
        {
            switch (colorDepth)
            {
                case ColorDepths.BlackWhite:
                    return GrayscaleImage.CopyTo2ColorsGrey(bmp);

                case ColorDepths.BlackWhiteDithered:
                    return FloydSteinbergDithering.Transform(bmp);

                case ColorDepths.Grayscale16:
                    return GrayscaleImage.CopyTo16ColorsGrey(bmp);

                case ColorDepths.Grayscale256:
                    return GrayscaleImage.CopyTo256ColorsGrey(bmp);

                case ColorDepths.Color256:
                    return Color8BppImage.CopyTo8Bpp(bmp);

                case ColorDepths.Color16m:
                    throw new ArgumentException(String.Format("ColorDepth {0} not implemented", colorDepth));

                default:
                    throw new ArgumentException(String.Format("ColorDepth {0} not implemented", colorDepth));
            }
        }
    }

    public static class Color8BppImage
    {
        /// <summary>
        /// The key is built from the first three bytes of a pixel only and holds a palette index;
        /// it is never cleared, so an index found for one image is reused for every later image.
        /// </summary>
        private static readonly ConcurrentDictionary<int, Byte> _RgbColors = new ConcurrentDictionary<int, Byte>();

        public static Bitmap CopyTo8Bpp(Bitmap bitmap)
        {
            int width = 0;
            BitmapData srcData = null;
            Bitmap result = null;
            BitmapData bmpData = null;
            try
            {
                width = bitmap.Width;
                int height = bitmap.Height;

                result = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format8bppIndexed);
                bmpData = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, result.PixelFormat);

                srcData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
                // Only 24-bit and 32-bit RGB layouts are accepted; any other format throws after
                // both bitmaps are already locked, and the finally block unlocks them.
                if ((
                    srcData.PixelFormat == PixelFormat.Format24bppRgb ||
                    srcData.PixelFormat == PixelFormat.Format32bppRgb ||
                    srcData.PixelFormat == PixelFormat.Format32bppArgb ||
                    srcData.PixelFormat == PixelFormat.Format32bppPArgb) == false)
                    throw new ApplicationException("unsupported pixelformat");

                // Format24bppRgb uses 3 bytes per pixel, while the three 32-bit formats use 4,
                // with the fourth byte read as alpha.
                int bytesPerPixel = srcData.PixelFormat == PixelFormat.Format24bppRgb ? 3 : 4;

                // isRGB565 is true for both alpha formats, and needsReversed only for the
                // premultiplied one; premultiplied handling only runs when both are true.
                bool isRGB565 = srcData.PixelFormat == PixelFormat.Format32bppArgb || srcData.PixelFormat == PixelFormat.Format32bppPArgb;
                bool needsReversed = srcData.PixelFormat == PixelFormat.Format32bppPArgb;

                // rawRead holds rows without stride padding, and rawWrite holds one palette index
                // per pixel in the same order.
                byte[] rawRead = new byte[width * height * bytesPerPixel];
                byte[] rawWrite = new byte[width * height];

                // The three steps share the packed layout: pixel i starts at i * bytesPerPixel in
                // rawRead and lands at index i in rawWrite.
                CopyDataIntoByteArray(srcData, rawRead, bytesPerPixel, width, height);
                CalculateBrightnessFromByteArray(rawRead, rawWrite, bytesPerPixel, result.Palette, isRGB565, needsReversed);
                CopyDataFromByteArray(bmpData, rawWrite, width, height);

                return result;
            }
            finally
            {
                // Each bitmap is unlocked only if its LockBits call succeeded, so a failure at any
                // step still releases whatever locks were taken.
                if (bitmap != null && srcData != null)
                    bitmap.UnlockBits(srcData);
                if (result != null && bmpData != null)
                    result.UnlockBits(bmpData);
            }
        }

        private static void CopyDataIntoByteArray(BitmapData srcData, byte[] rawRead, int bytesPerPixel, int width, int height)
        {
            long src = srcData.Scan0.ToInt64();
            for (int y = 0; y < height; y++)
            {
                // The copy goes row by row because Stride can exceed width * bytesPerPixel; each
                // row starts at y * Stride in the source but at y * width * bytesPerPixel in the
                // packed array.
                System.Runtime.InteropServices.Marshal.Copy(new IntPtr(src + y * srcData.Stride), rawRead, y * width * bytesPerPixel, width * bytesPerPixel);
            }
        }

        private static void CopyDataFromByteArray(BitmapData bmpData, byte[] rawWrite, int width, int height)
        {
            long dest = bmpData.Scan0.ToInt64();
            for (int y = 0; y < height; y++)
            {
                IntPtr destRow = new IntPtr(dest + y * bmpData.Stride);
                // Each row writes exactly width index bytes, and any padding bytes in the
                // destination stride are left as they are.
                Marshal.Copy(rawWrite, y * width, destRow, width);
            }
        }

        /// <summary>
        /// Despite the name, this computes no brightness: each pixel is mapped to the nearest
        /// palette index, and the static cache is checked first unless the pixel is premultiplied.
        /// </summary>
        private static void CalculateBrightnessFromByteArray(byte[] src, byte[] dst, int bytesPerPixel, ColorPalette palette, bool rgb565, bool wasReversed)
        {
            int length = dst.Length;
            int rgb = 0;
            byte[] colors = new byte[bytesPerPixel];
            int palLength = palette.Entries.Length;
            for (int i = 0; i < length; ++i)
            {
                Array.Copy(src, i * bytesPerPixel, colors, 0, bytesPerPixel);
                // The key packs bytes 0, 1 and 2 into 24 bits, so for bytes 10, 20 and 30 it is 10
                // + 20*256 + 30*65536 = 1971210.
                rgb = colors[0] + colors[1] * 256 + colors[2] * 256 * 256;
                if (rgb565 && wasReversed)
                {
                    // Premultiplied colours depend on the fourth byte, so they bypass the shared key.
                    dst[i] = ClosestDistance(palette, colors, palLength, rgb565, wasReversed);
                }
                else if (_RgbColors.ContainsKey(rgb) == false)
                {
                    dst[i] = ClosestDistance(palette, colors, palLength, rgb565, wasReversed);
                    // TryAdd keeps whichever value was stored first if another thread added the
                    // same key in the meantime; both values come from the same palette search.
                    _RgbColors.TryAdd(rgb, dst[i]);
                }
                else
                {
                    dst[i] = _RgbColors[rgb];
                }
            }
        }

        /// <summary>
        /// Returns the first palette index with the smallest difference, because the comparison is
        /// strict; if every entry differs by 255, index 0 is returned.
        /// </summary>
        private static byte ClosestDistance(ColorPalette palette, byte[] actual, int paletteLength, bool rgb565, bool wasReversed)
        {
            byte difference = 255;
            byte idx = 0;
            if (actual.Length == 3 || actual.Length == 4)
            {
                for (int i = 0; i < paletteLength - 1; i++) // Due to issue with last color in windows palette we omit checking it
                {
                    byte tmpDiff = CompareColor(actual, palette.Entries[i], rgb565, wasReversed);
                    if (tmpDiff < difference)
                    {
                        difference = tmpDiff;
                        idx = (byte) i;
                    }
                }
            }
            else
            {
                throw new ApplicationException("unsupported pixelformat");
            }

            return idx;
        }

        /// <summary>
        /// The distance is the largest of the three absolute channel differences; bytes 0, 1 and 2
        /// are compared to blue, green and red, so bytes 10, 200, 30 against a palette colour of 0,
        /// 192, 0 give diffs 10, 8, 30 and a result of 30.
        /// </summary>
        private static byte CompareColor(byte[] src, Color dst, bool rgb565, bool wasReversed)
        {
            // Channel reads start at byte 0 for every source format; byte 3 of 32 bit sources is alpha.
            int i = 0;
            byte diff;
            int tmp = rgb565 && wasReversed ? Unpremultiply(src[i], src[3]) : src[i];
            byte diffb = tmp > dst.B ? (byte)(tmp - dst.B) : (byte)(dst.B - tmp);
            int tmp2 = rgb565 && wasReversed ? Unpremultiply(src[++i], src[3]) : src[++i];
            byte diffg = tmp2 > dst.G ? (byte)(tmp2 - dst.G) : (byte)(dst.G - tmp2);
            tmp = rgb565 && wasReversed ? Unpremultiply(src[++i], src[3]) : src[++i];
            byte diffr = tmp > dst.R ? (byte)(tmp - dst.R) : (byte)(dst.R - tmp);

            diff = diffb > diffg ? diffb : diffg;
            diff = diff > diffr ? diff : diffr;
            return diff;
        }

        /// <summary>
        /// Scales a premultiplied channel back up and caps it at 255; value 64 with alpha 128 gives
        /// 64*255/128 = 127 in integer division, and alpha 0 gives 0 so there is no division by
        /// zero.
        /// </summary>
        private static int Unpremultiply(byte value, byte alpha)
        {
            return alpha == 0 ? 0 : Math.Min(255, value * 255 / alpha);
        }
    }
}

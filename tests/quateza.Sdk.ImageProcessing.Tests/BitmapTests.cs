using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using quateza.Sdk.ImageProcessing.Utilities;
using quateza.Sdk.Utilities.ImageProcessing;
using Xunit;
using ColorDepths = quateza.Sdk.Utilities.ImageProcessing.BitmapConversion.ColorDepths;

namespace quateza.Sdk.ImageProcessing.Tests
{
    public class BitmapTests
    {
        // left half white, right half dark blue (or the given dark RGB)
        private static Bitmap TwoColors(int width = 8, int height = 4, PixelFormat format = PixelFormat.Format24bppRgb, int dark = 0x000080)
        {
            var bitmap = new Bitmap(width, height, format);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    bitmap.SetPixel(x, y, x < width / 2 ? Color.White : Color.FromArgb(255, Color.FromArgb(dark)));
            return bitmap;
        }

        [Theory]
        [InlineData(ColorDepths.BlackWhite, PixelFormat.Format1bppIndexed)]
        [InlineData(ColorDepths.BlackWhiteDithered, PixelFormat.Format1bppIndexed)]
        [InlineData(ColorDepths.Grayscale16, PixelFormat.Format4bppIndexed)]
        [InlineData(ColorDepths.Grayscale256, PixelFormat.Format8bppIndexed)]
        [InlineData(ColorDepths.Color256, PixelFormat.Format8bppIndexed)]
        // 32 bit sources: byte 3 is alpha; a premultiplied black pixel has blue 0
        [InlineData(ColorDepths.Color256, PixelFormat.Format8bppIndexed, PixelFormat.Format32bppArgb, 0x006400)]
        [InlineData(ColorDepths.Color256, PixelFormat.Format8bppIndexed, PixelFormat.Format32bppPArgb, 0)]
        public void ConversionKeepsLightAndDarkHalves(ColorDepths depth, PixelFormat format, PixelFormat sourceFormat = PixelFormat.Format24bppRgb, int darkRgb = 0x000080)
        {
            using (var source = TwoColors(8, 4, sourceFormat, darkRgb))
            using (var result = BitmapConversion.CopyAndConvertImage(source, depth))
            {
                Assert.Equal(format, result.PixelFormat);
                Assert.Equal(source.Size, result.Size);
                Color light = result.GetPixel(0, 0), dark = result.GetPixel(7, 3);
                Assert.True(light.GetBrightness() > 0.9f, light.ToString());
                Assert.True(dark.GetBrightness() < 0.3f, dark.ToString());
            }
        }

        [Fact]
        public void FullColourAndUnsupportedSourcesAreRefused()
        {
            using (var source = TwoColors())
                Assert.Throws<ArgumentException>(() => BitmapConversion.CopyAndConvertImage(source, ColorDepths.Color16m));
            using (var indexed = new Bitmap(2, 2, PixelFormat.Format8bppIndexed))
                Assert.Throws<ApplicationException>(() => Color8BppImage.CopyTo8Bpp(indexed));
        }

        [Theory]
        [InlineData(255, 255, 255, 0xFFFF)]
        [InlineData(255, 0, 0, 0xF800)]
        [InlineData(0, 0, 255, 0x001F)]
        public void Rgb565PacksFiveSixFiveBits(int r, int g, int b, int expected)
        {
            Assert.Equal(expected, Color.FromArgb(r, g, b).ConverToRgb565());
        }

        [Fact]
        public void ToByteArrayKeepsTheLoadedFormatAndWritesMemoryBitmapsAsJpeg()
        {
            using (var memory = TwoColors())
            {
                byte[] jpeg = memory.ToByteArray();
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });
                var png = new MemoryStream();
                memory.Save(png, ImageFormat.Png);
                using (var loaded = new Bitmap(new MemoryStream(png.ToArray())))
                {
                    Assert.Equal(ImageFormat.Png, loaded.GetImageFormat());
                    Assert.Equal(0x89, loaded.ToByteArray()[0]);
                }
            }
        }

        // libgdiplus encodes TIFF only from 24/32-bit bitmaps and cannot append pages (SaveAdd), so
        // here the bitmaps go in at full colour and each becomes a file of its own.
        [Fact]
        public void TiffConverterWritesOneTiffPerBitmap()
        {
            var tiffs = new TiffConverter(ColorDepths.Color16m, true, false).Convert(new[] { TwoColors(), TwoColors(4, 4), TwoColors(2, 2) });
            Assert.Equal(3, tiffs.Count);
            using (var tiff = Image.FromStream(new MemoryStream(tiffs[1])))
            {
                Assert.Equal(ImageFormat.Tiff, tiff.RawFormat);
                Assert.Equal(new Size(4, 4), tiff.Size);
            }
        }

        [Fact]
        public void TiffConverterNeedsInput()
        {
            Assert.Throws<ArgumentException>(() => new TiffConverter(ColorDepths.Color16m, false, false).Convert(new Bitmap[0]));
        }

        [Fact]
        public void StepOverImageRoundTripsThroughTheRunLengthFormat()
        {
            using (var source = TwoColors(300, 2))
            {
                byte[] encoded = StepOverImage.CopyToStepOverImage(source);
                // header (4 values) and per row two runs of 150 pixels, each 3 values
                Assert.Equal((4 + 2 * 2 * 3) * 2, encoded.Length);
                using (var parsed = StepOverImage.ParseStepOverImage(encoded))
                {
                    Assert.Equal(source.Size, parsed.Size);
                    Assert.Equal(Color.White.ToArgb(), parsed.GetPixel(0, 1).ToArgb() | 0x070307);
                    Assert.Equal(Color.FromArgb(0, 0, 128).ToArgb(), parsed.GetPixel(299, 0).ToArgb());
                }
            }
            // one colour: a run of 0xFFFF pixels
            using (var uniform = new Bitmap(256, 256))
            using (var parsed = StepOverImage.ParseStepOverImage(StepOverImage.CopyToStepOverImage(uniform)))
                Assert.Equal(uniform.Size, parsed.Size);
        }

        [Theory]
        [InlineData(2, 16)]
        [InlineData(1, 8)]
        public void StepOverImageRefusesOtherVersionsAndDepths(ushort version, ushort bits)
        {
            byte[] header = { (byte)version, 0, 1, 0, 1, 0, (byte)bits, 0, 0, 0 };
            Assert.Throws<ArgumentException>(() => StepOverImage.ParseStepOverImage(header));
        }
    }
}

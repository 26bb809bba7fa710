using System;
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.ImageProcessing.Licensing.Tools;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Exceptions;
using Xunit;

namespace quateza.Sdk.ImageProcessing.Tests
{
    public class CompositeImageTests
    {
        private static Bitmap Render(AbstractSealGraphicComponent component, int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            bitmap.SetResolution(96, 96);
            using (var graphics = ComponentRendererUtils.CreateHighQualityGraphics(bitmap))
                component.GetRenderer(96, graphics).Render(component, new RectangleF(0, 0, width, height));
            return bitmap;
        }

        private static TextComponent Text(string text)
        {
            return new TextComponent { Text = text, Font = new Font(FontFamily.GenericSansSerif, 12), Color = Color.Black };
        }

        // 037-01: a seal of a background with a red image (left half, in percent) and a text (right half, in points)
        [Fact]
        public void BackgroundDrawsItsChildrenIntoTheirAreas()
        {
            var red = new Bitmap(10, 10);
            using (var g = Graphics.FromImage(red)) g.Clear(Color.Red);
            var seal = new BackgroundComponent
            {
                BackColor = Color.White,
                BorderColor = Color.Blue,
                BorderThicknessInPoints = 3,
                Childs = new[]
                {
                    PlacedComponent.CreatePercent(new RectangleF(0, 0, 50, 100), new ImageComponent { Image = red, ImageScaling = Scaling.Stretch }),
                    PlacedComponent.CreateAbsolute(new RectangleF(75, 0, 75, 75), Text("Seal")),
                },
            };
            using (var bitmap = Render(seal, 200, 100))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(199 - 2, 50).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(150, 90).ToArgb());
                bool textDrawn = false;
                for (int x = 100; x < 190; x++)
                    for (int y = 3; y < 30; y++)
                        textDrawn |= bitmap.GetPixel(x, y).GetBrightness() < 0.5f;
                Assert.True(textDrawn);
            }
        }

        [Theory]
        [InlineData(HorizontalAlignment.Left, 0)]
        [InlineData(HorizontalAlignment.Center, 40)]
        [InlineData(HorizontalAlignment.Right, 80)]
        public void MeasuredContentIsPlacedByItsAlignment(HorizontalAlignment align, float x)
        {
            var custom = new CustomDrawComponent { PreferedSizeInPoints = new SizeF(15, 15), HAlign = align, VAlign = VerticalAlignment.Bottom };
            RectangleF drawn = RectangleF.Empty;
            custom.CustomDraw += (g, area, dpi, c) => drawn = area;
            using (Render(custom, 100, 50)) { }
            Assert.Equal(new RectangleF(x, 30, 20, 20), drawn);
        }

        [Fact]
        public void TableResolvesAutoAbsoluteAndPercentColumns()
        {
            var table = new TableComponent
            {
                ColumnGapInPoints = 3,
                Columns = new[] { CellDimension.CreateAbsolute(30), CellDimension.CreateAuto(), CellDimension.CreatePercent(100) },
                Rows = new[] { CellDimension.CreateAuto(), CellDimension.CreateAbsolute(15) },
                Data = new[] { Text("ab").ToCellData(0, 1), Text("x").ToCellData(1, 0, 3) },
            };
            var area = new RectangleF(0, 0, 300, 200);
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                var measured = table.GetRenderer(96, graphics).MeasureInPoints(table, area);
                Assert.Equal(300, measured.Width, 1);
                Assert.InRange(measured.Height, 15 + 12, 15 + 30);
            }
        }

        public static IEnumerable<object[]> BrokenTables()
        {
            // overlapping cells, a span past the last column, columns wider than the area
            yield return new object[] { new[] { CellDimension.CreateAbsolute(10), CellDimension.CreateAbsolute(10) }, new[] { Text("a").ToCellData(0, 0, 2), Text("b").ToCellData(0, 1) }, typeof(ArgumentException) };
            yield return new object[] { new[] { CellDimension.CreateAbsolute(10) }, new[] { Text("a").ToCellData(0, 0, 2) }, typeof(ArgumentOutOfRangeException) };
            yield return new object[] { new[] { CellDimension.CreateAbsolute(500) }, new[] { Text("a").ToCellData(0, 0) }, typeof(InvalidSizeProvidedException) };
        }

        [Theory]
        [MemberData(nameof(BrokenTables))]
        public void BrokenTablesAreRefused(CellDimension[] columns, CellData[] data, Type exception)
        {
            var table = new TableComponent { Columns = columns, Rows = new[] { CellDimension.CreateAuto() }, Data = data };
            Assert.Throws(exception, () => Render(table, 100, 100));
        }

        [Fact]
        public void RendererNeedsItsDpiAndItsComponentType()
        {
            using (var bitmap = new Bitmap(10, 10))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                Assert.Throws<ArgumentException>(() => new TextComponentRenderer(300, graphics));
                var error = Assert.Throws<ArgumentException>(() => new TextComponentRenderer((int)graphics.DpiX, graphics).Render(new LineCanvasComponent(), new RectangleF(0, 0, 5, 5)));
                Assert.Equal("lngUnexpectedType", error.Message);
            }
        }

        // 037-05: the watermark text is a hidden string whose resource is not in the repository,
        // so the renderer stops when it asks the resolver for it.
        [Fact]
        public void UnlicensedWatermarkStopsAtTheHiddenText()
        {
            using (var bitmap = new Bitmap(300, 100))
                Assert.Throws<NullReferenceException>(() => UnlicensedWatermarkRenderer.RenderUnlicensedText(bitmap, Color.Red));
        }
    }
}

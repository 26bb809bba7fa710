using System;
using System.Drawing;
using System.Drawing.Imaging;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;

namespace Examples
{
    // quateza.Sdk.ImageProcessing: `ImageProcessing [file.png] [text]` composes a seal (rounded
    // background, a drawn image on the left, a table of two text lines on the right) and renders it
    // at 96 dpi into a PNG (default seal.png).
    public static class ImageProcessing
    {
        public static Bitmap RenderSeal(string text)
        {
            var mark = new Bitmap(40, 40);
            using (var g = Graphics.FromImage(mark))
            {
                g.Clear(Color.Transparent);
                g.FillEllipse(Brushes.SteelBlue, 0, 0, 39, 39);
            }
            Font font = new Font(FontFamily.GenericSansSerif, 11);
            var lines = new TableComponent
            {
                VAlign = VerticalAlignment.Center,
                Columns = new[] { CellDimension.CreatePercent(100) },
                Rows = new[] { CellDimension.CreateAuto(), CellDimension.CreateAuto() },
                Data = new[]
                {
                    new TextComponent { Text = text, Font = new Font(font, FontStyle.Bold), Color = Color.Black }.ToCellData(0, 0),
                    new TextComponent { Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm"), Font = font, Color = Color.DimGray }.ToCellData(1, 0),
                },
            };
            var seal = new BackgroundComponent
            {
                BackColor = Color.FromArgb(240, 245, 255),
                BorderColor = Color.SteelBlue,
                BorderThicknessInPoints = 2,
                BorderRoundingRadiusInPoints = 8,
                BorderRoundingTopLeft = true, BorderRoundingTopRight = true, BorderRoundingBottomLeft = true, BorderRoundingBottomRight = true,
                Childs = new[]
                {
                    PlacedComponent.CreatePercent(new RectangleF(3, 15, 25, 70), new ImageComponent { Image = mark, ImageScaling = Scaling.Zoom, HAlign = HorizontalAlignment.Center, VAlign = VerticalAlignment.Center }),
                    PlacedComponent.CreatePercent(new RectangleF(32, 5, 65, 90), lines),
                },
            };
            var bitmap = new Bitmap(300, 100);
            bitmap.SetResolution(96, 96);
            using (Graphics graphics = ComponentRendererUtils.CreateHighQualityGraphics(bitmap))
                seal.GetRenderer(96, graphics).Render(seal, new RectangleF(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }

        public static int Run(string[] args)
        {
            string file = args.Length > 0 ? args[0] : "seal.png";
            using (Bitmap seal = RenderSeal(args.Length > 1 ? args[1] : "Signed by J. Doe"))
                seal.Save(file, ImageFormat.Png);
            Console.WriteLine("seal written to " + file);
            return 0;
        }
    }
}

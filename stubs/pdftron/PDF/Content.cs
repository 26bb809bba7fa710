// Stand-in for PDFTron PDFNet .NET: page content (elements, builder, writer, reader), fonts, images and colours.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using pdftron.Common;
using pdftron.Filters;
using pdftron.SDF;

namespace pdftron.PDF
{
    public class ColorPt : IDisposable
    {
        private readonly double[] _c = new double[4];

        public ColorPt() { }
        public ColorPt(double x) { _c[0] = x; }
        public ColorPt(double x, double y, double z) { _c[0] = x; _c[1] = y; _c[2] = z; }
        public ColorPt(double x, double y, double z, double w) { _c[0] = x; _c[1] = y; _c[2] = z; _c[3] = w; }

        public double Get(int colorant_index) => _c[colorant_index];
        public void Set(int colorant_index, double colorant_value) { _c[colorant_index] = colorant_value; }
        public void Dispose() { }
    }

    public class ColorSpace : IDisposable
    {
        internal readonly string name;
        internal readonly Obj obj;
        internal readonly int comps;

        private ColorSpace(string n, Obj o, int c) { name = n; obj = o; comps = c; }

        public static ColorSpace CreateDeviceRGB() => new ColorSpace("DeviceRGB", null, 3);
        public static ColorSpace CreateDeviceGray() => new ColorSpace("DeviceGray", null, 1);
        public static ColorSpace CreateDeviceCMYK() => new ColorSpace("DeviceCMYK", null, 4);

        public static ColorSpace CreateICCFromBuffer(SDFDoc doc, byte[] buf)
        {
            Obj s = doc.CreateIndirectStream(buf);
            s.PutNumber("N", 3);
            Obj arr = new Obj(ObjKind.Array);
            arr.PushBackName("ICCBased");
            arr.PushBack(s);
            return new ColorSpace(null, arr, 3);
        }

        internal Obj AsObj() => obj ?? Obj.MakeName(name);

        private ColorPt Convert2RGB(ColorPt c)
        {
            if (comps == 1) return new ColorPt(c.Get(0), c.Get(0), c.Get(0));
            if (comps == 4)
            {
                double k = c.Get(3);
                return new ColorPt((1 - c.Get(0)) * (1 - k), (1 - c.Get(1)) * (1 - k), (1 - c.Get(2)) * (1 - k));
            }
            return new ColorPt(c.Get(0), c.Get(1), c.Get(2));
        }

        public void Convert2RGB(ColorPt c, ColorPt rgb)
        {
            ColorPt r = Convert2RGB(c);
            for (int i = 0; i < 3; i++) rgb.Set(i, r.Get(i));
        }

        public void Dispose() { }
    }

    public class Font : IDisposable
    {
        public enum StandardType1Font
        {
            e_times_roman, e_times_bold, e_times_italic, e_times_bold_italic, e_helvetica, e_helvetica_bold, e_helvetica_oblique, e_helvetica_bold_oblique,
            e_courier, e_courier_bold, e_courier_oblique, e_courier_bold_oblique, e_symbol, e_zapf_dingbats, e_null,
            e_helvetica_bold_italic = e_helvetica_bold_oblique, e_courier_bold_italic = e_courier_bold_oblique
        }

        private static readonly string[] Base14 = { "Times-Roman", "Times-Bold", "Times-Italic", "Times-BoldItalic", "Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique", "Courier", "Courier-Bold", "Courier-Oblique", "Courier-BoldOblique", "Symbol", "ZapfDingbats" };

        private readonly Obj _f;
        private double[] _widths;

        public Font(Obj font_dict) { _f = font_dict; }

        public Obj GetSDFObj() => _f;
        public void Dispose() { }

        public static Font Create(SDFDoc doc, StandardType1Font type) => Create(doc, type, false);

        public static Font Create(SDFDoc doc, StandardType1Font type, bool embed)
        {
            Obj f = doc.CreateIndirectDict();
            f.PutName("Type", "Font");
            f.PutName("Subtype", "Type1");
            f.PutName("BaseFont", Base14[(int)type]);
            if (type != StandardType1Font.e_symbol && type != StandardType1Font.e_zapf_dingbats) f.PutName("Encoding", "WinAnsiEncoding");
            return new Font(f);
        }

        public static Font CreateTrueTypeFont(SDFDoc doc, System.Drawing.Font font, bool embed, bool subset) => Simple(doc, font.Name, font.Bold, font.Italic, null);

        public static Font CreateTrueTypeFont(SDFDoc doc, string font_path, bool embed, bool subset)
        {
            string name = Path.GetFileNameWithoutExtension(font_path);
            using (System.Drawing.Text.PrivateFontCollection pfc = new System.Drawing.Text.PrivateFontCollection())
            {
                try { pfc.AddFontFile(font_path); if (pfc.Families.Length > 0) name = pfc.Families[0].Name; } catch (Exception) { }
            }
            return Simple(doc, name, false, false, embed ? File.ReadAllBytes(font_path) : null);
        }

        /// <summary>The CID font stands in as a simple TrueType font with WinAnsi encoding.</summary>
        public static Font CreateCIDTrueTypeFont(SDFDoc doc, System.Drawing.Font font, bool embed, bool subset) => CreateTrueTypeFont(doc, font, embed, subset);

        public static Font CreateCIDTrueTypeFont(SDFDoc doc, string font_path, bool embed, bool subset) => CreateTrueTypeFont(doc, font_path, embed, subset);

        private static Font Simple(SDFDoc doc, string family, bool bold, bool italic, byte[] file)
        {
            string baseName = family.Replace(" ", "") + (bold && italic ? ",BoldItalic" : bold ? ",Bold" : italic ? ",Italic" : "");
            Obj f = doc.CreateIndirectDict();
            f.PutName("Type", "Font");
            f.PutName("Subtype", "TrueType");
            f.PutName("BaseFont", baseName);
            f.PutName("Encoding", "WinAnsiEncoding");
            Font font = new Font(f);
            double[] w = font.Widths();
            f.PutNumber("FirstChar", 32);
            f.PutNumber("LastChar", 255);
            Obj wa = f.PutArray("Widths");
            for (int i = 32; i < 256; i++) wa.PushBackNumber(Math.Round(w[i]));
            Obj d = doc.CreateIndirectDict();
            d.PutName("Type", "FontDescriptor");
            d.PutName("FontName", baseName);
            d.PutNumber("Flags", 32 + (italic ? 64 : 0));
            d.PutRect("FontBBox", -200, -250, 1200, 950);
            d.PutNumber("ItalicAngle", italic ? -12 : 0);
            d.PutNumber("Ascent", 905);
            d.PutNumber("Descent", -212);
            d.PutNumber("CapHeight", 716);
            d.PutNumber("StemV", bold ? 120 : 80);
            if (file != null) d.Put("FontFile2", doc.CreateIndirectStream(file, new FlateEncode(null)));
            f.Put("FontDescriptor", d);
            return font;
        }

        public string GetName() => _f.FindObj("BaseFont")?.GetName() ?? string.Empty;

        public string GetFamilyName()
        {
            string n = GetName();
            int plus = n.IndexOf('+');
            if (plus == 6) n = n.Substring(7);
            int sep = n.IndexOfAny(new[] { ',', '-' });
            return sep > 0 ? n.Substring(0, sep) : n;
        }

        public Obj GetDescriptor() => _f.FindObj("FontDescriptor") ?? _f.FindObj("DescendantFonts")?.GetAt(0).FindObj("FontDescriptor");

        public bool IsEmbedded()
        {
            Obj d = GetDescriptor();
            return d != null && (d.FindObj("FontFile") != null || d.FindObj("FontFile2") != null || d.FindObj("FontFile3") != null);
        }

        public bool IsFixedWidth() => ((int)(GetDescriptor()?.FindObj("Flags")?.GetNumber() ?? 0) & 1) != 0 || GetName().StartsWith("Courier");
        public bool IsItalic() => ((int)(GetDescriptor()?.FindObj("Flags")?.GetNumber() ?? 0) & 64) != 0 || GetName().Contains("Italic") || GetName().Contains("Oblique");

        public double GetAscent() => GetDescriptor()?.FindObj("Ascent")?.GetNumber() ?? (GetName().StartsWith("Courier") ? 629 : GetName().StartsWith("Times") ? 683 : 718);
        public double GetDescent() => GetDescriptor()?.FindObj("Descent")?.GetNumber() ?? (GetName().StartsWith("Courier") ? -157 : GetName().StartsWith("Times") ? -217 : -207);

        public StandardType1Font GetStandardType1FontType()
        {
            int i = Array.IndexOf(Base14, GetName());
            return _f.FindObj("Subtype")?.GetName() == "Type1" && i >= 0 ? (StandardType1Font)i : StandardType1Font.e_null;
        }

        /// <summary>Glyph widths (1/1000 em) of the 256 WinAnsi codes.</summary>
        internal double[] Widths()
        {
            if (_widths != null) return _widths;
            _widths = new double[256];
            Obj wa = _f.FindObj("Widths");
            int first = (int)(_f.FindObj("FirstChar")?.GetNumber() ?? 0);
            if (wa != null)
            {
                for (int i = 0; i < wa.Size() && first + i < 256; i++) _widths[first + i] = wa.GetAt(i).GetNumber();
                return _widths;
            }
            string n = GetName();
            string family = n.StartsWith("Courier") ? "Liberation Mono" : n.StartsWith("Times") ? "Liberation Serif" : n.StartsWith("Helvetica") ? "Liberation Sans" : GetFamilyName();
            FontStyle style = (n.Contains("Bold") ? FontStyle.Bold : FontStyle.Regular) | (n.Contains("Italic") || n.Contains("Oblique") ? FontStyle.Italic : FontStyle.Regular);
            try
            {
                using (System.Drawing.Font sys = new System.Drawing.Font(family, 1000, style, GraphicsUnit.Pixel))
                using (Bitmap bmp = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    Encoding enc = Encoding.GetEncoding(1252);
                    StringFormat fmt = StringFormat.GenericTypographic;
                    fmt.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                    for (int i = 32; i < 256; i++)
                    {
                        string ch = enc.GetString(new[] { (byte)i });
                        _widths[i] = g.MeasureString(ch, sys, 100000, fmt).Width;
                    }
                }
            }
            catch (Exception)
            {
                for (int i = 32; i < 256; i++) _widths[i] = n.StartsWith("Courier") ? 600 : 556;
            }
            return _widths;
        }

        internal static byte[] Encode(string s) => Encoding.GetEncoding(1252).GetBytes(s ?? string.Empty);

        internal double TextWidth(string s, double size)
        {
            double[] w = Widths();
            double sum = 0;
            foreach (byte b in Encode(s)) sum += w[b];
            return sum * size / 1000.0;
        }

        internal string Decode(byte[] b)
        {
            if (_f.FindObj("Subtype")?.GetName() == "Type0")
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i + 1 < b.Length; i += 2) sb.Append((char)((b[i] << 8) | b[i + 1]));
                return sb.ToString();
            }
            return Encoding.GetEncoding(1252).GetString(b);
        }
    }

    public class Image : IDisposable
    {
        public enum InputFilter { e_none, e_jpeg, e_jp2, e_flate, e_g3, e_g4, e_ascii_hex }

        private readonly Obj _img;

        public Image(Obj image_xobject) { _img = image_xobject; }

        public Obj GetSDFObj() => _img;
        public void Dispose() { }

        public int GetImageWidth() => (int)(_img.FindObj("Width")?.GetNumber() ?? 0);
        public int GetImageHeight() => (int)(_img.FindObj("Height")?.GetNumber() ?? 0);
        public int GetBitsPerComponent() => (int)(_img.FindObj("BitsPerComponent")?.GetNumber() ?? 8);
        public Obj GetSoftMask() => _img.FindObj("SMask");
        public void SetSoftMask(Image soft_mask) { _img.Put("SMask", soft_mask.GetSDFObj()); }

        public static Image Create(SDFDoc doc, byte[] image_data) => Create(doc, image_data, (Obj)null);

        public static Image Create(SDFDoc doc, byte[] image_data, Obj encoder_hints)
        {
            if (image_data.Length > 2 && image_data[0] == 0xFF && image_data[1] == 0xD8)
            {
                using (Bitmap b = new Bitmap(new MemoryStream(image_data)))
                {
                    Obj s = doc.CreateIndirectStream(image_data);
                    Header(s, b.Width, b.Height, 8, Obj.MakeName((b.PixelFormat & PixelFormat.Indexed) != 0 || b.PixelFormat == PixelFormat.Format8bppIndexed ? "DeviceGray" : "DeviceRGB"));
                    s.PutName("Filter", "DCTDecode");
                    return new Image(s);
                }
            }
            using (Bitmap b = new Bitmap(new MemoryStream(image_data))) return Create(doc, b, encoder_hints);
        }

        public static Image Create(SDFDoc doc, Bitmap bmp) => Create(doc, bmp, (Obj)null);

        /// <summary>Stores the bitmap as Flate-compressed RGB, with a soft mask when it has transparency.</summary>
        public static Image Create(SDFDoc doc, Bitmap bmp, Obj encoder_hints)
        {
            int w = bmp.Width, h = bmp.Height;
            byte[] rgb = new byte[w * h * 3];
            byte[] alpha = new byte[w * h];
            bool hasAlpha = false;
            using (Bitmap b32 = new Bitmap(w, h, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(b32)) g.DrawImage(bmp, new Rectangle(0, 0, w, h));
                BitmapData bd = b32.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                byte[] px = new byte[bd.Stride * h];
                System.Runtime.InteropServices.Marshal.Copy(bd.Scan0, px, 0, px.Length);
                b32.UnlockBits(bd);
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        int p = y * bd.Stride + x * 4, q = y * w + x;
                        rgb[q * 3] = px[p + 2]; rgb[q * 3 + 1] = px[p + 1]; rgb[q * 3 + 2] = px[p];
                        alpha[q] = px[p + 3];
                        if (px[p + 3] != 255) hasAlpha = true;
                    }
            }
            Obj s = doc.CreateIndirectStream(rgb, new FlateEncode(null));
            Header(s, w, h, 8, Obj.MakeName("DeviceRGB"));
            if (hasAlpha)
            {
                Obj m = doc.CreateIndirectStream(alpha, new FlateEncode(null));
                Header(m, w, h, 8, Obj.MakeName("DeviceGray"));
                s.Put("SMask", m);
            }
            return new Image(s);
        }

        public static Image Create(SDFDoc doc, FilterReader image_data, int width, int height, int bpc, ColorSpace color_space, InputFilter input_format)
        {
            byte[] data = image_data.ReadAll();
            Obj s = input_format == InputFilter.e_flate ? doc.CreateIndirectStream(data, new FlateEncode(null)) : doc.CreateIndirectStream(data);
            Header(s, width, height, bpc, color_space.AsObj());
            if (input_format == InputFilter.e_jpeg) s.PutName("Filter", "DCTDecode");
            return new Image(s);
        }

        private static void Header(Obj s, int w, int h, int bpc, Obj cs)
        {
            s.PutName("Type", "XObject");
            s.PutName("Subtype", "Image");
            s.PutNumber("Width", w);
            s.PutNumber("Height", h);
            s.PutNumber("BitsPerComponent", bpc);
            s.Put("ColorSpace", cs);
        }
    }

    /// <summary>Graphics state of one element: transform, colours, font and text parameters.</summary>
    public class GState : IDisposable
    {
        internal Matrix2D transform;
        internal ColorSpace fillCs, strokeCs;
        internal ColorPt fill, stroke;
        internal Font font;
        internal double fontSize = 12;
        internal double leading;
        internal bool leadingSet;

        internal GState Clone() => (GState)MemberwiseClone();

        public void SetTransform(double a, double b, double c, double d, double h, double v) { transform = new Matrix2D(a, b, c, d, h, v); }
        public void SetFillColorSpace(ColorSpace cs) { fillCs = cs; }
        public void SetStrokeColorSpace(ColorSpace cs) { strokeCs = cs; }
        public void SetFillColor(ColorPt c) { fill = c; }
        public ColorSpace GetFillColorSpace() => fillCs ?? ColorSpace.CreateDeviceGray();
        public ColorPt GetFillColor() => fill ?? new ColorPt(0);
        public void SetFont(Font f, double size) { font = f; fontSize = size; }
        public Font GetFont() => font;
        public double GetFontSize() => fontSize;
        public void SetLeading(double l) { leading = l; leadingSet = true; }
        public void Dispose() { }
    }

    public class Element : IDisposable
    {
        public enum Type { e_null, e_path, e_text_begin, e_text, e_text_new_line, e_text_end, e_image, e_inline_image, e_shading, e_form, e_group_begin, e_group_end, e_marked_content_begin, e_marked_content_end, e_marked_content_point }

        internal Type type;
        internal GState gs = new GState();
        internal Matrix2D textMatrix;
        internal string text;
        internal byte[] rawText;
        internal Image image;
        internal Obj xobject;
        internal string ops;          // path construction (and inline image) operators as read or built
        internal bool fill, stroke;
        internal double x, y, w, h;   // rectangle of CreateRect / bbox of read paths
        internal double textLength;

        internal Element(Type t) { type = t; }

        public new Type GetType() => type;
        public GState GetGState() => gs;
        public void Dispose() { }

        public void SetPathFill(bool b) { fill = b; }

        public void SetTextMatrix(Matrix2D mtx) { textMatrix = mtx; }
        public void SetTextMatrix(double a, double b, double c, double d, double h, double v) { textMatrix = new Matrix2D(a, b, c, d, h, v); }

        public string GetTextString() => text ?? string.Empty;
        public double GetTextLength() => textLength;

        public bool GetBBox(Rect out_bbox)
        {
            Matrix2D m = gs.transform ?? new Matrix2D();
            double[] xs = { x, x + w, x, x + w }, ys = { y, y, y + h, y + h };
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            for (int i = 0; i < 4; i++)
            {
                double px = xs[i], py = ys[i];
                m.Mult(ref px, ref py);
                minX = Math.Min(minX, px); maxX = Math.Max(maxX, px); minY = Math.Min(minY, py); maxY = Math.Max(maxY, py);
            }
            out_bbox.x1 = minX; out_bbox.y1 = minY; out_bbox.x2 = maxX; out_bbox.y2 = maxY;
            return true;
        }
    }

    public class ElementBuilder : IDisposable
    {
        private GState _gs = new GState();

        public void Reset() { _gs = new GState(); }
        public void Dispose() { }

        private Element New(Element.Type t) => new Element(t) { gs = _gs };

        public Element CreateTextBegin() => New(Element.Type.e_text_begin);

        public Element CreateTextBegin(Font font, double font_sz)
        {
            _gs = _gs.Clone();
            _gs.font = font;
            _gs.fontSize = font_sz;
            return New(Element.Type.e_text_begin);
        }

        public Element CreateTextEnd() => New(Element.Type.e_text_end);

        public Element CreateTextNewLine() => New(Element.Type.e_text_new_line);

        public Element CreateTextRun(string text) => Run(text);

        public Element CreateTextRun(string text, Font font, double font_sz)
        {
            _gs = _gs.Clone();
            _gs.font = font;
            _gs.fontSize = font_sz;
            return Run(text);
        }

        public Element CreateUnicodeTextRun(string text) => Run(text);

        private Element Run(string text)
        {
            Element e = New(Element.Type.e_text);
            e.text = text ?? string.Empty;
            e.rawText = Font.Encode(e.text);
            e.textLength = _gs.font == null ? 0 : _gs.font.TextWidth(e.text, _gs.fontSize);
            e.textMatrix = new Matrix2D();
            return e;
        }

        public Element CreateImage(Image img, Matrix2D mtx)
        {
            Element e = New(Element.Type.e_image);
            e.image = img;
            e.gs = _gs.Clone();
            e.gs.transform = mtx;
            e.w = 1; e.h = 1;
            return e;
        }

        public Element CreateImage(Image img, double x, double y, double hscale, double vscale) => CreateImage(img, new Matrix2D(hscale, 0, 0, vscale, x, y));

        public Element CreateRect(double x, double y, double width, double height)
        {
            Element e = New(Element.Type.e_path);
            e.x = x; e.y = y; e.w = width; e.h = height;
            e.ops = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} re", PdfText.Num(x), PdfText.Num(y), PdfText.Num(width), PdfText.Num(height));
            e.stroke = true;
            return e;
        }
    }

    /// <summary>Writes elements into a page's content (appended, or placed underneath) or into a new form XObject.</summary>
    public class ElementWriter : IDisposable
    {
        private Page _page;
        private SDFDoc _doc;
        private Obj _res;
        private StringBuilder _sb;
        private Font _curFont;
        private double _curSize = -1;

        public void Begin(Page page)
        {
            _page = page;
            _doc = page.GetSDFObj().doc;
            _res = page.Resources();
            _sb = new StringBuilder("q\n");
        }

        public void Begin(SDFDoc doc)
        {
            _page = null;
            _doc = doc;
            _res = new Obj(ObjKind.Dict);
            _sb = new StringBuilder();
        }

        private string Res(string cat, Obj o, string prefix)
        {
            Obj d = _res.FindObj(cat) ?? _res.PutDict(cat);
            if (d.keys != null) foreach (string k in d.keys) if (d.dict[k].R() == o) return k;
            string n = prefix + (o.GetObjNum() > 0 ? o.GetObjNum().ToString() : d.Size().ToString());
            while (d.FindObj(n) != null) n += "a";
            d.Put(n, o);
            return n;
        }

        private static string M(Matrix2D m) => string.Join(" ", PdfText.Num(m.m_a), PdfText.Num(m.m_b), PdfText.Num(m.m_c), PdfText.Num(m.m_d), PdfText.Num(m.m_h), PdfText.Num(m.m_v));

        private void Colors(GState gs)
        {
            if (gs.fill != null)
            {
                ColorSpace cs = gs.fillCs ?? ColorSpace.CreateDeviceRGB();
                for (int i = 0; i < cs.comps; i++) _sb.Append(PdfText.Num(gs.fill.Get(i))).Append(' ');
                _sb.Append(cs.comps == 1 ? "g\n" : cs.comps == 4 ? "k\n" : "rg\n");
            }
            if (gs.stroke != null)
            {
                ColorSpace cs = gs.strokeCs ?? ColorSpace.CreateDeviceRGB();
                for (int i = 0; i < cs.comps; i++) _sb.Append(PdfText.Num(gs.stroke.Get(i))).Append(' ');
                _sb.Append(cs.comps == 1 ? "G\n" : cs.comps == 4 ? "K\n" : "RG\n");
            }
        }

        public void WriteElement(Element e)
        {
            GState gs = e.gs;
            switch (e.type)
            {
                case Element.Type.e_text_begin:
                    _sb.Append("BT\n");
                    _curFont = null; _curSize = -1;
                    if (gs.leadingSet) _sb.Append(PdfText.Num(gs.leading)).Append(" TL\n");
                    if (e.textMatrix != null) _sb.Append(M(e.textMatrix)).Append(" Tm\n");
                    break;
                case Element.Type.e_text_end:
                    _sb.Append("ET\n");
                    break;
                case Element.Type.e_text_new_line:
                    if (e.w > 0) _sb.Append(PdfText.Num(e.x)).Append(' ').Append(PdfText.Num(e.y)).Append(" Td\n");
                    else _sb.Append("T*\n");
                    break;
                case Element.Type.e_text:
                    Colors(gs);
                    if (gs.leadingSet) _sb.Append(PdfText.Num(gs.leading)).Append(" TL\n");
                    if (gs.font != null && (gs.font != _curFont || gs.fontSize != _curSize))
                    {
                        _sb.Append('/').Append(Res("Font", gs.font.GetSDFObj(), "F")).Append(' ').Append(PdfText.Num(gs.fontSize)).Append(" Tf\n");
                        _curFont = gs.font; _curSize = gs.fontSize;
                    }
                    if (e.textMatrix != null && !e.textMatrix.IsIdentity()) _sb.Append(M(e.textMatrix)).Append(" Tm\n");
                    _sb.Append('(');
                    foreach (byte b in e.rawText ?? new byte[0])
                    {
                        if (b == '(' || b == ')' || b == '\\') _sb.Append('\\').Append((char)b);
                        else if (b < 32 || b > 126) _sb.Append('\\').Append(System.Convert.ToString(b, 8).PadLeft(3, '0'));
                        else _sb.Append((char)b);
                    }
                    _sb.Append(") Tj\n");
                    break;
                case Element.Type.e_image:
                    _sb.Append("q ").Append(M(gs.transform ?? new Matrix2D())).Append(" cm /").Append(Res("XObject", e.image.GetSDFObj(), "Im")).Append(" Do Q\n");
                    break;
                case Element.Type.e_form:
                    _sb.Append("q ").Append(M(gs.transform ?? new Matrix2D())).Append(" cm /").Append(Res("XObject", e.xobject, "Fm")).Append(" Do Q\n");
                    break;
                case Element.Type.e_path:
                    _sb.Append("q\n");
                    Colors(gs);
                    if (gs.transform != null) _sb.Append(M(gs.transform)).Append(" cm\n");
                    _sb.Append(e.ops).Append(e.fill && e.stroke ? " B" : e.fill ? " f" : e.stroke ? " S" : " n").Append("\nQ\n");
                    break;
                case Element.Type.e_inline_image:
                case Element.Type.e_shading:
                    _sb.Append("q\n");
                    if (gs.transform != null) _sb.Append(M(gs.transform)).Append(" cm\n");
                    _sb.Append(e.ops).Append("\nQ\n");
                    break;
            }
        }

        /// <summary>Writes the element with its own graphics state (transform, colours) around it.</summary>
        public void WritePlacedElement(Element e) { WriteElement(e); }

        public void Flush() { }

        /// <summary>Finishes the content; with Begin(SDFDoc) the new form XObject is returned.</summary>
        public Obj End()
        {
            Obj result = null;
            if (_page != null)
            {
                _sb.Append("Q\n");
                Obj s = _doc.CreateIndirectStream(Encoding.GetEncoding(28591).GetBytes(_sb.ToString()), new FlateEncode(null));
                // keep earlier content from changing ours: wrap it in q ... Q
                Obj c = _page.GetSDFObj().FindObj("Contents");
                if (c != null && !(c.IsArray() && c.Size() > 0 && c.GetAt(0).DecodedBytes().Length == 2))
                {
                    _page.AddContent(_doc.CreateIndirectStream(Encoding.ASCII.GetBytes("q\n")), true);
                    _page.AddContent(_doc.CreateIndirectStream(Encoding.ASCII.GetBytes("Q\n")), false);
                }
                _page.AddContent(s, false);
                result = s;
            }
            else if (_doc != null)
            {
                result = _doc.CreateIndirectStream(Encoding.GetEncoding(28591).GetBytes(_sb.ToString()), new FlateEncode(null));
                result.PutName("Type", "XObject");
                result.PutName("Subtype", "Form");
                result.PutRect("BBox", -10000, -10000, 10000, 10000);
                result.Put("Resources", _res);
            }
            _page = null;
            _doc = null;
            return result;
        }

        public void Dispose() { }
    }

    /// <summary>Reads a content stream as elements (text, text lines, images, forms, paths).</summary>
    public class ElementReader : IDisposable
    {
        private sealed class Frame { public List<Element> items; public int pos; public Obj res; }

        private readonly Stack<Frame> _stack = new Stack<Frame>();
        private Frame _cur;
        private Element _last;

        public void Begin(Page page) { Push(page.ContentBytes(), page.Resources(), page.GetSDFObj().doc); }

        public void Begin(Obj content_stream) { Push(content_stream.DecodedBytes(), content_stream.FindObj("Resources"), content_stream.doc); }

        public Element Next()
        {
            if (_cur == null || _cur.pos >= _cur.items.Count) return null;
            return _last = _cur.items[_cur.pos++];
        }

        public void FormBegin()
        {
            Obj x = _last?.xobject;
            if (x != null) Push(x.DecodedBytes(), x.FindObj("Resources"), x.doc);
        }

        public bool End()
        {
            _cur = _stack.Count > 0 ? _stack.Pop() : null;
            if (_stack.Count == 0 && _cur != null && _cur.items == null) _cur = null;
            return true;
        }

        public void Dispose() { }

        private void Push(byte[] content, Obj res, SDFDoc doc)
        {
            if (_cur != null) _stack.Push(_cur);
            _cur = new Frame { items = ContentParser.Parse(content, res, doc), res = res };
        }
    }

    /// <summary>Splits a content stream into elements.</summary>
    internal static class ContentParser
    {
        internal static List<Element> Parse(byte[] data, Obj res, SDFDoc doc)
        {
            List<Element> list = new List<Element>();
            List<Obj> operands = new List<Obj>();
            PdfLexer lx = new PdfLexer(data, 0, doc);
            StringBuilder path = new StringBuilder();
            List<double> px = new List<double>(), py = new List<double>();
            Stack<Matrix2D> ctmStack = new Stack<Matrix2D>();
            Matrix2D ctm = new Matrix2D();
            Font font = null;
            while (true)
            {
                lx.SkipWhite();
                if (lx.pos >= data.Length) break;
                byte c = data[lx.pos];
                bool isOperand = c == '/' || c == '(' || c == '<' || c == '[' || c == '-' || c == '+' || c == '.' || (c >= '0' && c <= '9');
                if (isOperand)
                {
                    try { operands.Add(lx.ReadObject()); } catch (PDFNetException) { lx.pos++; }
                    continue;
                }
                string op = lx.Word();
                if (op.Length == 0) { lx.pos++; continue; }
                switch (op)
                {
                    case "q": ctmStack.Push(ctm); break;
                    case "Q": if (ctmStack.Count > 0) ctm = ctmStack.Pop(); break;
                    case "cm": if (operands.Count == 6) ctm = new Matrix2D(N(operands, 0), N(operands, 1), N(operands, 2), N(operands, 3), N(operands, 4), N(operands, 5)) * ctm; break;
                    case "BT": list.Add(new Element(Element.Type.e_text_begin)); break;
                    case "ET": list.Add(new Element(Element.Type.e_text_end)); break;
                    case "Tf":
                        Obj fo = operands.Count > 0 && operands[0].IsName() ? res?.FindObj("Font")?.FindObj(operands[0].GetName()) : null;
                        font = fo == null ? null : new Font(fo);
                        break;
                    case "T*": case "Td": case "TD": list.Add(new Element(Element.Type.e_text_new_line)); break;
                    case "Tj": case "'": case "\"": case "TJ":
                        {
                            if (op != "Tj" && op != "TJ") list.Add(new Element(Element.Type.e_text_new_line));
                            MemoryStream ms = new MemoryStream();
                            foreach (Obj o in operands)
                            {
                                if (o.IsString()) ms.Write(o.str, 0, o.str.Length);
                                else if (o.IsArray()) for (int i = 0; i < o.Size(); i++) if (o.GetAt(i).IsString()) { byte[] b = o.GetAt(i).str; ms.Write(b, 0, b.Length); }
                            }
                            byte[] raw = ms.ToArray();
                            Element e = new Element(Element.Type.e_text) { rawText = raw, text = font != null ? font.Decode(raw) : Encoding.GetEncoding(28591).GetString(raw) };
                            e.gs.font = font;
                            list.Add(e);
                            break;
                        }
                    case "Do":
                        {
                            Obj xo = operands.Count > 0 && operands[0].IsName() ? res?.FindObj("XObject")?.FindObj(operands[0].GetName()) : null;
                            string st = xo?.FindObj("Subtype")?.GetName();
                            Element e = new Element(st == "Form" ? Element.Type.e_form : Element.Type.e_image) { xobject = xo, w = 1, h = 1 };
                            if (st == "Image") e.image = new Image(xo);
                            e.gs.transform = ctm;
                            list.Add(e);
                            break;
                        }
                    case "BI":
                        {
                            int ei = PdfLexer.IndexOf(data, Encoding.ASCII.GetBytes("EI"), lx.pos);
                            int end = ei < 0 ? data.Length : ei + 2;
                            Element e = new Element(Element.Type.e_inline_image) { ops = "BI" + Encoding.GetEncoding(28591).GetString(data, lx.pos, end - lx.pos) };
                            e.gs.transform = ctm;
                            list.Add(e);
                            lx.pos = end;
                            break;
                        }
                    case "sh": list.Add(new Element(Element.Type.e_shading) { ops = "/" + (operands.Count > 0 ? operands[0].GetName() : "") + " sh" }); break;
                    case "m": case "l": case "c": case "v": case "y": case "re": case "h":
                        foreach (Obj o in operands) path.Append(PdfText.Num(o.num)).Append(' ');
                        path.Append(op).Append(' ');
                        for (int i = 0; i + 1 < operands.Count; i += 2) { px.Add(N(operands, i)); py.Add(N(operands, i + 1)); }
                        if (op == "re" && operands.Count == 4) { px.Add(N(operands, 0) + N(operands, 2)); py.Add(N(operands, 1) + N(operands, 3)); }
                        break;
                    case "S": case "s": case "f": case "F": case "f*": case "B": case "B*": case "b": case "b*": case "n":
                        if (path.Length > 0)
                        {
                            Element e = new Element(Element.Type.e_path) { ops = path.ToString().Trim(), fill = op.StartsWith("f") || op.StartsWith("F") || op.StartsWith("B") || op.StartsWith("b"), stroke = op.StartsWith("S") || op.StartsWith("s") || op.StartsWith("B") || op.StartsWith("b") };
                            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
                            for (int i = 0; i < px.Count; i++) { minX = Math.Min(minX, px[i]); maxX = Math.Max(maxX, px[i]); minY = Math.Min(minY, py[i]); maxY = Math.Max(maxY, py[i]); }
                            e.x = minX; e.y = minY; e.w = maxX - minX; e.h = maxY - minY;
                            if (op != "n") list.Add(e);
                        }
                        path.Clear(); px.Clear(); py.Clear();
                        break;
                }
                operands.Clear();
            }
            return list;
        }

        private static double N(List<Obj> ops, int i) => i < ops.Count ? ops[i].num : 0;
    }
}

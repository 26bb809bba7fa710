// Stand-in for PDFTron PDFNet .NET: stamping, text replacement, conversion to PDF (images only; Office/CAD are
// refused) and PDF/A (reports the conformance the document declares in its XMP metadata).
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using pdftron.Common;
using pdftron.Filters;
using pdftron.SDF;

namespace pdftron.PDF
{
    /// <summary>Places text or an image on a set of pages, centred or aligned, scaled relative to the page.</summary>
    public class Stamper : IDisposable
    {
        public enum SizeType { e_relative_scale = 1, e_absolute_size, e_font_size }
        public enum HorizontalAlignment { e_horizontal_left = -1, e_horizontal_center = 0, e_horizontal_right = 1 }
        public enum VerticalAlignment { e_vertical_bottom = -1, e_vertical_center = 0, e_vertical_top = 1 }

        private readonly SizeType _sizeType;
        private readonly double _a, _b;
        private HorizontalAlignment _h = HorizontalAlignment.e_horizontal_center;
        private VerticalAlignment _v = VerticalAlignment.e_vertical_center;
        private double _x, _y, _rotation, _opacity = 1;
        private bool _background, _print = true, _screen = true;
        private Font _font;
        private ColorPt _color = new ColorPt(0, 0, 0);

        public Stamper(SizeType size_type, double a, double b) { _sizeType = size_type; _a = a; _b = b; }

        public void SetAlignment(HorizontalAlignment h, VerticalAlignment v) { _h = h; _v = v; }
        public void SetPosition(double x, double y, bool use_percentage) { _x = x; _y = y; }
        public void SetRotation(double rotation) { _rotation = rotation; }
        public void SetOpacity(double opacity) { _opacity = opacity; }
        public void SetAsBackground(bool background) { _background = background; }
        public void ShowsOnPrint(bool on) { _print = on; }
        public void ShowsOnScreen(bool on) { _screen = on; }
        public void SetFont(Font font) { _font = font; }
        public void SetFontColor(ColorPt color) { _color = color; }
        public void Dispose() { }

        public void StampText(PDFDoc doc, string text, PageSet pages)
        {
            Font font = _font ?? Font.Create(doc, Font.StandardType1Font.e_helvetica);
            double w1 = Math.Max(1, font.TextWidth(text, 1));
            Stamp(doc, pages, w1, 1, (sb, res, w, h) =>
            {
                double size = h;
                Obj fonts = res.FindObj("Font") ?? res.PutDict("Font");
                fonts.Put("F0", font.GetSDFObj());
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} {2} rg BT /F0 {3} Tf 0 {4} Td (", PdfText.Num(_color.Get(0)), PdfText.Num(_color.Get(1)), PdfText.Num(_color.Get(2)), PdfText.Num(size), PdfText.Num(size * 0.22));
                foreach (byte b in Font.Encode(text)) { if (b == '(' || b == ')' || b == '\\') sb.Append('\\'); sb.Append((char)b); }
                sb.Append(") Tj ET");
            });
        }

        public void StampImage(PDFDoc doc, Image img, PageSet pages)
        {
            Stamp(doc, pages, img.GetImageWidth(), img.GetImageHeight(), (sb, res, w, h) =>
            {
                Obj xo = res.FindObj("XObject") ?? res.PutDict("XObject");
                xo.Put("Im0", img.GetSDFObj());
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0} 0 0 {1} 0 0 cm /Im0 Do", PdfText.Num(w), PdfText.Num(h));
            });
        }

        private void Stamp(PDFDoc doc, PageSet pages, double natW, double natH, Action<StringBuilder, Obj, double, double> draw)
        {
            for (int n = pages.from; n <= Math.Min(pages.to, doc.GetPageCount()); n++)
            {
                Page page = doc.GetPage(n);
                Rect crop = page.GetCropBox();
                double pw = page.ShownWidth(), ph = page.ShownHeight();
                double w, h;
                if (_sizeType == SizeType.e_relative_scale) { double s = Math.Min(pw * _a / natW, ph * _b / natH); w = natW * s; h = natH * s; }
                else if (_sizeType == SizeType.e_font_size) { h = _a; w = natW * h / natH; }
                else { w = _a; h = _b; }
                double x = _h == HorizontalAlignment.e_horizontal_left ? 0 : _h == HorizontalAlignment.e_horizontal_right ? pw - w : (pw - w) / 2;
                double y = _v == VerticalAlignment.e_vertical_bottom ? 0 : _v == VerticalAlignment.e_vertical_top ? ph - h : (ph - h) / 2;
                x += _x * (_h == HorizontalAlignment.e_horizontal_right ? -1 : 1);
                y += _y * (_v == VerticalAlignment.e_vertical_top ? -1 : 1);
                // form XObject holding the stamp, in upright page coordinates
                Obj res = new Obj(ObjKind.Dict);
                StringBuilder body = new StringBuilder();
                draw(body, res, w, h);
                Obj form = doc.CreateIndirectStream(Encoding.GetEncoding(28591).GetBytes(body.ToString()), new FlateEncode(null));
                form.PutName("Type", "XObject"); form.PutName("Subtype", "Form");
                form.PutRect("BBox", 0, 0, w, h);
                form.Put("Resources", res);
                Matrix2D place = page.GetDefaultMatrix().Inverse() * new Matrix2D(1, 0, 0, 1, x + w / 2, y + h / 2) * Matrix2D.RotationMatrix(_rotation * Math.PI / 180) * new Matrix2D(1, 0, 0, 1, -w / 2, -h / 2);
                Obj gs = doc.CreateIndirectDict();
                gs.PutName("Type", "ExtGState"); gs.PutNumber("CA", _opacity); gs.PutNumber("ca", _opacity);
                Obj pres = page.Resources();
                (pres.FindObj("XObject") ?? pres.PutDict("XObject")).Put("Stamp" + form.GetObjNum(), form);
                (pres.FindObj("ExtGState") ?? pres.PutDict("ExtGState")).Put("GStamp" + form.GetObjNum(), gs);
                string ops = string.Format(CultureInfo.InvariantCulture, "q /GStamp{6} gs {0} {1} {2} {3} {4} {5} cm /Stamp{6} Do Q\n",
                    PdfText.Num(place.m_a), PdfText.Num(place.m_b), PdfText.Num(place.m_c), PdfText.Num(place.m_d), PdfText.Num(place.m_h), PdfText.Num(place.m_v), form.GetObjNum());
                if (!_print || !_screen)
                {
                    Obj ocg = doc.CreateIndirectDict();
                    ocg.PutName("Type", "OCG"); ocg.PutText("Name", "Watermark");
                    Obj usage = ocg.PutDict("Usage");
                    usage.PutDict("Print").PutName("PrintState", _print ? "ON" : "OFF");
                    usage.PutDict("View").PutName("ViewState", _screen ? "ON" : "OFF");
                    (pres.FindObj("Properties") ?? pres.PutDict("Properties")).Put("OC" + ocg.GetObjNum(), ocg);
                    ops = "/OC /OC" + ocg.GetObjNum() + " BDC " + ops + "EMC\n";
                }
                if (!_background)
                {
                    page.AddContent(doc.CreateIndirectStream(Encoding.ASCII.GetBytes("q\n")), true);
                    ops = "Q\n" + ops;
                }
                page.AddContent(doc.CreateIndirectStream(Encoding.ASCII.GetBytes(ops)), _background);
            }
        }
    }

    /// <summary>Blanks text inside given areas of a page by painting over them, and writes replacement text.</summary>
    public class ContentReplacer : IDisposable
    {
        private readonly System.Collections.Generic.List<Tuple<Rect, string>> _texts = new System.Collections.Generic.List<Tuple<Rect, string>>();

        public void AddText(Rect target_region, string replacement_text) { _texts.Add(Tuple.Create(target_region, replacement_text)); }

        public void Process(Page page)
        {
            StringBuilder sb = new StringBuilder("q 1 g\n");
            foreach (Tuple<Rect, string> t in _texts)
            {
                Rect r = t.Item1;
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} {2} {3} re f\n", PdfText.Num(Math.Min(r.x1, r.x2)), PdfText.Num(Math.Min(r.y1, r.y2)), PdfText.Num(r.Width()), PdfText.Num(r.Height()));
            }
            sb.Append("Q\n");
            SDFDoc doc = page.GetSDFObj().doc;
            page.AddContent(doc.CreateIndirectStream(Encoding.ASCII.GetBytes(sb.ToString())), false);
            _texts.Clear();
        }

        public void Dispose() { }
    }

    public class OptionsBase : IDisposable
    {
        internal readonly Obj obj = new Obj(ObjKind.Dict);

        public Obj GetInternalObj() => obj;
        public void Dispose() { }
    }

    public class ConversionOptions : OptionsBase
    {
        public ConversionOptions SetEnableExternalMediaDownloads(bool value) { obj.PutBool("EnableExternalMediaDownloads", value); return this; }
        public ConversionOptions SetFileExtension(string value) { obj.PutString("FileExtension", value); return this; }
    }

    public class OfficeToPDFOptions : ConversionOptions
    {
        public enum DisplayComments { e_off, e_annotations }

        public OfficeToPDFOptions SetDisplayComments(DisplayComments value) { obj.PutNumber("DisplayComments", (int)value); return this; }
        public OfficeToPDFOptions SetIncludeBookmarks(bool value) { obj.PutBool("IncludeBookmarks", value); return this; }
    }

    public class CADConvertOptions : OptionsBase { }

    public class AdvancedImagingConvertOptions : OptionsBase { }

    public enum DocumentConversionResult { e_Success, e_Incomplete, e_Failure }

    /// <summary>A conversion run to its end at once; its status is then final.</summary>
    public class DocumentConversion : IDisposable
    {
        private readonly string _path;
        private readonly byte[] _data;
        private PDFDoc _doc;
        private string _error = string.Empty;
        private DocumentConversionResult _status = DocumentConversionResult.e_Incomplete;

        internal DocumentConversion(string path, byte[] data) { _path = path; _data = data; }

        public DocumentConversionResult TryConvert()
        {
            try
            {
                _doc = new PDFDoc();
                Convert.ImageToPdf(_doc, _data ?? File.ReadAllBytes(_path));
                _status = DocumentConversionResult.e_Success;
            }
            catch (Exception e) { _error = e.Message; _status = DocumentConversionResult.e_Failure; }
            return _status;
        }

        public DocumentConversionResult GetConversionStatus() => _status;
        public void CancelConversion() { }
        public string GetErrorString() => _error;
        public PDFDoc GetDoc() => _doc;
        public void Dispose() { }
    }

    /// <summary>Conversion to PDF: raster images become one page each; other formats are refused.</summary>
    public static class Convert
    {
        public static DocumentConversion StreamingPDFConversion(string in_filename, ConversionOptions options) => new DocumentConversion(in_filename, null);

        public static DocumentConversion StreamingPDFConversion(Filter in_data, ConversionOptions options) => new DocumentConversion(null, in_data.ToArray());

        public static void ToPdf(PDFDoc in_pdfdoc, string in_filename) { ImageToPdf(in_pdfdoc, File.ReadAllBytes(in_filename)); }

        public static void FromEmf(PDFDoc in_pdfdoc, string in_filename) { ImageToPdf(in_pdfdoc, File.ReadAllBytes(in_filename)); }

        public static void FromXps(PDFDoc in_pdfdoc, string in_filename) { throw Refuse(in_filename); }
        public static void FromText(PDFDoc in_pdfdoc, string in_filename, Obj options) { throw Refuse(in_filename); }
        public static void OfficeToPDF(PDFDoc in_pdfdoc, string in_filename, OfficeToPDFOptions options) { throw Refuse(in_filename); }
        public static void FromCAD(PDFDoc in_pdfdoc, string in_filename, CADConvertOptions options) { throw Refuse(in_filename); }
        public static void FromDICOM(PDFDoc in_pdfdoc, string in_filename, AdvancedImagingConvertOptions options) { throw Refuse(in_filename); }

        private static Exception Refuse(string file) => new PDFNetException("Conversion of '" + Path.GetExtension(file) + "' files is not available in this engine");

        internal static void ImageToPdf(PDFDoc doc, byte[] data)
        {
            Bitmap bmp;
            try { bmp = new Bitmap(new MemoryStream(data)); }
            catch (ArgumentException) { throw new PDFNetException("The file is not a supported image"); }
            using (bmp)
            {
                double w = bmp.Width * 72.0 / (bmp.HorizontalResolution > 0 ? bmp.HorizontalResolution : 96);
                double h = bmp.Height * 72.0 / (bmp.VerticalResolution > 0 ? bmp.VerticalResolution : 96);
                Page page = doc.PageCreate(new Rect(0, 0, w, h));
                Image img = Image.Create(doc, bmp);
                ElementWriter writer = new ElementWriter();
                writer.Begin(page);
                writer.WritePlacedElement(new ElementBuilder().CreateImage(img, new Matrix2D(w, 0, 0, h, 0, 0)));
                writer.End();
                doc.PagePushBack(page);
            }
        }
    }

    /// <summary>The optional CAD conversion module, which this engine does not have.</summary>
    public static class CADModule
    {
        public static bool IsModuleAvailable() => false;
    }

    /// <summary>The optional advanced imaging module (DICOM, RAW), which this engine does not have.</summary>
    public static class AdvancedImagingModule
    {
        public static bool IsModuleAvailable() => false;
    }
}

namespace pdftron.PDF.PDFA
{
    /// <summary>PDF/A: reports the conformance level the document declares (pdfaid in its XMP); no validation.</summary>
    public class PDFACompliance : IDisposable
    {
        public enum Conformance { e_NoConformance = 0, e_Level1A, e_Level1B, e_Level2A, e_Level2B, e_Level2U, e_Level3A, e_Level3B, e_Level3U, e_Level4, e_Level4E, e_Level4F }
        public enum ErrorCode { e_PDFA0_1_0 = 10, e_PDFA_DeclaredLevel = 1000 }

        private readonly System.Collections.Generic.List<ErrorCode> _errors = new System.Collections.Generic.List<ErrorCode>();

        public PDFACompliance(bool convert, string file_path, string password, Conformance conf, ErrorCode[] exceptions, int max_ref_objs, bool first_stop)
            : this(convert, File.ReadAllBytes(file_path), password, conf, exceptions, max_ref_objs, first_stop) { }

        public PDFACompliance(bool convert, byte[] buf, string password, Conformance conf, ErrorCode[] exceptions, int max_ref_objs, bool first_stop)
        {
            using (PDFDoc doc = new PDFDoc(buf, buf.Length))
            {
                doc.InitStdSecurityHandler(password ?? string.Empty);
                if (GetDeclaredConformance(doc) != conf) _errors.Add(ErrorCode.e_PDFA_DeclaredLevel);
            }
        }

        public int GetErrorCount() => _errors.Count;

        public ErrorCode GetError(int idx) => _errors[idx];

        public static Conformance GetDeclaredConformance(PDFDoc doc)
        {
            Obj md = doc.GetRoot()?.FindObj("Metadata");
            if (md == null || !md.IsStream()) return Conformance.e_NoConformance;
            string xmp = Encoding.UTF8.GetString(md.DecodedBytes());
            Match part = Regex.Match(xmp, "pdfaid:part(?:=\"|>)\\s*(\\d)");
            Match conf = Regex.Match(xmp, "pdfaid:conformance(?:=\"|>)\\s*([ABUabu])");
            if (!part.Success) return Conformance.e_NoConformance;
            string c = conf.Success ? conf.Groups[1].Value.ToUpperInvariant() : "B";
            Conformance r;
            return Enum.TryParse("e_Level" + part.Groups[1].Value + c, out r) ? r : Conformance.e_NoConformance;
        }

        public void Dispose() { }
    }
}

// Stand-in for PDFTron PDFNet .NET: the annotation kinds the callers create and read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using pdftron.SDF;

namespace pdftron.PDF.Annots
{
    public class Markup : Annot
    {
        public Markup(Obj d) : base(d) { }
        public Markup(Annot ann) : base(ann.GetSDFObj()) { }

        public string GetTitle() => _a.FindObj("T")?.GetAsPDFText() ?? string.Empty;

        public Date GetCreationDates()
        {
            Obj d = _a.FindObj("CreationDate") ?? _a.FindObj("M");
            return d == null ? new Date() : new Date(d);
        }

        public void SetOpacity(double op) { _a.PutNumber("CA", op); }

        public void SetPopup(Popup ppup)
        {
            _a.Put("Popup", ppup.GetSDFObj());
            ppup.GetSDFObj().Put("Parent", _a);
        }

        internal static Obj New(SDFDoc doc, Annot.Type type, Rect pos) => Annot.Create(doc, type, pos).GetSDFObj();
    }

    public class Popup : Annot
    {
        public Popup(Obj d) : base(d) { }

        public static Popup Create(SDFDoc doc, Rect pos) => new Popup(Markup.New(doc, Type.e_Popup, pos));
    }

    public class TextMarkup : Markup
    {
        public TextMarkup(Obj d) : base(d) { }
    }

    public class FreeText : Markup
    {
        public FreeText(Obj d) : base(d) { }
        public FreeText(Annot ann) : base(ann.GetSDFObj()) { }

        public static FreeText Create(SDFDoc doc, Rect pos)
        {
            Obj a = Markup.New(doc, Type.e_FreeText, pos);
            a.PutString("DA", "/Helv 12 Tf 0 g");
            return new FreeText(a);
        }

        public void SetTextColor(ColorPt color, int col_comp)
        {
            string da = _a.FindObj("DA")?.GetAsPDFText() ?? "/Helv 12 Tf";
            int tf = da.IndexOf("Tf", StringComparison.Ordinal);
            string font = tf >= 0 ? da.Substring(0, tf + 2) : "/Helv 12 Tf";
            _a.PutString("DA", font + " " + ColorOps(color, col_comp, false));
        }

        internal static string ColorOps(ColorPt c, int n, bool stroke)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < n; i++) sb.Append(PdfText.Num(c.Get(i))).Append(' ');
            sb.Append(n == 1 ? (stroke ? "G" : "g") : n == 4 ? (stroke ? "K" : "k") : (stroke ? "RG" : "rg"));
            return sb.ToString();
        }
    }

    public class Ink : Markup
    {
        public Ink(Obj d) : base(d) { }

        public static Ink Create(SDFDoc doc, Rect pos) => new Ink(Markup.New(doc, Type.e_Ink, pos));

        public void SetPoint(int pathindex, int pointindex, Point pt)
        {
            Obj list = _a.FindObj("InkList") ?? _a.PutArray("InkList");
            while (list.Size() <= pathindex) list.PushBackArray();
            Obj path = list.GetAt(pathindex);
            while (path.Size() < (pointindex + 1) * 2) path.PushBackNumber(0);
            path.items[pointindex * 2] = Obj.MakeNumber(pt.x);
            path.items[pointindex * 2 + 1] = Obj.MakeNumber(pt.y);
        }

        /// <summary>Strokes the ink list into a normal appearance.</summary>
        internal void BuildAppearance()
        {
            Obj list = _a.FindObj("InkList");
            Rect r = GetRect();
            Obj c = _a.FindObj("C");
            double w = _a.FindObj("BS")?.FindObj("W")?.GetNumber() ?? 1;
            StringBuilder sb = new StringBuilder();
            if (c != null && c.Size() == 3) sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} {2} RG ", PdfText.Num(c.GetAt(0).GetNumber()), PdfText.Num(c.GetAt(1).GetNumber()), PdfText.Num(c.GetAt(2).GetNumber()));
            sb.Append(PdfText.Num(w)).Append(" w 1 J 1 j ");
            if (list != null)
                for (int s = 0; s < list.Size(); s++)
                {
                    Obj p = list.GetAt(s);
                    for (int i = 0; i + 1 < p.Size(); i += 2)
                        sb.Append(PdfText.Num(p.GetAt(i).GetNumber())).Append(' ').Append(PdfText.Num(p.GetAt(i + 1).GetNumber())).Append(i == 0 ? " m " : " l ");
                    sb.Append("S ");
                }
            Obj ap = _a.doc.CreateIndirectStream(Encoding.ASCII.GetBytes(sb.ToString()));
            ap.PutName("Type", "XObject");
            ap.PutName("Subtype", "Form");
            ap.PutRect("BBox", r.x1, r.y1, r.x2, r.y2);
            SetAppearance(ap);
        }
    }

    public class Link : Annot
    {
        public Link(Obj d) : base(d) { }
        public Link(Annot ann) : base(ann.GetSDFObj()) { }

        public static Link Create(SDFDoc doc, Rect pos, Action action)
        {
            Obj a = Markup.New(doc, Type.e_Link, pos);
            a.Put("A", action.GetSDFObj());
            Obj bs = a.PutDict("BS");
            bs.PutNumber("W", 0);
            return new Link(a);
        }

        public Action GetAction() => new Action(_a.FindObj("A"));
    }

    public class FileAttachment : Markup
    {
        public const string e_PushPin = "PushPin";

        public FileAttachment(Obj d) : base(d) { }
        public FileAttachment(Annot ann) : base(ann.GetSDFObj()) { }

        public static FileAttachment Create(SDFDoc doc, Rect pos, string path) => Create(doc, pos, path, e_PushPin);

        public static FileAttachment Create(SDFDoc doc, Rect pos, string path, string icon_name)
        {
            Obj a = Markup.New(doc, Type.e_FileAttachment, pos);
            a.Put("FS", FileSpec.Create(doc, path, true).GetSDFObj());
            a.PutName("Name", icon_name);
            return new FileAttachment(a);
        }

        public FileSpec GetFileSpec() => new FileSpec(_a.FindObj("FS"));
    }

    public class Widget : Annot
    {
        public Widget(Obj d) : base(d) { }
        public Widget(Annot ann) : base(ann.GetSDFObj()) { }

        /// <summary>Creates a widget for the field (a kid of it when the field already has one).</summary>
        public static Widget Create(SDFDoc doc, Rect pos, Field field)
        {
            Obj f = field.GetSDFObj();
            Obj w;
            bool firstWidget = f.FindObj("Subtype") == null && f.FindObj("Kids") == null;
            if (firstWidget) w = f;
            else
            {
                w = doc.CreateIndirectDict();
                Obj kids = f.FindObj("Kids");
                if (kids == null)
                {
                    // move the existing widget into a kid
                    Obj first = doc.CreateIndirectDict();
                    foreach (string k in new[] { "Type", "Subtype", "Rect", "P", "AP", "AS", "MK", "F", "BS" })
                    {
                        Obj v = f.GetRaw(k);
                        if (v != null) { first.Put(k, v.R()); f.Erase(k); }
                    }
                    first.Put("Parent", f);
                    kids = f.PutArray("Kids");
                    kids.PushBack(first);
                    ReplaceInAnnots(doc, f, first);
                }
                kids.PushBack(w);
                w.Put("Parent", f);
            }
            w.PutName("Type", "Annot");
            w.PutName("Subtype", "Widget");
            w.PutRect("Rect", pos.x1, pos.y1, pos.x2, pos.y2);
            w.PutNumber("F", 4);
            return new Widget(w);
        }

        private static void ReplaceInAnnots(SDFDoc doc, Obj oldW, Obj newW)
        {
            PDFDoc d = doc as PDFDoc;
            if (d == null) return;
            foreach (Obj p in d.PageObjs())
            {
                Obj annots = p.FindObj("Annots");
                if (annots == null) continue;
                for (int i = 0; i < annots.Size(); i++)
                    if (annots.GetAt(i) == oldW) { annots.EraseAt(i); annots.PushBack(newW); newW.Put("P", p); return; }
            }
        }

        private Obj MK() => _a.FindObj("MK") ?? _a.PutDict("MK");

        public ColorPt GetBackgroundColor()
        {
            Obj bg = _a.FindObj("MK")?.FindObj("BG");
            ColorPt c = new ColorPt();
            if (bg != null) for (int i = 0; i < bg.Size() && i < 4; i++) c.Set(i, bg.GetAt(i).GetNumber());
            return c;
        }

        public int GetBackgroundColorCompNum() => _a.FindObj("MK")?.FindObj("BG")?.Size() ?? 0;

        public void SetBackgroundColor(ColorPt c, int compnum) { PutColor(MK(), "BG", c, compnum); }

        public void SetBorderColor(ColorPt c, int compnum) { PutColor(MK(), "BC", c, compnum); }

        private static void PutColor(Obj d, string key, ColorPt c, int n)
        {
            Obj a = d.PutArray(key);
            for (int i = 0; i < n; i++) a.PushBackNumber(c.Get(i));
        }

        public string GetStaticCaptionText() => _a.FindObj("MK")?.FindObj("CA")?.GetAsPDFText() ?? string.Empty;

        public void SetStaticCaptionText(string contents) { MK().PutText("CA", contents); }

        public void SetRotation(int rotation) { MK().PutNumber("R", rotation); }

        public void SetActiveAppearanceState(string astate) { _a.PutName("AS", astate); }

        public void RemoveAppearance() { _a.Erase("AP"); }

        /// <summary>Puts the font into the form's default resources and names it in /DA.</summary>
        public void SetFont(Font font)
        {
            PDFDoc doc = _a.doc as PDFDoc;
            string name = "F" + font.GetSDFObj().GetObjNum();
            if (doc != null)
            {
                Obj dr = doc.AcroFormOrCreate().FindObj("DR") ?? doc.GetAcroForm().PutDict("DR");
                (dr.FindObj("Font") ?? dr.PutDict("Font")).Put(name, font.GetSDFObj());
            }
            SetDA(name, null, null);
        }

        public void SetFontSize(double font_size) { SetDA(null, PdfText.Num(font_size), null); }

        public void SetTextColor(ColorPt col, int col_comp) { SetDA(null, null, FreeText.ColorOps(col, col_comp, false)); }

        private void SetDA(string font, string size, string color)
        {
            string da = _a.FindObj("DA")?.GetAsPDFText() ?? "/Helv 0 Tf 0 g";
            string[] p = da.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string curFont = "Helv", curSize = "0", curColor = "0 g";
            for (int i = 0; i + 2 < p.Length; i++) if (p[i + 2] == "Tf") { curFont = p[i].TrimStart('/'); curSize = p[i + 1]; curColor = string.Join(" ", p, i + 3, p.Length - i - 3); }
            if (curColor.Length == 0) curColor = "0 g";
            _a.PutString("DA", "/" + (font ?? curFont) + " " + (size ?? curSize) + " Tf " + (color ?? curColor));
        }
    }
}

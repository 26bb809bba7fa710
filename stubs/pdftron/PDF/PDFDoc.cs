// Stand-in for PDFTron PDFNet .NET: the PDF document, pages and geometry types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using pdftron.Common;
using pdftron.FDF;
using pdftron.SDF;

namespace pdftron.PDF
{
    /// <summary>A PDF document. It is its own SDF document.</summary>
    public class PDFDoc : SDFDoc
    {

        public PDFDoc() : base()
        {
            PDFNet.CheckInitialized();
            Obj root = CreateIndirectDict();
            root.PutName("Type", "Catalog");
            Obj pages = CreateIndirectDict();
            pages.PutName("Type", "Pages");
            pages.PutArray("Kids");
            pages.PutNumber("Count", 0);
            root.Put("Pages", pages);
            GetTrailer().Put("Root", root);
        }

        public PDFDoc(byte[] buf, int bufSize) : base(Prefix(buf, bufSize)) { }


        private static byte[] Prefix(byte[] buf, int size)
        {
            PDFNet.CheckInitialized();
            if (buf == null || size <= 0) throw new PDFNetException("Empty document buffer");
            if (size == buf.Length) return buf;
            byte[] b = new byte[size];
            Buffer.BlockCopy(buf, 0, b, 0, size);
            return b;
        }

        public void Close() { }

        public SDFDoc GetSDFDoc() => this;

        public Obj GetRoot() => GetTrailer().FindObj("Root");

        public string GetFileName() => string.Empty;

        public new bool HasRepairedXRef() => base.HasRepairedXRef();

        // ---------------------------------------------------------------- security

        public bool InitSecurityHandler() => InitStdSecurityHandler(string.Empty);

        /// <summary>Opens an encrypted document with the password; true also when the document is not encrypted.</summary>
        public bool InitStdSecurityHandler(string password)
        {
            if (crypt == null) return true;
            if (crypt.Authorized) return true;
            if (!crypt.Authorize(password)) return false;
            this.password = password;
            ForgetLoaded();
            return true;
        }

        public SecurityHandler GetSecurityHandler() => crypt == null ? null : new SecurityHandler(crypt);

        public void SetSecurityHandler(SecurityHandler handler) { newSecurity = handler; }

        // ---------------------------------------------------------------- pages

        internal List<Obj> PageObjs()
        {
            List<Obj> list = new List<Obj>();
            Obj pages = GetRoot()?.FindObj("Pages");
            if (pages != null) CollectPages(pages, list, new HashSet<Obj>());
            return list;
        }

        private static void CollectPages(Obj node, List<Obj> list, HashSet<Obj> seen)
        {
            if (!seen.Add(node)) return;
            Obj kids = node.FindObj("Kids");
            if (kids == null || node.FindObj("Type")?.GetName() == "Page") { list.Add(node); return; }
            for (int i = 0; i < kids.Size(); i++) CollectPages(kids.GetAt(i), list, seen);
        }

        public int GetPageCount() => PageObjs().Count;

        public Page GetPage(int pageNumber)
        {
            List<Obj> p = PageObjs();
            return pageNumber >= 1 && pageNumber <= p.Count ? new Page(p[pageNumber - 1]) : null;
        }

        public PageIterator GetPageIterator() => new PageIterator(this, 1);

        public PageIterator GetPageIterator(int pageNumber) => new PageIterator(this, pageNumber);

        public Page PageCreate() => PageCreate(new Rect(0, 0, 612, 792));

        public Page PageCreate(Rect mediaBox)
        {
            Obj p = CreateIndirectDict();
            p.PutName("Type", "Page");
            p.PutRect("MediaBox", mediaBox.x1, mediaBox.y1, mediaBox.x2, mediaBox.y2);
            p.PutDict("Resources");
            return new Page(p);
        }

        public void PagePushBack(Page page)
        {
            Obj pages = GetRoot().FindObj("Pages");
            Obj p = page.GetSDFObj();
            if (p.doc != this) p = ImportObj(p, true);
            p.Put("Parent", pages);
            pages.FindObj("Kids").PushBack(p);
            pages.PutNumber("Count", pages.FindObj("Count").GetNumber() + 1);
        }

        /// <summary>Copies pages of another document into this one (not yet placed in the page tree).</summary>
        public ArrayList ImportPages(ArrayList pages)
        {
            ArrayList result = new ArrayList();
            Dictionary<int, Obj> map = new Dictionary<int, Obj>();
            foreach (Page page in pages)
            {
                Obj src = page.GetSDFObj();
                Obj copy = ImportInto(src, map);
                // inherited attributes go onto the copy
                foreach (string key in new[] { "Resources", "MediaBox", "CropBox", "Rotate" })
                    if (copy.FindObj(key) == null) { Obj inh = page.FindInherited(key); if (inh != null) copy.Put(key, ImportInto(inh, map)); }
                copy.Erase("Parent");
                result.Add(new Page(copy));
            }
            return result;
        }

        // ---------------------------------------------------------------- forms

        public Obj GetAcroForm() => GetRoot().FindObj("AcroForm");

        internal Obj AcroFormOrCreate()
        {
            Obj af = GetAcroForm();
            if (af == null) { af = GetRoot().PutDict("AcroForm"); af.PutArray("Fields"); }
            if (af.FindObj("Fields") == null) af.PutArray("Fields");
            return af;
        }

        internal List<Field> AllFields()
        {
            List<Field> list = new List<Field>();
            Obj fields = GetAcroForm()?.FindObj("Fields");
            if (fields != null) for (int i = 0; i < fields.Size(); i++) CollectFields(fields.GetAt(i), list, new HashSet<Obj>());
            return list;
        }

        private static void CollectFields(Obj f, List<Field> list, HashSet<Obj> seen)
        {
            if (f == null || !f.IsDict() || !seen.Add(f)) return;
            Obj kids = f.FindObj("Kids");
            bool terminal = true;
            if (kids != null)
                for (int i = 0; i < kids.Size(); i++) if (kids.GetAt(i).FindObj("T") != null) terminal = false;
            if (terminal) { list.Add(new Field(f)); return; }
            for (int i = 0; i < kids.Size(); i++) CollectFields(kids.GetAt(i), list, seen);
        }

        public Field GetField(string name)
        {
            foreach (Field f in AllFields()) if (f.GetName() == name) return f;
            return null;
        }

        public FieldIterator GetFieldIterator() => new FieldIterator(AllFields(), 0);

        public FieldIterator GetFieldIterator(string name)
        {
            List<Field> all = AllFields();
            int i = all.FindIndex(f => f.GetName() == name);
            return new FieldIterator(all, i < 0 ? all.Count : i);
        }

        public Field FieldCreate(string name, Field.Type type) => FieldCreate(name, type, (Obj)null);

        public Field FieldCreate(string name, Field.Type type, string value)
        {
            Field f = FieldCreate(name, type, (Obj)null);
            f.SetValue(value);
            return f;
        }

        private Field FieldCreate(string name, Field.Type type, Obj value)
        {
            if (GetField(name) != null) throw new PDFNetException("Field already exists: " + name);
            Obj fo = CreateIndirectDict();
            fo.PutText("T", name);
            string ft = type == Field.Type.e_text ? "Tx" : type == Field.Type.e_choice ? "Ch" : type == Field.Type.e_signature ? "Sig" : "Btn";
            fo.PutName("FT", ft);
            if (type == Field.Type.e_radio) fo.PutNumber("Ff", 1 << 15);
            if (value != null) fo.Put("V", value);
            AcroFormOrCreate().FindObj("Fields").PushBack(fo);
            return new Field(fo);
        }

        public void RefreshFieldAppearances()
        {
            foreach (Field f in AllFields()) f.RefreshAppearance();
        }

        /// <summary>Merges the field values of an FDF document into the fields of this one.</summary>
        public void FDFMerge(FDFDoc fdf)
        {
            Obj fields = fdf.GetFDF()?.FindObj("Fields");
            if (fields == null) return;
            for (int i = 0; i < fields.Size(); i++) MergeFdfField(fields.GetAt(i), string.Empty);
        }

        private void MergeFdfField(Obj f, string prefix)
        {
            string name = f.FindObj("T")?.GetAsPDFText() ?? string.Empty;
            string full = prefix.Length == 0 ? name : prefix + "." + name;
            Obj kids = f.FindObj("Kids");
            if (kids != null) for (int i = 0; i < kids.Size(); i++) MergeFdfField(kids.GetAt(i), full);
            Obj v = f.FindObj("V");
            if (v == null) return;
            Field target = GetField(full);
            if (target == null) return;
            if (v.IsName()) target.SetValue(v.GetName());
            else if (v.IsString()) target.SetValue(v.GetAsPDFText());
            else target.GetSDFObj().Put("V", ImportObj(v, true));
            target.RefreshAppearance();
        }

        public DigitalSignatureField.DocumentPermissions GetDigitalSignaturePermissions()
        {
            Obj perms = GetRoot().FindObj("Perms")?.FindObj("DocMDP");
            Obj refs = perms?.FindObj("Reference");
            if (refs != null)
                for (int i = 0; i < refs.Size(); i++)
                {
                    Obj p = refs.GetAt(i).FindObj("TransformParams")?.FindObj("P");
                    if (p != null) return (DigitalSignatureField.DocumentPermissions)(int)p.GetNumber();
                }
            return DigitalSignatureField.DocumentPermissions.e_unrestricted;
        }

        internal Page PageOf(Obj annot)
        {
            Obj p = annot.FindObj("P");
            if (p != null) return new Page(p);
            foreach (Obj po in PageObjs())
            {
                Obj annots = po.FindObj("Annots");
                if (annots != null) for (int i = 0; i < annots.Size(); i++) if (annots.GetAt(i) == annot) return new Page(po);
            }
            return new Page(null);
        }
    }

    public class Page : IDisposable
    {
        public enum Rotate { e_0 = 0, e_90 = 1, e_180 = 2, e_270 = 3 }
        public enum Box { e_media = 0, e_crop, e_bleed, e_trim, e_art }

        private readonly Obj _page;

        public Page(Obj page) { _page = page; }

        public Obj GetSDFObj() => _page;
        public bool IsValid() => _page != null;
        public void Dispose() { }

        internal Obj FindInherited(string key)
        {
            for (Obj n = _page; n != null; n = n.FindObj("Parent"))
            {
                Obj v = n.FindObj(key);
                if (v != null) return v;
            }
            return null;
        }

        public int GetIndex()
        {
            PDFDoc d = _page?.doc as PDFDoc;
            return d == null ? 0 : d.PageObjs().IndexOf(_page) + 1;
        }

        public Rect GetMediaBox()
        {
            Obj b = FindInherited("MediaBox");
            return b == null ? new Rect(0, 0, 612, 792) : Rect.FromArray(b);
        }

        public Rect GetCropBox()
        {
            Obj b = FindInherited("CropBox");
            if (b == null) return GetMediaBox();
            Rect r = Rect.FromArray(b);
            Rect m = GetMediaBox();
            return new Rect(Math.Max(r.x1, m.x1), Math.Max(r.y1, m.y1), Math.Min(r.x2, m.x2), Math.Min(r.y2, m.y2));
        }

        public void SetMediaBox(Rect r) { _page.PutRect("MediaBox", r.x1, r.y1, r.x2, r.y2); }
        public void SetCropBox(Rect r) { _page.PutRect("CropBox", r.x1, r.y1, r.x2, r.y2); }

        public Rotate GetRotation()
        {
            Obj r = FindInherited("Rotate");
            int deg = r == null ? 0 : ((int)r.GetNumber() % 360 + 360) % 360;
            return (Rotate)(deg / 90);
        }

        public void SetRotation(Rotate r) { _page.PutNumber("Rotate", (int)r * 90); }

        /// <summary>Size of the crop box, before the page rotation.</summary>
        public double GetPageWidth() => GetCropBox().Width();
        public double GetPageHeight() => GetCropBox().Height();

        /// <summary>Size of the page as shown, after the rotation.</summary>
        internal double ShownWidth() => (int)GetRotation() % 2 == 0 ? GetPageWidth() : GetPageHeight();
        internal double ShownHeight() => (int)GetRotation() % 2 == 0 ? GetPageHeight() : GetPageWidth();

        /// <summary>Maps page space to the upright, rotated view with its origin at the lower left.</summary>
        public Matrix2D GetDefaultMatrix()
        {
            Rect c = GetCropBox();
            Matrix2D t = new Matrix2D(1, 0, 0, 1, -c.x1, -c.y1);
            switch (GetRotation())
            {
                case Rotate.e_90: return new Matrix2D(0, -1, 1, 0, 0, c.Width()) * t;
                case Rotate.e_180: return new Matrix2D(-1, 0, 0, -1, c.Width(), c.Height()) * t;
                case Rotate.e_270: return new Matrix2D(0, 1, -1, 0, c.Height(), 0) * t;
                default: return t;
            }
        }

        private Obj Annots(bool create)
        {
            Obj a = _page.FindObj("Annots");
            if (a == null && create) a = _page.PutArray("Annots");
            return a;
        }

        public int GetNumAnnots() => Annots(false)?.Size() ?? 0;

        public Annot GetAnnot(int index) => new Annot(Annots(false).GetAt(index));

        public void AnnotPushBack(Annot annot)
        {
            Obj a = annot.GetSDFObj();
            a.Put("P", _page);
            Annots(true).PushBack(a);
        }

        public void AnnotRemove(int index) { Annots(false)?.EraseAt(index); }

        public void AnnotRemove(Annot annot)
        {
            Obj a = Annots(false);
            if (a == null) return;
            for (int i = 0; i < a.Size(); i++) if (a.GetAt(i) == annot.GetSDFObj()) { a.EraseAt(i); return; }
        }

        internal Obj Resources()
        {
            Obj r = FindInherited("Resources");
            if (r == null) r = _page.PutDict("Resources");
            else if (_page.FindObj("Resources") == null) r = _page.Put("Resources", r);
            return r;
        }

        /// <summary>The page's content streams joined, with filters removed.</summary>
        internal byte[] ContentBytes()
        {
            Obj c = _page.FindObj("Contents");
            if (c == null) return new byte[0];
            MemoryStream ms = new MemoryStream();
            if (c.IsArray()) for (int i = 0; i < c.Size(); i++) { byte[] b = c.GetAt(i).DecodedBytes(); ms.Write(b, 0, b.Length); ms.WriteByte(10); }
            else { byte[] b = c.DecodedBytes(); ms.Write(b, 0, b.Length); }
            return ms.ToArray();
        }

        /// <summary>Adds a content stream before or after the existing ones.</summary>
        internal void AddContent(Obj stream, bool before)
        {
            Obj c = _page.FindObj("Contents");
            if (c == null) { _page.Put("Contents", stream); return; }
            if (!c.IsArray())
            {
                Obj arr = new Obj(ObjKind.Array);
                arr.PushBack(c);
                c = _page.Put("Contents", arr);
            }
            if (before) { c.PushBack(stream); for (int i = c.Size() - 1; i > 0; i--) { Obj t = c.items[i]; c.items[i] = c.items[i - 1]; c.items[i - 1] = t; } }
            else c.PushBack(stream);
        }
    }

    public class PageIterator : IDisposable
    {
        private readonly PDFDoc _doc;
        private int _n;

        internal PageIterator(PDFDoc doc, int n) { _doc = doc; _n = n; }

        public bool HasNext() => _n <= _doc.GetPageCount();
        public void Next() { _n++; }
        public Page Current() => _doc.GetPage(_n);
        public int GetPageNumber() => _n;
        public void Dispose() { }
    }

    public class PageSet : IDisposable
    {
        public enum Filter { e_all, e_even, e_odd }

        internal readonly int from, to;

        public PageSet(int range_start, int range_end) { from = range_start; to = range_end; }
        public PageSet(int range_start, int range_end, Filter filter) { from = range_start; to = range_end; }
        public void Dispose() { }
    }

    public class Rect : IDisposable
    {
        public double x1, y1, x2, y2;

        public Rect() { }
        public Rect(double x1, double y1, double x2, double y2) { this.x1 = x1; this.y1 = y1; this.x2 = x2; this.y2 = y2; }
        public Rect(Obj array) { Rect r = FromArray(array); x1 = r.x1; y1 = r.y1; x2 = r.x2; y2 = r.y2; }

        internal static Rect FromArray(Obj a) => new Rect(a.GetAt(0).GetNumber(), a.GetAt(1).GetNumber(), a.GetAt(2).GetNumber(), a.GetAt(3).GetNumber());

        public double Width() => Math.Abs(x2 - x1);
        public double Height() => Math.Abs(y2 - y1);

        public void Normalize()
        {
            if (x1 > x2) { double t = x1; x1 = x2; x2 = t; }
            if (y1 > y2) { double t = y1; y1 = y2; y2 = t; }
        }

        public bool Contains(double x, double y) => x >= Math.Min(x1, x2) && x <= Math.Max(x1, x2) && y >= Math.Min(y1, y2) && y <= Math.Max(y1, y2);

        public void Inflate(double amount) { Normalize(); x1 -= amount; y1 -= amount; x2 += amount; y2 += amount; }

        public void Dispose() { }
    }

    public class Point : IDisposable
    {
        public double x, y;

        public Point() { }
        public Point(double px, double py) { x = px; y = py; }
        public void Dispose() { }
    }

    /// <summary>A PDF date string (D:YYYYMMDDHHmmSSOHH'mm').</summary>
    public class Date : IDisposable
    {
        public short year;
        public byte month, day, hour, minute, second;
        public byte UT, UT_hour, UT_minutes;

        public Date() { }

        public Date(Obj d)
        {
            string s = d.GetAsPDFText();
            if (s.StartsWith("D:")) s = s.Substring(2);
            int Part(int at, int len, int def) { int v; return s.Length >= at + len && int.TryParse(s.Substring(at, len), out v) ? v : def; }
            year = (short)Part(0, 4, 0); month = (byte)Part(4, 2, 1); day = (byte)Part(6, 2, 1);
            hour = (byte)Part(8, 2, 0); minute = (byte)Part(10, 2, 0); second = (byte)Part(12, 2, 0);
            if (s.Length > 14)
            {
                UT = (byte)s[14];
                UT_hour = (byte)Part(15, 2, 0);
                UT_minutes = (byte)Part(18, 2, 0);
            }
        }

        public bool IsValid() => year > 0;
        public void Dispose() { }
    }
}

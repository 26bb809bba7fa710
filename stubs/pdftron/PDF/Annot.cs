// Stand-in for PDFTron PDFNet .NET: form fields, annotations, actions, destinations and file specifications.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using pdftron.Common;
using pdftron.SDF;

namespace pdftron.PDF
{
    public class Field : IDisposable
    {
        public enum Type { e_button, e_check, e_radio, e_text, e_choice, e_signature, e_null }
        public enum Flag
        {
            e_read_only, e_required, e_no_export, e_pushbutton_flag, e_radio_flag, e_toggle_to_off, e_radios_in_unison,
            e_multiline, e_password, e_file_select, e_no_spellcheck, e_no_scroll, e_comb, e_rich_text, e_no_toggle_to_off, e_combo, e_edit, e_sort, e_multiselect, e_commit_on_sel_change
        }
        public enum TextJustification { e_left_justified, e_centered, e_right_justified }

        private readonly Obj _f;

        public Field(Obj field_dict) { _f = field_dict; }

        public Obj GetSDFObj() => _f;
        public bool IsValid() => _f != null && _f.IsDict();
        public void Dispose() { }

        public Obj FindInheritedAttribute(string attrib)
        {
            for (Obj n = _f; n != null; n = n.FindObj("Parent"))
            {
                Obj v = n.FindObj(attrib);
                if (v != null) return v;
            }
            return null;
        }

        public string GetName()
        {
            List<string> parts = new List<string>();
            for (Obj n = _f; n != null; n = n.FindObj("Parent"))
            {
                Obj t = n.FindObj("T");
                if (t != null) parts.Insert(0, t.GetAsPDFText());
            }
            return string.Join(".", parts);
        }

        private int Ff() => (int)(FindInheritedAttribute("Ff")?.GetNumber() ?? 0);

        public new Type GetType()
        {
            string ft = FindInheritedAttribute("FT")?.GetName();
            int ff = Ff();
            switch (ft)
            {
                case "Tx": return Type.e_text;
                case "Ch": return Type.e_choice;
                case "Sig": return Type.e_signature;
                case "Btn": return (ff & (1 << 16)) != 0 ? Type.e_button : (ff & (1 << 15)) != 0 ? Type.e_radio : Type.e_check;
                default: return Type.e_null;
            }
        }

        private static int Bit(Flag f)
        {
            switch (f)
            {
                case Flag.e_read_only: return 1;
                case Flag.e_required: return 2;
                case Flag.e_no_export: return 3;
                case Flag.e_multiline: return 13;
                case Flag.e_password: return 14;
                case Flag.e_toggle_to_off: case Flag.e_no_toggle_to_off: return 15;
                case Flag.e_radio_flag: return 16;
                case Flag.e_pushbutton_flag: return 17;
                case Flag.e_combo: return 18;
                case Flag.e_edit: return 19;
                case Flag.e_sort: return 20;
                case Flag.e_file_select: return 21;
                case Flag.e_multiselect: return 22;
                case Flag.e_no_spellcheck: return 23;
                case Flag.e_no_scroll: return 24;
                case Flag.e_comb: return 25;
                case Flag.e_radios_in_unison: return 26;
                case Flag.e_rich_text: return 26;
                default: return 27;
            }
        }

        public bool GetFlag(Flag flag)
        {
            int b = 1 << (Bit(flag) - 1);
            bool set = (Ff() & b) != 0;
            return flag == Flag.e_toggle_to_off ? !set : set;
        }

        public void SetFlag(Flag flag, bool value)
        {
            int b = 1 << (Bit(flag) - 1);
            if (flag == Flag.e_toggle_to_off) value = !value;
            int ff = Ff();
            _f.PutNumber("Ff", value ? ff | b : ff & ~b);
        }

        public Obj GetValue() => FindInheritedAttribute("V");

        public string GetValueAsString()
        {
            Obj v = GetValue();
            if (v == null) return string.Empty;
            if (v.IsName()) return v.GetName();
            if (v.IsArray()) return v.Size() > 0 ? v.GetAt(0).GetAsPDFText() : string.Empty;
            return v.GetAsPDFText();
        }

        public string GetDefaultValueAsString()
        {
            Obj v = FindInheritedAttribute("DV");
            if (v == null) return string.Empty;
            return v.IsName() ? v.GetName() : v.GetAsPDFText();
        }

        public bool GetValueAsBool()
        {
            Obj v = GetValue();
            if (v == null) return false;
            if (v.kind == ObjKind.Bool) return v.GetBool();
            string s = v.IsName() ? v.GetName() : v.GetAsPDFText();
            return s.Length > 0 && s != "Off";
        }

        private IEnumerable<Obj> Widgets()
        {
            Obj kids = _f.FindObj("Kids");
            if (kids == null) { yield return _f; yield break; }
            for (int i = 0; i < kids.Size(); i++) yield return kids.GetAt(i);
        }

        public void SetValue(string value)
        {
            Type t = GetType();
            if (t == Type.e_check || t == Type.e_radio)
            {
                string state = string.IsNullOrEmpty(value) ? "Off" : value;
                _f.PutName("V", state);
                foreach (Obj w in Widgets()) w.PutName("AS", HasState(w, state) ? state : "Off");
                return;
            }
            _f.PutText("V", value ?? string.Empty);
        }

        public void SetValue(bool value)
        {
            string on = "Yes";
            foreach (Obj w in Widgets()) { string s = OnState(w); if (s != null) { on = s; break; } }
            SetValue(value ? on : "Off");
        }

        public void SetValue(Obj value) { _f.Put("V", value); }

        private static bool HasState(Obj w, string state) => w.FindObj("AP")?.FindObj("N")?.FindObj(state) != null;

        private static string OnState(Obj w)
        {
            Obj n = w.FindObj("AP")?.FindObj("N");
            if (n == null || !n.IsDict() || n.IsStream()) return null;
            foreach (string k in n.keys) if (k != "Off") return k;
            return null;
        }

        internal string DA() => FindInheritedAttribute("DA")?.GetAsPDFText() ?? (_f.doc as PDFDoc)?.GetAcroForm()?.FindObj("DA")?.GetAsPDFText() ?? string.Empty;

        /// <summary>The default appearance (/DA) as a graphics state: font, size and fill colour.</summary>
        public GState GetDefaultAppearance()
        {
            GState gs = new GState();
            string[] p = DA().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < p.Length; i++)
            {
                double d;
                if (p[i] == "Tf" && i >= 2)
                {
                    Obj f = (_f.doc as PDFDoc)?.GetAcroForm()?.FindObj("DR")?.FindObj("Font")?.FindObj(p[i - 2].TrimStart('/'));
                    if (f != null) gs.font = new Font(f);
                    if (double.TryParse(p[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out d)) gs.fontSize = d;
                }
                int n = p[i] == "g" ? 1 : p[i] == "rg" ? 3 : p[i] == "k" ? 4 : 0;
                if (n > 0 && i >= n)
                {
                    ColorPt c = new ColorPt();
                    for (int j = 0; j < n; j++) if (double.TryParse(p[i - n + j], NumberStyles.Float, CultureInfo.InvariantCulture, out d)) c.Set(j, d);
                    gs.fill = c;
                    gs.fillCs = n == 1 ? ColorSpace.CreateDeviceGray() : n == 4 ? ColorSpace.CreateDeviceCMYK() : ColorSpace.CreateDeviceRGB();
                }
            }
            return gs;
        }

        public TextJustification GetJustification() => (TextJustification)(int)(FindInheritedAttribute("Q")?.GetNumber() ?? 0);
        public void SetJustification(TextJustification j) { _f.PutNumber("Q", (int)j); }

        public int GetMaxLen() => (int)(FindInheritedAttribute("MaxLen")?.GetNumber() ?? -1);
        public void SetMaxLen(int max_len) { _f.PutNumber("MaxLen", max_len); }

        public bool IsLockedByDigitalSignature()
        {
            PDFDoc doc = _f.doc as PDFDoc;
            if (doc == null) return false;
            string name = GetName();
            foreach (Field f in doc.AllFields())
            {
                if (f.GetType() != Type.e_signature || f.GetValue() == null) continue;
                Obj lk = f.FindInheritedAttribute("Lock");
                if (lk == null) continue;
                string action = lk.FindObj("Action")?.GetName();
                Obj fields = lk.FindObj("Fields");
                bool listed = false;
                if (fields != null) for (int i = 0; i < fields.Size(); i++) if (fields.GetAt(i).GetAsPDFText() == name) listed = true;
                if (action == "All" || (action == "Include" && listed) || (action == "Exclude" && !listed)) return true;
            }
            return false;
        }

        public void EraseAppearance()
        {
            foreach (Obj w in Widgets()) w.Erase("AP");
        }

        /// <summary>Builds the normal appearance of each widget from the value and the default appearance.</summary>
        public void RefreshAppearance()
        {
            foreach (Obj w in Widgets()) new Annot(w).RefreshAppearance();
        }
    }

    public class FieldIterator : IDisposable
    {
        private readonly List<Field> _fields;
        private int _i;

        internal FieldIterator(List<Field> fields, int i) { _fields = fields; _i = i; }

        public bool HasNext() => _i < _fields.Count;
        public void Next() { _i++; }
        public Field Current() => _fields[_i];
        public void Dispose() { }
    }

    public class DigitalSignatureField : IDisposable
    {
        public enum DocumentPermissions { e_no_changes_allowed = 1, e_formfilling_signing_allowed = 2, e_annotating_formfilling_signing_allowed = 3, e_unrestricted = 4 }

        private readonly Field _field;

        public DigitalSignatureField(Field field) { _field = field; }

        public bool HasCryptographicSignature()
        {
            Obj v = _field.GetValue();
            return v != null && v.IsDict() && v.FindObj("Contents") != null;
        }

        public void Dispose() { }
    }

    public class Annot : IDisposable
    {
        public enum Type
        {
            e_Text, e_Link, e_FreeText, e_Line, e_Square, e_Circle, e_Polygon, e_Polyline, e_Highlight, e_Underline, e_Squiggly, e_StrikeOut,
            e_Stamp, e_Caret, e_Ink, e_Popup, e_FileAttachment, e_Sound, e_Movie, e_Widget, e_Screen, e_PrinterMark, e_TrapNet, e_Watermark, e_3D, e_Redact, e_Projection, e_RichMedia, e_Unknown
        }
        public enum Flag { e_invisible, e_hidden, e_print, e_no_zoom, e_no_rotate, e_no_view, e_read_only, e_locked, e_toggle_no_view, e_locked_contents }
        public enum AnnotationState { e_normal, e_rollover, e_down }

        public const string e_Contents = "Contents";

        public class BorderStyle : IDisposable
        {
            public enum Style { e_solid, e_dashed, e_beveled, e_inset, e_underline }

            internal readonly Style style;
            internal readonly double width;

            public BorderStyle(Style s, double b_width) { style = s; width = b_width; }
            public void Dispose() { }
        }

        protected readonly Obj _a;

        public Annot(Obj d) { _a = d; }
        public Annot(Annot ann) { _a = ann.GetSDFObj(); }

        public Obj GetSDFObj() => _a;
        public bool IsValid() => _a != null && _a.IsDict();
        public void Dispose() { }

        public static Annot Create(SDFDoc doc, Type type, Rect pos)
        {
            Obj a = doc.CreateIndirectDict();
            a.PutName("Type", "Annot");
            a.PutName("Subtype", type.ToString().Substring(2));
            a.PutRect("Rect", pos.x1, pos.y1, pos.x2, pos.y2);
            a.PutString("M", DateString(DateTime.Now));
            return new Annot(a);
        }

        internal static string DateString(DateTime t)
        {
            TimeSpan off = TimeZoneInfo.Local.GetUtcOffset(t);
            return "D:" + t.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + (off < TimeSpan.Zero ? "-" : "+") + Math.Abs(off.Hours).ToString("00") + "'" + Math.Abs(off.Minutes).ToString("00") + "'";
        }

        public new Type GetType()
        {
            string s = _a.FindObj("Subtype")?.GetName();
            Type t;
            return s != null && Enum.TryParse("e_" + s, out t) ? t : Type.e_Unknown;
        }

        public Rect GetRect() { Obj r = _a.FindObj("Rect"); Rect x = r == null ? new Rect(0, 0, 0, 0) : Rect.FromArray(r); x.Normalize(); return x; }
        public void SetRect(Rect r) { _a.PutRect("Rect", r.x1, r.y1, r.x2, r.y2); }

        public string GetContents() => _a.FindObj("Contents")?.GetAsPDFText() ?? string.Empty;
        public void SetContents(string contents) { if (contents == null) _a.Erase("Contents"); else _a.PutText("Contents", contents); }

        public Page GetPage()
        {
            Obj p = _a.FindObj("P");
            if (p != null) return new Page(p);
            PDFDoc d = _a.doc as PDFDoc;
            return d == null ? new Page(null) : d.PageOf(_a);
        }

        public void SetPage(Page page) { _a.Put("P", page.GetSDFObj()); }

        private static int FlagBit(Flag f) => 1 << (int)f;

        public bool GetFlag(Flag flag) => (((int)(_a.FindObj("F")?.GetNumber() ?? 0)) & FlagBit(flag)) != 0;

        public void SetFlag(Flag flag, bool value)
        {
            int f = (int)(_a.FindObj("F")?.GetNumber() ?? 0);
            _a.PutNumber("F", value ? f | FlagBit(flag) : f & ~FlagBit(flag));
        }

        public void SetBorderStyle(BorderStyle bs)
        {
            Obj b = _a.PutDict("BS");
            b.PutNumber("W", bs.width);
            b.PutName("S", bs.style == BorderStyle.Style.e_dashed ? "D" : bs.style == BorderStyle.Style.e_beveled ? "B" : bs.style == BorderStyle.Style.e_inset ? "I" : bs.style == BorderStyle.Style.e_underline ? "U" : "S");
        }

        public void SetColor(ColorPt c, int comp_num = 3)
        {
            Obj a = _a.PutArray("C");
            for (int i = 0; i < comp_num; i++) a.PushBackNumber(c.Get(i));
        }

        public Obj GetAppearance() => GetAppearance(AnnotationState.e_normal, null);

        public Obj GetAppearance(AnnotationState state, string app_state)
        {
            Obj ap = _a.FindObj("AP")?.FindObj(StateKey(state));
            if (ap == null) return null;
            if (ap.IsStream()) return ap;
            string s = app_state ?? _a.FindObj("AS")?.GetName();
            return s == null ? null : ap.FindObj(s);
        }

        private static string StateKey(AnnotationState s) => s == AnnotationState.e_down ? "D" : s == AnnotationState.e_rollover ? "R" : "N";

        public void SetAppearance(Obj app_stream) { SetAppearance(app_stream, AnnotationState.e_normal, null); }

        public void SetAppearance(Obj app_stream, AnnotationState state) { SetAppearance(app_stream, state, null); }

        public void SetAppearance(Obj app_stream, AnnotationState state, string app_state)
        {
            Obj ap = _a.FindObj("AP") ?? _a.PutDict("AP");
            if (app_state == null) { ap.Put(StateKey(state), app_stream); return; }
            Obj sub = ap.FindObj(StateKey(state));
            if (sub == null || sub.IsStream()) sub = ap.PutDict(StateKey(state));
            sub.Put(app_state, app_stream);
        }

        /// <summary>Draws the annotation's normal appearance into the page content and removes the annotation.</summary>
        public void Flatten(Page page)
        {
            Obj ap = GetAppearance();
            if (ap != null && !GetFlag(Flag.e_hidden))
            {
                Rect r = GetRect();
                Obj bb = ap.FindObj("BBox");
                Rect box = bb == null ? r : Rect.FromArray(bb);
                box.Normalize();
                Matrix2D m = ap.FindObj("Matrix") == null ? new Matrix2D() : Matrix2D.FromArray(ap.FindObj("Matrix"));
                double sx = box.Width() == 0 ? 1 : r.Width() / box.Width(), sy = box.Height() == 0 ? 1 : r.Height() / box.Height();
                Obj xobjs = page.Resources().FindObj("XObject") ?? page.Resources().PutDict("XObject");
                string name = "Fl" + ap.GetObjNum() + "_" + xobjs.Size();
                if (ap.FindObj("Subtype") == null) ap.PutName("Subtype", "Form");
                xobjs.Put(name, ap);
                string cs = string.Format(CultureInfo.InvariantCulture, "q {0} 0 0 {1} {2} {3} cm /{4} Do Q\n",
                    PdfText.Num(sx), PdfText.Num(sy), PdfText.Num(r.x1 - box.x1 * sx), PdfText.Num(r.y1 - box.y1 * sy), name);
                page.AddContent(_a.doc.CreateIndirectStream(Encoding.ASCII.GetBytes(cs)), false);
            }
            page.AnnotRemove(this);
        }

        /// <summary>Regenerates the normal appearance for widgets of text and choice fields, and free text.</summary>
        public void RefreshAppearance()
        {
            Type t = GetType();
            if (t == Type.e_Ink) { new Annots.Ink(_a).BuildAppearance(); return; }
            if (t != Type.e_Widget && t != Type.e_FreeText) return;
            Field f = new Field(_a);
            Field.Type ft = t == Type.e_Widget ? f.GetType() : Field.Type.e_text;
            if (ft != Field.Type.e_text && ft != Field.Type.e_choice) return;
            string text = t == Type.e_FreeText ? GetContents() : f.GetValueAsString();
            string da = t == Type.e_FreeText ? _a.FindObj("DA")?.GetAsPDFText() ?? "/Helv 12 Tf 0 g" : f.DA();
            Rect r = GetRect();
            double size = 12;
            string fontName = "Helv";
            string[] parts = (da ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 2 < parts.Length; i++)
                if (parts[i + 2] == "Tf") { fontName = parts[i].TrimStart('/'); double.TryParse(parts[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out size); }
            if (size <= 0) size = Math.Max(4, Math.Min(12, r.Height() * 0.7));
            StringBuilder sb = new StringBuilder("/Tx BMC q BT ");
            sb.Append(da).Append(' ');
            double y = r.Height() - size - 2;
            if (!f.GetFlag(Field.Flag.e_multiline) || t == Type.e_FreeText) y = Math.Max(2, (r.Height() - size) / 2 + size * 0.2);
            foreach (string line in (text ?? string.Empty).Replace("\r", "").Split('\n'))
            {
                sb.Append(string.Format(CultureInfo.InvariantCulture, "1 0 0 1 2 {0} Tm (", PdfText.Num(y)));
                foreach (byte b in Encoding.GetEncoding(28591).GetBytes(line)) { if (b == '(' || b == ')' || b == '\\') sb.Append('\\'); sb.Append((char)b); }
                sb.Append(") Tj ");
                y -= size * 1.15;
            }
            sb.Append("ET Q EMC");
            Obj ap = _a.doc.CreateIndirectStream(Encoding.GetEncoding(28591).GetBytes(sb.ToString()));
            ap.PutName("Type", "XObject");
            ap.PutName("Subtype", "Form");
            ap.PutRect("BBox", 0, 0, r.Width(), r.Height());
            Obj dr = (_a.doc as PDFDoc)?.GetAcroForm()?.FindObj("DR");
            Obj res = ap.PutDict("Resources");
            Obj fonts = res.PutDict("Font");
            Obj font = dr?.FindObj("Font")?.FindObj(fontName);
            if (font == null)
            {
                font = _a.doc.CreateIndirectDict();
                font.PutName("Type", "Font"); font.PutName("Subtype", "Type1"); font.PutName("BaseFont", "Helvetica"); font.PutName("Encoding", "WinAnsiEncoding");
            }
            fonts.Put(fontName, font);
            SetAppearance(ap);
        }
    }

    public class Action : IDisposable
    {
        public enum Type { e_GoTo, e_GoToR, e_GoToE, e_Launch, e_Thread, e_URI, e_Sound, e_Movie, e_Hide, e_Named, e_SubmitForm, e_ResetForm, e_ImportData, e_JavaScript, e_SetOCGState, e_Rendition, e_Trans, e_GoTo3DView, e_RichMediaExecute, e_Unknown }

        public const string e_Dest = "D";

        private readonly Obj _o;

        public Action(Obj in_obj) { _o = in_obj; }

        public Obj GetSDFObj() => _o;
        public bool IsValid() => _o != null && _o.IsDict();
        public void Dispose() { }

        public new Type GetType()
        {
            string s = _o.FindObj("S")?.GetName();
            Type t;
            return s != null && Enum.TryParse("e_" + s, out t) ? t : Type.e_Unknown;
        }

        public Destination GetDest() => new Destination(_o.FindObj("D"));

        public static Action CreateURI(SDFDoc doc, string uri)
        {
            Obj a = doc.CreateIndirectDict();
            a.PutName("S", "URI");
            a.PutString("URI", uri);
            return new Action(a);
        }

        public static Action CreateGotoRemote(FileSpec file, int page_num, bool new_window)
        {
            Obj a = file.GetSDFObj().doc.CreateIndirectDict();
            a.PutName("S", "GoToR");
            a.Put("F", file.GetSDFObj());
            Obj d = a.PutArray("D");
            d.PushBackNumber(page_num);
            d.PushBackName("Fit");
            a.PutBool("NewWindow", new_window);
            return new Action(a);
        }
    }

    public class Destination : IDisposable
    {
        public enum FitType { e_XYZ, e_Fit, e_FitH, e_FitV, e_FitR, e_FitB, e_FitBH, e_FitBV }

        private readonly Obj _o;

        public Destination(Obj dest) { _o = dest; }

        public Obj GetSDFObj() => _o;
        public void Dispose() { }

        public Obj GetExplicitDestObj()
        {
            if (_o == null) return null;
            if (_o.IsArray()) return _o;
            if (_o.IsDict()) return _o.FindObj("D");
            return null;
        }

        public bool IsValid() { Obj e = GetExplicitDestObj(); return e != null && e.Size() > 1; }

        public FitType GetFitType()
        {
            FitType t;
            return Enum.TryParse("e_" + GetExplicitDestObj().GetAt(1).GetName(), out t) ? t : FitType.e_Fit;
        }

        public Page GetPage()
        {
            Obj p = GetExplicitDestObj().GetAt(0);
            if (p.IsNumber() && p.doc is PDFDoc) return ((PDFDoc)p.doc).GetPage((int)p.GetNumber() + 1);
            return new Page(p.IsDict() ? p : null);
        }
    }

    public class FileSpec : IDisposable
    {
        private readonly Obj _o;

        public FileSpec(Obj f) { _o = f; }

        public Obj GetSDFObj() => _o;
        public bool IsValid() => _o != null;
        public void Dispose() { }

        /// <summary>Creates a file specification; with embed the file's bytes are stored in the document.</summary>
        public static FileSpec Create(SDFDoc doc, string path, bool embed)
        {
            Obj fs = doc.CreateIndirectDict();
            fs.PutName("Type", "Filespec");
            string name = Path.GetFileName(path);
            fs.PutString("F", name);
            fs.PutText("UF", name);
            if (embed)
            {
                byte[] data = File.ReadAllBytes(path);
                Obj ef = fs.PutDict("EF");
                Obj s = doc.CreateIndirectStream(data, new Filters.FlateEncode(null));
                s.PutName("Type", "EmbeddedFile");
                Obj p = s.PutDict("Params");
                p.PutNumber("Size", data.Length);
                ef.Put("F", s);
            }
            return new FileSpec(fs);
        }

        public string GetFilePath() => (_o.FindObj("UF") ?? _o.FindObj("F"))?.GetAsPDFText() ?? string.Empty;

        public Filters.Filter GetFileData()
        {
            Obj ef = _o.FindObj("EF");
            Obj s = ef?.FindObj("F") ?? ef?.FindObj("UF");
            return s == null ? null : s.GetDecodedStream();
        }

        public void SetDesc(string desc) { _o.PutText("Desc", desc); }
    }
}

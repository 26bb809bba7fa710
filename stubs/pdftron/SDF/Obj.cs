// Stand-in for PDFTron PDFNet .NET (pdftron.*), which no package registry serves.
// Written from the calls that quateza.Sdk.Pdf (041), quateza.client (022) and the older 028 code make.
// The low-level object model (SDF): objects, dictionaries, arrays, streams, indirect objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using pdftron.Common;
using pdftron.Filters;

namespace pdftron.SDF
{
    internal enum ObjKind { Null, Bool, Number, String, Name, Array, Dict, Stream, Ref }

    /// <summary>A PDF object. Indirect objects carry their document and number.</summary>
    public class Obj : IDisposable
    {
        internal ObjKind kind;
        internal bool boolVal;
        internal double num;
        internal byte[] str;
        internal bool hexStr;
        internal string name;
        internal List<Obj> items;
        internal List<string> keys;
        internal Dictionary<string, Obj> dict;
        internal byte[] streamData; // encoded as written in the file
        internal SDFDoc doc;
        internal int objNum;        // > 0 when indirect (or for a Ref, the referenced number)
        internal int owner;         // for a direct object, the number of the indirect object it sits in
        internal int gen;
        internal bool free;

        internal Obj(ObjKind k) { kind = k; if (k == ObjKind.Array) items = new List<Obj>(); if (k == ObjKind.Dict || k == ObjKind.Stream) { keys = new List<string>(); dict = new Dictionary<string, Obj>(); } }

        internal static Obj MakeNumber(double d) => new Obj(ObjKind.Number) { num = d };
        internal static Obj MakeBool(bool b) => new Obj(ObjKind.Bool) { boolVal = b };
        internal static Obj MakeName(string n) => new Obj(ObjKind.Name) { name = n };
        internal static Obj MakeString(byte[] b) => new Obj(ObjKind.String) { str = b };
        internal static Obj MakeNull() => new Obj(ObjKind.Null);

        /// <summary>Resolves a reference to the indirect object it points at.</summary>
        internal Obj R()
        {
            if (kind != ObjKind.Ref) return this;
            Obj o = doc?.GetObj(objNum);
            return o ?? MakeNull();
        }

        public void Dispose() { }

        public bool IsNull() => kind == ObjKind.Null;
        public bool IsNumber() => kind == ObjKind.Number;
        public bool IsString() => kind == ObjKind.String;
        public bool IsName() => kind == ObjKind.Name;
        public bool IsArray() => kind == ObjKind.Array;
        public bool IsDict() => kind == ObjKind.Dict || kind == ObjKind.Stream;
        public bool IsStream() => kind == ObjKind.Stream;
        public bool IsContainer() => kind == ObjKind.Array || IsDict();
        public bool IsFree() => free;
        internal int GetObjNum() => objNum;
        internal bool GetBool() => boolVal;
        public double GetNumber() => num;
        public string GetName() => name;
        public void SetName(string n) { name = n; }
        public byte[] GetBuffer() => str;

        /// <summary>The string as text (UTF-16BE with BOM, UTF-8 with BOM, or PDFDocEncoding).</summary>
        public string GetAsPDFText()
        {
            if (kind == ObjKind.Name) return name;
            if (kind != ObjKind.String || str == null) return string.Empty;
            return PdfText.Decode(str);
        }

        public int Size()
        {
            if (kind == ObjKind.Array) return items.Count;
            if (IsDict()) return keys.Count;
            if (kind == ObjKind.String) return str?.Length ?? 0;
            return 0;
        }

        // ---- arrays ----
        public Obj GetAt(int i) => items[i].R();
        public void EraseAt(int i) { items.RemoveAt(i); }
        public void PushBack(Obj o) { items.Add(Adopt(o)); }
        public Obj PushBackArray() { Obj a = new Obj(ObjKind.Array); PushBack(a); return a; }
        public Obj PushBackName(string n) { Obj o = MakeName(n); PushBack(o); return o; }
        public Obj PushBackNumber(double d) { Obj o = MakeNumber(d); PushBack(o); return o; }
        public Obj PushBackString(string s) { Obj o = MakeString(Encoding.GetEncoding(28591).GetBytes(s)); PushBack(o); return o; }
        public Obj PushBackText(string s) { Obj o = MakeString(PdfText.Encode(s)); PushBack(o); return o; }
        public Obj InsertDict(int pos) { Obj d = new Obj(ObjKind.Dict); items.Insert(pos, Adopt(d)); return d; }
        public Obj InsertString(int pos, string s) { Obj o = MakeString(PdfText.Encode(s)); items.Insert(pos, o); return o; }

        // ---- dictionaries ----
        internal Obj GetRaw(string key) { Obj o; return dict != null && dict.TryGetValue(key, out o) ? o : null; }

        public Obj FindObj(string key)
        {
            if (!IsDict()) return null;
            Obj o = GetRaw(key);
            if (o == null) return null;
            o = o.R();
            return o.IsNull() ? null : o;
        }

        public DictIterator Find(string key)
        {
            if (!IsDict() || !dict.ContainsKey(key)) return new DictIterator(this, keys == null ? 0 : keys.Count);
            return new DictIterator(this, keys.IndexOf(key));
        }

        public DictIterator Get(string key)
        {
            DictIterator it = Find(key);
            if (!it.HasNext()) throw new PDFNetException("Obj.Get: key not found: " + key);
            return it;
        }

        public DictIterator GetDictIterator() => new DictIterator(this, 0);

        public bool Erase(string key)
        {
            if (!IsDict() || !dict.Remove(key)) return false;
            keys.Remove(key);
            return true;
        }

        public Obj Put(string key, Obj o)
        {
            if (o == null) { Erase(key); return null; }
            o = Adopt(o);
            if (!dict.ContainsKey(key)) keys.Add(key);
            dict[key] = o;
            return o.R();
        }

        public Obj PutArray(string key) => Put(key, new Obj(ObjKind.Array));
        public Obj PutDict(string key) => Put(key, new Obj(ObjKind.Dict));
        public Obj PutName(string key, string n) => Put(key, MakeName(n));
        public Obj PutNumber(string key, double d) => Put(key, MakeNumber(d));
        internal Obj PutBool(string key, bool b) => Put(key, MakeBool(b));
        public Obj PutString(string key, string s) => Put(key, MakeString(Encoding.GetEncoding(28591).GetBytes(s ?? string.Empty)));
        public Obj PutString(string key, byte[] b) => Put(key, MakeString(b));
        public Obj PutText(string key, string s) => Put(key, MakeString(PdfText.Encode(s ?? string.Empty)));

        public Obj PutRect(string key, double x1, double y1, double x2, double y2)
        {
            Obj a = PutArray(key);
            a.PushBackNumber(x1); a.PushBackNumber(y1); a.PushBackNumber(x2); a.PushBackNumber(y2);
            return a;
        }

        public Obj PutMatrix(string key, Matrix2D m)
        {
            Obj a = PutArray(key);
            a.PushBackNumber(m.m_a); a.PushBackNumber(m.m_b); a.PushBackNumber(m.m_c);
            a.PushBackNumber(m.m_d); a.PushBackNumber(m.m_h); a.PushBackNumber(m.m_v);
            return a;
        }

        /// <summary>An indirect object is stored as a reference; a direct one belongs to this container.</summary>
        private Obj Adopt(Obj o)
        {
            if (o.kind == ObjKind.Ref) return o;
            if (o.objNum > 0)
            {
                if (doc != null && o.doc != null && o.doc != doc) throw new PDFNetException("Obj belongs to another document; use ImportObj");
                return new Obj(ObjKind.Ref) { doc = o.doc, objNum = o.objNum, gen = o.gen };
            }
            o.SetDoc(doc);
            o.SetOwner(objNum > 0 ? objNum : owner);
            return o;
        }

        private void SetOwner(int n)
        {
            owner = n;
            if (items != null) foreach (Obj c in items) if (c.objNum == 0) c.SetOwner(n);
            if (dict != null) foreach (Obj c in dict.Values) if (c.objNum == 0) c.SetOwner(n);
        }

        internal void SetDoc(SDFDoc d)
        {
            if (d == null || (doc == d && objNum > 0)) return;
            doc = d;
            if (items != null) foreach (Obj c in items) if (c.objNum == 0 || c.kind == ObjKind.Ref) c.SetDoc(d);
            if (dict != null) foreach (Obj c in dict.Values) if (c.objNum == 0 || c.kind == ObjKind.Ref) c.SetDoc(d);
        }

        // ---- streams ----
        /// <summary>The stream data with its filters removed.</summary>
        public Filter GetDecodedStream() => new MemoryFilter(DecodedBytes());

        /// <summary>The stream data as stored (decrypted, still encoded).</summary>
        public Filter GetRawStream(bool decrypt) => new MemoryFilter(streamData ?? new byte[0]);

        public byte[] GetRawBuffer() => kind == ObjKind.String ? str : streamData;

        /// <summary>Byte offset of the indirect object in the file it was read from (-1 for a new one).</summary>
        /// <summary>Where the object starts in the last saved file; a direct object gives the start of the indirect object it sits in.</summary>
        public int GetOffset() => doc == null ? -1 : (int)doc.OffsetOf(objNum > 0 ? objNum : owner);

        internal byte[] DecodedBytes()
        {
            if (kind != ObjKind.Stream) return new byte[0];
            return StreamCodec.Decode(streamData ?? new byte[0], FindObj("Filter"), FindObj("DecodeParms"));
        }

        internal void SetStreamData(byte[] raw)
        {
            streamData = raw;
            PutNumber("Length", raw.Length);
        }

        public override string ToString()
        {
            MemoryStream ms = new MemoryStream();
            PdfWriter.WriteDirect(ms, this, null);
            return Encoding.GetEncoding(28591).GetString(ms.ToArray());
        }
    }

    /// <summary>Walks the keys of a dictionary.</summary>
    public class DictIterator : IDisposable
    {
        private readonly Obj _dict;
        private int _pos;

        internal DictIterator(Obj dict, int pos) { _dict = dict; _pos = pos; }

        public virtual bool HasNext() => _dict.keys != null && _pos < _dict.keys.Count;
        public virtual void Next() { _pos++; }
        public virtual Obj Key() => Obj.MakeName(_dict.keys[_pos]);
        public virtual Obj Value() => _dict.dict[_dict.keys[_pos]].R();
        public void Dispose() { }
    }

    /// <summary>Creates direct objects that are not yet in a document.</summary>
    public class ObjSet : IDisposable
    {
        public Obj CreateArray() => new Obj(ObjKind.Array);
        public void Dispose() { }
    }

    /// <summary>Text strings: UTF-16BE with BOM when needed, else PDFDocEncoding (Latin-1 here).</summary>
    internal static class PdfText
    {
        internal static string Decode(byte[] b)
        {
            if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF) return Encoding.BigEndianUnicode.GetString(b, 2, b.Length - 2);
            if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
            return Encoding.GetEncoding(28591).GetString(b);
        }

        internal static byte[] Encode(string s)
        {
            foreach (char c in s)
            {
                if (c > 0xFF)
                {
                    byte[] u = Encoding.BigEndianUnicode.GetBytes(s);
                    byte[] r = new byte[u.Length + 2];
                    r[0] = 0xFE; r[1] = 0xFF;
                    Buffer.BlockCopy(u, 0, r, 2, u.Length);
                    return r;
                }
            }
            return Encoding.GetEncoding(28591).GetBytes(s);
        }

        internal static string Num(double d)
        {
            if (Math.Abs(d - Math.Round(d)) < 1e-9 && Math.Abs(d) < 1e15) return ((long)Math.Round(d)).ToString(CultureInfo.InvariantCulture);
            string s = d.ToString("0.#####", CultureInfo.InvariantCulture);
            return s == "-0" ? "0" : s;
        }
    }
}

// Stand-in for PDFTron PDFNet .NET: the SDF document (cross-reference table, indirect objects, saving).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using pdftron.Common;

namespace pdftron.SDF
{
    public class SDFDoc : IDisposable
    {
        public enum SaveOptions
        {
            e_incremental = 1,
            e_remove_unused = 2,
            e_hex_strings = 4,
            e_omit_xref = 8,
            e_linearized = 16,
            e_compatibility = 32
        }

        private struct XRef { public int type; public long offset; public int stm; public int idx; public int gen; }

        private byte[] _bytes;                 // the file as last read or saved; an incremental save appends to it
        private readonly Dictionary<int, XRef> _xref = new Dictionary<int, XRef>();
        private readonly Dictionary<int, Obj> _loaded = new Dictionary<int, Obj>();
        private readonly Dictionary<int, byte[]> _snapshot = new Dictionary<int, byte[]>();
        private readonly Dictionary<int, List<KeyValuePair<int, int>>> _objStmIndex = new Dictionary<int, List<KeyValuePair<int, int>>>();
        private int _size = 1;
        private long _lastXref = -1;
        private bool _lastXrefIsStream;
        private bool _repaired;
        private Obj _trailer;
        private byte[] _trailerSnapshot;
        internal StdCrypt crypt;
        internal SecurityHandler newSecurity;
        internal string password;

        internal SDFDoc()
        {
            _trailer = new Obj(ObjKind.Dict) { doc = this };
        }

        internal SDFDoc(byte[] data)
        {
            _bytes = data;
            try { ReadXRefChain(); }
            catch (Exception) { Repair(); }
            if (_trailer == null || _trailer.FindObj("Root") == null) Repair();
            _trailer.SetDoc(this);
            _trailerSnapshot = Serialize(_trailer);
        }

        public void Dispose() { }

        public Obj GetTrailer() => _trailer;

        public int XRefSize() => _size;

        internal bool HasRepairedXRef() => _repaired;

        /// <summary>Drops objects read before the password was known (they were read still encrypted).</summary>
        internal void ForgetLoaded()
        {
            foreach (int k in new List<int>(_loaded.Keys)) if (!IsEncryptDict(k) && _snapshot.ContainsKey(k)) { _loaded.Remove(k); _snapshot.Remove(k); }
            _objStmIndex.Clear();
        }

        public Obj GetObj(int num)
        {
            Obj o;
            if (_loaded.TryGetValue(num, out o)) return o;
            XRef x;
            if (!_xref.TryGetValue(num, out x) || x.type == 0) return null;
            try
            {
                if (x.type == 1)
                {
                    PdfLexer lx = new PdfLexer(_bytes, (int)x.offset, this);
                    int n, g;
                    o = lx.ReadIndirect(out n, out g);
                    o.gen = g;
                    if (crypt != null && !IsEncryptDict(num)) crypt.DecryptObj(o, num, g);
                }
                else
                {
                    o = ReadFromObjStm(x.stm, x.idx, num);
                }
            }
            catch (PDFNetException) { return null; }
            if (o == null) return null;
            o.doc = this;
            o.objNum = num;
            o.SetDoc(this);
            _loaded[num] = o;
            _snapshot[num] = Serialize(o);
            return o;
        }

        private bool IsEncryptDict(int num)
        {
            Obj e = _trailer.GetRaw("Encrypt");
            return e != null && e.kind == ObjKind.Ref && e.objNum == num;
        }

        private Obj ReadFromObjStm(int stmNum, int idx, int num)
        {
            Obj stm = GetObj(stmNum);
            if (stm == null) return null;
            byte[] data = stm.DecodedBytes();
            List<KeyValuePair<int, int>> index;
            if (!_objStmIndex.TryGetValue(stmNum, out index))
            {
                index = new List<KeyValuePair<int, int>>();
                int n = (int)stm.FindObj("N").GetNumber();
                PdfLexer hl = new PdfLexer(data, 0, this);
                for (int i = 0; i < n; i++)
                {
                    int on = int.Parse(hl.Word(), CultureInfo.InvariantCulture);
                    int off = int.Parse(hl.Word(), CultureInfo.InvariantCulture);
                    index.Add(new KeyValuePair<int, int>(on, off));
                }
                _objStmIndex[stmNum] = index;
            }
            int first = (int)stm.FindObj("First").GetNumber();
            KeyValuePair<int, int> e = idx < index.Count && index[idx].Key == num ? index[idx] : index.Find(p => p.Key == num);
            return new PdfLexer(data, first + e.Value, this).ReadObject();
        }

        internal long OffsetOf(int objNum)
        {
            XRef x;
            if (objNum > 0 && _xref.TryGetValue(objNum, out x) && x.type == 1 && _snapshot.ContainsKey(objNum)) return x.offset;
            return -1;
        }

        internal Obj NewIndirect(Obj o)
        {
            o.doc = this;
            o.objNum = _size++;
            o.SetDoc(this);
            _loaded[o.objNum] = o;
            return o;
        }

        public Obj CreateIndirectDict() => NewIndirect(new Obj(ObjKind.Dict));
        public Obj CreateIndirectArray() => NewIndirect(new Obj(ObjKind.Array));

        public Obj CreateIndirectStream(byte[] data)
        {
            Obj s = new Obj(ObjKind.Stream);
            s.SetStreamData(data);
            return NewIndirect(s);
        }

        public Obj CreateIndirectStream(byte[] data, Filters.Filter filter)
        {
            Obj s = new Obj(ObjKind.Stream);
            if (filter is Filters.FlateEncode) { s.SetStreamData(StreamCodec.Deflate(data)); s.PutName("Filter", "FlateDecode"); }
            else s.SetStreamData(data);
            return NewIndirect(s);
        }

        /// <summary>Copies an object (with what it refers to) from another document into this one.</summary>
        public Obj ImportObj(Obj obj, bool deepCopy)
        {
            Dictionary<int, Obj> map = new Dictionary<int, Obj>();
            return ImportInto(obj, map);
        }

        internal Obj ImportInto(Obj src, Dictionary<int, Obj> map)
        {
            if (src == null) return null;
            if (src.doc == this && src.objNum > 0 && src.kind != ObjKind.Ref) return src;
            if (src.kind == ObjKind.Ref || src.objNum > 0)
            {
                int num = src.objNum;
                Obj done;
                if (map.TryGetValue(num, out done)) return done;
                Obj target = src.R();
                Obj copy = new Obj(target.kind);
                NewIndirect(copy);
                map[num] = copy;
                CopyInto(target, copy, map);
                return copy;
            }
            Obj c = new Obj(src.kind);
            CopyInto(src, c, map);
            return c;
        }

        private void CopyInto(Obj s, Obj d, Dictionary<int, Obj> map)
        {
            d.boolVal = s.boolVal; d.num = s.num; d.str = s.str; d.hexStr = s.hexStr; d.name = s.name; d.streamData = s.streamData;
            if (s.items != null) foreach (Obj i in s.items) d.items.Add(Wrap(ImportInto(i, map)));
            if (s.dict != null) foreach (string k in s.keys) { if (s.kind == ObjKind.Dict && k == "Parent" && s.objNum > 0 && map.Count > 0 && s.dict[k].R().FindObj("Type")?.GetName() == "Pages") continue; d.keys.Add(k); d.dict[k] = Wrap(ImportInto(s.dict[k], map)); }
            d.SetDoc(this);
        }

        private Obj Wrap(Obj o) => o.objNum > 0 && o.kind != ObjKind.Ref ? new Obj(ObjKind.Ref) { doc = this, objNum = o.objNum } : o;

        // ---------------------------------------------------------------- reading

        private void ReadXRefChain()
        {
            int sx = PdfLexer.LastIndexOf(_bytes, Encoding.ASCII.GetBytes("startxref"));
            if (sx < 0) throw new PDFNetException("startxref not found");
            PdfLexer lx = new PdfLexer(_bytes, sx + 9, this);
            long off = long.Parse(lx.Word(), CultureInfo.InvariantCulture);
            _lastXref = off;
            HashSet<long> seen = new HashSet<long>();
            bool first = true;
            while (off > 0 && seen.Add(off))
            {
                Obj trailer = ReadXRefSection(off, first);
                if (first) { _trailer = trailer; first = false; }
                Obj xs = trailer.GetRaw("XRefStm");
                if (xs != null) ReadXRefSection((long)xs.num, false);
                Obj prev = trailer.GetRaw("Prev");
                off = prev == null ? 0 : (long)prev.num;
            }
            Obj size = _trailer.GetRaw("Size");
            _size = Math.Max(_size, size == null ? 0 : (int)size.num);
            InitCrypt();
        }

        private Obj ReadXRefSection(long off, bool last)
        {
            PdfLexer lx = new PdfLexer(_bytes, (int)off, this);
            lx.SkipWhite();
            if (lx.Match("xref"))
            {
                if (last) _lastXrefIsStream = false;
                lx.pos += 4;
                while (true)
                {
                    lx.SkipWhite();
                    if (lx.Match("trailer")) { lx.pos += 7; break; }
                    int start = int.Parse(lx.Word(), CultureInfo.InvariantCulture);
                    int count = int.Parse(lx.Word(), CultureInfo.InvariantCulture);
                    for (int i = 0; i < count; i++)
                    {
                        long o = long.Parse(lx.Word(), CultureInfo.InvariantCulture);
                        int g = int.Parse(lx.Word(), CultureInfo.InvariantCulture);
                        string t = lx.Word();
                        int num = start + i;
                        if (!_xref.ContainsKey(num)) _xref[num] = new XRef { type = t == "n" ? 1 : 0, offset = o, gen = g };
                        _size = Math.Max(_size, num + 1);
                    }
                }
                return lx.ReadObject();
            }
            if (last) _lastXrefIsStream = true;
            int n, gen;
            Obj xs = lx.ReadIndirect(out n, out gen);
            xs.doc = this;
            byte[] data = xs.DecodedBytes();
            Obj w = xs.FindObj("W");
            int w0 = (int)w.GetAt(0).GetNumber(), w1 = (int)w.GetAt(1).GetNumber(), w2 = (int)w.GetAt(2).GetNumber();
            Obj index = xs.FindObj("Index");
            List<int> idx = new List<int>();
            if (index != null) for (int i = 0; i < index.Size(); i++) idx.Add((int)index.GetAt(i).GetNumber());
            else { idx.Add(0); idx.Add((int)xs.FindObj("Size").GetNumber()); }
            int p = 0;
            for (int s = 0; s + 1 < idx.Count; s += 2)
            {
                for (int i = 0; i < idx[s + 1]; i++)
                {
                    if (p + w0 + w1 + w2 > data.Length) break;
                    int type = w0 == 0 ? 1 : (int)Field(data, p, w0);
                    long f2 = Field(data, p + w0, w1);
                    long f3 = Field(data, p + w0 + w1, w2);
                    p += w0 + w1 + w2;
                    int num = idx[s] + i;
                    if (!_xref.ContainsKey(num))
                        _xref[num] = type == 2 ? new XRef { type = 2, stm = (int)f2, idx = (int)f3 } : new XRef { type = type, offset = f2, gen = (int)f3 };
                    _size = Math.Max(_size, num + 1);
                }
            }
            Obj trailer = new Obj(ObjKind.Dict) { doc = this };
            foreach (string k in xs.keys)
                if (k != "W" && k != "Index" && k != "Filter" && k != "DecodeParms" && k != "Length" && k != "Type") { trailer.keys.Add(k); trailer.dict[k] = xs.dict[k]; }
            return trailer;
        }

        private static long Field(byte[] d, int p, int w)
        {
            long v = 0;
            for (int i = 0; i < w; i++) v = (v << 8) | d[p + i];
            return v;
        }

        /// <summary>Rebuilds the cross-reference table by scanning the file for "n g obj".</summary>
        private void Repair()
        {
            _repaired = true;
            _xref.Clear();
            _loaded.Clear();
            _snapshot.Clear();
            _lastXref = -1;
            Obj trailer = null;
            for (int i = 0; i < _bytes.Length - 4; i++)
            {
                if (_bytes[i] == 'o' && _bytes[i + 1] == 'b' && _bytes[i + 2] == 'j' && i > 3)
                {
                    int j = i - 1;
                    while (j > 0 && PdfLexer.IsWhite(_bytes[j])) j--;
                    while (j > 0 && _bytes[j] >= '0' && _bytes[j] <= '9') j--;
                    while (j > 0 && PdfLexer.IsWhite(_bytes[j])) j--;
                    int e = j;
                    while (j >= 0 && _bytes[j] >= '0' && _bytes[j] <= '9') j--;
                    if (e == j) continue;
                    try
                    {
                        PdfLexer lx = new PdfLexer(_bytes, j + 1, this);
                        int num = int.Parse(lx.Word(), CultureInfo.InvariantCulture);
                        int gen = int.Parse(lx.Word(), CultureInfo.InvariantCulture);
                        _xref[num] = new XRef { type = 1, offset = j + 1, gen = gen };
                        _size = Math.Max(_size, num + 1);
                    }
                    catch (Exception) { }
                }
                else if (_bytes[i] == 't' && i + 7 < _bytes.Length && Encoding.ASCII.GetString(_bytes, i, 7) == "trailer")
                {
                    try { trailer = new PdfLexer(_bytes, i + 7, this).ReadObject(); } catch (Exception) { }
                }
            }
            if (trailer == null || trailer.GetRaw("Root") == null)
            {
                trailer = new Obj(ObjKind.Dict) { doc = this };
                foreach (int num in new List<int>(_xref.Keys))
                {
                    Obj o = GetObj(num);
                    if (o != null && o.IsDict() && o.FindObj("Type")?.GetName() == "Catalog") { trailer.Put("Root", o); break; }
                }
            }
            _trailer = trailer;
            _trailer.SetDoc(this);
            InitCrypt();
        }

        private void InitCrypt()
        {
            Obj enc = _trailer.FindObj("Encrypt");
            if (enc != null) crypt = new StdCrypt(enc, _trailer.FindObj("ID"));
        }

        // ---------------------------------------------------------------- writing

        internal static byte[] Serialize(Obj o)
        {
            MemoryStream ms = new MemoryStream();
            PdfWriter.WriteDirect(ms, o, null);
            if (o.kind == ObjKind.Stream && o.streamData != null) ms.Write(o.streamData, 0, o.streamData.Length);
            return ms.ToArray();
        }

        private static bool Same(byte[] a, byte[] b)
        {
            if (a == null || b == null || a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
            return true;
        }

        /// <summary>The document as it stands now, without changing the base of the next incremental save.</summary>
        internal byte[] CurrentBytes()
        {
            if (_bytes != null && !_repaired) return SaveIncremental(false);
            return SaveFull(false);
        }

        public byte[] Save(SaveOptions flags)
        {
            if ((flags & SaveOptions.e_incremental) != 0 && _bytes != null && !_repaired && newSecurity == null) return SaveIncremental(true);
            byte[] full = SaveFull(true);
            if (newSecurity != null) full = newSecurity.Protect(full);
            return full;
        }

        public void Save(Stream stream, SaveOptions flags)
        {
            byte[] b = Save(flags);
            stream.Write(b, 0, b.Length);
        }

        /// <summary>True when an object was changed or added since the document was read or last saved.</summary>
        public bool IsModified() => ChangedObjects().Count > 0 || !Same(_trailerSnapshot, Serialize(_trailer));

        private List<int> ChangedObjects()
        {
            List<int> changed = new List<int>();
            foreach (KeyValuePair<int, Obj> kv in _loaded)
            {
                byte[] snap;
                if (!_snapshot.TryGetValue(kv.Key, out snap) || !Same(snap, Serialize(kv.Value))) changed.Add(kv.Key);
            }
            return changed;
        }

        /// <summary>Appends the changed and new objects, a cross-reference section and a trailer with /Prev.</summary>
        private byte[] SaveIncremental(bool rebase)
        {
            List<int> changed = ChangedObjects();
            bool trailerChanged = !Same(_trailerSnapshot, Serialize(_trailer));
            if (changed.Count == 0 && !trailerChanged) return (byte[])_bytes.Clone();
            changed.Sort();
            MemoryStream ms = new MemoryStream();
            ms.Write(_bytes, 0, _bytes.Length);
            if (_bytes.Length > 0 && _bytes[_bytes.Length - 1] != '\n' && _bytes[_bytes.Length - 1] != '\r') ms.WriteByte((byte)'\n');
            Dictionary<int, long> offsets = new Dictionary<int, long>();
            foreach (int num in changed) offsets[num] = WriteIndirect(ms, _loaded[num]);
            Obj trailer = new Obj(ObjKind.Dict) { doc = this };
            foreach (string k in _trailer.keys) if (k != "Prev" && k != "XRefStm" && k != "Size") { trailer.keys.Add(k); trailer.dict[k] = _trailer.dict[k]; }
            trailer.PutNumber("Prev", _lastXref);
            long xrefPos;
            if (_lastXrefIsStream)
            {
                int xsNum = _size++;
                offsets[xsNum] = ms.Position;
                trailer.PutNumber("Size", _size);
                xrefPos = WriteXRefStream(ms, offsets, trailer, xsNum);
            }
            else
            {
                trailer.PutNumber("Size", _size);
                xrefPos = WriteXRefTable(ms, offsets, false);
                Write(ms, "trailer\n");
                PdfWriter.WriteDirect(ms, trailer, null);
                Write(ms, "\n");
            }
            Write(ms, "startxref\n" + xrefPos + "\n%%EOF\n");
            if (!rebase) { if (_lastXrefIsStream) _size--; return ms.ToArray(); }
            Rebase(ms.ToArray(), offsets, xrefPos);
            return (byte[])_bytes.Clone();
        }

        /// <summary>Writes every object reachable from the trailer, with a classic cross-reference table.</summary>
        private byte[] SaveFull(bool rebase)
        {
            List<int> order = new List<int>();
            HashSet<int> seen = new HashSet<int>();
            Stack<Obj> todo = new Stack<Obj>();
            int encNum = crypt != null ? (_trailer.GetRaw("Encrypt")?.objNum ?? 0) : 0;
            foreach (string k in _trailer.keys) todo.Push(_trailer.dict[k]);
            while (todo.Count > 0)
            {
                Obj o = todo.Pop();
                if (o.kind == ObjKind.Ref)
                {
                    if (!seen.Add(o.objNum)) continue;
                    Obj t = GetObj(o.objNum);
                    if (t == null) continue;
                    order.Add(o.objNum);
                    o = t;
                }
                if (o.items != null) for (int i = o.items.Count - 1; i >= 0; i--) todo.Push(o.items[i]);
                if (o.dict != null) for (int i = o.keys.Count - 1; i >= 0; i--) todo.Push(o.dict[o.keys[i]]);
            }
            order.Sort();
            MemoryStream ms = new MemoryStream();
            Write(ms, "%PDF-1.7\n%\u00e2\u00e3\u00cf\u00d3\n");
            Dictionary<int, long> offsets = new Dictionary<int, long>();
            foreach (int num in order)
            {
                Obj o = _loaded[num];
                if (o.kind == ObjKind.Stream && num != encNum && o.FindObj("Type")?.GetName() == "XRef") continue;
                offsets[num] = WriteIndirect(ms, o, num == encNum);
            }
            int size = 1;
            foreach (int n in offsets.Keys) size = Math.Max(size, n + 1);
            long xrefPos = WriteXRefTable(ms, offsets, true);
            Obj trailer = new Obj(ObjKind.Dict) { doc = this };
            foreach (string k in _trailer.keys) if (k != "Prev" && k != "XRefStm" && k != "Size") { trailer.keys.Add(k); trailer.dict[k] = _trailer.dict[k]; }
            trailer.PutNumber("Size", size);
            Write(ms, "trailer\n");
            PdfWriter.WriteDirect(ms, trailer, null);
            Write(ms, "\nstartxref\n" + xrefPos + "\n%%EOF\n");
            byte[] result = ms.ToArray();
            if (!rebase) return result;
            _xref.Clear();
            _objStmIndex.Clear();
            _trailer.Erase("Prev"); _trailer.Erase("XRefStm"); _trailer.PutNumber("Size", size);
            _lastXrefIsStream = false;
            _repaired = false;
            Rebase(result, offsets, xrefPos);
            return (byte[])result.Clone();
        }

        /// <summary>After a save the written file is the base of the next incremental save.</summary>
        private void Rebase(byte[] bytes, Dictionary<int, long> offsets, long xrefPos)
        {
            _bytes = bytes;
            _lastXref = xrefPos;
            foreach (KeyValuePair<int, long> kv in offsets)
            {
                _xref[kv.Key] = new XRef { type = 1, offset = kv.Value };
                Obj o;
                if (_loaded.TryGetValue(kv.Key, out o)) _snapshot[kv.Key] = Serialize(o);
            }
            foreach (int k in new List<int>(_loaded.Keys)) if (!_snapshot.ContainsKey(k)) _loaded.Remove(k);
            _trailerSnapshot = Serialize(_trailer);
        }

        private long WriteIndirect(MemoryStream ms, Obj o, bool plain = false)
        {
            long at = ms.Position;
            Write(ms, o.objNum + " " + o.gen + " obj\n");
            StdCrypt c = plain ? null : crypt;
            if (o.kind == ObjKind.Stream)
            {
                byte[] data = o.streamData ?? new byte[0];
                if (c != null) data = c.Encrypt(data, o.objNum, o.gen);
                o.PutNumber("Length", data.Length);
                PdfWriter.WriteDirect(ms, o, c == null ? null : new KeyValuePair<StdCrypt, Obj>?(new KeyValuePair<StdCrypt, Obj>(c, o)));
                Write(ms, "\nstream\n");
                ms.Write(data, 0, data.Length);
                Write(ms, "\nendstream");
            }
            else PdfWriter.WriteDirect(ms, o, c == null ? null : new KeyValuePair<StdCrypt, Obj>?(new KeyValuePair<StdCrypt, Obj>(c, o)));
            Write(ms, "\nendobj\n");
            return at;
        }

        private long WriteXRefTable(MemoryStream ms, Dictionary<int, long> offsets, bool full)
        {
            long at = ms.Position;
            Write(ms, "xref\n");
            List<int> nums = new List<int>(offsets.Keys);
            if (full) nums.Add(0);
            nums.Sort();
            int size = nums.Count == 0 ? 0 : nums[nums.Count - 1] + 1;
            if (full)
            {
                Write(ms, "0 " + size + "\n");
                for (int n = 0; n < size; n++)
                    Write(ms, offsets.ContainsKey(n) ? offsets[n].ToString("D10") + " 00000 n\r\n" : (n == 0 ? "0000000000 65535 f\r\n" : "0000000000 00001 f\r\n"));
                return at;
            }
            int i = 0;
            while (i < nums.Count)
            {
                int j = i;
                while (j + 1 < nums.Count && nums[j + 1] == nums[j] + 1) j++;
                Write(ms, nums[i] + " " + (j - i + 1) + "\n");
                for (int k = i; k <= j; k++) Write(ms, offsets[nums[k]].ToString("D10") + " " + _loaded[nums[k]].gen.ToString("D5") + " n\r\n");
                i = j + 1;
            }
            return at;
        }

        private long WriteXRefStream(MemoryStream ms, Dictionary<int, long> offsets, Obj trailer, int xsNum)
        {
            long at = ms.Position;
            List<int> nums = new List<int>(offsets.Keys);
            nums.Sort();
            MemoryStream data = new MemoryStream();
            Obj index = new Obj(ObjKind.Array);
            int i = 0;
            while (i < nums.Count)
            {
                int j = i;
                while (j + 1 < nums.Count && nums[j + 1] == nums[j] + 1) j++;
                index.PushBackNumber(nums[i]); index.PushBackNumber(j - i + 1);
                for (int k = i; k <= j; k++)
                {
                    long off = offsets[nums[k]];
                    data.WriteByte(1);
                    data.WriteByte((byte)(off >> 24)); data.WriteByte((byte)(off >> 16)); data.WriteByte((byte)(off >> 8)); data.WriteByte((byte)off);
                    data.WriteByte(0); data.WriteByte(0);
                }
                i = j + 1;
            }
            Obj xs = new Obj(ObjKind.Stream) { doc = this };
            xs.PutName("Type", "XRef");
            foreach (string k in trailer.keys) if (k != "Encrypt" || true) { xs.keys.Add(k); xs.dict[k] = trailer.dict[k]; }
            Obj w = xs.PutArray("W"); w.PushBackNumber(1); w.PushBackNumber(4); w.PushBackNumber(2);
            xs.Put("Index", index);
            byte[] raw = data.ToArray();
            xs.PutNumber("Length", raw.Length);
            Write(ms, xsNum + " 0 obj\n");
            PdfWriter.WriteDirect(ms, xs, null);
            Write(ms, "\nstream\n");
            ms.Write(raw, 0, raw.Length);
            Write(ms, "\nendstream\nendobj\n");
            return at;
        }

        private static void Write(Stream s, string text)
        {
            byte[] b = Encoding.GetEncoding(28591).GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}

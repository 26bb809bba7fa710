// Stand-in for PDFTron PDFNet .NET: the PDF syntax reader (objects, xref tables and streams, object streams).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using pdftron.Common;

namespace pdftron.SDF
{
    internal sealed class PdfLexer
    {
        internal readonly byte[] buf;
        internal int pos;
        private readonly SDFDoc _doc;

        internal PdfLexer(byte[] b, int p, SDFDoc doc) { buf = b; pos = p; _doc = doc; }

        internal static bool IsWhite(byte c) => c == 0 || c == 9 || c == 10 || c == 12 || c == 13 || c == 32;
        internal static bool IsDelim(byte c) => c == '(' || c == ')' || c == '<' || c == '>' || c == '[' || c == ']' || c == '{' || c == '}' || c == '/' || c == '%';

        internal void SkipWhite()
        {
            while (pos < buf.Length)
            {
                byte c = buf[pos];
                if (IsWhite(c)) pos++;
                else if (c == '%') { while (pos < buf.Length && buf[pos] != 10 && buf[pos] != 13) pos++; }
                else break;
            }
        }

        internal string Word()
        {
            SkipWhite();
            int s = pos;
            while (pos < buf.Length && !IsWhite(buf[pos]) && !IsDelim(buf[pos])) pos++;
            return Encoding.ASCII.GetString(buf, s, pos - s);
        }

        internal Obj ReadObject()
        {
            SkipWhite();
            if (pos >= buf.Length) throw new PDFNetException("Unexpected end of file");
            byte c = buf[pos];
            if (c == '/') { pos++; return Obj.MakeName(ReadNameBody()); }
            if (c == '(') { pos++; return Obj.MakeString(ReadLiteral()); }
            if (c == '<')
            {
                if (pos + 1 < buf.Length && buf[pos + 1] == '<')
                {
                    pos += 2;
                    Obj d = new Obj(ObjKind.Dict) { doc = _doc };
                    while (true)
                    {
                        SkipWhite();
                        if (buf[pos] == '>') { pos += 2; break; }
                        if (buf[pos] != '/') throw new PDFNetException("Bad dictionary key at " + pos);
                        pos++;
                        string k = ReadNameBody();
                        Obj v = ReadObject();
                        if (!d.dict.ContainsKey(k)) d.keys.Add(k);
                        d.dict[k] = v;
                    }
                    return d;
                }
                pos++;
                return new Obj(ObjKind.String) { str = ReadHex(), hexStr = true };
            }
            if (c == '[')
            {
                pos++;
                Obj a = new Obj(ObjKind.Array) { doc = _doc };
                while (true)
                {
                    SkipWhite();
                    if (buf[pos] == ']') { pos++; break; }
                    a.items.Add(ReadObject());
                }
                return a;
            }
            string w = Word();
            if (w.Length == 0) { pos++; throw new PDFNetException("Unexpected character at " + (pos - 1)); }
            if (w == "true") return Obj.MakeBool(true);
            if (w == "false") return Obj.MakeBool(false);
            if (w == "null") return Obj.MakeNull();
            double d1;
            if (!double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out d1)) throw new PDFNetException("Unexpected token '" + w + "'");
            // n g R ?
            int save = pos;
            if (w.IndexOf('.') < 0 && w[0] != '-' && w[0] != '+')
            {
                string w2 = Word();
                int g;
                if (w2.Length > 0 && int.TryParse(w2, NumberStyles.None, CultureInfo.InvariantCulture, out g))
                {
                    SkipWhite();
                    if (pos < buf.Length && buf[pos] == 'R' && (pos + 1 >= buf.Length || IsWhite(buf[pos + 1]) || IsDelim(buf[pos + 1])))
                    {
                        pos++;
                        return new Obj(ObjKind.Ref) { doc = _doc, objNum = (int)d1, gen = g };
                    }
                }
                pos = save;
            }
            return Obj.MakeNumber(d1);
        }

        private string ReadNameBody()
        {
            MemoryStream ms = new MemoryStream();
            while (pos < buf.Length && !IsWhite(buf[pos]) && !IsDelim(buf[pos]))
            {
                if (buf[pos] == '#' && pos + 2 < buf.Length)
                {
                    ms.WriteByte(byte.Parse(Encoding.ASCII.GetString(buf, pos + 1, 2), NumberStyles.HexNumber));
                    pos += 3;
                }
                else ms.WriteByte(buf[pos++]);
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        private byte[] ReadLiteral()
        {
            MemoryStream ms = new MemoryStream();
            int depth = 1;
            while (pos < buf.Length)
            {
                byte c = buf[pos++];
                if (c == '\\')
                {
                    byte e = buf[pos++];
                    switch (e)
                    {
                        case (byte)'n': ms.WriteByte(10); break;
                        case (byte)'r': ms.WriteByte(13); break;
                        case (byte)'t': ms.WriteByte(9); break;
                        case (byte)'b': ms.WriteByte(8); break;
                        case (byte)'f': ms.WriteByte(12); break;
                        case 13: if (pos < buf.Length && buf[pos] == 10) pos++; break;
                        case 10: break;
                        default:
                            if (e >= '0' && e <= '7')
                            {
                                int v = e - '0';
                                for (int i = 0; i < 2 && pos < buf.Length && buf[pos] >= '0' && buf[pos] <= '7'; i++) v = v * 8 + (buf[pos++] - '0');
                                ms.WriteByte((byte)v);
                            }
                            else ms.WriteByte(e);
                            break;
                    }
                }
                else if (c == '(') { depth++; ms.WriteByte(c); }
                else if (c == ')') { if (--depth == 0) break; ms.WriteByte(c); }
                else ms.WriteByte(c);
            }
            return ms.ToArray();
        }

        private byte[] ReadHex()
        {
            MemoryStream ms = new MemoryStream();
            int hi = -1;
            while (pos < buf.Length && buf[pos] != '>')
            {
                int v = HexVal(buf[pos++]);
                if (v < 0) continue;
                if (hi < 0) hi = v; else { ms.WriteByte((byte)(hi * 16 + v)); hi = -1; }
            }
            pos++;
            if (hi >= 0) ms.WriteByte((byte)(hi * 16));
            return ms.ToArray();
        }

        internal static int HexVal(byte c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }

        /// <summary>Reads "n g obj ... endobj" at the current position.</summary>
        internal Obj ReadIndirect(out int num, out int gen)
        {
            num = int.Parse(Word(), CultureInfo.InvariantCulture);
            gen = int.Parse(Word(), CultureInfo.InvariantCulture);
            if (Word() != "obj") throw new PDFNetException("Expected 'obj' at " + pos);
            Obj o = ReadObject();
            SkipWhite();
            if (o.IsDict() && Match("stream"))
            {
                pos += 6;
                if (buf[pos] == 13) pos++;
                if (buf[pos] == 10) pos++;
                Obj lenObj = o.GetRaw("Length");
                int len = -1;
                if (lenObj != null)
                {
                    if (lenObj.kind == ObjKind.Ref) { try { len = (int)_doc.GetObj(lenObj.objNum).num; } catch (Exception) { len = -1; } }
                    else len = (int)lenObj.num;
                }
                if (len < 0 || pos + len > buf.Length || !EndStreamAt(pos + len))
                {
                    int e = IndexOf(buf, Encoding.ASCII.GetBytes("endstream"), pos);
                    int end = e;
                    if (end > pos && buf[end - 1] == 10) end--;
                    if (end > pos && buf[end - 1] == 13) end--;
                    len = end - pos;
                }
                byte[] data = new byte[len];
                Buffer.BlockCopy(buf, pos, data, 0, len);
                pos += len;
                o.kind = ObjKind.Stream;
                o.streamData = data;
            }
            return o;
        }

        private bool EndStreamAt(int p)
        {
            while (p < buf.Length && IsWhite(buf[p])) p++;
            return p + 9 <= buf.Length && Encoding.ASCII.GetString(buf, p, 9) == "endstream";
        }

        internal bool Match(string s)
        {
            if (pos + s.Length > buf.Length) return false;
            for (int i = 0; i < s.Length; i++) if (buf[pos + i] != s[i]) return false;
            return true;
        }

        internal static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        internal static int LastIndexOf(byte[] hay, byte[] needle)
        {
            for (int i = hay.Length - needle.Length; i >= 0; i--)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }
    }

    /// <summary>Stream filters: Flate (with PNG/TIFF predictors), ASCIIHex, ASCII85.</summary>
    internal static class StreamCodec
    {
        internal static byte[] Decode(byte[] data, Obj filter, Obj parms)
        {
            if (filter == null) return data;
            List<Obj> filters = new List<Obj>();
            List<Obj> ps = new List<Obj>();
            if (filter.IsArray()) { for (int i = 0; i < filter.Size(); i++) { filters.Add(filter.GetAt(i)); ps.Add(parms != null && parms.IsArray() && i < parms.Size() ? parms.GetAt(i) : null); } }
            else { filters.Add(filter); ps.Add(parms != null && parms.IsDict() ? parms : null); }
            for (int i = 0; i < filters.Count; i++)
            {
                string f = filters[i].GetName();
                if (f == "FlateDecode" || f == "Fl") data = Predict(Inflate(data), ps[i]);
                else if (f == "ASCIIHexDecode" || f == "AHx") data = AsciiHex(data);
                else if (f == "ASCII85Decode" || f == "A85") data = Ascii85(data);
                else break; // image codecs stay encoded
            }
            return data;
        }

        internal static byte[] Inflate(byte[] data)
        {
            int start = data.Length > 2 && (data[0] & 0x0F) == 8 ? 2 : 0;
            MemoryStream outMs = new MemoryStream();
            try
            {
                using (DeflateStream ds = new DeflateStream(new MemoryStream(data, start, data.Length - start), CompressionMode.Decompress))
                {
                    byte[] b = new byte[8192];
                    int n;
                    while ((n = ds.Read(b, 0, b.Length)) > 0) outMs.Write(b, 0, n);
                }
            }
            catch (InvalidDataException) { }
            return outMs.ToArray();
        }

        internal static byte[] Deflate(byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            ms.WriteByte(0x78); ms.WriteByte(0x9C);
            using (DeflateStream ds = new DeflateStream(ms, CompressionLevel.Optimal, true)) ds.Write(data, 0, data.Length);
            uint a = 1, b = 0;
            foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
            uint adler = (b << 16) | a;
            ms.WriteByte((byte)(adler >> 24)); ms.WriteByte((byte)(adler >> 16)); ms.WriteByte((byte)(adler >> 8)); ms.WriteByte((byte)adler);
            return ms.ToArray();
        }

        private static byte[] Predict(byte[] data, Obj p)
        {
            Obj pr = p?.FindObj("Predictor");
            int predictor = pr == null ? 1 : (int)pr.GetNumber();
            if (predictor < 10) return data;
            int colors = p.FindObj("Colors") == null ? 1 : (int)p.FindObj("Colors").GetNumber();
            int bpc = p.FindObj("BitsPerComponent") == null ? 8 : (int)p.FindObj("BitsPerComponent").GetNumber();
            int columns = p.FindObj("Columns") == null ? 1 : (int)p.FindObj("Columns").GetNumber();
            int bpp = Math.Max(1, colors * bpc / 8);
            int row = (colors * bpc * columns + 7) / 8;
            MemoryStream outMs = new MemoryStream();
            byte[] prev = new byte[row];
            for (int off = 0; off + row < data.Length + 1 && off < data.Length; off += row + 1)
            {
                int type = data[off];
                byte[] cur = new byte[row];
                Buffer.BlockCopy(data, off + 1, cur, 0, Math.Min(row, data.Length - off - 1));
                for (int i = 0; i < row; i++)
                {
                    int left = i >= bpp ? cur[i - bpp] : 0, up = prev[i], ul = i >= bpp ? prev[i - bpp] : 0;
                    switch (type)
                    {
                        case 1: cur[i] = (byte)(cur[i] + left); break;
                        case 2: cur[i] = (byte)(cur[i] + up); break;
                        case 3: cur[i] = (byte)(cur[i] + ((left + up) >> 1)); break;
                        case 4:
                            int pa = Math.Abs(up - ul), pb = Math.Abs(left - ul), pc = Math.Abs(left + up - 2 * ul);
                            cur[i] = (byte)(cur[i] + (pa <= pb && pa <= pc ? left : pb <= pc ? up : ul));
                            break;
                    }
                }
                outMs.Write(cur, 0, row);
                prev = cur;
            }
            return outMs.ToArray();
        }

        private static byte[] AsciiHex(byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            int hi = -1;
            foreach (byte c in data)
            {
                if (c == '>') break;
                int v = PdfLexer.HexVal(c);
                if (v < 0) continue;
                if (hi < 0) hi = v; else { ms.WriteByte((byte)(hi * 16 + v)); hi = -1; }
            }
            if (hi >= 0) ms.WriteByte((byte)(hi * 16));
            return ms.ToArray();
        }

        private static byte[] Ascii85(byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            uint tuple = 0;
            int count = 0;
            foreach (byte c in data)
            {
                if (c == '~') break;
                if (PdfLexer.IsWhite(c)) continue;
                if (c == 'z' && count == 0) { ms.Write(new byte[4], 0, 4); continue; }
                tuple = tuple * 85 + (uint)(c - 33);
                if (++count == 5) { ms.WriteByte((byte)(tuple >> 24)); ms.WriteByte((byte)(tuple >> 16)); ms.WriteByte((byte)(tuple >> 8)); ms.WriteByte((byte)tuple); tuple = 0; count = 0; }
            }
            if (count > 0)
            {
                for (int i = count; i < 5; i++) tuple = tuple * 85 + 84;
                for (int i = 0; i < count - 1; i++) ms.WriteByte((byte)(tuple >> (24 - 8 * i)));
            }
            return ms.ToArray();
        }
    }
}

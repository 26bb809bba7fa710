// Stand-in for PDFTron PDFNet .NET: PDF object serialisation and the standard security handler's ciphers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using pdftron.Common;

namespace pdftron.SDF
{
    internal static class PdfWriter
    {
        /// <summary>Writes an object in place (indirect children as references). Strings are encrypted when a cipher is given.</summary>
        internal static void WriteDirect(Stream s, Obj o, KeyValuePair<StdCrypt, Obj>? enc)
        {
            switch (o.kind)
            {
                case ObjKind.Null: W(s, "null"); break;
                case ObjKind.Bool: W(s, o.boolVal ? "true" : "false"); break;
                case ObjKind.Number: W(s, PdfText.Num(o.num)); break;
                case ObjKind.Name: WriteName(s, o.name); break;
                case ObjKind.Ref: W(s, o.objNum + " " + o.gen + " R"); break;
                case ObjKind.String:
                    byte[] b = o.str ?? new byte[0];
                    if (enc.HasValue) b = enc.Value.Key.Encrypt(b, enc.Value.Value.objNum, enc.Value.Value.gen);
                    if (o.hexStr || enc.HasValue)
                    {
                        StringBuilder sb = new StringBuilder("<");
                        foreach (byte x in b) sb.Append(x.ToString("X2"));
                        W(s, sb.Append('>').ToString());
                    }
                    else
                    {
                        s.WriteByte((byte)'(');
                        foreach (byte x in b)
                        {
                            if (x == '(' || x == ')' || x == '\\') { s.WriteByte((byte)'\\'); s.WriteByte(x); }
                            else if (x == 13) W(s, "\\r");
                            else if (x == 10) W(s, "\\n");
                            else s.WriteByte(x);
                        }
                        s.WriteByte((byte)')');
                    }
                    break;
                case ObjKind.Array:
                    W(s, "[");
                    for (int i = 0; i < o.items.Count; i++) { if (i > 0) W(s, " "); WriteDirect(s, o.items[i], enc); }
                    W(s, "]");
                    break;
                default:
                    W(s, "<<");
                    foreach (string k in o.keys)
                    {
                        WriteName(s, k);
                        W(s, " ");
                        WriteDirect(s, o.dict[k], enc);
                    }
                    W(s, ">>");
                    break;
            }
        }

        private static void WriteName(Stream s, string n)
        {
            s.WriteByte((byte)'/');
            foreach (byte c in Encoding.UTF8.GetBytes(n))
            {
                if (c < 33 || c > 126 || c == '#' || PdfLexer.IsDelim(c)) W(s, "#" + c.ToString("X2"));
                else s.WriteByte(c);
            }
        }

        private static void W(Stream s, string t)
        {
            byte[] b = Encoding.ASCII.GetBytes(t);
            s.Write(b, 0, b.Length);
        }
    }

    /// <summary>The standard security handler's ciphers (RC4 40-128 bit, AES-128, AES-256), keyed after authorisation.</summary>
    internal sealed class StdCrypt
    {
        private static readonly byte[] Pad = { 0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };
        private readonly int _r, _len;
        private readonly byte[] _o, _u, _oe, _ue, _id;
        private readonly int _p;
        private readonly bool _aes, _encryptMetadata;
        private byte[] _key;
        internal bool Authorized => _key != null;
        internal int Permissions => _p;

        internal StdCrypt(Obj enc, Obj id)
        {
            _r = (int)(enc.FindObj("R")?.GetNumber() ?? 2);
            int v = (int)(enc.FindObj("V")?.GetNumber() ?? 0);
            _len = (int)(enc.FindObj("Length")?.GetNumber() ?? 40) / 8;
            _o = enc.FindObj("O")?.GetBuffer() ?? new byte[32];
            _u = enc.FindObj("U")?.GetBuffer() ?? new byte[32];
            _oe = enc.FindObj("OE")?.GetBuffer();
            _ue = enc.FindObj("UE")?.GetBuffer();
            _p = (int)(enc.FindObj("P")?.GetNumber() ?? -1);
            _encryptMetadata = enc.FindObj("EncryptMetadata")?.GetBool() ?? true;
            _id = id != null && id.IsArray() && id.Size() > 0 ? id.GetAt(0).GetBuffer() : new byte[0];
            if (v >= 4)
            {
                Obj cf = enc.FindObj("CF")?.FindObj(enc.FindObj("StmF")?.GetName() ?? "StdCF");
                string cfm = cf?.FindObj("CFM")?.GetName();
                _aes = cfm == "AESV2" || cfm == "AESV3";
                if (cf?.FindObj("Length") != null) _len = (int)cf.FindObj("Length").GetNumber();
                if (_len > 32) _len /= 8;
            }
            if (v == 5) _len = 32;
            if (_len < 5) _len = 5;
        }

        /// <summary>Tries the password as user password, then as owner password.</summary>
        internal bool Authorize(string password)
        {
            byte[] pw = Encoding.UTF8.GetBytes(password ?? string.Empty);
            if (_r >= 5) return AuthorizeAes256(pw);
            byte[] k = UserKey(Latin(password));
            if (CheckUser(k)) { _key = k; return true; }
            // owner password: RC4-decrypt O to get the user password
            byte[] h = MD5(Padded(Latin(password)));
            if (_r >= 3) for (int i = 0; i < 50; i++) h = MD5(Trunc(h, _len));
            byte[] ok = Trunc(h, _r == 2 ? 5 : _len);
            byte[] up = (byte[])_o.Clone();
            if (_r == 2) up = RC4(ok, up);
            else for (int i = 19; i >= 0; i--) { byte[] xk = new byte[ok.Length]; for (int j = 0; j < ok.Length; j++) xk[j] = (byte)(ok[j] ^ i); up = RC4(xk, up); }
            k = UserKeyFromPadded(up);
            if (CheckUser(k)) { _key = k; return true; }
            return false;
        }

        private static byte[] Latin(string s) => Encoding.GetEncoding(28591).GetBytes(s ?? string.Empty);

        private static byte[] Padded(byte[] pw)
        {
            byte[] r = new byte[32];
            int n = Math.Min(32, pw.Length);
            Buffer.BlockCopy(pw, 0, r, 0, n);
            Buffer.BlockCopy(Pad, 0, r, n, 32 - n);
            return r;
        }

        private byte[] UserKey(byte[] pw) => UserKeyFromPadded(Padded(pw));

        private byte[] UserKeyFromPadded(byte[] padded)
        {
            MemoryStream ms = new MemoryStream();
            ms.Write(padded, 0, 32);
            ms.Write(_o, 0, 32);
            ms.Write(BitConverter.GetBytes(_p), 0, 4);
            ms.Write(_id, 0, _id.Length);
            if (_r >= 4 && !_encryptMetadata) ms.Write(new byte[] { 255, 255, 255, 255 }, 0, 4);
            int n = _r == 2 ? 5 : _len;
            byte[] h = MD5(ms.ToArray());
            if (_r >= 3) for (int i = 0; i < 50; i++) h = MD5(Trunc(h, n));
            return Trunc(h, n);
        }

        private bool CheckUser(byte[] key)
        {
            if (_r == 2) return Eq(RC4(key, Pad), _u, 32);
            MemoryStream ms = new MemoryStream();
            ms.Write(Pad, 0, 32);
            ms.Write(_id, 0, _id.Length);
            byte[] x = RC4(key, MD5(ms.ToArray()));
            for (int i = 1; i <= 19; i++) { byte[] xk = new byte[key.Length]; for (int j = 0; j < key.Length; j++) xk[j] = (byte)(key[j] ^ i); x = RC4(xk, x); }
            return Eq(x, _u, 16);
        }

        private bool AuthorizeAes256(byte[] pw)
        {
            if (pw.Length > 127) pw = Trunc(pw, 127);
            if (Eq(Hash6(pw, Sub(_u, 32, 8), new byte[0]), _u, 32)) { _key = AesCbcNoPad(Hash6(pw, Sub(_u, 40, 8), new byte[0]), _ue); return true; }
            byte[] u48 = Trunc(_u, 48);
            if (Eq(Hash6(pw, Sub(_o, 32, 8), u48), _o, 32)) { _key = AesCbcNoPad(Hash6(pw, Sub(_o, 40, 8), u48), _oe); return true; }
            return false;
        }

        private byte[] Hash6(byte[] pw, byte[] salt, byte[] udata)
        {
            byte[] k;
            using (SHA256 sha = SHA256.Create()) k = sha.ComputeHash(Cat(pw, salt, udata));
            if (_r == 5) return k;
            for (int round = 0; ; round++)
            {
                byte[] k1one = Cat(pw, k, udata);
                byte[] k1 = new byte[k1one.Length * 64];
                for (int i = 0; i < 64; i++) Buffer.BlockCopy(k1one, 0, k1, i * k1one.Length, k1one.Length);
                byte[] e;
                using (Aes aes = Aes.Create())
                {
                    aes.Mode = CipherMode.CBC; aes.Padding = PaddingMode.None; aes.Key = Trunc(k, 16); aes.IV = Sub(k, 16, 16);
                    using (ICryptoTransform t = aes.CreateEncryptor()) e = t.TransformFinalBlock(k1, 0, k1.Length);
                }
                int mod = 0;
                for (int i = 0; i < 16; i++) mod += e[i];
                mod %= 3;
                using (HashAlgorithm h = mod == 0 ? (HashAlgorithm)SHA256.Create() : mod == 1 ? SHA384.Create() : (HashAlgorithm)SHA512.Create()) k = h.ComputeHash(e);
                if (round >= 63 && e[e.Length - 1] <= round - 32) break;
            }
            return Trunc(k, 32);
        }

        private static byte[] AesCbcNoPad(byte[] key, byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC; aes.Padding = PaddingMode.None; aes.Key = key; aes.IV = new byte[16];
                using (ICryptoTransform t = aes.CreateDecryptor()) return t.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private byte[] ObjKey(int num, int gen)
        {
            if (_r >= 5) return _key;
            byte[] b = new byte[_key.Length + 5 + (_aes ? 4 : 0)];
            Buffer.BlockCopy(_key, 0, b, 0, _key.Length);
            b[_key.Length] = (byte)num; b[_key.Length + 1] = (byte)(num >> 8); b[_key.Length + 2] = (byte)(num >> 16);
            b[_key.Length + 3] = (byte)gen; b[_key.Length + 4] = (byte)(gen >> 8);
            if (_aes) { b[_key.Length + 5] = 0x73; b[_key.Length + 6] = 0x41; b[_key.Length + 7] = 0x6C; b[_key.Length + 8] = 0x54; }
            return Trunc(MD5(b), Math.Min(_key.Length + 5, 16));
        }

        internal byte[] Decrypt(byte[] data, int num, int gen)
        {
            if (_key == null || data == null) return data;
            byte[] k = ObjKey(num, gen);
            if (!_aes) return RC4(k, data);
            if (data.Length < 32) return new byte[0];
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC; aes.Padding = PaddingMode.PKCS7; aes.Key = k; aes.IV = Trunc(data, 16);
                try { using (ICryptoTransform t = aes.CreateDecryptor()) return t.TransformFinalBlock(data, 16, data.Length - 16); }
                catch (CryptographicException) { return new byte[0]; }
            }
        }

        internal byte[] Encrypt(byte[] data, int num, int gen)
        {
            if (_key == null || data == null) return data;
            byte[] k = ObjKey(num, gen);
            if (!_aes) return RC4(k, data);
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC; aes.Padding = PaddingMode.PKCS7; aes.Key = k; aes.GenerateIV();
                using (ICryptoTransform t = aes.CreateEncryptor()) return Cat(aes.IV, t.TransformFinalBlock(data, 0, data.Length), new byte[0]);
            }
        }

        /// <summary>Decrypts the strings and stream data of a freshly read indirect object.</summary>
        internal void DecryptObj(Obj o, int num, int gen)
        {
            if (_key == null) return;
            if (o.kind == ObjKind.String) o.str = Decrypt(o.str, num, gen);
            if (o.items != null) foreach (Obj c in o.items) DecryptObj(c, num, gen);
            if (o.dict != null) foreach (Obj c in o.dict.Values) DecryptObj(c, num, gen);
            if (o.kind == ObjKind.Stream && o.streamData != null && o.FindObj("Type")?.GetName() != "XRef") o.streamData = Decrypt(o.streamData, num, gen);
        }

        private static byte[] RC4(byte[] key, byte[] data)
        {
            byte[] s = new byte[256];
            for (int i = 0; i < 256; i++) s[i] = (byte)i;
            for (int i = 0, j = 0; i < 256; i++) { j = (j + s[i] + key[i % key.Length]) & 255; byte t = s[i]; s[i] = s[j]; s[j] = t; }
            byte[] r = new byte[data.Length];
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 255; j = (j + s[i]) & 255;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
                r[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 255]);
            }
            return r;
        }

        private static byte[] MD5(byte[] d) { using (MD5 m = System.Security.Cryptography.MD5.Create()) return m.ComputeHash(d); }
        private static byte[] Trunc(byte[] b, int n) { byte[] r = new byte[Math.Min(n, b.Length)]; Buffer.BlockCopy(b, 0, r, 0, r.Length); return r; }
        private static byte[] Sub(byte[] b, int off, int n) { byte[] r = new byte[n]; Buffer.BlockCopy(b, off, r, 0, n); return r; }
        private static bool Eq(byte[] a, byte[] b, int n) { if (a.Length < n || b.Length < n) return false; for (int i = 0; i < n; i++) if (a[i] != b[i]) return false; return true; }
        private static byte[] Cat(byte[] a, byte[] b, byte[] c) { byte[] r = new byte[a.Length + b.Length + c.Length]; Buffer.BlockCopy(a, 0, r, 0, a.Length); Buffer.BlockCopy(b, 0, r, a.Length, b.Length); Buffer.BlockCopy(c, 0, r, a.Length + b.Length, c.Length); return r; }
    }

    /// <summary>A document's security settings: the permissions it grants, or a new password to save it with.</summary>
    public class SecurityHandler : IDisposable
    {
        public enum Permission { e_owner = 1, e_doc_open, e_doc_modify, e_print, e_print_high, e_extract_content, e_mod_annot, e_fill_forms, e_access_support, e_assemble_doc }

        internal StdCrypt crypt;
        private string _userPassword;

        public SecurityHandler() { }
        internal SecurityHandler(StdCrypt c) { crypt = c; }

        public void ChangeUserPassword(string password) { _userPassword = password; }

        public bool Authorize(Permission p)
        {
            if (crypt == null) return true;
            int bits = crypt.Permissions;
            switch (p)
            {
                case Permission.e_print: return (bits & 4) != 0;
                case Permission.e_doc_modify: return (bits & 8) != 0;
                case Permission.e_extract_content: return (bits & 16) != 0;
                case Permission.e_mod_annot: return (bits & 32) != 0;
                case Permission.e_fill_forms: return (bits & 256) != 0 || (bits & 32) != 0;
                default: return true;
            }
        }

        public void Dispose() { }

        /// <summary>Encrypts a fully saved file with the new password (PDFsharp writes the standard security handler).</summary>
        internal byte[] Protect(byte[] plain)
        {
            using (PdfSharp.Pdf.PdfDocument d = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(plain), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify))
            {
                d.SecuritySettings.UserPassword = _userPassword ?? string.Empty;
                d.SecuritySettings.OwnerPassword = string.IsNullOrEmpty(_userPassword) ? Guid.NewGuid().ToString("N") : _userPassword;
                MemoryStream ms = new MemoryStream();
                d.Save(ms, false);
                return ms.ToArray();
            }
        }
    }

    public class StdSecurityHandler : SecurityHandler
    {
        public StdSecurityHandler() { }
    }
}

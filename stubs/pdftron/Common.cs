// Stand-in for PDFTron PDFNet .NET (pdftron.*), which no package registry serves.
// Written from the calls that quateza.Sdk.Pdf (041), quateza.client (022) and the older 028 code make.
// The engine entry (PDFNet), errors, matrices, filters and FDF documents.
using System;
using System.Collections.Generic;
using System.IO;
using pdftron.SDF;

namespace pdftron
{
    /// <summary>Engine settings. As in the real engine, documents can be made only after Initialize.</summary>
    public static class PDFNet
    {
        public enum CMSType { e_lcms, e_icm, e_no_cms }

        private static bool _initialized;
        internal static readonly List<string> ResourcePaths = new List<string>();
        internal static string TempPath = Path.GetTempPath();

        /// <summary>Starts the engine. The licence key is not checked by this stand-in.</summary>
        public static void Initialize(string license_key) { _initialized = true; }

        internal static void CheckInitialized()
        {
            if (!_initialized) throw new Common.PDFNetException("PDFNet is not initialized: call PDFNet.Initialize first");
        }

        public static bool SetResourcesPath(string path) { ResourcePaths.Add(path); return true; }

        public static bool AddResourceSearchPath(string path) { ResourcePaths.Add(path); return true; }

        public static void SetTempPath(string temp_path) { TempPath = temp_path; }

        public static void SetColorManagement(CMSType t) { }

        public static void AddFontSubst(string fontname, string fontpath) { }
    }
}

namespace pdftron.Common
{
    public class PDFNetException : Exception
    {
        public PDFNetException() { }
        public PDFNetException(string message) : base(message) { }
    }

    /// <summary>An affine matrix [a b c d h v].</summary>
    public class Matrix2D : IDisposable
    {
        public double m_a, m_b, m_c, m_d, m_h, m_v;

        public Matrix2D() { m_a = 1; m_d = 1; }
        public Matrix2D(double a, double b, double c, double d, double h, double v) { m_a = a; m_b = b; m_c = c; m_d = d; m_h = h; m_v = v; }

        internal static Matrix2D FromArray(Obj a) => new Matrix2D(a.GetAt(0).GetNumber(), a.GetAt(1).GetNumber(), a.GetAt(2).GetNumber(), a.GetAt(3).GetNumber(), a.GetAt(4).GetNumber(), a.GetAt(5).GetNumber());

        internal bool IsIdentity() => m_a == 1 && m_b == 0 && m_c == 0 && m_d == 1 && m_h == 0 && m_v == 0;

        /// <summary>The product that applies <paramref name="r"/> first, then <paramref name="l"/>.</summary>
        public static Matrix2D operator *(Matrix2D l, Matrix2D r) =>
            new Matrix2D(
                r.m_a * l.m_a + r.m_b * l.m_c, r.m_a * l.m_b + r.m_b * l.m_d,
                r.m_c * l.m_a + r.m_d * l.m_c, r.m_c * l.m_b + r.m_d * l.m_d,
                r.m_h * l.m_a + r.m_v * l.m_c + l.m_h, r.m_h * l.m_b + r.m_v * l.m_d + l.m_v);

        public void Mult(ref double x, ref double y)
        {
            double nx = m_a * x + m_c * y + m_h;
            double ny = m_b * x + m_d * y + m_v;
            x = nx; y = ny;
        }

        public Matrix2D Inverse()
        {
            double det = m_a * m_d - m_b * m_c;
            if (det == 0) return new Matrix2D();
            double a = m_d / det, b = -m_b / det, c = -m_c / det, d = m_a / det;
            return new Matrix2D(a, b, c, d, -(m_h * a + m_v * c), -(m_h * b + m_v * d));
        }

        /// <summary>Scales this matrix (in place) and returns it.</summary>
        public Matrix2D Scale(double h, double v)
        {
            m_a *= h; m_b *= h; m_c *= v; m_d *= v;
            return this;
        }

        /// <summary>Translates this matrix (in place) and returns it.</summary>
        public Matrix2D Translate(double h, double v)
        {
            m_h += h * m_a + v * m_c;
            m_v += h * m_b + v * m_d;
            return this;
        }

        public static Matrix2D RotationMatrix(double angle)
        {
            double s = Math.Sin(angle), c = Math.Cos(angle);
            return new Matrix2D(c, s, -s, c, 0, 0);
        }

        public void Dispose() { }
    }
}

namespace pdftron.Filters
{
    public class Filter : IDisposable
    {
        internal MemoryStream data = new MemoryStream();

        internal byte[] ToArray() => data.ToArray();

        public void WriteToFile(string path, bool append)
        {
            using (FileStream fs = new FileStream(path, append ? FileMode.Append : FileMode.Create)) { byte[] b = data.ToArray(); fs.Write(b, 0, b.Length); }
        }

        public void Dispose() { }
    }

    public class MemoryFilter : Filter
    {
        internal MemoryFilter(byte[] bytes) { data.Write(bytes, 0, bytes.Length); data.Position = 0; }

        public MemoryFilter(int buf_sz, bool is_input) { }
    }

    /// <summary>Marks stream data to be stored Flate-compressed.</summary>
    public class FlateEncode : Filter
    {
        public FlateEncode(Filter input_filter) { }
    }

    public class FilterReader : IDisposable
    {
        private readonly MemoryStream _in;

        public FilterReader(Filter filter) { _in = new MemoryStream(filter.ToArray()); }

        public int Read(byte[] buf) => _in.Read(buf, 0, buf.Length);

        internal byte[] ReadAll()
        {
            MemoryStream ms = new MemoryStream();
            _in.CopyTo(ms);
            return ms.ToArray();
        }

        public void Dispose() { }
    }

    public class FilterWriter : IDisposable
    {
        private readonly Filter _out;

        public FilterWriter(Filter filter) { _out = filter; }

        public void WriteBuffer(byte[] buf) { _out.data.Write(buf, 0, buf.Length); }

        public void Flush() { }

        public void Dispose() { }
    }
}

namespace pdftron.FDF
{
    /// <summary>An FDF document (form data); it is read with the same object parser as PDF.</summary>
    public class FDFDoc : IDisposable
    {
        private readonly SDFDoc _doc;

        public FDFDoc(byte[] buf, int buf_size)
        {
            PDFNet.CheckInitialized();
            byte[] b = new byte[buf_size];
            Buffer.BlockCopy(buf, 0, b, 0, buf_size);
            _doc = new SDFDoc(b);
        }

        internal Obj GetFDF() => _doc.GetTrailer().FindObj("Root")?.FindObj("FDF");

        public void Dispose() { }
    }
}

// Stand-in for PDFTron PDFNet .NET: rasterising pages (handed on to poppler's pdftoppm when it is installed,
// else a blank page of the right size), the viewer control, printing (CUPS lp, else a job file).
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace pdftron.PDF
{
    public class PDFDraw : IDisposable
    {
        private double _dpi = 92;
        private int _w, _h;
        private bool _annots = true;
        private Page.Box _box = Page.Box.e_crop;

        public PDFDraw() { PDFNet.CheckInitialized(); }
        internal PDFDraw(double dpi) : this() { _dpi = dpi; }

        public void SetDPI(double dpi) { _dpi = dpi; _w = _h = 0; }
        public void SetImageSize(int width, int height) { SetImageSize(width, height, true); }
        public void SetImageSize(int width, int height, bool preserve_aspect_ratio) { _w = width; _h = height; }
        public void SetDrawAnnotations(bool render_annots) { _annots = render_annots; }
        public void SetPageBox(Page.Box region) { _box = region; }
        public void Dispose() { }

        public Bitmap GetBitmap(Page page)
        {
            double dpi = _dpi;
            if (_w > 0 && _h > 0) dpi = Math.Min(_w * 72.0 / page.ShownWidth(), _h * 72.0 / page.ShownHeight());
            Bitmap b = Rasteriser.Render((PDFDoc)page.GetSDFObj().doc, page.GetIndex(), dpi, _annots);
            if (b != null) return b;
            int w = Math.Max(1, (int)Math.Round(page.ShownWidth() * dpi / 72)), h = Math.Max(1, (int)Math.Round(page.ShownHeight() * dpi / 72));
            b = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.White);
            return b;
        }
    }

    internal static class Rasteriser
    {
        /// <summary>Runs pdftoppm on the document's current bytes; null when it is not there or fails.</summary>
        internal static Bitmap Render(PDFDoc doc, int page, double dpi, bool annots)
        {
            if (doc.password == null) return Render(doc, page, dpi, annots, "");
            return Render(doc, page, dpi, annots, "-upw " + Quote(doc.password) + " ") ?? Render(doc, page, dpi, annots, "-opw " + Quote(doc.password) + " ");
        }

        private static Bitmap Render(PDFDoc doc, int page, double dpi, bool annots, string passwordArg)
        {
            string dir = Path.Combine(PDFNet.TempPath, "pdfnet-" + Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(dir);
                string pdf = Path.Combine(dir, "in.pdf");
                File.WriteAllBytes(pdf, doc.CurrentBytes());
                string args = string.Format(System.Globalization.CultureInfo.InvariantCulture, "-f {0} -l {0} -r {1:0.##} -singlefile -png{2} {3} {4}",
                    page, dpi, annots ? "" : " -hide-annotations", Quote(pdf), Quote(Path.Combine(dir, "out")));
                args = passwordArg + args;
                ProcessStartInfo psi = new ProcessStartInfo("pdftoppm", args) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardError = true };
                using (Process p = Process.Start(psi))
                {
                    p.StandardError.ReadToEnd();
                    if (!p.WaitForExit(60000)) { p.Kill(); return null; }
                }
                string png = Path.Combine(dir, "out.png");
                if (!File.Exists(png)) return null;
                using (Bitmap tmp = new Bitmap(png)) return new Bitmap(tmp);
            }
            catch (Exception) { return null; }
            finally { try { Directory.Delete(dir, true); } catch (Exception) { } }
        }

        internal static string Quote(string s) => "\"" + s.Replace("\"", "\\\"") + "\"";
    }

    /// <summary>The viewer control: shows the pages one below the other, scrolls, zooms and maps screen to page points.</summary>
    public class PDFViewCtrl : UserControl
    {
        public enum PagePresentationMode { e_single_page = 1, e_single_continuous, e_facing, e_facing_continuous, e_facing_cover, e_facing_continuous_cover }
        public enum PageViewMode { e_fit_page = 1, e_fit_width, e_fit_height, e_zoom }
        public enum ToolMode { e_pan, e_annot_edit, e_text_select, e_zoom_in, e_zoom_out }
        public delegate void CurrentPageProc(int current_page, int num_pages, object data);

        private const int Gap = 10;
        private PDFDoc _doc;
        private double _zoom = 1;
        private PageViewMode _viewMode = PageViewMode.e_fit_width;
        private int _vScroll, _hScroll, _current = 1;
        private Color _pageColor = Color.White;
        private bool _pageBorder = true;
        private ToolMode _tool = ToolMode.e_pan;
        private PagePresentationMode _presentation = PagePresentationMode.e_single_continuous;
        private CurrentPageProc _pageProc;
        private object _pageProcData;
        private readonly object _docLock = new object();

        public PDFViewCtrl()
        {
            PDFNet.CheckInitialized();
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Gray;
        }

        public bool SetDoc(PDFDoc doc)
        {
            _doc = doc;
            _vScroll = _hScroll = 0;
            _current = 1;
            UpdateZoom();
            Invalidate();
            return true;
        }

        public PDFDoc GetDoc() => _doc;
        public void CloseDoc() { _doc = null; Invalidate(); }
        public void CancelRendering() { }

        public void ShowDialogs(bool show) { }
        public void ShowNavPanel(bool show) { }
        public void ShowMenuBar(bool show) { }
        public void ShowNavToolbar(bool show) { }
        public void ShowStatusBar(bool show) { }
        public void ShowToolbar(bool show) { }
        public void SetProgressiveRendering(bool enabled) { }
        public void SetCaching(bool enabled) { }
        public void EnableInteractiveForms(bool enabled) { }
        public void SetToolMode(ToolMode mode) { _tool = mode; }
        public void SetPagePresentationMode(PagePresentationMode mode) { _presentation = mode; Invalidate(); }
        public PagePresentationMode GetPagePresentationMode() => _presentation;
        public void SetCurrentPageHandler(CurrentPageProc proc, object data) { _pageProc = proc; _pageProcData = data; }
        public void DocLock(bool cancel_threads) { System.Threading.Monitor.Enter(_docLock); }
        public void DocUnlock() { System.Threading.Monitor.Exit(_docLock); }

        /// <summary>Page space to client pixels for the page.</summary>
        public Matrix GetDeviceTransform(int page_num)
        {
            Page p = _doc.GetPage(page_num);
            Common.Matrix2D dm = p.GetDefaultMatrix();
            double l = PageLeft(page_num), t = PageTop(page_num) - _vScroll + p.ShownHeight() * _zoom;
            return new Matrix((float)(_zoom * dm.m_a), (float)(-_zoom * dm.m_b), (float)(_zoom * dm.m_c), (float)(-_zoom * dm.m_d), (float)(_zoom * dm.m_h + l), (float)(-_zoom * dm.m_v + t));
        }

        private void SetCurrent(int n)
        {
            if (n == _current || n < 1) return;
            _current = n;
            _pageProc?.Invoke(n, GetPageCount(), _pageProcData);
        }
        public void SetPageBorderVisibility(bool visible) { _pageBorder = visible; Invalidate(); }
        public void SetDefaultPageColor(Color color) { _pageColor = color; Invalidate(); }
        public void SetBackgroundColor(Color color) { BackColor = color; Invalidate(); }

        public void SetPageViewMode(PageViewMode mode) { _viewMode = mode; UpdateZoom(); Invalidate(); }

        private void UpdateZoom()
        {
            if (_doc == null || _doc.GetPageCount() == 0 || ClientSize.Width <= 0) return;
            Page p = _doc.GetPage(Math.Max(1, _current));
            double fw = (ClientSize.Width - 2 * Gap) / p.ShownWidth(), fh = (ClientSize.Height - 2 * Gap) / p.ShownHeight();
            if (_viewMode == PageViewMode.e_fit_width) _zoom = fw;
            else if (_viewMode == PageViewMode.e_fit_height) _zoom = fh;
            else if (_viewMode == PageViewMode.e_fit_page) _zoom = Math.Min(fw, fh);
            if (_zoom <= 0) _zoom = 1;
        }

        protected override void OnResize(EventArgs e) { UpdateZoom(); base.OnResize(e); Invalidate(); }

        public double GetZoom() => _zoom;
        public bool SetZoom(double zoom) { _zoom = zoom; _viewMode = PageViewMode.e_zoom; Invalidate(); return true; }

        public int GetPageCount() => _doc?.GetPageCount() ?? 0;
        public int GetCurrentPage() => _current;

        public bool SetCurrentPage(int page_num)
        {
            if (page_num < 1 || page_num > GetPageCount()) return false;
            SetCurrent(page_num);
            _vScroll = (int)PageTop(page_num);
            Invalidate();
            return true;
        }

        public bool GotoFirstPage() => SetCurrentPage(1);
        public bool GotoLastPage() => SetCurrentPage(GetPageCount());
        public bool GotoNextPage() => SetCurrentPage(_current + 1);
        public bool GotoPreviousPage() => SetCurrentPage(_current - 1);

        /// <summary>Top of the page in canvas pixels.</summary>
        private double PageTop(int n)
        {
            double y = Gap;
            for (int i = 1; i < n; i++) y += _doc.GetPage(i).ShownHeight() * _zoom + Gap;
            return y;
        }

        public double GetCanvasHeight() { int n = GetPageCount(); return n == 0 ? 0 : PageTop(n) + _doc.GetPage(n).ShownHeight() * _zoom + Gap; }

        public double GetCanvasWidth()
        {
            double w = 0;
            for (int i = 1; i <= GetPageCount(); i++) w = Math.Max(w, _doc.GetPage(i).ShownWidth() * _zoom);
            return w + 2 * Gap;
        }

        public int GetViewWidth() => ClientSize.Width;
        public int GetViewHeight() => ClientSize.Height;
        public int GetVScrollPos() => _vScroll;
        public int GetHScrollPos() => _hScroll;
        public void SetVScrollPos(double pos) { _vScroll = (int)Math.Max(0, pos); SetCurrent(GetPageNumberFromScreenPt(Width / 2.0, 1)); Invalidate(); }
        public void SetHScrollPos(double pos) { _hScroll = (int)Math.Max(0, pos); Invalidate(); }

        private double PageLeft(int n) => Math.Max(Gap, (ClientSize.Width - _doc.GetPage(n).ShownWidth() * _zoom) / 2) - _hScroll;

        public int GetPageNumberFromScreenPt(double x, double y)
        {
            for (int i = 1; i <= GetPageCount(); i++)
            {
                double top = PageTop(i) - _vScroll;
                if (y >= top && y <= top + _doc.GetPage(i).ShownHeight() * _zoom) return i;
            }
            return -1;
        }

        /// <summary>Screen pixel to page point (PDF user space of the page).</summary>
        public void ConvScreenPtToPagePt(ref double x, ref double y, int page_num)
        {
            Page p = _doc.GetPage(page_num);
            double ux = (x - PageLeft(page_num)) / _zoom, uy = p.ShownHeight() - (y - (PageTop(page_num) - _vScroll)) / _zoom;
            Common.Matrix2D inv = p.GetDefaultMatrix().Inverse();
            inv.Mult(ref ux, ref uy);
            x = ux; y = uy;
        }

        public void ConvPagePtToScreenPt(ref double x, ref double y, int page_num)
        {
            Page p = _doc.GetPage(page_num);
            double ux = x, uy = y;
            p.GetDefaultMatrix().Mult(ref ux, ref uy);
            x = PageLeft(page_num) + ux * _zoom;
            y = PageTop(page_num) - _vScroll + (p.ShownHeight() - uy) * _zoom;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            if (_doc == null) return;
            for (int i = 1; i <= GetPageCount(); i++)
            {
                Page p = _doc.GetPage(i);
                RectangleF r = new RectangleF((float)PageLeft(i), (float)(PageTop(i) - _vScroll), (float)(p.ShownWidth() * _zoom), (float)(p.ShownHeight() * _zoom));
                if (r.Bottom < 0 || r.Top > ClientSize.Height) continue;
                using (PDFDraw draw = new PDFDraw(72 * _zoom))
                using (Bitmap b = draw.GetBitmap(p))
                {
                    using (SolidBrush br = new SolidBrush(_pageColor)) e.Graphics.FillRectangle(br, r);
                    e.Graphics.DrawImage(b, r);
                }
                if (_pageBorder) e.Graphics.DrawRectangle(Pens.Black, r.X, r.Y, r.Width, r.Height);
            }
            base.OnPaint(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            SetVScrollPos(Math.Min(Math.Max(0, GetCanvasHeight() - ClientSize.Height), _vScroll - e.Delta));
            base.OnMouseWheel(e);
        }

        public void Print() { PDF.Print.StartPrintJob(_doc, null, "document", string.Empty, null, null, null); }
    }

    public class PrinterMode : IDisposable
    {
        public enum PaperSize { e_custom, e_letter, e_a4 = 9 }
        public enum DuplexMode { e_Duplex_Auto, e_Duplex_None, e_Duplex_LongSide, e_Duplex_ShortSide }
        public enum NUp { e_NUp_1_1, e_NUp_2_1, e_NUp_2_2 }
        public enum NUpPageOrder { e_PageOrder_LeftToRightThenTopToBottom }
        public enum Orientation { e_Orientation_Portrait, e_Orientation_Landscape }
        public enum OutputColor { e_OutputColor_Default, e_OutputColor_Color, e_OutputColor_Grayscale }
        public enum OutputQuality { e_OutputQuality_Default, e_OutputQuality_Draft, e_OutputQuality_Low, e_OutputQuality_Medium, e_OutputQuality_High }
        public enum PrintContentTypes { e_PrintContent_DocumentOnly, e_PrintContent_DocumentAndAnnotations, e_PrintContent_DocumentAndMarkups }

        internal int copies = 1;
        internal bool gray, duplex, landscape;
        internal PaperSize paper = PaperSize.e_a4;

        public void SetAutoCenter(bool autoCenter) { }
        public void SetAutoRotate(bool autoRotate) { }
        public void SetCollation(bool collation) { }
        public void SetCopyCount(int copyCount) { copies = copyCount; }
        public void SetDPI(int dpi) { }
        public void SetDuplexing(DuplexMode mode) { duplex = mode != DuplexMode.e_Duplex_None; }
        public void SetNUp(NUp nup, NUpPageOrder order) { }
        public void SetOrientation(Orientation o) { landscape = o == Orientation.e_Orientation_Landscape; }
        public void SetOutputAnnot(PrintContentTypes t) { }
        public void SetOutputColor(OutputColor c) { gray = c == OutputColor.e_OutputColor_Grayscale; }
        public void SetOutputPageBorder(bool b) { }
        public void SetOutputQuality(OutputQuality q) { }
        public void SetPaperSize(PaperSize p) { paper = p; }
        public void Dispose() { }
    }

    /// <summary>Printing hands the document to CUPS lp; without lp the job is written as a PDF file to the temp folder.</summary>
    public static class Print
    {
        public static void StartPrintJob(PDFDoc in_pdfdoc, string printerName, string jobName, string outputFileName, PageSet pagesToPrint, PrinterMode printerMode, object cancel)
        {
            byte[] pdf = in_pdfdoc.CurrentBytes();
            string file = Path.Combine(PDFNet.TempPath, "printjob-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(file, pdf);
            if (!string.IsNullOrEmpty(outputFileName)) { File.Copy(file, outputFileName, true); return; }
            string args = (string.IsNullOrEmpty(printerName) ? "" : "-d " + Rasteriser.Quote(printerName) + " ") + "-t " + Rasteriser.Quote(jobName ?? "document");
            if (printerMode != null)
            {
                args += " -n " + printerMode.copies;
                if (printerMode.gray) args += " -o ColorModel=Gray";
                if (printerMode.duplex) args += " -o sides=two-sided-long-edge";
                if (printerMode.paper == PrinterMode.PaperSize.e_a4) args += " -o media=A4";
            }
            if (pagesToPrint != null) args += " -P " + pagesToPrint.from + "-" + pagesToPrint.to;
            try
            {
                using (Process p = Process.Start(new ProcessStartInfo("lp", args + " " + Rasteriser.Quote(file)) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardError = true, RedirectStandardOutput = true }))
                {
                    p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode == 0) File.Delete(file);
                }
            }
            catch (Exception) { } // no lp: the job stays in the file
        }
    }
}

// Stand-in for PDFTron PDFNet .NET: text extraction and search with positions, handed on to PdfPig.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UglyToad.PdfPig.Content;

namespace pdftron.PDF
{
    /// <summary>One page's text with the box of every character (null for inserted spaces and line breaks).</summary>
    internal sealed class PageText
    {
        internal readonly StringBuilder text = new StringBuilder();
        internal readonly List<double[]> boxes = new List<double[]>();

        internal static List<PageText> Read(PDFDoc doc, int from, int to)
        {
            List<PageText> pages = new List<PageText>();
            UglyToad.PdfPig.ParsingOptions opt = new UglyToad.PdfPig.ParsingOptions { UseLenientParsing = true };
            if (doc.password != null) opt.Password = doc.password;
            using (UglyToad.PdfPig.PdfDocument pig = UglyToad.PdfPig.PdfDocument.Open(doc.CurrentBytes(), opt))
            {
                if (to < 1 || to > pig.NumberOfPages) to = pig.NumberOfPages;
                if (from < 1) from = 1;
                for (int n = 1; n <= pig.NumberOfPages; n++)
                {
                    PageText pt = new PageText();
                    pages.Add(pt);
                    if (n < from || n > to) continue;
                    UglyToad.PdfPig.Content.Page page = pig.GetPage(n);
                    Letter prev = null;
                    foreach (Letter l in page.Letters)
                    {
                        if (prev != null)
                        {
                            double size = Math.Max(1, prev.PointSize);
                            if (Math.Abs(l.StartBaseLine.Y - prev.StartBaseLine.Y) > size * 0.5) pt.Add("\n", null);
                            else if (l.StartBaseLine.X - prev.EndBaseLine.X > size * 0.15 && prev.Value != " " && l.Value != " ") pt.Add(" ", null);
                        }
                        var r = l.GlyphRectangle;
                        pt.Add(l.Value, new[] { r.Left, r.Bottom, r.Right, r.Bottom, r.Right, r.Top, r.Left, r.Top });
                        prev = l;
                    }
                }
            }
            return pages;
        }

        private void Add(string s, double[] box)
        {
            foreach (char c in s) { text.Append(c); boxes.Add(box); }
        }
    }

    public class TextExtractor : IDisposable
    {
        private string _text = string.Empty;

        public void Begin(Page page)
        {
            PDFDoc doc = (PDFDoc)page.GetSDFObj().doc;
            int n = page.GetIndex();
            _text = PageText.Read(doc, n, n)[n - 1].text.ToString();
        }

        public string GetAsText(bool dehyphen) => _text;
        public void Dispose() { }
    }

    public class TextSearch : IDisposable
    {
        [Flags]
        public enum SearchMode { e_reg_expression = 1, e_case_sensitive = 2, e_whole_word = 4, e_search_up = 8, e_page_stop = 16, e_highlight = 32, e_ambient_string = 64, e_raw_text_search = 128 }
        public enum ResultCode { e_done, e_page, e_found }

        private List<PageText> _pages;
        private Regex _regex;
        private int _page, _pos;

        public bool Begin(PDFDoc doc, string pattern, int mode, int start_page, int end_page)
        {
            SearchMode m = (SearchMode)mode;
            RegexOptions o = (m & SearchMode.e_case_sensitive) != 0 ? RegexOptions.None : RegexOptions.IgnoreCase;
            try
            {
                _regex = new Regex((m & SearchMode.e_reg_expression) != 0 ? pattern : Regex.Escape(pattern), o);
                _pages = PageText.Read(doc, start_page, end_page);
            }
            catch (Exception) { return false; }
            _page = 0;
            _pos = 0;
            return true;
        }

        public ResultCode Run(ref int page_num, ref string result_str, ref string ambient_str, Highlights hlts)
        {
            while (_pages != null && _page < _pages.Count)
            {
                PageText pt = _pages[_page];
                Match match = _pos <= pt.text.Length ? _regex.Match(pt.text.ToString(), _pos) : Match.Empty;
                if (match.Success && match.Length > 0)
                {
                    _pos = match.Index + match.Length;
                    page_num = _page + 1;
                    result_str = match.Value;
                    string all = pt.text.ToString();
                    int a = Math.Max(0, all.LastIndexOf('\n', match.Index) + 1);
                    int e = all.IndexOf('\n', _pos);
                    ambient_str = all.Substring(a, (e < 0 ? all.Length : e) - a);
                    hlts?.Set(page_num, Quads(pt, match.Index, match.Length));
                    return ResultCode.e_found;
                }
                _page++;
                _pos = 0;
            }
            return ResultCode.e_done;
        }

        /// <summary>One quad per line of the match, joining the character boxes.</summary>
        private static List<double[]> Quads(PageText pt, int start, int len)
        {
            List<double[]> quads = new List<double[]>();
            double[] cur = null;
            for (int i = start; i < start + len; i++)
            {
                double[] b = pt.boxes[i];
                if (b == null) { if (pt.text[i] == '\n' && cur != null) { quads.Add(cur); cur = null; } continue; }
                if (cur == null) cur = (double[])b.Clone();
                else
                {
                    double x1 = Math.Min(cur[0], b[0]), y1 = Math.Min(cur[1], b[1]), x2 = Math.Max(cur[2], b[2]), y2 = Math.Max(cur[5], b[5]);
                    cur = new[] { x1, y1, x2, y1, x2, y2, x1, y2 };
                }
            }
            if (cur != null) quads.Add(cur);
            return quads;
        }

        public void Dispose() { }
    }

    public class Highlights : IDisposable
    {
        private List<double[]> _quads = new List<double[]>();
        private int _i;

        internal void Set(int page, List<double[]> quads) { _quads = quads; _i = 0; }

        public void Begin(PDFDoc doc) { _i = 0; }
        public bool HasNext() => _i < _quads.Count;
        public void Next() { _i++; }
        public double[] GetCurrentQuads() => _quads[_i];
        public void Dispose() { }
    }
}

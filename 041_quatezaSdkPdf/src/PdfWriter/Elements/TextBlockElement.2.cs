using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using pdftron.Common;
using pdftron.PDF;
using pdftron.SDF;
using quateza.Sdk.ImageProcessing;
using quateza.Sdk.Utilities.Types;
using Font = pdftron.PDF.Font;
using FontStyle = System.Drawing.FontStyle;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    /// <summary>
    /// Lays text out into lines held in _textElements when the size is calculated, then draws those
    /// lines. Drawing relies on that list, so the size must be calculated first.
    /// </summary>
    public class TextBlockElement : AbstractBaseElement
    {
        #region Properties
        /// <summary>
        /// A value indicating whether text is written to an existing text block
        /// text block must be started with <see cref="CreateTextBegin"/>
        /// and ended with <see cref="CreateTextEnd"/>
        /// </summary>
        public bool WriteToExistingTextBlock { get; set; }

        /// <summary>
        /// font size of the text
        /// </summary>
        public int FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        /// <summary>
        /// font type of the text
        /// </summary>
        public bool Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }

        /// <summary>
        /// italic font style
        /// </summary>
        public bool Italic
        {
            get { return _italic; }
            set { _italic = value; }
        }

        /// <summary>
        /// word wrap at end of each line
        /// </summary>
        public bool WordWrap
        {
            get { return _wordWrap; }
            set { _wordWrap = value; }
        }

        /// <summary>
        /// shorten long words
        /// </summary>
        public bool ShortenWord
        {
            get { return _shortenWord; }
            set { _shortenWord = value; }
        }

        /// <summary>
        /// strip words if to long and no room is available
        /// </summary>
        public bool StripWord
        {
            get { return _stripTooLongWords; }
            set { _stripTooLongWords = value; }
        }

        /// <summary>
        /// horizontal text alignment
        /// </summary>
        public HorizontalAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        /// <summary>
        /// additional space between lines
        /// </summary>
        public int Leading
        {
            get { return _leading; }
            set { _leading = value; }
        }

        /// <summary>
        /// Height of one text line
        /// </summary>
        public double LineHeight
        {
            // Vertical step between baselines, e.g. FontSize 9 with Leading 2 gives 11.
            get { return FontSize + Leading; }
        }

        /// <summary>
        /// Value if color space of text show be adopted to PDF/A specification
        /// </summary>
        public bool PdfACompliantColorSpace
        {
            get { return _pdfACompliantColorSpace; }
            set { _pdfACompliantColorSpace = value; }
        }

        /// <summary>
        /// Number of calculated text lines, only valid after <see cref="DrawToPage"/> is called
        /// </summary>
        public int NumberOfCalculatedLines
        {
            // Counts the lines stored by the last size calculation. It stays at 0 until then.
            get { return _textElements.Count; }
        }

        /// <summary>
        /// The current font family
        /// </summary>
        public string FontFamily
        {
            get { return _font?.GetName(); }
        }
        #endregion

        #region Private members
        private readonly List<TextElement> _textElements = new List<TextElement>();

        private int _fontSize = 9;

        private bool _bold = false;

        private bool _italic = false;

        private bool _wordWrap = true;

        private bool _shortenWord = false;

        private bool _stripTooLongWords = false;

        private HorizontalAlignment _alignment = HorizontalAlignment.Left;

        private int _leading = 0;

        private bool _pdfACompliantColorSpace;

        private Font _font;

        private bool _isStandardFont;

        private readonly string _text;

        private readonly FontCache _fontCache;

        #endregion

        #region Constructors
        /// <summary>
        /// create a text block element using a font of the font cache
        /// </summary>
        /// <param name="fontCache"></param>
        /// <param name="text">text to write</param>
        /// <param name="maxLineWidth">maximal line width of text</param>
        public TextBlockElement(FontCache fontCache, string text, double maxLineWidth)
            : base(maxLineWidth)
        {
            _fontCache = fontCache ?? throw new ArgumentNullException(nameof(fontCache));
            _text = text;
        }

        /// <summary>
        /// create a text block element using a custom font
        /// </summary>
        /// <param name="font">font to use</param>
        /// <param name="text">text to write</param>
        /// <param name="maxLineWidth">maximal line width of text</param>
        public TextBlockElement(Font font, string text, double maxLineWidth)
            : base(maxLineWidth)
        {
            _font = font ?? throw new ArgumentNullException(nameof(font));
            _text = text;
        }

        /// <summary>
        /// Create a text block element with predefined size and position
        /// </summary>
        /// <param name="fontCache"></param>
        /// <param name="text"></param>
        /// <param name="size"></param>
        /// <param name="position"></param>
        /// <param name="leading"></param>
        public TextBlockElement(FontCache fontCache, string text, SizeD size, PointD position, int leading) : base(size, position)
        {
            _text = text;
            Leading = leading;
            _fontCache = fontCache ?? throw new ArgumentNullException(nameof(fontCache));
        }
        #endregion

        #region Private methods
        private void InitFont()
        {
            // A font is taken from the cache only when none is set yet. Once set, later changes to
            // Bold, Italic or FontSize do not select another cached font, though FontSize still
            // scales the runs.
            if (_font == null)
            {
                var fontStyle = FontStyle.Regular;
                if (Bold)
                    fontStyle |= FontStyle.Bold;
                if (Italic)
                    fontStyle |= FontStyle.Italic;

                _font = _fontCache.GetCachedFont(fontStyle, FontSize);
            }

            // Evaluated on every call, also for a font given in the constructor. It decides
            // between CreateTextRun and CreateUnicodeTextRun everywhere below.
            _isStandardFont = _font.GetStandardType1FontType() != 14;
        }

        private Element CreateTextElement(PDFDoc doc, string text, bool isStandardFont, ElementBuilder elementBuilder)
        {
            // A null text gives no element. CalculateTextLength turns that into width 0, which is
            // how running past the last word is measured.
            if (text == null)
                return null;
            var textElement = isStandardFont ? elementBuilder.CreateTextRun(text) : elementBuilder.CreateUnicodeTextRun(text);

            var gstate = textElement.GetGState();

            // Fill colour space is the ICC profile when PdfACompliantColorSpace is set, and device
            // RGB otherwise.
            using (var textColor = PdfUtilities.ToColorPt(Color))
            using (var colorSpace = PdfACompliantColorSpace ? PdfUtilities.LoadIccColorSpace(doc) : ColorSpace.CreateDeviceRGB())
            {
                gstate.SetFillColorSpace(colorSpace);
                gstate.SetFillColor(textColor);
                gstate.SetFont(_font, FontSize);
            }

            return textElement;
        }

        private double CalculateTextLength(PDFDoc doc, string text, bool isStandardFont, ElementBuilder elementBuilder)
        {
            var textElement = CreateTextElement(doc, text, isStandardFont, elementBuilder);
            return textElement?.GetTextLength() ?? 0.0;
        }


        /// <summary>
        /// Grows a prefix of the word one character at a time, starting at currentWordStart, for as
        /// long as the next longer prefix measures narrower than the available width. At least one
        /// character is always returned, even if it alone is too wide. With ShortenWord every
        /// candidate carries the ellipsis, so the ellipsis counts toward the width.
        /// </summary>
        private string CutTooLongWords(string word, double availableLineWidth, int wordLength, bool isStandardFont, ElementBuilder elementBuilder, ref double lineWidth, ref int currentWordStart)
        {
            var sizedString = 1;
            var cutWord = word.Substring(currentWordStart, sizedString);
            if (ShortenWord)
                cutWord = cutWord + "…";

            // The prefix never reaches the full length, e.g. a 6-character word yields at most 5
            // characters.
            while (sizedString < wordLength - 1)
            {
                var longerWord = word.Substring(currentWordStart, sizedString + 1);
                if (ShortenWord)
                    longerWord = longerWord + "…";

                double widthLongerWord = (isStandardFont
                    ? elementBuilder.CreateTextRun(longerWord)
                    : elementBuilder.CreateUnicodeTextRun(longerWord)).GetTextLength();

                if (widthLongerWord < availableLineWidth)
                {
                    cutWord = longerWord;
                    lineWidth = widthLongerWord;
                    sizedString++;
                }
                else
                {
                    // With ShortenWord, StripWord or no wrapping, the rest of the word is dropped.
                    // Otherwise the start moves only past the cut part, so the remainder continues
                    // on the next line.
                    if (ShortenWord || StripWord || !WordWrap)
                        currentWordStart += wordLength;
                    else
                        currentWordStart += cutWord.Length;
                    return cutWord;
                }
            }

            if (ShortenWord || StripWord)
                currentWordStart += wordLength;
            else
                currentWordStart += cutWord.Length;

            return cutWord;

        }

        /// <summary>
        /// Returns the candidate line from currentWordStart up to break i, so it can span several
        /// words. For "ab cd ef" with breaks 2, 5, 8, start 0 and i 1, the result is "ab cd".
        /// Returns null past the last break or at the end of the text.
        /// </summary>
        private static string GetNextWord(string text, List<int> wordPositions, int currentWordStart, int i)
        {
            if (i > wordPositions.Count - 1 || currentWordStart >= text.Length)
                return null;

            return text.Substring(currentWordStart, wordPositions[i] - currentWordStart);
        }

        /// <summary>
        /// Also sets the text-object leading to the full line height.
        /// </summary>
        private Element CreateTextBegin(ElementBuilder elementBuilder)
        {
            InitFont();

            // Begin a text element...
            var element = elementBuilder.CreateTextBegin(_font, FontSize);
            element.GetGState().SetLeading(FontSize + Leading);

            return element;
        }

        /// <summary>
        /// This overload also begins the writer: on the document when page is null (appearance),
        /// otherwise on the page. The two-argument overload only writes.
        /// </summary>
        private void WriteElement(ElementWriter elementWriter, PDFDoc doc, Page page, Element element)
        {
            if (page == null)
                elementWriter.Begin(doc);
            else 
                elementWriter.Begin(page);

            elementWriter.WriteElement(element);
        }

        /// <summary>
        /// The alignment offset is applied only when the line is narrower than the maximum; wider
        /// lines stay at 0. With a maximum of 100 and a width of 60, Right gives 40 and Center
        /// gives 20.
        /// </summary>
        private void AddTextElement(double wordWidth, string word, double maxLineWidth)
        {
            double offsetX = 0;
            if (wordWidth < maxLineWidth)
            {
                switch (Alignment)
                {
                    case HorizontalAlignment.Left:
                        break;
                    case HorizontalAlignment.Right:
                        offsetX = maxLineWidth - wordWidth;
                        break;
                    case HorizontalAlignment.Center:
                        offsetX = (maxLineWidth - wordWidth) / 2;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            _textElements.Add(new TextElement()
            {
                OffsetX = offsetX,
                Text = word,
                TextLength = wordWidth
            });
        }

        private Element CreateTextEndElement(ElementBuilder elementBuilder)
        {
            return elementBuilder.CreateTextEnd();
        }

        private void WriteElement(ElementWriter elementWriter, Element element)
        {
            elementWriter.WriteElement(element);
        }

        private void WriteEndOfObj(ElementWriter elementWriter)
        {
            elementWriter.End();
        }

        /// <summary>
        /// Greedy wrapping of one source line. The line is extended word by word while its measured
        /// width stays below maxLineWidth. When the next word does not fit, the current line is
        /// emitted, or cut when even it is too wide. wordPositions must end with the text length.
        /// </summary>
        private void CalculateElementSize(PDFDoc doc, string text, List<int> wordPositions, double maxLineWidth, ElementBuilder elementBuilder)
        {
            var currentWordStart = 0;
            var currentWord = 0;
            var lineText = GetNextWord(text, wordPositions, currentWordStart, currentWord);
            var lineWidth = CalculateTextLength(doc, lineText, _isStandardFont, elementBuilder);

            do
            {
                string newLineText = GetNextWord(text, wordPositions, currentWordStart, currentWord + 1);
                double newLineWidth = CalculateTextLength(doc, newLineText, _isStandardFont, elementBuilder);
                if (newLineText != null && newLineWidth < maxLineWidth)
                {
                    lineText = newLineText;
                    lineWidth = newLineWidth;
                    currentWord++;
                }
                else
                {
                    // Reached when even the first segment from currentWordStart is wider than the
                    // maximum.
                    if (lineWidth > maxLineWidth)
                    {
                        lineText = CutTooLongWords(text, maxLineWidth, lineText.Length, _isStandardFont,
                            elementBuilder, ref lineWidth, ref currentWordStart);

                        AddTextElement(lineWidth, lineText, maxLineWidth);

                        // After a shortened or stripped word, skip the following spaces and move
                        // the word index past the new start.
                        if (ShortenWord || StripWord)
                            FindNextStart(text, wordPositions, ref currentWordStart, ref currentWord);

                        lineText = GetNextWord(text, wordPositions, currentWordStart, currentWord);
                        lineWidth = CalculateTextLength(doc, lineText, _isStandardFont, elementBuilder);
                    }
                    else
                    {
                        AddTextElement(lineWidth, lineText, maxLineWidth);

                        // Without WordWrap only the first line of this source line is kept. This
                        // branch is reached only when StripWord or ShortenWord is set, because the
                        // caller routes the other no-wrap cases to a single line.
                        if (!WordWrap)
                            return;

                        // The next line starts at the break after the last fitted word. For a
                        // space this points at the space, which FindNextStart skips. For '-', '@',
                        // '_' and '.' it points just after that character.
                        currentWordStart = wordPositions[currentWord];
                        FindNextStart(text, wordPositions, ref currentWordStart, ref currentWord);

                        lineText = GetNextWord(text, wordPositions, currentWordStart, currentWord);
                        lineWidth = CalculateTextLength(doc, lineText, _isStandardFont, elementBuilder);
                    }
                }
            } while (lineText != null);
        }

        /// <summary>
        /// Skips whitespace but never past the last character. It then advances the word index at
        /// least once, and on until the break is not before the start, stopping at the last index.
        /// </summary>
        private static void FindNextStart(string text, List<int> wordPositions, ref int currentWordStart, ref int currentWord)
        {
            // skip spaces
            while (currentWordStart < text.Length - 1 && string.IsNullOrWhiteSpace(text.Substring(currentWordStart, 1)))
            {
                currentWordStart++;
            }

            currentWord++;
            while (currentWord < wordPositions.Count - 1 && wordPositions[currentWord] < currentWordStart)
            {
                currentWord++;
            }
        }

        /// <summary>
        /// With cs set, the point is converted by ToPdfPoint and the page rotation is applied, so
        /// page must not be null. Otherwise x and y are used as they are.
        /// </summary>
        private Matrix2D GetElementMatrix(Page page, double x, double y, bool cs)
        {
            var matrix2D = new Matrix2D(1, 0, 0, 1, 0, 0);
            if (cs)
            {
                var offset = PdfUtilities.ToPdfPoint(page, new PointD(x, y));
                matrix2D.Translate(offset.x, offset.y);
            }
            else
                matrix2D.Translate(x, y);

            if (cs)
            {
                PdfUtilities.ApplyRotationToMatrix(page, ref matrix2D);
            }

            return matrix2D;
        }

        private void DrawToPageOrAppearance(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder, int start, int num, bool useAp)
        {
            InitFont();

            // The first baseline sits one ascent below Position.Y. Ascent is in 1/1000 em, so an
            // ascent of 700 at size 9 moves the baseline down 6.3.
            double y = Position.Y - (Math.Abs(_font?.GetAscent() ?? 1000) / 1000.0 * FontSize);
            double x = Position.X;

            if (!WriteToExistingTextBlock)
            {
                // Begin a text element...
                Element beginTextElement = CreateTextBegin(elementBuilder);
                WriteElement(elementWriter, useAp ? doc : null, useAp ? null : page, beginTextElement);
            }

            // The end is clamped to the stored line count; start is used as given.
            var to = Math.Min(_textElements.Count, start + num);
            for (int i = start; i < to; ++i)
            {
                var line = _textElements[i];
                Element element = CreateTextElement(doc, line.Text, _isStandardFont, elementBuilder);
                // Each line is placed by its own matrix and y is stepped by hand, so this leading
                // only affects the text-new-line operator.
                element.GetGState().SetLeading(Leading);

                // compose final matrix
                using (var txtMat = GetElementMatrix(page, x + line.OffsetX, y, useAp))
                    element.SetTextMatrix(txtMat);

                y -= FontSize + Leading;

                WriteElement(elementWriter, element);
                WriteElement(elementWriter, elementBuilder.CreateTextNewLine());
            }

            // With WriteToExistingTextBlock, the caller owns begin and end through the public
            // CreateTextBegin and CreateTextEnd.
            if (!WriteToExistingTextBlock)
            {
                // For appearances only the text end is written and the writer is not ended here.
                // On a page, CreateTextEnd also ends the writer.
                if (useAp)
                {
                    Element endTextElement = CreateTextEndElement(elementBuilder);
                    WriteElement(elementWriter, endTextElement);
                }
                else
                    CreateTextEnd(elementBuilder, elementWriter);
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Add this element to a page.
        /// This function creates <see cref="Element"/>s, sets <see cref="AbstractBaseElement.CalculatedSize"/> and calls <see cref="AbstractBaseElement.WriteCalculatedElements"/>.
        /// </summary>
        /// <param name="doc">The <see cref="PDFDoc"/> containg the <paramref name="page"/></param>
        /// <param name="page">The <see cref="Page"/> the elements should be drawn to</param>
        /// <param name="elementWriter"><see cref="ElementWriter"/> to be used to write the elements to the <paramref name="page"/></param>
        /// <param name="elementBuilder"><see cref="ElementBuilder"/> to be used to create the elements</param>
        /// <returns>The size of the element</returns>
        public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            // Reset before measuring so the text runs are built from a fresh builder state.
            elementBuilder.Reset();

            // Fills _textElements, which the following draw iterates.
            RectangleD size = CalculateElementSize(doc, page, elementWriter, elementBuilder);

            DrawToPageOrAppearance(doc, page, elementWriter, elementBuilder, 0, _textElements.Count, false);

            return size;
        }

        /// <summary>
        /// Add this element to a page.
        /// This function creates <see cref="Element"/>s, sets <see cref="AbstractBaseElement.CalculatedSize"/> and calls <see cref="AbstractBaseElement.WriteCalculatedElements"/>.
        /// </summary>
        /// <param name="doc">The <see cref="PDFDoc"/> containg the <paramref name="page"/></param>
        /// <param name="page">The <see cref="Page"/> the elements should be drawn to</param>
        /// <param name="elementWriter"><see cref="ElementWriter"/> to be used to write the elements to the <paramref name="page"/></param>
        /// <param name="elementBuilder"><see cref="ElementBuilder"/> to be used to create the elements</param>
        /// <returns>The size of the element</returns>
        public RectangleD DrawToAppearance(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            elementBuilder.Reset();

            RectangleD size = CalculateElementSize(doc, page, elementWriter, elementBuilder);

            DrawToPageOrAppearance(doc, page, elementWriter, elementBuilder, 0, _textElements.Count, true);

            return size;
        }

        /// <summary>
        /// creates a new <see cref="Element"/> with begins a new Text Object for multiple text blocks
        /// </summary>
        /// <param name="page">The <see cref="Page"/> the elements should be drawn to</param>
        public void CreateTextBegin(Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            Element element = CreateTextBegin(elementBuilder);
            WriteElement(elementWriter, null, page, element);
        }

        /// <summary>
        /// Add the text end <see cref="Element"/> to the page
        /// </summary>
        /// <param name="elementBuilder"></param>
        /// <param name="elementWriter"></param>
        public void CreateTextEnd(ElementBuilder elementBuilder, ElementWriter elementWriter)
        {
            Element element = CreateTextEndElement(elementBuilder);
            WriteElement(elementWriter, element);
            WriteEndOfObj(elementWriter);
        }

        /// <summary>
        /// Draws the previously calculated <see cref="Element"/>s to the page.
        /// </summary>
        /// <param name="doc">The <see cref="PDFDoc"/> containg the <paramref name="page"/></param>
        /// <param name="page">The <see cref="Page"/> the elements should be drawn to</param>
        /// <param name="elementWriter"><see cref="ElementWriter"/> to be used to write the elements to the <paramref name="page"/></param>
        /// <param name="elementBuilder"><see cref="ElementBuilder"/> to be used to create the elements</param>
        public override void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            WriteCalculatedElements(doc, page, elementWriter, elementBuilder, 0, _textElements.Count);
        }

        /// <summary>
        /// Draws the previously calculated <see cref="Element"/>s to the page.
        /// </summary>
        /// <param name="doc">The <see cref="PDFDoc"/> containg the <paramref name="page"/></param>
        /// <param name="page">The <see cref="Page"/> the elements should be drawn to</param>
        /// <param name="elementWriter"><see cref="ElementWriter"/> to be used to write the elements to the <paramref name="page"/></param>
        /// <param name="elementBuilder"><see cref="ElementBuilder"/> to be used to create the elements</param>
        /// <param name="startLine">First line to draw to the page</param>
        /// <param name="numberOfLines">Number of lines to draw</param>
        public void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder, int startLine, int numberOfLines)
        {
            DrawToPageOrAppearance(doc, page, elementWriter, elementBuilder, startLine, numberOfLines, false);
        }

        /// <summary>
        /// Calculate the size the text element would occupy on a page.
        /// Must be run before <see cref="AbstractBaseElement.WriteCalculatedElements"/> or <see cref="DrawToPage"/>
        /// to properly set <see cref="AbstractBaseElement.CalculatedSize"/> and <see cref="_textElements"/>
        /// </summary>
        /// <param name="doc">The <see cref="PDFDoc"/> containg the <paramref name="page"/></param>
        /// <param name="page">The <see cref="Page"/> used for final layouting</param>
        /// <param name="elementWriter"><see cref="ElementWriter"/> to be used to write the elements to the <paramref name="page"/></param>
        /// <param name="elementBuilder"><see cref="ElementBuilder"/> to be used to create the elements</param>
        /// <returns>The size of the element</returns>
        public override RectangleD CalculateElementSize(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {

            if (FontSize <= 0)
            {
                throw new ArgumentException("Fontsize must be greater than 0", nameof(FontSize));
            }

            // Null or empty text yields a zero-sized rectangle at Position and no line
            // calculation.
            if (string.IsNullOrEmpty(_text))
                return new RectangleD(Position, new SizeD(0, 0));

            _textElements.Clear();

            // Removing CR makes CRLF and LF equivalent. Each source line is wrapped on its own,
            // and empty lines are kept and take up a line.
            var textLines = _text.Replace("\r", "").Split(new[] { '\n' }, StringSplitOptions.None);
            InitFont();

            Element textElement = CreateTextBegin(elementBuilder);

            foreach (var textLine in textLines)
            {
                // A space breaks at its own index, so it starts the next segment and is later
                // skipped. '-', '@', '_' and '.' break after themselves and stay on the earlier
                // line, e.g. "a-b c" gives breaks 2 and 3.
                var wordPositions = textLine.ToCharArray().Select((c, i) => c.Equals(' ') ? i : (new HashSet<char>
                {
                    '-',
                    '@',
                    '_',
                    '.'
                }.Contains(c) ? i + 1 : -1)).Where(a => a >= 0).ToList();

                var lineWidth = (_isStandardFont ? elementBuilder.CreateTextRun(textLine) : elementBuilder.CreateUnicodeTextRun(textLine)).GetTextLength();
                // A line that fits, or any line when wrapping, stripping and shortening are all
                // off, is stored whole, even if too wide.
                if (lineWidth < MaxLineWidth || (!(WordWrap || StripWord || ShortenWord)))
                {
                    AddTextElement(lineWidth, textLine, MaxLineWidth);
                }
                else
                {
                    // The final break at the line end lets the last word be reached.
                    wordPositions.Add(textLine.Length);
                    CalculateElementSize(doc, textLine, wordPositions, MaxLineWidth, elementBuilder);
                }
            }

            textElement = CreateTextEndElement(elementBuilder);

            // final drawing size of element
            double sizeWidth = _textElements.Max(a => a.TextLength + a.OffsetX);
            // E.g. 3 lines at size 9 with leading 2 give a height of 33.
            CalculatedSize = new SizeD(sizeWidth, _textElements.Count * LineHeight);

            // Position is the top-left corner, so the rectangle's origin lies one height below it.
            var rect = new RectangleD(
                new PointD(Position.X, Position.Y - CalculatedSize.Height),
                CalculatedSize
            );

            return rect;
        }

        #endregion
    }

    /// <summary>
    /// Element to hold <see cref="TextBlockElement"/> attributes
    /// </summary>
    public class TextElement
    {
        /// <summary>
        /// X Offset from original position
        /// </summary>
        public double OffsetX { get; set; }

        /// <summary>
        /// Text of this element
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Length of text
        /// </summary>
        public double TextLength { get; set; }
    }

}

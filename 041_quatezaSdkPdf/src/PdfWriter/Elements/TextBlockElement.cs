using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using pdftron.Common;
using pdftron.PDF;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.Types;
using Font = pdftron.PDF.Font;

namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    /// <summary>
    /// Represents a textBlock that is written to a PDF
    /// </summary>
    public class TextBlockElement : AbstractBaseElement
    {
        #region Properties

        /// <summary>
        /// Writes the Text to the existing Textblock without a prefix or suffix
        /// </summary>
        public bool WriteToExistingTextBlock { get; set; } = false;

        /// <summary>
        /// The Size of the Text 
        /// </summary>
        public int FontSize { get; set; } = 9;

        /// <summary>
        /// Defines if the Text is written in Bold Format
        /// </summary>
        public bool Bold { get; set; } = false;

        /// <summary>
        /// Defines if the Text is written in Italic Format
        /// </summary>
        public bool Italic { get; set; } = false;

        /// <summary>
        /// Defines if the Text will be wrapped into next line or be written to next line
        /// </summary>
        public bool WordWrap { get; set; } = true;

        /// <summary>
        /// Defines if Words should be shortened when the word exceeds the lineWidth
        /// </summary>
        public bool ShortenWord { get; set; } = false;

        /// <summary>
        /// Defines if Words should be removed when the word exceeds the lineWidth
        /// </summary>
        public bool StripWord { get; set; } = false;

        /// <summary>
        /// The horizontal alignment of the Text
        /// </summary>
        public HorizontalAlignment Alignment { get; set; } = HorizontalAlignment.Left;

        /// <summary>
        /// The leading between the lines
        /// </summary>
        public int Leading { get; set; } = 0;

        /// <summary>
        /// The Height of a Line
        /// </summary>
        public double LineHeight => FontSize + Leading;

        /// <summary>
        /// If the Colorspace is RGB our CMYK
        /// </summary>
        public bool PdfACompliantColorSpace { get; set; } = false;

        /// <summary>
        /// The number of calculated lines
        /// </summary>
        public int NumberOfCalculatedLines => _calculatedLines.Count;

        /// <summary>
        /// The Family of the Font
        /// </summary>
        public string FontFamily => _font?.GetName();

        #endregion

        #region Fields

        private readonly FontCache _fontCache;
        private Font _font;

        private bool _overrideTextUnicode;

        private readonly string _text;
        private readonly List<TextElement> _calculatedLines = new List<TextElement>();
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new TextBox
        /// </summary>
        /// <param name="fontCache">The cache to retrieve the font from</param>
        /// <param name="text">The text that should be written</param>
        /// <param name="maxLineWidth">The maximal allowed width of one line element</param>
        public TextBlockElement(FontCache fontCache, string text, double maxLineWidth) : base(maxLineWidth)
        {
            // The font is looked up in the cache on first use, from Bold, Italic and FontSize at
            // that time.
            _fontCache = fontCache ?? throw new ArgumentNullException(nameof(fontCache));
            _text = text;

        }
        /// <summary>
        /// Creates a new TextBox
        /// </summary>
        /// <param name="font">The Font that will be used to write the text</param>
        /// <param name="text">The text that should be written</param>
        /// <param name="maxLineWidth">The maximal allowed width of one line element.</param>
        /// In special cases, the text element size can be bigger since a single word can't be chopped.
        public TextBlockElement(Font font, string text, double maxLineWidth) : base(maxLineWidth)
        {
            // The font is used as given, so Bold, Italic and the font cache play no part. FontSize
            // still sets the drawn size.
            _font = font ?? throw new ArgumentNullException(nameof(font));
            _text = text;
        }

        /// <summary>
        /// Creates a new TextBox
        /// </summary>
        /// <param name="fontCache">The Font that will be used to write the text</param>
        /// <param name="text">The text that should be written</param>
        /// <param name="size">The maximal/minimal size of the written text.
        /// The height is used as the minimal Height.
        /// The width is used to calculate the width of the written text.
        /// The minWidth should be set to 0 for dynamic width-calculations 
        /// The height is not allowed to be 0</param>
        /// <param name="position">where should that box be positioned in the pdf</param>
        /// <param name="leading">The Leading</param>
        public TextBlockElement(FontCache fontCache, string text, SizeD size, PointD position, int leading) : base(size, position)
        {
            _text = text;
            Leading = leading;
            _fontCache = fontCache ?? throw new ArgumentNullException(nameof(fontCache));
        }
        #endregion

        #region Private Functions
        private void DetermineFont()
        {
            // The font is resolved once and kept. Later changes to Bold, Italic or FontSize do not
            // pick another cached font, though FontSize still sets the drawn size.
            if (_font == null)
            {
                var fontStyle = new FontStyle();
                if (Bold) fontStyle |= FontStyle.Bold;
                if (Italic) fontStyle |= FontStyle.Italic;

                _font = _fontCache.GetCachedFont(fontStyle, FontSize);
            }

            // Fonts that are not standard Type 1 fonts get Unicode text runs, both for measuring
            // and for writing.
            _overrideTextUnicode = _font.GetStandardType1FontType() == Font.StandardType1Font.e_null;
        }

        private Element GetWritableTextElement(PDFDoc doc, string text, bool writeUnicode, ElementBuilder elementBuilder, bool skipTextMatrix)
        {
            if (text == null)
            {
                return null;
            }

            Element element = writeUnicode ? elementBuilder.CreateUnicodeTextRun(text) : elementBuilder.CreateTextRun(text);
            // With skipTextMatrix the run carries no fill colour or font of its own and uses the
            // state already set in the text object.
            if (!skipTextMatrix)
            {
                GState gs = element.GetGState();
                using (var colorPt = PdfNetUtils.ToColorPt(Color))
                using (ColorSpace cs = PdfACompliantColorSpace ? PdfNetUtils.GetRgbColorSpace(doc) : ColorSpace.CreateDeviceRGB())
                {
                    gs.SetFillColorSpace(cs);
                    gs.SetFillColor(colorPt);
                    gs.SetFont(_font, FontSize);
                }
            }
            return element;
        }

        private double GetTextLength(PDFDoc doc, string text, bool writeUnicode, ElementBuilder elementBuilder)
        {
            Element textElement = GetWritableTextElement(doc, text, writeUnicode, elementBuilder, false);
            return textElement?.GetTextLength() ?? 0;
        }

        private string NextWorkingText(string text, double maxLineWidth, int shortenIndicatorLength, bool writeUnicode, ElementBuilder elementBuilder, ref double textLength, ref int nextSpan)
        {
            int i = 1;
            string workingText = text.Substring(nextSpan, i);

            if (ShortenWord)
            {
                workingText += "…";
            }

            // The prefix grows one character at a time while it, plus the ellipsis when
            // shortening, measures under maxLineWidth. It never grows past shortenIndicatorLength
            // - 1 characters.
            while (i < shortenIndicatorLength - 1)
            {
                string oneMoreCharPlease = text.Substring(nextSpan, i + 1);
                if (ShortenWord)
                {
                    oneMoreCharPlease += "…";
                }

                double oneMoreCharLength = writeUnicode ? elementBuilder.CreateUnicodeTextRun(oneMoreCharPlease).GetTextLength()
                                                        : elementBuilder.CreateTextRun(oneMoreCharPlease).GetTextLength();
                if (oneMoreCharLength < maxLineWidth)
                {
                    workingText = oneMoreCharPlease;
                    textLength = oneMoreCharLength;
                    i++;
                }
                else
                {
                    // Shortening, stripping or no word wrap skip the whole over-wide chunk. Plain
                    // wrapping advances only by the characters taken, so the remainder starts the
                    // next line.
                    if (ShortenWord || StripWord || !WordWrap)
                    {
                        nextSpan += shortenIndicatorLength;
                    }
                    else
                    {
                        nextSpan += workingText.Length;
                    }
                    return workingText;
                }
            }

            if (ShortenWord || StripWord)
            {
                nextSpan += shortenIndicatorLength;
            }
            else
            {
                nextSpan += workingText.Length;
            }
            return workingText;
        }

        private static string Text(string text, List<int> spanIndices, int start, int spanNr)
        {
            // Returns null once the break counter is past the last break point or start has
            // reached the end of the text; that ends the layout loop.
            if (spanNr > spanIndices.Count - 1 || start >= text.Length)
            {
                return null;
            }

            return text.Substring(start, spanIndices[spanNr] - start);
        }

        private Element CreateTextBegin(ElementBuilder elementBuilder)
        {
            DetermineFont();
            Element element = elementBuilder.CreateTextBegin(_font, FontSize);
            // The leading equals LineHeight, FontSize + Leading.
            element.GetGState().SetLeading(FontSize + Leading);
            return element;
        }

        private void WriteTextBegin(ElementWriter elementWriter, PDFDoc doc, Page page, Element element)
        {
            if (page == null)
                elementWriter.Begin((pdftron.SDF.SDFDoc)doc);
            else
                elementWriter.Begin(page);
            elementWriter.WriteElement(element);
        }

        private void SaveCalculatedTextElement(string text, double textLength)
        {
            var offsetX = 0d;

            // Lines as wide as or wider than MaxLineWidth stay at the left edge. With MaxLineWidth
            // 100 and text 60, centering gives offset 20 and right alignment gives 40.
            if (textLength < MaxLineWidth)
            {
                switch (Alignment)
                {
                    case HorizontalAlignment.Left:
                        break;
                    case HorizontalAlignment.Right:
                        offsetX = MaxLineWidth - textLength;
                        break;
                    case HorizontalAlignment.Center:
                        offsetX = (MaxLineWidth - textLength) / 2;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            _calculatedLines.Add(new TextElement()
            {
                OffsetX = offsetX,
                Text = text,
                TextLength = textLength
            });
        }

        private Element CreateTextEnd(ElementBuilder elementBuilder)
        {
            var element = elementBuilder.CreateTextEnd();
            return element;
        }

        private void WriteTextEnd(ElementWriter elementWriter, Element element)
        {
            elementWriter.WriteElement(element);
        }

        private void WriteTextStreamEnd(ElementWriter elementWriter)
        {
            elementWriter.End();
        }

        /// <summary>
        /// Calculates the text width and every text block
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="text"></param>
        /// <param name="spanIndices"></param>
        /// <param name="maxLineWidth"></param>
        /// <param name="elementBuilder"></param>
        private void CalculateTextElements(PDFDoc doc, string text, List<int> spanIndices, double maxLineWidth, ElementBuilder elementBuilder)
        {
            int nextSpan = 0;
            int shortenIndicatorLength = 0;
            string textUntilNextSpan = Text(text, spanIndices, nextSpan, shortenIndicatorLength);
            double textLength = GetTextLength(doc, textUntilNextSpan, _overrideTextUnicode, elementBuilder);
            do
            {
                // Greedy step: the line is extended to the next break point only while it stays
                // strictly narrower than maxLineWidth. A null chunk means there are no more break
                // points.
                string nextTextUntilNextSpan = Text(text, spanIndices, nextSpan, shortenIndicatorLength + 1);
                double nextTextLength = GetTextLength(doc, nextTextUntilNextSpan, _overrideTextUnicode, elementBuilder);
                if (nextTextUntilNextSpan != null && nextTextLength < maxLineWidth)
                {
                    textUntilNextSpan = nextTextUntilNextSpan;
                    textLength = nextTextLength;
                    shortenIndicatorLength++;
                    continue;
                }

                if (textLength > maxLineWidth)
                {
                    // This span alone is wider than a line, so it is cut by characters. With
                    // ShortenWord or StripWord the rest of the word is skipped; otherwise the rest
                    // carries on to the next line.
                    textUntilNextSpan = NextWorkingText(text, maxLineWidth, textUntilNextSpan.Length, _overrideTextUnicode, elementBuilder, ref textLength, ref nextSpan);
                    SaveCalculatedTextElement(textUntilNextSpan, textLength);
                    if (ShortenWord || StripWord)
                    {
                        GetNextTextPosition(text, spanIndices, ref nextSpan, ref shortenIndicatorLength);
                    }
                    textUntilNextSpan = Text(text, spanIndices, nextSpan, shortenIndicatorLength);
                    textLength = GetTextLength(doc, textUntilNextSpan, _overrideTextUnicode, elementBuilder);
                }
                else
                {
                    SaveCalculatedTextElement(textUntilNextSpan, textLength);

                    // Without word wrap only the first fitting chunk of this input line is kept,
                    // and the rest of the line is dropped.
                    if (!WordWrap)
                    {
                        break;
                    }

                    // The next line starts at the current break point. Leading whitespace is then
                    // skipped and the break counter moved past it.
                    nextSpan = spanIndices[shortenIndicatorLength];
                    GetNextTextPosition(text, spanIndices, ref nextSpan, ref shortenIndicatorLength);

                    textUntilNextSpan = Text(text, spanIndices, nextSpan, shortenIndicatorLength);
                    textLength = GetTextLength(doc, textUntilNextSpan, _overrideTextUnicode, elementBuilder);
                }
            } while (textUntilNextSpan != null);
        }

        private static void GetNextTextPosition(string text, List<int> spanIndices, ref int nextSpan, ref int shortenIndicatorLength)
        {
            // Skips whitespace at the start of the next line, but never moves past the last
            // character.
            while (nextSpan < text.Length - 1 && string.IsNullOrWhiteSpace(text.Substring(nextSpan, 1)))
            {
                nextSpan++;
            }

            shortenIndicatorLength++;

            // Moves the break counter to the first break point not before nextSpan, stopping at
            // the last entry.
            while (shortenIndicatorLength < spanIndices.Count - 1 && spanIndices[shortenIndicatorLength] < nextSpan)
            {
                shortenIndicatorLength++;
            }
        }

        private Matrix2D CreateTextMatrix(Page page, double xPosition, double yPosition, bool displayMatrix)
        {
            // Starts from identity. For an appearance the position is first mapped through the
            // page rotation, and the rotation is then applied to the matrix.
            Matrix2D ret = new Matrix2D(1, 0, 0, 1, 0, 0);

            if (displayMatrix)
            {
                var point = PdfNetUtils.GetRotationPoint(page, new PointD(xPosition, yPosition));
                ret.Translate(point.x, point.y);
            }
            else
            {
                ret.Translate(xPosition, yPosition);
            }

            if (displayMatrix)
            {
                PdfNetUtils.UpdateRotationMatrix(page, ref ret);
            }

            return ret;
        }

        private void DrawCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder, int startLine, int numberOfLines, bool displayMatrix, bool skipTextMatrix)
        {
            DetermineFont();
            double xPosition = Position.X;
            // Ascent is given in 1/1000 em, so the first baseline sits one ascent below
            // Position.Y: ascent 718 at FontSize 9 gives 6.462. Without a font a full em is
            // assumed.
            double fontAscent = Math.Abs(_font?.GetAscent() ?? 1000) / 1000 * FontSize;
            double yPosition = Position.Y - fontAscent;

            // When writing to an existing text block, no text begin or end is emitted and the
            // writer is neither begun nor ended. The caller opens it with the public
            // CreateTextBegin and closes it with CreateTextEnd.
            if (!(WriteToExistingTextBlock))
            {
                Element textBegin = CreateTextBegin(elementBuilder);
                WriteTextBegin(elementWriter, displayMatrix ? doc : null, displayMatrix ? null : page, textBegin);
            }

            // Lines past the end are clamped, so a startLine beyond the calculated lines draws
            // nothing.
            var lastLine = Math.Min(_calculatedLines.Count, startLine + numberOfLines);
            for (int i = startLine; i < lastLine; i++)
            {
                TextElement calcE = _calculatedLines[i];

                Element text = GetWritableTextElement(doc, calcE.Text, _overrideTextUnicode, elementBuilder, skipTextMatrix);

                if (!skipTextMatrix)
                {
                    // Each line gets its own absolute text matrix, so the vertical step comes from
                    // yPosition, not from this leading.
                    text.GetGState().SetLeading(Leading);

                    using (Matrix2D textMatrix = CreateTextMatrix(page, xPosition + calcE.OffsetX, yPosition, displayMatrix))
                    {
                        text.SetTextMatrix(textMatrix);
                    }
                }

                // The next baseline is one LineHeight lower, e.g. 9 + 2 = 11.
                yPosition -= FontSize + Leading;
                elementWriter.WriteElement(text);
                elementWriter.WriteElement(elementBuilder.CreateTextNewLine());
            }

            if (!(WriteToExistingTextBlock))
            {
                // For an appearance only the text end is written and ending the writer is left to
                // the caller. Page output also ends the writer.
                if (displayMatrix)
                {
                    Element textEnd = CreateTextEnd(elementBuilder);
                    WriteTextEnd(elementWriter, textEnd);
                }
                else
                {
                    CreateTextEnd(elementBuilder, elementWriter);
                }
            }
        }
        #endregion

        /// <inheritdoc />
        public override RectangleD DrawToPage(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            // The builder is reset and the lines recalculated on every draw, so the output
            // reflects the current properties.
            elementBuilder.Reset();
            RectangleD ret = CalculateElementSize(doc, page, elementWriter, elementBuilder);

            DrawCalculatedElements(doc, page, elementWriter, elementBuilder, 0, _calculatedLines.Count, false, false);

            return ret;
        }

        /// <summary>
        /// Draws the textblock to currently processed appearance.
        /// </summary>
        ///<param name="doc">The PdfDoc to which the drawn object is written to</param>
        ///<param name="page">The Page where the object is drawn</param>
        ///<param name="elementWriter">The ElementWriter of an processedPdfDoc</param>
        ///<param name="elementBuilder">A ElementBuilder</param>
        /// <returns>The size needed for drawing the textblock</returns>
        public RectangleD DrawToAppearance(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            elementBuilder.Reset();
            RectangleD ret = CalculateElementSize(doc, page, elementWriter, elementBuilder);

            DrawCalculatedElements(doc, page, elementWriter, elementBuilder, 0, _calculatedLines.Count, true, false);

            return ret;
        }

        /// <summary>
        /// Draws the textblock to currently processed appearance.
        /// </summary>
        ///<param name="page">The Page where the object is drawn</param>
        ///<param name="elementWriter">The ElementWriter of an processedPdfDoc</param>
        ///<param name="elementBuilder">A ElementBuilder</param>
        /// <param name="skipTextMatrix">Used when several text areas has to be written to the page</param>
        public void CreateTextBegin(Page page, ElementWriter elementWriter, ElementBuilder elementBuilder, bool skipTextMatrix = true)
        {
            Element textBegin = CreateTextBegin(elementBuilder);
            // With skipTextMatrix (the default) the text object opens without position or leading.
            // Otherwise the first baseline is one LineHeight below Position.Y.
            if (!skipTextMatrix)
            {
                textBegin.GetGState().SetLeading(LineHeight);
                using (Matrix2D textMatrix = CreateTextMatrix(page, Position.X, Position.Y - LineHeight, false))
                {
                    textBegin.SetTextMatrix(textMatrix);
                }
            }
            WriteTextBegin(elementWriter, null, page, textBegin);
        }

        /// <summary>
        /// Closes the current Text-block
        /// </summary>
        ///<param name="elementBuilder">The Elementbuilder that will be use to create the text-element in the act-stream</param>
        /// <param name="elementWriter">The ElementWriter of an processedPdfDoc</param>
        public void CreateTextEnd(ElementBuilder elementBuilder, ElementWriter elementWriter)
        {
            var textEnd = CreateTextEnd(elementBuilder);
            WriteTextEnd(elementWriter, textEnd);
            // Ends the text object, then the writer begun by CreateTextBegin.
            WriteTextStreamEnd(elementWriter);
        }

        /// <inheritdoc />
        public override void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            WriteCalculatedElements(doc, page, elementWriter, elementBuilder, 0, _calculatedLines.Count);
        }

        /// <summary>
        /// Writes the calculated elements to the page
        /// </summary>
        /// <param name="doc">The PdfDoc to which the drawn object is written to</param>
        /// <param name="page">Actual Page</param>
        /// <param name="elementWriter">The ElementWriter of an processedPdfDoc</param>
        /// <param name="elementBuilder">A ElementBuilder</param>
        /// <param name="startLine">First Line where the Text-Draw starts</param>
        /// <param name="numberOfLines">The Number of Lines that should be drawn</param>
        /// <param name="skipTextMatrix">Used when several text areas has to be written to the page</param>
        public void WriteCalculatedElements(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder,
            int startLine, int numberOfLines, bool skipTextMatrix = false)
        {
            DrawCalculatedElements(doc, page, elementWriter, elementBuilder, startLine, numberOfLines, false, skipTextMatrix);
        }

        private static List<String> SplitTextIntoChunksOfCertainLineWidth(string text, int lineWidth)
        {
            var ret = new List<String>();
            if (!string.IsNullOrEmpty(text))
            {
                for (int i = 0; i < text.Length;)
                {
                    // lineWidth must be at least 1, since each pass advances by it. "abcdefg" with
                    // 3 gives "abc", "def", "g".
                    int curLineWidth = Math.Min(lineWidth, text.Length - i);
                    string lineText = text.Substring(i, curLineWidth);

                    ret.Add(lineText);
                    i += curLineWidth;
                }
            }
            return ret;
        }

        internal RectangleD CalculateElementSizeWithFixedCharWidth(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            if (FontSize <= 0)
            {
                throw new ArgumentException(Resources.ErrorInvalidFontSize, nameof(FontSize));
            }

            if (string.IsNullOrEmpty(_text))
            {
                return new RectangleD(Position, new SizeD(0d, 0d));
            }

            // Shortening, stripping and proportional fonts go through the measured layout instead.
            DetermineFont();
            if (ShortenWord || StripWord || !_font.IsFixedWidth())
            {
                return CalculateElementSize(doc, page, elementWriter, elementBuilder);
            }

            _calculatedLines.Clear();
            CreateTextBegin(elementBuilder);

            var workingText = _text;
            var fontChars = workingText.Substring(0, 1);
            var charLength = GetTextLength(doc, fontChars, _overrideTextUnicode, elementBuilder);
            // Every character is taken to be as wide as the first. MaxLineWidth 100 and a
            // character width of 6 give 16 characters per line and a line width of 96.
            var charsPerLine = Math.Max(1, (int)(MaxLineWidth / charLength));
            var calculatedString = SplitTextIntoChunksOfCertainLineWidth(workingText, charsPerLine);
            double calculateString = ((float)charsPerLine) * charLength;
            foreach (string element in calculatedString)
            {
                // Every chunk, including a shorter last one, is recorded with the full-line width,
                // so all lines get the same alignment offset.
                SaveCalculatedTextElement(element, calculateString);
            }
            CalculatedSize = new SizeD(calculateString, _calculatedLines.Count * LineHeight);

            return new RectangleD(new PointD(Position.X, Position.Y - CalculatedSize.Height), CalculatedSize);
        }

        /// <inheritdoc />
        public override RectangleD CalculateElementSize(PDFDoc doc, Page page, ElementWriter elementWriter, ElementBuilder elementBuilder)
        {
            if (FontSize <= 0)
            {
                throw new ArgumentException(Resources.ErrorInvalidFontSize, nameof(FontSize));
            }

            if (string.IsNullOrEmpty(_text))
            {
                return new RectangleD(Position, new SizeD(0d, 0d));
            }

            _calculatedLines.Clear();

            // Carriage returns are dropped, so CRLF and LF both split lines. Each line is laid out
            // on its own, and an empty line still takes a line.
            string[] idealSplittedArray = _text.Replace("\r", "").Split(new[] { "\n" }, StringSplitOptions.None);

            DetermineFont();
            // DetermineFont runs before measuring so that _overrideTextUnicode matches the font.
            // The text begin element is only built here, not written.
            CreateTextBegin(elementBuilder);

            foreach (var singleLine in idealSplittedArray)
            {
                var regex = new HashSet<char>() { '-', '@', '_', '.' };

                var lineWidth = (_overrideTextUnicode ? elementBuilder.CreateUnicodeTextRun(singleLine) : elementBuilder.CreateTextRun(singleLine)).GetTextLength();
                // A line that fits is kept whole. So is any line when wrapping, stripping and
                // shortening are all off, even if wider than MaxLineWidth.
                if (lineWidth < MaxLineWidth || (!WordWrap && !StripWord && !ShortenWord))
                {
                    SaveCalculatedTextElement(singleLine, lineWidth);
                    continue;
                }

                // Split lines with text that is too wide
                // If no regex character was found, return -1 so it can be removed with the Where function
                var spanIndices = singleLine.ToCharArray().Select((a, i) => a.Equals(' ') ? i : regex.Contains(a) ? i + 1 : -1).
                    Where(d => d >= 0).ToList();

                spanIndices.Add(singleLine.Length);
                CalculateTextElements(doc, singleLine, spanIndices, MaxLineWidth, elementBuilder);
            }

            CreateTextEnd(elementBuilder);

            // The width includes the alignment offset, so any narrower right- or center-aligned
            // line makes the width MaxLineWidth. Height is lines times LineHeight: 3 lines at 9 +
            // 2 give 33. The list is not empty because the text is not empty.
            var maxWidth = _calculatedLines.Max(a => a.TextLength + a.OffsetX);
            CalculatedSize = new SizeD(maxWidth, _calculatedLines.Count * LineHeight);
            // The origin is the bottom-left corner, so Position marks the top-left of the block.
            return new RectangleD(new PointD(Position.X, Position.Y - CalculatedSize.Height), CalculatedSize);
        }

    }
}

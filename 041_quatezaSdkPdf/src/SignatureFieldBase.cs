/*
 * Provides the shared steps for embedding a signature into a PDF. It places a printable signature
 * widget on a page, attaches a new signature dictionary to the widget's field, and saves the
 * document with a reserved Contents area and a byte-range entry patched into the saved bytes. The
 * widget from CreateWidgetAnnot can be passed to CreateSignatureDict, and the dictionary that
 * method returns is what ComputeByteRange fills, saves and locates in the output. Placement
 * rectangles come from ToPdfRect, which turns a corner-relative location in metric units into page
 * coordinates.
 */
using System.Text;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using quateza.Sdk.ImageProcessing;
using quateza.Sdk.Utilities.Conversion;

// The base class for PDF signatures which can can validly be used with any of the standardized approval encodings
// as described in 12.8.3.3 PKCS#7 Signatures as used in ISO 32000
// Subclasses need to implement the details of inserting the signature into the document within this framework to ensure,
// that file integrity is still preserved.
internal abstract class SignatureFieldBase {
    protected readonly byte[] documentBytes;
    /// <summary>
    /// Chooses between an incremental save and a compatibility save in ComputeByteRange.
    /// </summary>
    private readonly bool m_IncrementalWriteOut;
    /// <summary>
    /// Applied to the document only when ApplyToDocument is called.
    /// </summary>
    private readonly string m_Password;

    protected SignatureFieldBase(byte[] signature, string password, bool incrementalWriteOut) {
        documentBytes = signature;
        m_Password = password;
        m_IncrementalWriteOut = incrementalWriteOut;
    }

    /// <summary>
    /// Number of spaces written into Contents before saving. It is not readonly, so a subclass can
    /// change the reserved size before calling ComputeByteRange.
    /// </summary>
    protected int placeholderLength = 16386;
    /// <summary>
    /// Latin-1 maps each byte 0–255 to exactly one char and back, so a saved byte array survives
    /// the round trip through a string unchanged. String indexes found by IndexOf are therefore
    /// byte offsets.
    /// </summary>
    internal static readonly Encoding Latin1Encoding = Encoding.GetEncoding(28591);

    protected void ApplyToDocument(PDFDoc doc) {
        PdfUtilities.InitPasswordSecurity(doc, m_Password);
    }

    protected static Annot CreateWidgetAnnot(PDFDoc doc, int pageIndex, string sigFieldName,
                                             quateza.Sdk.Pdf.PdfSignature.SignatureLocation signatureLocation) {
        // A null location yields a zero-size rectangle at the origin.
        Annot result;
        // widget annotation
        Page page = doc.GetPage(pageIndex);

        using Field fieldForSigWidget = PdfUtilities.CreateFormField(doc, sigFieldName, true);
        using Rect sigFieldRect = signatureLocation == null
            ? new Rect(0, 0, 0, 0)
            : ToPdfRect(page, signatureLocation);

        result = Widget.Create(doc, sigFieldRect, fieldForSigWidget); // automatically adds to document
        try {
            // The widget is appended directly to the page's Annots array, which is created if
            // missing. If anything in this block throws, page.AnnotPushBack is used instead.
            Obj annots = page.GetSDFObj().FindObj("Annots");
            if (annots == null)
                annots = page.GetSDFObj().PutArray("Annots");

            result.SetPage(page);

            annots.PushBack(result.GetSDFObj());
        }
        catch (Exception) {
            page.AnnotPushBack(result);
        }
        // Every widget created here gets the print flag.
        result.SetFlag(Annot.Flag.e_print, true);
        return result;
    }

    protected static Obj CreateSignatureDict(Annot sigWidget, PDFDoc doc, string sigFilter, string sigSubFilter) {
        // signature info
        var sigWidgetDict = sigWidget.GetSDFObj();
        {
            sigWidgetDict.PutName("Type", "Annot");
            sigWidgetDict.PutName("Subtype", "Widget");

            using Obj sigWidgetField = sigWidgetDict.FindObj("Parent");
            // If the widget's Parent is a valid signature field whose name equals the name read
            // through the widget dictionary, the V entry is written on that parent field instead
            // of on the widget itself.
            if (sigWidgetField != null) {
                // check if Form Field is also Widget (both exists in same object -> not correct)
                // now Form Field dictionary == Widget dictionary
                var formField = new Field(sigWidgetField);
                if (formField.IsValid() && formField.GetType() == Field.Type.e_signature &&
                    formField.GetName() == new Field(sigWidgetDict).GetName()) {
                    sigWidgetDict = formField.GetSDFObj();
                }
            }
        }

        // add new sig Dict and fill with initial and fix byte sequences.
        Obj sigDict = doc.CreateIndirectDict();
        sigDict.PutName("Type", "Sig");
        sigDict.PutName("Filter", sigFilter);
        sigDict.PutName("SubFilter", sigSubFilter); // e.g. set to ETSI.CAdES.detached
        // The returned dictionary is the object ComputeByteRange later fills with Contents and the
        // byte-range array.
        sigWidgetDict.Put("V", sigDict);

        return sigDict;
    }

    protected SignedContentParts ComputeByteRange(PDFDoc doc, Obj sigContainerDict) {
        byte[] bytes;


        // Generate content with placeholder for signature
        string sigContentsFixup = new string(' ', placeholderLength);
        string placeHolder = new string('#', 80);

        // Both placeholders are written before saving so that their final positions can be found
        // in the saved bytes. Contents gets placeholderLength spaces, and the array gets a single
        // string of 80 '#' characters.
        Obj objSigValueContainer = sigContainerDict.PutString("Contents", Latin1Encoding.GetBytes(sigContentsFixup));
        Obj byteRangeArray = sigContainerDict.PutArray(ResourceStrings.GetString(-469345537));
        byteRangeArray.PushBackString(placeHolder);
        // Every offset computed below refers to this saved output.
        byte[] plainBytes = doc.Save(m_IncrementalWriteOut
            ? SDFDoc.SaveOptions.e_incremental
            : SDFDoc.SaveOptions.e_compatibility);

        // The offset of the Contents object in the saved file; everything before it becomes the
        // first range, and the search below runs only on the bytes from here to the end.
        int fileContentsOffset = objSigValueContainer.GetOffset();

        // content bytes starting at the signature dictionary, with the placeholders still in place
        bytes = new byte[plainBytes.Length - fileContentsOffset];
        System.Array.Copy(plainBytes, fileContentsOffset, bytes, 0, bytes.Length);

        string byteString = Latin1Encoding.GetString(bytes);


        // The byte-range placeholder is searched first; if its exact text is absent, the span
        // between "[" and "]" after the key is used.
        PlaceholderSpan placeholderPos = FindPlaceholderSpan(placeHolder,
            ResourceStrings.GetString(-469348620),
            "[", "]", byteString);
        // The span is widened by two characters on each side. For 80 '#' characters found at
        // offset 40, the 84 characters from offset 38 are replaced.
        int contentsFixupLenCorrection = placeholderPos.Offset - 2;
        int contentsFixupLen = placeholderPos.Length + 4;

        PlaceholderSpan contentsFixupPos = FindPlaceholderSpan(sigContentsFixup,
            "/Contents",
            "<", ">", byteString);
        // One delimiter character is included on each side. For example, a span found at offset 11
        // with length 16386 gives a correction of 10 and a length of 16388.
        int sigValueFixupPosCorrection = contentsFixupPos.Offset - 1;
        int sigValueFixupPos = contentsFixupPos.Length + 2;

        // create the length string
        int secondRangeStart = fileContentsOffset + sigValueFixupPosCorrection;
        // Continuing that example with fileContentsOffset 1000: the second range starts at 1010,
        // ends at 17398, and the tail is the saved length minus 17398.
        int secondRangeEnd = secondRangeStart + sigValueFixupPos;
        int tailLength = plainBytes.Length - secondRangeEnd;

        var fixupString = string.Format(ResourceStrings.GetString(-469349079), 0, secondRangeStart, secondRangeEnd, tailLength);
        // The formatted text is padded with spaces to exactly the removed length. If it were
        // longer, the negative count would make the string constructor throw
        // ArgumentOutOfRangeException.
        fixupString += new string(' ', contentsFixupLen - fixupString.Length);
        // Removing and inserting the same number of characters keeps the segment's length, so
        // copying it back overwrites exactly the bytes it came from.
        byteString = byteString.Remove(contentsFixupLenCorrection, contentsFixupLen);
        byteString = byteString.Insert(contentsFixupLenCorrection, fixupString);
        bytes = Latin1Encoding.GetBytes(byteString);

        // write the byte range back into the saved document
        System.Array.Copy(bytes, 0, plainBytes, fileContentsOffset, bytes.Length);

        // Start is always 0 and FirstRangeLength equals the Contents object's offset. Segment and
        // Text hold the patched tail from that offset onward.
        return new SignedContentParts()
        {
            Content = plainBytes,
            Start = 0,
            SecondRangeStart = secondRangeStart,
            SecondRangeEnd = secondRangeEnd,
            TailLength = tailLength,
            ContentsLength = sigValueFixupPos,
            ContentsOffset = sigValueFixupPosCorrection,
            FirstRangeLength = fileContentsOffset,
            Segment = bytes,
            Text = byteString
        };
    }

    /// <summary>
    /// Returns the first exact occurrence of placeholder. Otherwise it returns the text strictly
    /// between the first openDelimiter after the first key and the next closeDelimiter. It throws
    /// ArgumentException when the key or either delimiter is not found.
    /// </summary>
    protected static PlaceholderSpan FindPlaceholderSpan(string placeholder, string key, string openDelimiter,
                                                         string closeDelimiter, string text) {
        int offset;
        int length;
        if (text.Contains(placeholder)) {
            offset = text.IndexOf(placeholder, StringComparison.InvariantCulture);
            length = placeholder.Length;
        }
        else {
            int keyIndex = text.IndexOf(key, StringComparison.InvariantCulture);
            if (keyIndex < 0) {
                throw new ArgumentException(ResourceStrings.GetString(-469349056) + placeholder +
                                            ResourceStrings.GetString(-469349022) + key +
                                            ResourceStrings.GetString(-469346658));
            }
            int openIndex = text.IndexOf(openDelimiter, keyIndex, StringComparison.InvariantCulture);
            if (openIndex < 0) {
                throw new ArgumentException(ResourceStrings.GetString(-469349056) + placeholder +
                                            ResourceStrings.GetString(-469348989) + openDelimiter +
                                            ResourceStrings.GetString(-469348964) + key +
                                            ResourceStrings.GetString(-469346658));
            }
            offset = openIndex + openDelimiter.Length;
            // The search starts at the opening delimiter itself, so the close is the first
            // closeDelimiter at or after it.
            int closeIndex = text.IndexOf(closeDelimiter, openIndex, StringComparison.InvariantCulture);
            if (closeIndex < 0) {
                throw new ArgumentException(ResourceStrings.GetString(-469349056) + placeholder +
                                            ResourceStrings.GetString(-469348935) + closeDelimiter +
                                            ResourceStrings.GetString(-469348964) + key +
                                            ResourceStrings.GetString(-469346658));
            }
            length = closeIndex - offset;
        }
        return new PlaceholderSpan() { Offset = offset, Length = length };
    }

    /// <summary>
    /// Position and size are converted from the location's metric units to PDF units and measured
    /// from the chosen corner. For example, LowerRight on a 612-wide page with x 36 and width 200
    /// gives left 376 and right 576.
    /// </summary>
    protected static Rect ToPdfRect(Page page, quateza.Sdk.Pdf.PdfSignature.SignatureLocation signatureLocation) {
        if (signatureLocation == null) {
            return new Rect(0, 0, 0, 0);
        }
        double pageWidth = page.GetPageWidth();
        double pageHeight = page.GetPageHeight();
        double x = MetricConversion.ToPdfUnits(signatureLocation.SignaturePosition.X, signatureLocation.MetricUnits);
        double y = MetricConversion.ToPdfUnits(signatureLocation.SignaturePosition.Y, signatureLocation.MetricUnits);
        double width = MetricConversion.ToPdfUnits(signatureLocation.SignatureSize.Width, signatureLocation.MetricUnits);
        double height = MetricConversion.ToPdfUnits(signatureLocation.SignatureSize.Height, signatureLocation.MetricUnits);
        Rect rect = null;
        try {
            switch (signatureLocation.ReferenceCorner) {
                case quateza.Sdk.Pdf.PdfSignature.ReferenceCorner.LowerLeft:
                    rect = new Rect(x, y, x + width, y + height);
                    break;
                case quateza.Sdk.Pdf.PdfSignature.ReferenceCorner.LowerRight:
                    rect = new Rect(pageWidth - x - width, y, pageWidth - x, y + height);
                    break;
                case quateza.Sdk.Pdf.PdfSignature.ReferenceCorner.UpperLeft:
                    rect = new Rect(x, pageHeight - y - height, x + width, pageHeight - y);
                    break;
                case quateza.Sdk.Pdf.PdfSignature.ReferenceCorner.UpperRight:
                    rect = new Rect(pageWidth - x - width, pageHeight - y - height, pageWidth - x, pageHeight - y);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Normalize orders the corners before the rectangle is mapped through the page's
            // rotation.
            rect.Normalize();
            return PdfUtilities.ToRotatedRect(page, rect);
        }
        finally {
            // Runs on every exit, including the default case where rect is still null.
            rect?.Dispose();
        }
    }

    /// <summary>
    /// Offsets and lengths from ComputeByteRange, all in bytes of the saved file unless they belong
    /// to the Segment or Text tail.
    /// </summary>
    protected struct SignedContentParts {
        public byte[] Content;
        public int Start;
        public int SecondRangeStart;
        public int SecondRangeEnd;
        public int TailLength;
        public int ContentsOffset;
        public int ContentsLength;
        public int FirstRangeLength;
        public byte[] Segment;
        public string Text;
    }

    /// <summary>
    /// A position within the searched text, where Offset is the first character of the span and
    /// Length is its character count.
    /// </summary>
    protected struct PlaceholderSpan {
        public int Length;
        public int Offset;
    }
}

using System;
using System.Collections.Generic;
using System.Text;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using quateza.Sdk.Utilities.Conversion;
using Rect = pdftron.PDF.Rect;

namespace quateza.Sdk.Pdf.PdfSignature {
    internal abstract class SignatureHandlingBase {
        /// <summary>
        /// Code page 28591 maps every byte to exactly one char, so string indices in the dictionary
        /// text equal byte offsets in the saved document.
        /// </summary>
        internal static readonly Encoding Encoding = Encoding.GetEncoding(28591); // 28591 ISO-8859-1
        /// <summary>
        /// The final ByteRange text, with its four numbers, must fit into these 80 characters plus
        /// the surrounding brackets.
        /// </summary>
        protected const int ByteRangeDummyLength = 80;

        protected readonly byte[] DocumentContent;
        private readonly string _password;
        private readonly bool _incrementalSave;

        /// <summary>
        /// Not readonly, so a derived class can reserve a different size before the document is
        /// saved. Default: 8192 * 2 + 2 = 16386 characters.
        /// </summary>
        protected int ContentsDummyLength = 8192 * 2 + 2;

        protected SignatureHandlingBase(byte[] documentContent, string password, bool incrementalSave)
        {
            DocumentContent = documentContent;
            _password = password;
            _incrementalSave = incrementalSave;
        }

        protected void SetPassword(PDFDoc document)
        {
            PdfNetUtils.ApplyReadPassword(document, _password);
        }

        /// <summary>
        /// Create a signature widget in the PDF. It can be given a specific location or made invisible
        /// </summary>
        /// <param name="document">PDF Document</param>
        /// <param name="pageNumber">Page number starting with 1</param>
        /// <param name="signatureFieldName">Name of the signature field</param>
        /// <param name="location">Location on the page. If <see cref="SignatureLocation"/> is null, a zero-sized box in the corner of the page will be used</param>
        /// <returns></returns>
        protected static Annot CreateSignatureAnnot(PDFDoc document, int pageNumber, string signatureFieldName, SignatureLocation location) {
            Annot annotation = null;
            var page = document.GetPage(pageNumber);
            // The rect is disposed once the widget exists, and the field when the method returns.
            // Only the annotation outlives the call.
            using (var field = PdfNetUtils.CreateSigField(document, signatureFieldName, true)) {
                using (var rect = location == null ? new Rect(0, 0, 0, 0) : GetSignatureRect(page, location)) {
                    annotation = Widget.Create(document, rect, field);
                }
                try {
                    // Appends the widget to the page's Annots array and creates the array if the
                    // page has none. If any step throws, AnnotPushBack is used instead.
                    var annots = page
                        .GetSDFObj()
                        .FindObj(PdfKeys.Annots);
                    if (annots == null)
                        annots = page.GetSDFObj().PutArray(PdfKeys.Annots);
                    // set the widget back-reference
                    annotation.SetPage(page);
                    annots.PushBack(annotation.GetSDFObj());
                } catch (Exception) {
                    // if the back-reference is not set, push the annotation to the page
                    page.AnnotPushBack(annotation);
                }
                // Without this flag the signature widget would not be printed.
                annotation.SetFlag(Annot.Flag.e_print, true);
                return annotation;
            }
        }

        /// <summary>
        /// Generate the base v dict that will later on contains the signature certificates and (potential) PAdES default attributes
        /// </summary>
        /// <param name="annotation">Annotation of the signature</param>
        /// <param name="document">PDF document</param>
        /// <param name="filter">Signature filter</param>
        /// <param name="subFilter">Signature sub filters</param>
        /// <returns></returns>
        protected static Obj GenerateVDict(Annot annotation, PDFDoc document, string filter, string subFilter) {
            // the signature gets attached not to the field but to the annotation (widget)
            var destObject = annotation.GetSDFObj();
            destObject.PutName(PdfKeys.Filter, PdfKeys.AdobePpkLite);
            destObject.PutName(PdfKeys.SubFilter, PdfKeys.AdbePkcs7Sha1);
            // The signature dictionary is an indirect object that the V entry points to.
            var sigDict = document.CreateIndirectDict();

            // If the widget's appearance entry is a valid signature field with the same name as
            // the widget, V is put on that object instead.
            using (var objV = destObject.FindObj(PdfKeys.Ap))
                if (objV != null) {
                    var ap = new Field(objV);
                    if (ap.IsValid() && ap.GetType() == Field.Type.e_signature && ap.GetName() == new Field(destObject).GetName())
                        destObject = ap.GetSDFObj();
                }
            destObject.Put(PdfKeys.V, sigDict);
            sigDict.PutName(PdfKeys.Filter, filter);
            sigDict.PutName(PdfKeys.SubFilter, subFilter);
            return sigDict;
        }

        protected RawDocumentWithIndexers GetRawDocumentWithContentsPlaceholder(PDFDoc document, Obj vDict) {
            byte[] rawDocument;
            // put dummy data into the cms buffer to make the buffer bigger (cms data gets added later on)
            var strContents = new string(' ', ContentsDummyLength);
            // put dummy data into the byte range to make it bigger, because real values are smaller than the max
            var strByteRange = new string('#', ByteRangeDummyLength);

            var objCms = vDict.PutString(PdfKeys.Contents, Encoding.GetBytes(strContents));
            vDict.PutArray(PdfKeys.ByteRange).PushBackString(strByteRange);

            // The placeholders must be written at full size before saving, because every offset
            // below is read from this saved output.
            rawDocument = document.Save(_incrementalSave ? SDFDoc.SaveOptions.e_incremental : SDFDoc.SaveOptions.e_compatibility);
            // Only the bytes from the Contents object onward are searched, so the positions found
            // are relative to vDictOffset.
            var indexBeforeCms = objCms.GetOffset();
            var vDictOffset = indexBeforeCms;
            var vDictionaryBytes = new byte[rawDocument.Length - vDictOffset];
            Array.Copy(rawDocument, vDictOffset, vDictionaryBytes, 0, vDictionaryBytes.Length);
            var vDictionaryText = Encoding.GetString(vDictionaryBytes);

            var posRange = GetPosition(strByteRange, PdfKeys.ByteRange, PdfKeys.OpenBracket, PdfKeys.CloseBracket, vDictionaryText);
            var start = posRange.Start - 2; // the -2 is necessary to count the signature field's opening bracket
            // The replaced span covers the placeholder and two characters on each side, so the
            // whole array token is rewritten.
            var length = posRange.Length + 4; // the +4 is necessary to count the signature field's both brackets

            var posContents = GetPosition(strContents, PdfKeys.Contents, PdfKeys.LessThan, PdfKeys.GreaterThan, vDictionaryText);
            var contentsStart = posContents.Start - 1; // the -1 is necessary to count the pdf object data's opening bracket
            var contentsLength = posContents.Length + 2; // the +2 is necessary to count both brackets

            // byte range is compiled from the following:
            // 1.) Start of the document: 0
            // 2.) Number of bytes until the '<' char from the cms segment: (e.g. 200)
            // 3.) Index where '>' ends in the cms segment: (e.g. 300)
            // 4.) Number of remaining bytes: (e.g. 400)
            // results in: /ByteRange [0 200 300 400]
            // the '<[data]>' with '<' and '>' are not part of the byte range
            var contentsStart1 = 0;
            // Converts relative positions to absolute ones. Example: vDictOffset 1000,
            // contentsStart 50, contentsLength 16388 and a 20000-byte document give [0 1050 17438
            // 2562].
            var contentsLength1 = vDictOffset + contentsStart;
            var contentsStart2 = contentsLength1 + contentsLength;
            var contentsLength2 = rawDocument.Length - contentsStart2;
            var byteRangeValue = string.Format(PdfKeys.ByteRangeValue, contentsStart1, contentsLength1, contentsStart2, contentsLength2);

            // byte range digit count may vary and must be fixed
            byteRangeValue += new string(' ', length - byteRangeValue.Length);

            vDictionaryText = vDictionaryText.Remove(start, length);
            vDictionaryText = vDictionaryText.Insert(start, byteRangeValue);
            vDictionaryBytes = Encoding.GetBytes(vDictionaryText);
            // The text is the same length, so the copy overwrites the tail in place.
            Array.Copy(vDictionaryBytes, 0, rawDocument, vDictOffset, vDictionaryBytes.Length);
            return new RawDocumentWithIndexers {
                RawDocument = rawDocument,
                ContentsStart1 = contentsStart1,
                ContentsLength1 = contentsLength1,
                ContentsStart2 = contentsStart2,
                ContentsLength2 = contentsLength2,
                ContentsLength = contentsLength,
                ContentsStart = contentsStart,
                VDictOffset = vDictOffset,
                VDictionaryBytes = vDictionaryBytes,
                VDictionaryText = vDictionaryText
            };
        }

        /// <summary>
        /// The first exact match of the placeholder is used. If there is none, the span runs from
        /// the end of closingToken to enclosingToken, both found after openingToken. Each token
        /// that is missing raises an ArgumentException.
        /// </summary>
        protected static Position GetPosition(string placeholder, string openingToken, string closingToken, string enclosingToken, string data) {
            int start;
            int length;

            if (data.Contains(placeholder)) {
                start = data.IndexOf(placeholder, StringComparison.InvariantCulture);
                length = placeholder.Length;
            }
            else {
                var indexOfOpeningToken = data.IndexOf(openingToken, StringComparison.InvariantCulture);
                if (indexOfOpeningToken < 0)
                    throw new ArgumentException($"Could not find placeholder '{placeholder}' after opening '{openingToken}'.");
                var indexOfClosingToken = data.IndexOf(closingToken, indexOfOpeningToken, StringComparison.InvariantCulture);
                if (indexOfClosingToken < 0)
                    throw new ArgumentException($"Could not find placeholder '{placeholder}' behind '{closingToken}' after '{openingToken}'.");
                start = indexOfClosingToken + closingToken.Length;
                var indexOfEnclosingToken = data.IndexOf(enclosingToken, indexOfClosingToken, StringComparison.InvariantCulture);
                if (indexOfEnclosingToken < 0)
                    throw new ArgumentException($"Could not find placeholder '{placeholder}' before enclosing token '{enclosingToken}' after '{openingToken}'.");
                length = indexOfEnclosingToken - start;
            }

            return new Position { Start = start, Length = length };
        }

        protected struct RawDocumentWithIndexers {
            public byte[] RawDocument;
            public int ContentsStart1;
            public int ContentsLength1;
            public int ContentsStart2;
            public int ContentsLength2;
            public int ContentsStart;
            public int ContentsLength;
            public int VDictOffset;
            public byte[] VDictionaryBytes;
            public string VDictionaryText;
        }

        protected struct Position {
            public int Length;
            public int Start;
        }

        /// <summary>
        /// Gets a rect for a specific location on a page. Converts the location data relative to its reference corner
        /// to xy (bottom-left), creates a rect and rotates it by the page-rotation.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="location">The specified location on the page.</param>
        /// <returns></returns>
        protected static Rect GetSignatureRect(Page page, SignatureLocation location) {
            // A null location gives a zero-sized rect at the origin, the same as
            // CreateSignatureAnnot.
            if (location == null)
                return new Rect(0, 0, 0, 0);

            var pageWidth = page.GetPageWidth();
            var pageHeight = page.GetPageHeight();

            // convert all values into the current page metric units
            var x = MetricConversion.ToPdfUnits(location.SignaturePosition.X, location.MetricUnits);
            var y = MetricConversion.ToPdfUnits(location.SignaturePosition.Y, location.MetricUnits);
            var signatureWidth = MetricConversion.ToPdfUnits(location.SignatureSize.Width, location.MetricUnits);
            var signatureHeight = MetricConversion.ToPdfUnits(location.SignatureSize.Height, location.MetricUnits);

            Rect signatureRect = null;
            try {
                // Offsets are measured inward from the chosen corner. Example: on a 612x792 page
                // with UpperRight, x 20, y 30 and size 100x50, the rect is (492, 712, 592, 762).
                switch (location.ReferenceCorner) {
                    case ReferenceCorner.LowerLeft:
                        signatureRect = new Rect(x, y, x + signatureWidth, y + signatureHeight);
                        break;
                    case ReferenceCorner.LowerRight:
                        signatureRect = new Rect(pageWidth - x - signatureWidth, y, pageWidth - x, y + signatureHeight);
                        break;
                    case ReferenceCorner.UpperLeft:
                        signatureRect = new Rect(x, pageHeight - y - signatureHeight, x + signatureWidth, pageHeight - y);
                        break;
                    case ReferenceCorner.UpperRight:
                        signatureRect = new Rect(pageWidth - x - signatureWidth, pageHeight - y - signatureHeight, pageWidth - x, pageHeight - y);
                        break;
                    default:
                        // A ReferenceCorner value outside the four cases is rejected.
                        throw new ArgumentOutOfRangeException();
                }
                // Orders the corners so that x1 <= x2 and y1 <= y2, for example when a size is
                // negative.
                signatureRect.Normalize();
                return PdfNetUtils.GetRotationRect(page, signatureRect);
            } finally {
                // Disposes the unrotated rect on every path, including when an exception is
                // thrown.
                signatureRect?.Dispose();
            }
        }
    }
}

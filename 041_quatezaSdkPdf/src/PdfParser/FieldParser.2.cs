/*
 * Finds text in a PDF that matches one or more start/end marker patterns, or hyperlinks, and turns
 * each hit into a ParseResult with its page number and bounding box. The private ParsePatterns
 * first walks every page. On that walk it collects signature-field bounds and adds results for
 * widget or free-text annotations whose text already matches. Only then does it run a
 * document-wide regex text search, merging each hit's highlight quads into one box. Each box is
 * compared by rounded left and top with that page's signature bounds to set the already-exists
 * flag. A static flag, probed by CheckFlipSigStringRtlOrder, controls whether signature strings
 * are flipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using pdftron.PDF;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfParser
{
    /// <summary>
    /// Provides the possibility to get one or more Parse-Results based on a given ielements of parsePatterns.
    /// </summary>
    public class FieldParser
    {
        public const string HyperlinkRegEx = @"(((http|ftp|https):\/\/)|(www.|mailto:)){1}[^\s]+\b";
        /// <summary>
        /// Static, so a value set through FlipSigStringRtlOrder applies to every instance until it
        /// is changed again; it starts false.
        /// </summary>
        private static bool _reverseTextOrderForSignatureString = false;

        /// <summary>
        /// Set once by the internal constructor; every page walk and text search of this instance
        /// reads this document.
        /// </summary>
        private readonly PDFDoc _pdfDocument;
        internal FieldParser(PDFDoc pdfDocument)
        {
            _pdfDocument = pdfDocument;
        }

        /// <summary>
        /// Determines whether the characters of <b>signature</b> strings are flipped
        /// </summary>
        public static bool FlipSigStringRtlOrder
        {
            get
            {
                return _reverseTextOrderForSignatureString;
            }
            set
            {
                _reverseTextOrderForSignatureString = value;
            }
        }

        /// <summary>
        /// Check if flipping a given string of the type "flip the characters for <b>signature</b> strings"
        /// is the recieved behaviour on the current system
        /// </summary>
        public static bool CheckFlipSigStringRtlOrder()
        {
            // The flag is saved and forced off so the probe sees unflipped text; the finally block
            // restores the saved value even when loading or parsing throws.
            bool reverseTextOriginalValue = FieldParser.FlipSigStringRtlOrder;
            FieldParser.FlipSigStringRtlOrder = false;
            try
            {
                using (var dataStream = SdkResources.Get("TestResources/uploadedForm.pdf"))
                {
                    const string partialJoinFieldValue = "եթենսերից";

                    //read in the file
                    byte[] bytes = new byte[dataStream.Length];
                    // A single Read call fills the buffer with the whole embedded test file.
                    dataStream.Read(bytes, 0, (int) dataStream.Length);
                    dataStream.Close();

                    //prep actual PdfDoc for existing Acro-Fields
                    using (PDFDoc tmpPdfDoc = new PDFDoc(bytes, bytes.Length))
                    {
                        tmpPdfDoc.InitStdSecurityHandler(String.Empty);
                        // The probe goes through the normal pattern path, so both annotations and
                        // page text of the test file are searched.
                        var tmpFieldParser = new FieldParser(tmpPdfDoc);

                        var localSigStringParsePatterns = new List<ParsePattern>
                                                   {
                                                       new ParsePattern(ResourceStrings.GetString(-469351029), ResourceStrings.GetString(-469351020))
                                                   };

                        // If this yields no result, indexing the first item below throws, and the
                        // exception leaves the method after the flag is restored.
                        ParseResultCollection<ParseResult> tmpParseResults =
                            tmpFieldParser.ParsePatterns(localSigStringParsePatterns, null);
                        // Kept off while SigStringParseResult parses its parameters, because that
                        // parsing applies the flip setting.
                        FieldParser.FlipSigStringRtlOrder = false;

                        //dummy-ParseResult to apply flipping logic
                        var tmpSigStrParseResult = new SigStringParseResult(tmpParseResults[0]);

                        //parameters for the parse result should be joined above when parsing for "SigBio."
                        tmpSigStrParseResult.ParseParameters(null);

                        // Reading the first value throws if the parsed parameters lack that key; a
                        // value that differs from the known unflipped text means this system
                        // returns the characters in the other order, so true is returned.
                        string joinString = tmpSigStrParseResult.Parameters[ResourceStrings.GetString(-469351012)][0];

                        //check sig-field related aspects of this file
                        bool currentSystemUsesSigFieldOrdering =
                            (joinString != partialJoinFieldValue);

                        return currentSystemUsesSigFieldOrdering;
                    }
                }
            }
            finally
            {
                FieldParser.FlipSigStringRtlOrder = reverseTextOriginalValue;
            }
        }

        internal ParseResultCollection<ParseResult> ParsePatterns(List<ParsePattern> parsePatterns, List<Exception> warningsCollection)
        {
            // A null or empty list yields an empty collection, not an error.
            if (parsePatterns == null || parsePatterns.Count < 1)
            {
                return new ParseResultCollection<ParseResult>();
            }
            // Throws only when every pattern has both start and end empty; one usable pattern is
            // enough.
            if (!parsePatterns.Any(x => !string.IsNullOrEmpty(x.StartPattern) || !string.IsNullOrEmpty(x.EndPattern)))
            {
                throw new ArgumentException(ResourceStrings.GetString(-469350985));
            }
            // GenerateRegExForPatterns also removes blank patterns from the caller's list before
            // building one alternation regex; this path searches in raw text mode.
            return ParsePatterns(parsePatterns, ParseResultCollection<ParseResult>.GenerateRegExForPatterns(parsePatterns), warningsCollection, true);
        }
        internal ParseResultCollection<ParseResult> ParseHyperlinks(List<Exception> warningsCollection)
        {
            // With an empty pattern list, ConvertPatternMatchToParseResult strips nothing, so each
            // result's value is the matched link text itself; raw text mode is not used here.
            return ParsePatterns(new List<ParsePattern>(), new Regex(ResourceStrings.GetString(-469350948)), warningsCollection, false);
        }

        /// <summary>
        /// Results from existing annotations are added first, during the page walk, and text-search
        /// hits follow in search order; every exit returns the same collection, so an early stop
        /// still hands back what was found so far.
        /// </summary>
        private ParseResultCollection<ParseResult> ParsePatterns(List<ParsePattern> parsePatterns, Regex patternsCompleteRegEx, List<Exception> warningsCollection, bool useRawTextSearch = false)
        {
            var matches = new ParseResultCollection<ParseResult>();
            // Keyed by page number and filled for every page before the search, because each hit
            // looks up its page's bounds here.
            var existingEntries = new Dictionary<int, List<RectangleD>>();

            //get PageNumber for each element
            using (PageIterator pgItr = _pdfDocument.GetPageIterator())
            {
                int currPageIndex = 0;
                Page currPage = null;
                while (pgItr.HasNext())
                {
                    currPageIndex = pgItr.GetPageNumber();

                    currPage = pgItr.Current();

                    // Passing matches lets the page walk append results for annotations whose text
                    // already matches.
                    existingEntries.Add(currPageIndex, GetExistingAnnotBoundsForPage(parsePatterns, warningsCollection, currPage, patternsCompleteRegEx, currPageIndex, matches));

                    pgItr.Next();
                }
            }

            var hlts = new Highlights();

            try
            {
                using (var textSearch = new TextSearch())
                {
                    // Highlight mode is needed so that each Run fills hlts with the quads of the
                    // match.
                    int searchMode = (int)(TextSearch.SearchMode.e_reg_expression |
                                     TextSearch.SearchMode.e_case_sensitive | TextSearch.SearchMode.e_highlight);

                    if (useRawTextSearch)
                    {
                        // Raw text mode is added only for marker patterns, never for hyperlinks.
                        searchMode = searchMode | (int)TextSearch.SearchMode.e_raw_text_search;
                    }

                    if (!textSearch.Begin(_pdfDocument, patternsCompleteRegEx.ToString(), searchMode, -1, -1))
                    {
                        // A failed start ends the parse, returning only the annotation results
                        // gathered in the page walk.
                        warningsCollection.Add(new Exception(string.Format("Search failed for the following parsePattern: {0} for pattern(s) {1}", patternsCompleteRegEx, string.Join(" or ", parsePatterns.Select(a => ResourceStrings.GetString(-469351086) + a.StartPattern + "..." + a.EndPattern + ResourceStrings.GetString(-469346658))))));
                        return matches;
                    }

                    //text search populates/sets 'currPageIndex' for ractagle-calculation below
                    int currPageIndex = 0;

                    //the entire string that matched the pattern
                    string matchingPattern = string.Empty;
                    string scriptingControl = string.Empty;

                    while (true)
                    {
                        // Run writes the page number and matched text into the ref variables and
                        // the match's quads into hlts.
                        TextSearch.ResultCode resultCode = textSearch.Run(ref currPageIndex, ref matchingPattern, ref scriptingControl, hlts);
                        if (resultCode != TextSearch.ResultCode.e_found)
                        {
                            // Any result other than a found match ends the search and returns all
                            // hits gathered.
                            break;
                        }
                        else if (string.IsNullOrWhiteSpace(matchingPattern))
                        {
                            // An empty match stops the whole parse; hits found so far are returned
                            // along with the warning.
                            warningsCollection.Add(new Exception(string.Format("empty matchedPattern result for pattern {0} corresponding to: {1} NOTE: If there existed at least two matches for this paired pattern i.e. two x___x matches, perhaps this is a file where pairs did not line up in term of boundaries", patternsCompleteRegEx, string.Join(" or ", parsePatterns.Select(a => ResourceStrings.GetString(-469351086) + a.StartPattern + "..." + a.EndPattern + ResourceStrings.GetString(-469346658))))));
                            return matches;
                        }

                        hlts.Begin(this._pdfDocument);
                        // Minimums start high and maximums at zero so the first quad sets the box
                        // and later quads only widen it, which matters when a match wraps across
                        // lines.
                        double positionLeft = int.MaxValue;
                        double positionRight = 0;
                        double positionTop = int.MaxValue;
                        double positionBottom = 0;

                        if (!hlts.HasNext())
                        {
                            warningsCollection.Add(new Exception(string.Format("no matches in .HasNext() for pattern {0} corresponding to: {1}", patternsCompleteRegEx, string.Join(" or ", parsePatterns.Select(a => ResourceStrings.GetString(-469351086) + a.StartPattern + "..." + a.EndPattern + ResourceStrings.GetString(-469346658))))));
                            return matches;
                        }

                        do
                        {
                            // Each quad holds four corner points as x,y pairs: even indexes are x,
                            // odd ones y.
                            double[] quads = hlts.GetCurrentQuads();

                            // Example: x values 10, 50, 50, 10 on one line and 5, 30, 30, 5 on the
                            // next give left 5 and right 50.
                            positionLeft = Math.Min(positionLeft, Math.Min(Math.Min(Math.Min(quads[0], quads[2]), quads[4]), quads[6]));
                            positionRight = Math.Max(positionRight, Math.Max(Math.Max(Math.Max(quads[0], quads[2]), quads[4]), quads[6]));
                            positionTop = Math.Min(positionTop, Math.Min(Math.Min(Math.Min(quads[1], quads[3]), quads[5]), quads[7]));
                            positionBottom = Math.Max(positionBottom, Math.Max(Math.Max(Math.Max(quads[1], quads[3]), quads[5]), quads[7]));

                            hlts.Next();
                        }
                        while (hlts.HasNext());

                        var position = new Rect(positionLeft, positionTop, positionRight, positionBottom);
                         //rect has been calculated with Top ~::~ Bottom being relatively to the "bottom-left" of the page

                        var tmpPage = _pdfDocument.GetPage(currPageIndex);
                        var tmpMtx = tmpPage.GetDefaultMatrix();
                        // The same default-matrix transform is applied to annotation bounds in
                        // GetExistingAnnotBoundsForPage, so the later comparison works in one
                        // coordinate space.
                        AnnotationHelpers.TransformRect(tmpMtx, ref position);

                        //prep the rect for external/native-use
                        var tmpRect = new RectangleD(position.x1, position.y1, position.x2-position.x1, position.y2- position.y1);

                        // Compared with the signature bounds gathered for this page before the
                        // search started.
                        var bIsOverwritten = ExistingAnnotHasMatchingBounds(tmpRect, existingEntries[currPageIndex]);
                        var resultItem = ConvertPatternMatchToParseResult(matchingPattern, parsePatterns, tmpRect, currPageIndex, bIsOverwritten);

                        matches.Add(resultItem);
                    }
                    return matches;
                }
            }
            finally
            {
                if (hlts != null)
                    hlts.Dispose();
            }
        }

        /// <summary>
        /// Only valid widget and free-text annotations are looked at; signature-field boxes go into
        /// the returned list, and any such annotation whose text matches the combined regex is also
        /// added to result, which must then be non-null.
        /// </summary>
        private List<RectangleD> GetExistingAnnotBoundsForPage(List<ParsePattern> parsePatterns, List<Exception> warningsCollection, Page page, Regex patternsRegEx, int pageIndex, ParseResultCollection<ParseResult> result = null)
        {
            List<RectangleD> existingAnnotBounds = new List<RectangleD>();
            for (int annotIndex = 0; annotIndex < page.GetNumAnnots(); annotIndex++)
            {
                using (var annot = page.GetAnnot(annotIndex))
                {
                    if (!annot.IsValid())
                    {
                        continue;
                    }

                    var annotType = annot.GetType();
                    if (annotType != Annot.Type.e_Widget && annotType != Annot.Type.e_FreeText)
                    {
                        continue;
                    }
                    var bbox = annot.GetRect();
                    var mtx = page.GetDefaultMatrix();
                    // Transformed by the page default matrix so these boxes line up with the boxes
                    // computed for text-search hits.
                    AnnotationHelpers.TransformRect(mtx, ref bbox);

                    //check for Signature-Field
                    using (var annotField = new Field(annot.GetSDFObj()))
                    {
                        // Only signature fields count as existing bounds; other widgets and free
                        // text are only checked for matching text.
                        if (annotField.IsValid() && annotField.GetType() == Field.Type.e_signature)
                        {
                            var rect = AnnotationHelpers.ToRectangleD(bbox);
                            existingAnnotBounds.Add(rect);
                        }
                    }

                    //check if pattern results already exists as a text-annot
                    try
                    {
                        string tmpText = AnnotationHelpers.GetAnnotationText(annot, annotType);
                        if (!string.IsNullOrEmpty(tmpText))
                        {
                            var match = patternsRegEx.Match(tmpText);
                            if (match.Success)
                            {
                                //existing item must have result added, and MUST BE recognized as 'already existing'
                                var bbox2 = AnnotationHelpers.ToRectangleD(bbox);
                                // Compared only with the signature bounds collected so far on this
                                // page, which include this annotation itself when it is a
                                // signature field.
                                var bIsOverwritten = ExistingAnnotHasMatchingBounds(bbox2, existingAnnotBounds);
                                // The matched substring is trimmed of surrounding whitespace
                                // before the markers are stripped.
                                var resultItem = ConvertPatternMatchToParseResult(match.Value.Trim(), parsePatterns, bbox2,
                                    pageIndex, bIsOverwritten);
                                result.Add(resultItem);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure reading or matching one annotation's text becomes a warning
                        // and does not stop the walk; a null warnings list is tolerated here.
                        warningsCollection?.Add(new ApplicationException(
                            "Has been caught because of some exception see InnerException", ex));
                    }
                }
            }

            return existingAnnotBounds;
        }

        /// <summary>
        /// Each pattern with a non-empty start is tried in order against the value as already
        /// stripped; when the value starts with that start, the markers are removed. Example:
        /// "ab12c" with start "ab" and end "c" gives "12", while the unstripped text is passed on
        /// too.
        /// </summary>
        private ParseResult ConvertPatternMatchToParseResult(string matchedValue, IEnumerable<ParsePattern> parsePatterns, RectangleD tmpRect, int pageIndex, bool bSigFieldAlreadyExists)
        {
            ParsePattern foundParsePattern = null;
            string tmpResultValue = matchedValue;
            foreach (ParsePattern item in parsePatterns)
            {
                if (string.IsNullOrEmpty(item.StartPattern))
                {
                    continue;
                }
                foundParsePattern = item;
                //Begin-pattern must come first
                if (tmpResultValue.StartsWith(foundParsePattern.StartPattern))
                {
                    // Replace removes every occurrence, not only the leading one: "ab1ab2c" with
                    // start "ab" and end "c" becomes "12".
                    tmpResultValue = tmpResultValue.Replace(foundParsePattern.StartPattern, string.Empty);
                    if (!string.IsNullOrEmpty(foundParsePattern.EndPattern))
                    {
                        tmpResultValue = tmpResultValue.Replace(foundParsePattern.EndPattern, string.Empty);
                    }
                }                
            }

            return new ParseResult(pageIndex, tmpRect, matchedValue, tmpResultValue, bSigFieldAlreadyExists);
        }

        /// <summary>
        /// True when a box has the same rounded left and top as any existing box; width and height
        /// are ignored. Example: left 10.4 and 9.6 both round to 10 and match, while 10.4 and 10.6
        /// round to 10 and 11 and do not.
        /// </summary>
        private bool ExistingAnnotHasMatchingBounds(RectangleD tmpRect, IEnumerable<RectangleD> existingBounds)
        {
            RectangleD existBound = new RectangleD();
            foreach (var item in existingBounds)
            {
                existBound = item;
                if (Math.Abs(Math.Round(tmpRect.Left) - Math.Round(existBound.Left)) < 0.1)
                {
                    //make sure that the top-position matches too                    
                    if (Math.Abs(Math.Round(tmpRect.Top) - Math.Round(existBound.Top)) < 0.1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}

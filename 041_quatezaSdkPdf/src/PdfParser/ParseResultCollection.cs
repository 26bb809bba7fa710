using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using quateza.Sdk.Pdf.PdfNavigation;

namespace quateza.Sdk.Pdf.PdfParser
{
    /// <summary>
    /// A supporting class for the 'PdfParser'; used internally, as well as externally
    /// 
    /// Describes a Collection of 'ParseResults'
    /// </summary>
    public class ParseResultCollection<T> : List<T> where T : ParseResult
    {
        //defines the completed pattern that the mark-up language would look like
        public static Regex GenerateRegExForPatterns(List<ParsePattern> patterns)
        {
            //this next clenup function assures that the inner-parts of generating a Regular Expression will be a bit simpler...
            //i.e. when reading in multiple aribtrary patterns, there would be many empty start + end patterns, but no match to
            //empty-strings as would be read in the patttern matches.  Otherwise wouuld generate a zero-length string match
            //and wander into an inner-part of a string match e.g. an expected match "€@HI!@€" would actually read in the "HI" portion
            //in some cases then (if the empty patterns were allowed in) 
            patterns.RemoveAll(a => { return a == null || string.IsNullOrWhiteSpace(a.StartPattern) && string.IsNullOrWhiteSpace(a.EndPattern); });

            // Each start and end string is escaped as a whole. Regex.Escape leaves "/" alone, so it
            // is escaped here explicitly. Example: start "ab", end "c" gives "ab(.*?)(c){1}".
            string tmpJoinedPatterns;
            string tmpIteratorPattern = string.Empty;
            // Patterns are joined with "|". An empty list yields an empty regex, which matches the
            // empty string anywhere.
            for (var i = 0; i < patterns.Count; i++)
            {
                var pattern = patterns[i];
                string tmpStartEscaped = pattern.StartPattern == null ? null : Regex.Escape(pattern.StartPattern).Replace("/", @"\/");
                string tmpEndEscaped = pattern.EndPattern == null ? null : Regex.Escape(pattern.EndPattern).Replace("/", @"\/");

                if (i > 0)
                {
                    tmpIteratorPattern = tmpIteratorPattern + "|";
                }

                tmpJoinedPatterns = string.Empty;
                // Three shapes: start, lazy filler and end when an end exists; start with optional
                // surrounding non-space when whole-word only; otherwise start alone.
                if (!string.IsNullOrEmpty(tmpEndEscaped))
                {
                    tmpJoinedPatterns = tmpJoinedPatterns + tmpStartEscaped;
                    tmpJoinedPatterns = tmpJoinedPatterns + @"(.*?)(" + tmpEndEscaped + @"){1}";
                }
                else if (pattern.SearchEntireWordOnly)
                {
                    tmpJoinedPatterns = tmpJoinedPatterns + @"(\b[^\s])?" + tmpStartEscaped + @"{1}([^\s].\b)?";
                }
                else
                {
                    tmpJoinedPatterns = tmpStartEscaped;
                }

                tmpIteratorPattern = tmpIteratorPattern + tmpJoinedPatterns;
            }

            return new Regex(tmpIteratorPattern);
        }

        public ParseResultCollection<T> FindByPattern(string startPattern, string endPattern)
        {
            // Keeps items whose PatternFound contains a match anywhere, not only a full match.
            // Order is preserved and this collection is left unchanged.
            var reg = GenerateRegExForPatterns(new List<ParsePattern>() {new ParsePattern(startPattern, endPattern) });
            var tmpRegEx = reg;
            var retVal = new ParseResultCollection<T>();
            foreach (T item in this)
            {
                if (tmpRegEx.Match(item.PatternFound).Success)
                {
                    retVal.Add(item);
                }
            }
            return retVal;
        }

        /// <summary>
        /// convert this current ParseResultsCollection type to a SigStringParseResultCollection type
        /// </summary>
        /// <returns>a SigStringParseResultCollection containing all of the signature-string fields</returns>
        public ParseResultCollection<SigStringParseResult> ToSigSigStringParseResultCollection(
            List<Exception> warningsCollection = null)
        {
            var sigStringParseResults = new ParseResultCollection<SigStringParseResult>();
            foreach (T item in this)
            {
                // Each item is wrapped and its parameters are parsed; warnings are passed through.
                var tmpSigStrParseResult = new SigStringParseResult(item);
                tmpSigStrParseResult.ParseParameters(warningsCollection);

                sigStringParseResults.Add(tmpSigStrParseResult);
            }
            return sigStringParseResults;
        }

        /// <summary>
        /// convert this current ParseResultsCollection type to a HyperlinkCollection type
        /// </summary>
        /// <returns>a HyperlinkCollection containing all of the URI-definitions that will be used to produce inner text-Links</returns>
        public List<PdfLink> ToHyperlinkCollection(
            List<Exception> warningsCollection = null)
        {
            var retCollection = new List<PdfLink>();
            foreach (T item in this)
            {
                var tmpHyperlink = new PdfLink
                {
                    LinkOrigin = new LinkOrigin
                    {
                        PageNumber = item.PageNumber,
                        Position = item.BoundingBox
                    },
                    LinkTarget = new LinkTargetHyperlink
                    {
                        Uri = item.PatternFound
                    }
                };

                retCollection.Add(tmpHyperlink);
            }
            return retCollection;
        }

        /// <summary>
        /// convert this current ParseResultsCollection type to a FieldMarkupStringParseResultCollection type
        /// </summary>
        /// <returns>a FieldMarkupStringParseResultCollection containing all of the field mark-up strings</returns>
        public ParseResultCollection<FieldMarkupStringParseResult> ToFieldMarkupStringParseResultCollection(
            List<Exception> warningsCollection = null)
        {
            var retParseResults = new ParseResultCollection<FieldMarkupStringParseResult>();
            // Variable definitions are kept apart and never appear in the returned collection.
            var retFieldMarkupVarParseResults = new ParseResultCollection<FieldMarkupVariableParseResult>();

            FieldMarkupStringParseResult tmpNewSigStr;

            foreach (T item in this)
            {
                //add in an item here
                tmpNewSigStr = new FieldMarkupStringParseResult(item);
                // Variables are separated first so every one is known before any substitution
                // happens.
                if (tmpNewSigStr.IsVariableDefinition(warningsCollection))
                {
                    //relocate "sig-str-bio-variable definitions" to a separate parseResults-collection 
                    // to be considered substitutions within standard 'sig-str-bio' definitions
                    retFieldMarkupVarParseResults.Add(new FieldMarkupVariableParseResult(item));
                }
                else
                {
                    retParseResults.Add(tmpNewSigStr);
                }
            }


            //step 1: parse 'vars'
            foreach (var itemParseVariable in retFieldMarkupVarParseResults)
            {
                // Each variable is offered to every markup result in collection order, so a later
                // variable is applied after earlier ones.
                itemParseVariable.ParseVariable();

                //iterate over sig-field related to sig-var to see if any of them intend to substitute the 
                //  variable's value in
                foreach (var tmpSigStrToApplyVarTo in retParseResults)
                {
                    tmpSigStrToApplyVarTo.ReplaceValueFromVariableResult(itemParseVariable);
                }
            }

            //step 2: parse all parameter s'
            foreach (var itemParseResult in retParseResults)
            {
                // Parameters are parsed only after all substitutions, so they see the replaced
                // values.
                itemParseResult.ParseParameters(warningsCollection);
            }
            return retParseResults;
        }
    }
}

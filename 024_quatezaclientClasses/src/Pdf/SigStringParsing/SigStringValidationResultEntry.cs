/*
 * Read-only record of one validated signature string, the parameter names it was flagged for and
 * the case mode of the check that flagged it.
 */
using System;
using quateza.Sdk.Pdf.PdfParser;

namespace quateza.client.Classes.Pdf.SigStringParsing
{
    public class SigStringValidationResultEntry
    {
        private readonly SigStringParseResult _sigStringParseResult;
        private readonly string[] _parameters;
        private readonly bool _ignoreCase;

        /// <summary>
        /// The parse result is required, and null throws ArgumentNullException. A null parameter
        /// array becomes empty, so Parameters never returns null, even though callers only build
        /// entries with at least one name.
        /// </summary>
        public SigStringValidationResultEntry(SigStringParseResult sigStringParseResult, string[] parameters, bool ignoreCase)
        {
            if (sigStringParseResult == null)
            {
                throw new ArgumentNullException("sigStringParseResult");
            }
            this._sigStringParseResult = sigStringParseResult;
            this._parameters = parameters;
            this._ignoreCase = ignoreCase;

            if (Parameters == null)
            {
                _parameters = new string[] { };
            }
        }
        public SigStringParseResult ParseResult
        {
            get { return _sigStringParseResult; }
        }

        public string[] Parameters
        {
            get { return _parameters; }
        }

        public bool IgnoreCase
        {
            get { return _ignoreCase; }
        }
    }
}

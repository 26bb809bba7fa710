/*
 * Checks a collection of parsed signature strings against a list of required parameter names and a
 * list of supported ones. The findings are kept as three lists of entries: fields missing required
 * parameters, fields with unsupported parameters and fields with a parameter given more than once.
 * The protected constructor stores the inputs and turns null name lists into empty ones. The
 * constructor taking ignoreCase then computes all three lists from the collection, while the other
 * public constructor accepts ready-made lists. Each entry names one field and all of its offending
 * parameters, and every check skips null items in the collection.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Pdf;
using quateza.Sdk.Pdf.PdfParser;

namespace quateza.client.Classes.Pdf.SigStringParsing
{
    public class SigStringValidationResult
    {
        private readonly ParseResultCollection<SigStringParseResult> _parseResultCollection;

        private readonly List<string> _requiredParameters;
        private readonly List<string> _supportedParameters;

        private readonly List<SigStringValidationResultEntry> _fieldsWithMissingRequired;
        private readonly List<SigStringValidationResultEntry> _fieldsWithUnsupported;
        private readonly List<SigStringValidationResultEntry> _fieldsWithDuplicateParams;

        /// <summary>
        /// Only the collection is mandatory; a null collection throws ArgumentNullException. Null
        /// name lists become empty, so the checks below can loop over them without null tests.
        /// </summary>
        protected SigStringValidationResult(ParseResultCollection<SigStringParseResult> pdfParseResultCollection, List<string> requiredParameters, List<string> supportedParameters)
        {
            if (pdfParseResultCollection == null)
            {
                throw new ArgumentNullException("pdfParseResult");
            }
            _parseResultCollection = pdfParseResultCollection;
            _requiredParameters = requiredParameters;
            _supportedParameters = supportedParameters;

            // These read back the fields just assigned, which is how a null argument gets replaced
            // here.
            if (RequiredParameters == null)
            {
                _requiredParameters = new List<string>();
            }
            if (SupportedParameters == null)
            {
                _supportedParameters = new List<string>();
            }
        }

        public SigStringValidationResult(ParseResultCollection<SigStringParseResult> pdfParseResultCollection, List<string> requiredParameters, List<string> supportedParameters, bool ignoreCase)
            : this(pdfParseResultCollection, requiredParameters, supportedParameters)
        {
            // Must run after the chained constructor, because the three generators iterate
            // RequiredParameters and SupportedParameters and would fail on null lists. The same
            // ignoreCase goes to every check and is stored in each entry.
            this._fieldsWithMissingRequired = GenerateFieldsWithMissingRequired(ignoreCase);
            this._fieldsWithUnsupported = GenerateFieldsWithUnsupported(ignoreCase);
            this._fieldsWithDuplicateParams = GenerateFieldsWithDuplicateParams(ignoreCase);
        }

        /// <summary>
        /// Accepts results computed elsewhere without checking them against the collection. Null
        /// lists become empty, so on either construction path the list properties never return
        /// null.
        /// </summary>
        public SigStringValidationResult(ParseResultCollection<SigStringParseResult> pdfParseResultCollection, List<string> requiredParameters, List<string> supportedParameters, List<SigStringValidationResultEntry> fieldsWithMissingRequired, List<SigStringValidationResultEntry> fieldsWithUnsupported, List<SigStringValidationResultEntry> fieldsWithDuplicateParams)
            : this(pdfParseResultCollection, requiredParameters, supportedParameters)
        {
            this._fieldsWithMissingRequired = fieldsWithMissingRequired;
            this._fieldsWithUnsupported = fieldsWithUnsupported;
            this._fieldsWithDuplicateParams = fieldsWithDuplicateParams;

            if (FieldsWithMissingRequired == null)
            {
                _fieldsWithMissingRequired = new List<SigStringValidationResultEntry>();
            }
            if (FieldsWithUnsupported == null)
            {
                _fieldsWithUnsupported = new List<SigStringValidationResultEntry>();
            }
            if (FieldsWithDuplicateParams == null)
            {
                _fieldsWithDuplicateParams = new List<SigStringValidationResultEntry>();
            }
        }
        
        public ParseResultCollection<SigStringParseResult> ParseParseResultCollection
        {
            get { return _parseResultCollection; }
        }

        public List<string> RequiredParameters
        {
            get { return _requiredParameters; }
        }

        public List<string> SupportedParameters
        {
            get { return _supportedParameters; }
        }

        public List<SigStringValidationResultEntry> FieldsWithMissingRequired
        {
            get { return this._fieldsWithMissingRequired; }
        }

        public List<SigStringValidationResultEntry> FieldsWithUnsupported
        {
            get { return this._fieldsWithUnsupported; }
        }

        public List<SigStringValidationResultEntry> FieldsWithDuplicateParams
        {
            get { return this._fieldsWithDuplicateParams; }
        }

        /// <summary>
        /// Makes one pass per non-null field and collects every required name that HasParameter
        /// does not find; the field then gets a single entry listing them all. Example: with
        /// required A and B, a field holding only A yields an entry with B, and a field holding
        /// both yields nothing. An empty required list always gives an empty result.
        /// </summary>
        private List<SigStringValidationResultEntry> GenerateFieldsWithMissingRequired(bool ignoreCase)
        {
            List<SigStringValidationResultEntry> validationResultEntries = new List<SigStringValidationResultEntry>();
            foreach (SigStringParseResult sigStringToValidate in ParseParseResultCollection)
            {
                if (sigStringToValidate != null)
                {
                    List<string> missingParameters = new List<string>();
                    foreach (string requiredParameter in RequiredParameters)
                    {
                        if (!sigStringToValidate.HasParameter(requiredParameter, ignoreCase))
                        {
                            missingParameters.Add(requiredParameter);
                        }
                    }

                    if (missingParameters.Count > 0)
                    {
                        validationResultEntries.Add(new SigStringValidationResultEntry(sigStringToValidate, missingParameters.ToArray(), ignoreCase));
                    }
                }
            }
            return validationResultEntries;
        }

        // zeigt die signatur-felder an, die mehrere parameter-angabe haben
        private List<SigStringValidationResultEntry> GenerateFieldsWithDuplicateParams(bool ignoreCase)
        {
            List<SigStringValidationResultEntry> signatureFieldsWithDuplicateParameters = new List<SigStringValidationResultEntry>();
            foreach (SigStringParseResult sigStringToValidate in ParseParseResultCollection)
            {
                // Null entries are skipped here as in the other two checks.
                if (sigStringToValidate == null)
                {
                    continue;
                }
                // A parameter counts as duplicated when GetParameterValue returns more than one
                // value for it. The names come from AvailableParameters, and the same ignoreCase
                // flag is passed to both calls.
                string[] availableParameters = sigStringToValidate.AvailableParameters(ignoreCase);
                List<string> duplicateParameters = new List<string>();
                foreach (string parameter in availableParameters)
                {
                    List<string> values = sigStringToValidate.GetParameterValue(parameter, ignoreCase);
                    if ((values != null) && (values.Count > 1)) 
                    {
                        duplicateParameters.Add(parameter);
                    }
                }

                if (duplicateParameters.Count > 0)
                {
                    signatureFieldsWithDuplicateParameters.Add(new SigStringValidationResultEntry(sigStringToValidate, duplicateParameters.ToArray(), ignoreCase));
                }
            }
            return signatureFieldsWithDuplicateParameters;
        }

        // Utility
        private static string PrepareParameterForComparison(string value)
        {
            // Trims and lower-cases with the current culture, so " Name " becomes "name"; a null
            // value throws here.
            return value.Trim().ToLower();
        }

        // gibt ein array mit signatur-feldern zurück, die einen parameter haben der nicht in SupportedParametern gefunden wird
        private List<SigStringValidationResultEntry> GenerateFieldsWithUnsupported(bool ignoreCase)
        {
            List<string> preparedSupportedParameters;
            List<SigStringValidationResultEntry> validationResultEntries = new List<SigStringValidationResultEntry>();
            
            foreach (SigStringParseResult sigStringToValidate in ParseParseResultCollection)
            {
                if (sigStringToValidate != null)
                {
                    // The supported list is prepared again for every field. Without ignoreCase it
                    // is used exactly as stored.
                    preparedSupportedParameters = SupportedParameters;
                    if (ignoreCase)
                    {
                        List<string> list = new List<string>();
                        foreach (string item in preparedSupportedParameters)
                        {
                            list.Add(PrepareParameterForComparison(item));
                        }
                        preparedSupportedParameters = list;
                    }
                    
                    List<string> unsupportedParameters = new List<string>();
                    foreach (string parameter in sigStringToValidate.AvailableParameters(ignoreCase))
                    {
                        // When ignoreCase is false, the supported list and the parameter are
                        // compared as given.
                        if (preparedSupportedParameters.IndexOf(ignoreCase ? PrepareParameterForComparison(parameter) : parameter) == -1)
                        {
                            unsupportedParameters.Add(parameter);
                        }
                    }

                    // As in the other checks, one entry per field holds all its unsupported names.
                    // An empty supported list reports every parameter of every non-null field.
                    if (unsupportedParameters.Count > 0)
                    {
                        validationResultEntries.Add(new SigStringValidationResultEntry(sigStringToValidate, unsupportedParameters.ToArray(), ignoreCase));
                    }
                }
            }
            return validationResultEntries;
        }
    }
}

/*
 * Container for the results of a template parse: merge data for signature strings found by
 * reference, merge data for existing fields, and a list of new signature fields.
 */
using System.Collections.Generic;
using quateza.Sdk.Pdf;

namespace quateza.client.Classes.Pdf.TemplateXml
{
    public class TemplateXmlParseResult
    {
        SigStringMergeInfo _parametersForRefSigStrings;
        ExistingFieldMergeInfo _parametersForExistingFields;
        List<SignatureField> _signatureFields;

        /// <summary>
        /// All three collections are created here and their setters are private, so the references
        /// are never null and never replaced. Callers fill them through the objects they get back.
        /// </summary>
        public TemplateXmlParseResult()
            : base()
        {
            ParametersForRefSigStrings = new SigStringMergeInfo();
            SignatureFields = new List<SignatureField>();
            ParametersForExistingFields = new ExistingFieldMergeInfo();
        }

        public SigStringMergeInfo ParametersForRefSigStrings
        {
            get { return _parametersForRefSigStrings; }
            private set { _parametersForRefSigStrings = value; }
        }

        public ExistingFieldMergeInfo ParametersForExistingFields
        {
            get { return _parametersForExistingFields; }
            private set { _parametersForExistingFields = value; }
        }

        public List<SignatureField> SignatureFields
        {
            get { return _signatureFields; }
            private set { _signatureFields = value; }
        }
    }
}

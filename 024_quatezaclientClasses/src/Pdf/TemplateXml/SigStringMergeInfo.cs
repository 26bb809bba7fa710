/*
 * Maps normalized reference names to template SignatureField entries and merges their properties
 * into parsed signature strings whose Ref parameter normalizes to a key. HasMergeInfoForSigString
 * tests for a match. MergeSigString requires a match, since the dictionary indexer throws
 * otherwise, and rewrites the string's parameters in place. Unlike ExistingFieldMergeInfo it
 * changes no position itself; it returns a size taken from the template for the caller to apply.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using quateza.Sdk.Pdf;
using quateza.Sdk.Pdf.PdfParser;

namespace quateza.client.Classes.Pdf.TemplateXml
{
    public class SigStringMergeInfo : Dictionary<String, SignatureField>
    {
        public SigStringMergeInfo()
            : base()
        {
        }

        /// <summary>
        /// Uses only the first value of the Ref parameter, normalized like the dictionary keys.
        /// Without Ref the result is an empty string, which never matches a key.
        /// </summary>
        private static string GetRefValue(SigStringParseResult sigField)
        {
            if (!sigField.HasParameter(SignatureFields.SignatureFieldParameter.Ref, true))
            {
                return String.Empty;
            }
            return TemplateXmlParser.NormalizeReference(sigField.GetParameterValue(SignatureFields.SignatureFieldParameter.Ref, true)[0]);

        }

        public bool HasMergeInfoForSigString(SigStringParseResult sigStringField)
        {
            string nameO = GetRefValue(sigStringField);
            if (string.IsNullOrEmpty(nameO))
            {
                return false;
            }

            return ContainsKey(nameO);
        }

        public SizeF MergeSigString(SigStringParseResult sigStringField)
        {
            String propertyName;
            SignatureField nameInfo = (SignatureField)base[GetRefValue(sigStringField)];
            string overrideY = null;
            string overrideH = null;
            foreach (String key in nameInfo.PropertyNames)
            {
                propertyName = key.Trim().ToUpper();
                // ID, Page, X, Y, W, H
                if (propertyName.Equals(TemplateXmlParser.Tag_Id, System.StringComparison.InvariantCultureIgnoreCase)
                    || propertyName.Equals(TemplateXmlParser.Tag_Page, StringComparison.InvariantCultureIgnoreCase)
                    || propertyName.Equals(TemplateXmlParser.Tag_X, StringComparison.InvariantCultureIgnoreCase)
                    || propertyName.Equals(TemplateXmlParser.Tag_Y, StringComparison.InvariantCultureIgnoreCase)
                    || propertyName.Equals(TemplateXmlParser.Tag_W, StringComparison.InvariantCultureIgnoreCase))
                {
                    // no merge needed...
                }
                else if (propertyName.Equals(TemplateXmlParser.Tag_H, StringComparison.InvariantCultureIgnoreCase))
                {
                    // merge custom heigh with another approach needed...
                    overrideY = nameInfo.GetProperty(key, true);
                }
                else if (propertyName.Equals(TemplateXmlParser.Tag_WIDTH, StringComparison.InvariantCultureIgnoreCase))
                {
                    // merge custom width with another approach needed...
                    overrideH = nameInfo.GetProperty(key, true);
                }
                    // other properties, merge them all!
                else
                {
                    // An existing parameter is overwritten under its own spelling. The first key
                    // that is equal after trimming and upper-casing gets its value list replaced
                    // by the single template value, and the loop stops there. Only that value list
                    // changes, not the dictionary, while Keys is being enumerated. A parameter
                    // that does not exist yet is added under the upper-cased name.
                    if (sigStringField.HasParameter(propertyName, true))
                    {
                        foreach (string existingKey in sigStringField.Parameters.Keys)
                        {
                            if (existingKey.Trim().ToUpper() == propertyName)
                            {
                                sigStringField.Parameters[existingKey].Clear();
                                // property already contained in original signature field -> overwrite!
                                sigStringField.Parameters[existingKey].Add(nameInfo.GetProperty(key, true));
                                break;
                            }
                        }
                    }
                    else
                    {
                        List<String> val = new List<string>() { nameInfo.GetProperty(key, true) };
                        sigStringField.Parameters.Add(propertyName, val);
                    }
                }
            }
            // Both values are needed; otherwise SizeF.Empty, a size of (0, 0), is returned.
            // overrideY becomes the width and overrideH the height. Example: H "120.5" and WIDTH
            // "40" give SizeF(120.5, 40). Non-numeric values throw FormatException.
            if ((!string.IsNullOrEmpty(overrideH)) &&
                (!string.IsNullOrEmpty(overrideY)))
            {
                return new SizeF(float.Parse(overrideY, CultureInfo.InvariantCulture), float.Parse(overrideH, CultureInfo.InvariantCulture));
            }
            return SizeF.Empty;
        }
    }
}

/*
 * Maps normalized reference names to template SignatureField entries and copies template
 * properties onto existing, unsigned PDF signature fields whose normalized name matches a key.
 * HasMergeInfoForSigField decides whether a field qualifies. MergeSigField then overwrites the
 * field's properties and may resize it; it relies on that check having passed, because the
 * dictionary indexer throws KeyNotFoundException for a missing key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using quateza.Sdk.Pdf;
using quateza.Sdk.Utilities.Types;

namespace quateza.client.Classes.Pdf.TemplateXml
{
    public class ExistingFieldMergeInfo : Dictionary<string, SignatureField>
    {
        public ExistingFieldMergeInfo()
            : base()
        {
        }

        /// <summary>
        /// Signed fields are never merged, and a name that normalizes to null or empty never
        /// matches.
        /// </summary>
        public bool HasMergeInfoForSigField(ParsedSignatureField signatureField)
        {
            if (signatureField.Signed)
            {
                return false;
            }
            String signatureFieldName = TemplateXmlParser.NormalizeReference(signatureField.Name);
            if (string.IsNullOrEmpty(signatureFieldName))
            {
                return false;
            }
            return ContainsKey(signatureFieldName);
        }

        public void MergeSigField(ParsedSignatureField signatureField)
        {
            String propertyName;
            // Keys are stored normalized, so the field name goes through the same
            // NormalizeReference before the lookup.
            SignatureField nameInfo = (SignatureField)base[TemplateXmlParser.NormalizeReference(signatureField.Name)];
            string overrideY = null;
            string overrideH = null;
            foreach (String key in nameInfo.PropertyNames)
            {
                // Trimmed and upper-cased so the name written onto the field has one spelling
                // whatever the template uses; the tag comparisons below ignore case anyway.
                propertyName = key.Trim().ToUpper();
                // ID, Page, X, Y, W, H
                if (propertyName.Equals(TemplateXmlParser.Tag_Id, System.StringComparison.InvariantCultureIgnoreCase)
                    || propertyName.Equals(TemplateXmlParser.Tag_Page, System.StringComparison.InvariantCultureIgnoreCase)
                    || propertyName.Equals(TemplateXmlParser.Tag_X, System.StringComparison.InvariantCultureIgnoreCase)
                    || propertyName.Equals(TemplateXmlParser.Tag_Y, System.StringComparison.InvariantCultureIgnoreCase)
                    || propertyName.Equals(TemplateXmlParser.Tag_W, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // no merge needed...
                }
                else if (propertyName.Equals(TemplateXmlParser.Tag_H, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // merge custom heigh with another approach needed...
                    overrideY = nameInfo.GetProperty(key, true);
                }
                else if (propertyName.Equals(TemplateXmlParser.Tag_WIDTH, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // merge custom width with another approach needed...
                    overrideH = nameInfo.GetProperty(key, true);
                }
                    // other properties, merge them all!
                else
                {
                    // property already contained in original signature field?
                    if (signatureField.HasProperty(propertyName, true))
                    {
                        // remove original property first before adding it agin!
                        signatureField.RemoveProperty(propertyName);
                        signatureField.SetProperty(propertyName, nameInfo.GetProperty(key, true));
                    }
                    signatureField.SetProperty(propertyName, nameInfo.GetProperty(key, true));
                }
            }
            // The size changes only when both values are present; either one alone is ignored.
            // overrideY is added to LowerLeft.X and overrideH to LowerLeft.Y. Example: LowerLeft
            // (100, 200) with H "150" and WIDTH "40" gives UpperRight (250, 240). A value that is
            // not an invariant-culture number throws FormatException.
            if ((!string.IsNullOrEmpty(overrideY)) &&
                (!string.IsNullOrEmpty(overrideH)))
            {
                signatureField.PositionUpperRight = new PointD(signatureField.PositionLowerLeft.X + float.Parse(overrideY, CultureInfo.InvariantCulture), signatureField.PositionLowerLeft.Y + float.Parse(overrideH, CultureInfo.InvariantCulture));
            }
        }
    }
}

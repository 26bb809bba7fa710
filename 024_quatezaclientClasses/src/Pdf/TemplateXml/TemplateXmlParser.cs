/*
 * Reads a template XML document and turns each signatureField element into a SignatureField with a
 * rectangle in PDF units and upper-cased custom properties. ParseXml first checks the
 * documentholder doctype and pageBreakUnits. It then passes every signatureField to
 * GetSignatureFieldFromSignatureXmlNode, together with those units and the per-layout default
 * sizes. Each result is filed under its anchor attribute, under its existing attribute, or as a
 * freely placed field. Any error ends the whole parse with a TemplateXmlException that names the
 * zero-based field index and includes the offending XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using quateza.client.Classes.Utils;
using quateza.Sdk.Pdf;
using quateza.Sdk.Utilities.Types;

namespace quateza.client.Classes.Pdf.TemplateXml
{
    public static class TemplateXmlParser
    {
        public const string MergeInfoWidth = "width";
        public const string MergeInfoHeight = "height";

        // ID, Page, X, Y, W, H and WIDTH: the position keys of a field, which a merge leaves alone
        public const string Tag_Id = "ID";
        public const string Tag_Page = "PAGE";
        public const string Tag_X = "X";
        public const string Tag_Y = "Y";
        public const string Tag_W = "W";
        public const string Tag_H = "H";
        public const string Tag_WIDTH = "WIDTH";

        /// <summary>
        /// Evaluates the XPath from the document root and returns the trimmed text of the first
        /// match. A missing node throws a TemplateXmlException instead of returning null, so
        /// callers can use the result directly.
        /// </summary>
        private static string getSingleElementTextOrThrowIfNotFound(XmlDocument xml, string path)
        {
            var node = xml.SelectSingleNode(path);
            if (node == null)
            {
                throw new TemplateXmlException(@"XPath node """ + path + @""" not found! Invalid XML document?");
            }
            return node.InnerText.Trim();
        }

        /// <summary>
        /// Returns the size of the first pair whose key equals the layout, trimming both and
        /// ignoring case; for example " default.xroute" matches the key "Default.xroute". An empty
        /// list or no match throws, and a null layout fails on Trim.
        /// </summary>
        public static SizeF GetDefaultFieldSizeForLayout(string layout, IEnumerable<KeyValuePair<string, SizeF>> defaultFieldSizesPerlayoutInPoints)
        {
            // get default size
            foreach (var kvp in defaultFieldSizesPerlayoutInPoints)
            {
                if (layout.Trim().Equals(kvp.Key.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    return kvp.Value;
                }
            }
            throw new TemplateXmlException(@"No default size found for layout """ + layout + @"""!");
        }

        /// <summary>
        /// Builds one field from a signatureField element. Anchored or existing fields skip the
        /// explicit position and keep a lower-left placeholder of (1,1). Sizes read from the XML
        /// are converted from the page-break units, but default sizes are used as already in PDF
        /// units.
        /// </summary>
        private static SignatureField GetSignatureFieldFromSignatureXmlNode(XmlElement node, bool hasAnchorOrExistingOrCustomAttribute, string paramPageBreakUnits, IEnumerable<KeyValuePair<string, SizeF>> defaultFieldSizesPerlayoutInPoints)
        {
            var sigField = new SignatureField();
            double posXInPDFunits = 1.0;
            double posYInPDFunits = 1.0;
            if (!hasAnchorOrExistingOrCustomAttribute)
            {
                var nodeXPos = node.SelectSingleNode("xpos");
                var nodeYPos = node.SelectSingleNode("ypos");
                var nodePage = node.SelectSingleNode("page");
                // A free field needs all three children, or this throws. A malformed xpos or ypos
                // does not throw, because StringToDouble returns 0 for bad text. A non-numeric
                // page makes int.Parse throw, and ParseXml wraps that exception.
                if (nodeXPos == null || nodeYPos == null || nodePage == null)
                {
                    // xpos ,ypos and page need to be given if no anchor was set!
                    throw new TemplateXmlException(@"For ""signatureField""-elements without ""existingField"" or ""anchorStrings""- attribute, the children ""xpos"", ""ypos"" and ""page"" need to be present!");
                }
                // Example with units "pu": an xpos of 100 stays 100, because
                // ConvertNumberToPdfUnits only rescales mm and in.
                posXInPDFunits = Utils.Conversions.ConvertNumberToPdfUnits(Utils.Conversions.StringToDouble(nodeXPos.InnerText), paramPageBreakUnits);
                posYInPDFunits = Utils.Conversions.ConvertNumberToPdfUnits(Utils.Conversions.StringToDouble(nodeYPos.InnerText), paramPageBreakUnits);
                sigField.PositionPage = int.Parse(nodePage.InnerText);
            }

            // get layout name
            var parsedLayoutName = "Default.xroute";
            // Takes the layout from a property whose key is LAYOUT in any case; if several match,
            // the last one wins. The size lookup that follows runs before width and height are
            // read, so an unknown layout throws even when both are given.
            foreach (XmlElement subNode in node.SelectNodes("customProperties/property"))
            {
                if (subNode.Attributes["key"] != null && !string.IsNullOrEmpty(subNode.Attributes["key"].Value) && !string.IsNullOrEmpty(subNode.InnerText) && subNode.Attributes["key"].Value.ToUpper().Trim().Equals("LAYOUT".Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    parsedLayoutName = subNode.InnerText;
                }
            }

            // get default width and height from layout
            var defaultSize = GetDefaultFieldSizeForLayout(parsedLayoutName, defaultFieldSizesPerlayoutInPoints);

            sigField.PositionLowerLeft = new PointD((float) posXInPDFunits, (float) posYInPDFunits);

            // get width
            var nodeWidth = node.SelectSingleNode("width");
            // An explicit width is converted from the page-break units. A missing width falls back
            // to the layout default, which is not converted. Example in "pu": xpos 100 with width
            // 50 gives an upper-right x of 150.
            var width = nodeWidth != null ? Conversions.StringToDouble(nodeWidth.InnerText) : defaultSize.Width;
            if (nodeWidth != null)
            {
                // convert to pdf and overwrite SignatureField.Rectangle width
                width = Conversions.ConvertNumberToPdfUnits(width, paramPageBreakUnits);
                if (hasAnchorOrExistingOrCustomAttribute)
                {
                    // Written with the invariant culture so the decimal separator is a dot. Custom
                    // properties are copied after this, so a custom RECT_WIDTH key then counts as
                    // a duplicate and throws.
                    sigField.SetProperty("RECT_WIDTH", width.ToString(CultureInfo.InvariantCulture));
                }
            }

            // get height
            var nodeHeight = node.SelectSingleNode("height");
            var height = nodeHeight != null ? Conversions.StringToDouble(nodeHeight.InnerText) : defaultSize.Height;
            if (nodeHeight != null)
            {
                // convert to pdf and overwrite SignatureField.Rectangle height
                height = Conversions.ConvertNumberToPdfUnits(height, paramPageBreakUnits);
                if (hasAnchorOrExistingOrCustomAttribute)
                {
                    sigField.SetProperty("RECT_HEIGHT", height.ToString(CultureInfo.InvariantCulture));
                }
            }

            sigField.PositionUpperRight = new PointD((float) (posXInPDFunits + width), (float) (posYInPDFunits + height));

            // Copies every property that has a non-empty key and non-empty text under its
            // upper-cased key, LAYOUT included. Keys that differ only in case collide and throw.
            // Properties with an empty key or empty text are skipped.
            foreach (XmlNode propertyNode in node.SelectNodes("customProperties/property"))
            {
                if (propertyNode.Attributes["key"] != null && !string.IsNullOrEmpty(propertyNode.Attributes["key"].Value) && !string.IsNullOrEmpty(propertyNode.InnerText))
                {
                    var key = propertyNode.Attributes["key"].Value.ToUpper();
                    if (sigField.HasProperty(key))
                    {
                        throw new TemplateXmlException(@"Error parsing ""signatureFields"". ""customProperties"" already has property """ + key + @"""");
                    }
                    sigField.SetProperty(key, propertyNode.InnerText);
                }
            }
            return sigField;
        }

        /// <summary>
        /// Turns anchor and existing names into dictionary keys: null becomes empty, and anything
        /// else is trimmed and lower-cased, so " Sign1 " and "sign1" are the same key.
        /// </summary>
        public static string NormalizeReference(string str)
        {
            if (str == null)
            {
                return string.Empty;
            }
            return str.Trim().ToLower();
        }

        /// <summary>
        /// Parses given outputTemplateXml and returns the SignatureFields that belong to this XML file.
        /// </summary>
        public static TemplateXmlParseResult ParseXml(XmlDocument templateXml, List<KeyValuePair<string, SizeF>> defaultFieldSizesPerlayoutInPoints)
        {
            // prepare result
            var res = new TemplateXmlParseResult();

            // A null document yields an empty result rather than an error.
            if (templateXml == null)
            {
                return res;
            }

            // check if toplevel node is "documentholder"
            var strDoctype = getSingleElementTextOrThrowIfNotFound(templateXml, "documentholder/doctype");
            if (!strDoctype.Equals("template", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new TemplateXmlException(@"Invalid doctype """ + strDoctype + @""", expected ""template""");
            }

            // check page-break units
            var paramPageBreakUnits = getSingleElementTextOrThrowIfNotFound(templateXml, "documentholder/pageBreakUnits").ToLower();
            // The units were lower-cased above and are passed on in that form. Only mm, in and pu
            // are accepted, and pu values are used unscaled.
            if (!paramPageBreakUnits.Equals("mm", StringComparison.InvariantCultureIgnoreCase) && !paramPageBreakUnits.Equals("in", StringComparison.InvariantCultureIgnoreCase) && !paramPageBreakUnits.Equals("pu", StringComparison.InvariantCultureIgnoreCase))
            {
                throw new TemplateXmlException(@"Invalid ""pageBreakUnits"" """ + paramPageBreakUnits + @"""!");
            }

            // import signature fields
            var signatureFieldCount = 0;
            // Processes fields in document order. The first failure aborts the parse, so no
            // partial result is returned.
            foreach (XmlElement node in templateXml.SelectNodes("documentholder/documentSettings/signatureFields/signatureField"))
            {
                try
                {
                    // An attribute that is present but blank normalizes to empty and counts as
                    // absent, so the field then needs explicit xpos, ypos and page.
                    var anchorStr = node.Attributes["anchor"] != null ? NormalizeReference(node.Attributes["anchor"].Value) : string.Empty;
                    var existingField = node.Attributes["existing"] != null ? NormalizeReference(node.Attributes["existing"].Value) : string.Empty;
                    if (!string.IsNullOrEmpty(anchorStr) && !string.IsNullOrEmpty(existingField))
                    {
                        throw new TemplateXmlException(@"Cannot have ""anchorStrings"" and ""existingField"" attribute. Only one can be present");
                    }

                    var parsedField = GetSignatureFieldFromSignatureXmlNode(node, !string.IsNullOrEmpty(anchorStr) || !string.IsNullOrEmpty(existingField), paramPageBreakUnits, defaultFieldSizesPerlayoutInPoints);

                    // Each field goes into exactly one collection. A repeated normalized anchor or
                    // existing name throws instead of overwriting.
                    if (!string.IsNullOrEmpty(anchorStr))
                    {
                        if (res.ParametersForRefSigStrings.ContainsKey(anchorStr))
                        {
                            throw new TemplateXmlException(@"Error parsing ""signatureFields"". ""anchorStrings"" already contains a key """ + anchorStr + @"""");
                        }
                        res.ParametersForRefSigStrings.Add(anchorStr, parsedField);
                    }
                    else if (!string.IsNullOrEmpty(existingField))
                    {
                        if (res.ParametersForExistingFields.ContainsKey(existingField))
                        {
                            throw new TemplateXmlException(@"Error parsing ""signatureFields"". ""existingFields"" already contains a key """ + existingField + @"""");
                        }
                        res.ParametersForExistingFields.Add(existingField, parsedField);
                    }
                    else
                    {
                        res.SignatureFields.Add(parsedField);
                    }
                }
                catch (TemplateXmlException xe)
                {
                    // Parser errors are rewrapped with their message only, while other exceptions
                    // are kept as the inner exception below. The index is zero-based because the
                    // counter only advances after a field succeeds.
                    throw new TemplateXmlException(string.Format(@"Error parsing ""signatureFields"" number {0}!{2}   {2}Details: {1}{2}   {2}Offending ""signatureField""-XML: {2}{3}", signatureFieldCount, xe.Message, Environment.NewLine, node.OuterXml));
                }
                catch (Exception e)
                {
                    throw new TemplateXmlException(string.Format(@"Error parsing ""signatureFields"" number {0}!{1}   {1}Offending ""signatureField""-XML: {1}{2}", signatureFieldCount, Environment.NewLine, node.OuterXml), e);
                }
                signatureFieldCount++;
            }
            return res;
        }
    }
}

/*
 * Reads a resourceUris XML element into a map from each child element's local name to its text,
 * and exposes three known keys as properties that return null when absent. FromXElement is the
 * parsing entry point and rejects any root with another name. AppendToDocument writes the map back
 * out only when at least one of the three known URIs is non-blank. When it does write, every entry
 * is written, unknown keys included, and known keys can be preceded by an explanatory XML comment.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class ResourceUris : ConfigElement
    {
        public const String XmlRoot = @"resourceUris";

        public String DelegationUri
        {
            get
            {
                if (Uris.ContainsKey("delegationUri"))
                    return Uris["delegationUri"];
                return null;
            }
        }

        public String SignatureImagesUri
        {
            get
            {
                if (Uris.ContainsKey("signatureImagesUri"))
                    return Uris["signatureImagesUri"];
                return null;
            }
        }

        public String DisposableCertificateDisclaimerUri
        {
            get
            {
                if (Uris.ContainsKey("disposableCertificateDisclaimerUri"))
                    return Uris["disposableCertificateDisclaimerUri"];
                return null;
            }
        }

        public Dictionary<String, String> Uris { get; set; } = new Dictionary<string, string>();

        public ResourceUris()
        {
        }

        private ResourceUris(XElement root)
        {
            // Only direct children are read, and el.Value concatenates all descendant text, so
            // nested markup collapses into one string.
            IEnumerable<XElement> els = root.Elements();
            foreach (XElement el in els)
            {
                // Dictionary.Add throws ArgumentException if two children share a local name, so a
                // duplicate element aborts parsing.
                Uris.Add(el.Name.LocalName, el.Value);
            }
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // If the map holds only unknown keys, or blank known ones, no element is written at
            // all.
            if (!ContainsData())
                return;

            writer.WriteStartElement(XmlRoot);
            foreach (var item in Uris)
            {
                // Comments are written inside resourceUris, just before the matching child
                // element; other keys get none.
                if (outputDefinition.AddXmlComments && item.Key.Equals("delegationUri", StringComparison.InvariantCulture))
                    writer.WriteComment(@"Uri which will be used to retreive form data for a client");
                else if (outputDefinition.AddXmlComments && item.Key.Equals("signatureImagesUri", StringComparison.InvariantCulture))
                    writer.WriteComment(@"Uri which will be used to retreive signature images for a client");
                else if (outputDefinition.AddXmlComments && item.Key.Equals("disposableCertificateDisclaimerUri", StringComparison.InvariantCulture))
                    writer.WriteComment(@"Uri which will be used to retreive disclaimer texts for a client when acquiring a disposable certificate");

                WorkstepConfigurationParser.WriteElement(writer, item.Key, item.Value);
            }
            writer.WriteEndElement();
        }

        private bool ContainsData()
        {
            return !String.IsNullOrWhiteSpace(this.DelegationUri)
                || !String.IsNullOrWhiteSpace(this.SignatureImagesUri)
                || !String.IsNullOrWhiteSpace(this.DisposableCertificateDisclaimerUri);
        }

        public static ResourceUris FromXElement(XElement root)
        {
            // The name check uses the local name only, so any namespace is ignored, and it is
            // case-sensitive.
            if (root == null || !root.Name.LocalName.Equals(XmlRoot, StringComparison.InvariantCulture))
                return null;

            return new ResourceUris(root);
        }
    }
}

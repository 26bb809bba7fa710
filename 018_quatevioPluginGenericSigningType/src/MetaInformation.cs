/*
 * Holds a version string, three boolean flags, a list of hash algorithms, an optional translated
 * friendly name and consent settings. The XElement constructor reads these from children of the
 * given root, and AppendToXmlWriter writes them inside a MetaInformation element in this order:
 * version, flags, algorithms, friendly name, consent.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using quatevio.Plugin.GenericSigning.Types.v3.Types.Consent;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;
using quatevio.Plugin.GenericSigning.Types.v3.Types.Enums;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types
{
    public class MetaInformation : XmlElement
    {
        public string Version { get; set; }
        public List<HashAlgorithms> SupportedHashAlgorithms { get; set; } = new List<HashAlgorithms>();
        public bool AllowUserSigning { get; set; }
        public bool AllowBatchUserSigning { get; set; }
        public bool AllowAutomaticSigning { get; set; }
        public TranslatedLabel SignatureFriendlyName { get; set; }
        public ConsentSettings ConsentSettings { get; set; }

        public MetaInformation()
        {
        }

        public MetaInformation(XElement root)
        {
            if (root == null)
            {
                return;
            }

            // Missing children give an empty version and false flags.
            Version = XmlUtils.GetValue(root, "Version", "");
            AllowUserSigning = XmlUtils.GetBoolValue(root, "AllowUserSigning", false);
            AllowBatchUserSigning = XmlUtils.GetBoolValue(root, "AllowBatchUserSigning", false);
            AllowAutomaticSigning = XmlUtils.GetBoolValue(root, "AllowAutomaticSigning", false);

            XElement supportedHashAlgorithmsNode = root.Element("SupportedHashAlgorithms");
            if (supportedHashAlgorithmsNode != null)
            {
                // Every child of SupportedHashAlgorithms is parsed from its text, whatever its
                // element name; the writer names each one SupportedHashAlgorithm.
                foreach (XElement element in supportedHashAlgorithmsNode.Elements())
                {
                    SupportedHashAlgorithms.Add(XmlUtils.EnumParse<HashAlgorithms>(element.Value, true));
                }
            }

            var signatureFriendlyNode = root.Element("SignatureFriendlyName");
            if (signatureFriendlyNode != null)
            {
                SignatureFriendlyName = new TranslatedLabel(signatureFriendlyNode);
            }

            // Built from this same root, so its flag and any link settings are looked up among the
            // MetaInformation children; after parsing a non-null root it is never null.
            ConsentSettings = new ConsentSettings(root);
        }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("MetaInformation");
            // A null Version is written as an empty element, and the SupportedHashAlgorithms
            // wrapper is written even when the list is empty.
            XmlUtils.WriteElement(writer, "Version", Version ?? "");
            XmlUtils.WriteElement(writer, "AllowUserSigning", AllowUserSigning);
            XmlUtils.WriteElement(writer, "AllowBatchUserSigning", AllowBatchUserSigning);
            XmlUtils.WriteElement(writer, "AllowAutomaticSigning", AllowAutomaticSigning);
            writer.WriteStartElement("SupportedHashAlgorithms");
            foreach (HashAlgorithms supportedHashAlgorithm in SupportedHashAlgorithms)
            {
                XmlUtils.WriteElement(writer, "SupportedHashAlgorithm", supportedHashAlgorithm.ToString());
            }

            writer.WriteEndElement();

            // Both are skipped when null, which for ConsentSettings happens only with the
            // parameterless constructor or an explicit null assignment.
            SignatureFriendlyName?.AppendToXmlWriter(writer, "SignatureFriendlyName");
            ConsentSettings?.AppendToXmlWriter(writer, "ConsentSettings");

            writer.WriteEndElement();
        }
    }
}

/*
 * Describes a signing plugin's capabilities: a version string, three flags for user, batch-user
 * and automatic signing, the supported hash algorithms, an optional translated signature name, and
 * the consent settings. The XML constructor reads all of these from the given MetaInformation
 * element. AppendToXmlWriter writes them back in a fixed order inside a MetaInformation element.
 * The hash algorithms go into a SupportedHashAlgorithms wrapper, which appears even when the list
 * is empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Consent;
using quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields;
using quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Enums;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types
{
    public class MetaInformation : quatevio.Plugin.GenericSigning.Types.Common.XmlElement
    {
        public MetaInformation() { }

        public MetaInformation(XElement root)
        {
            if (root == null)
            {
                return;
            }

            Version = XmlUtils.GetValue(root, "Version", string.Empty);
            AllowUserSigning = XmlUtils.GetBoolValue(root, "AllowUserSigning", false);
            AllowBatchUserSigning = XmlUtils.GetBoolValue(root, "AllowBatchUserSigning", false);
            AllowAutomaticSigning = XmlUtils.GetBoolValue(root, "AllowAutomaticSigning", false);

            var algorithmsRoot = root.Element("SupportedHashAlgorithms");

            if (algorithmsRoot != null)
            {
                // Each child is parsed from its text regardless of its element name; the writer
                // names these children HashAlgorithm.
                foreach (var algorithm in algorithmsRoot.Elements())
                {
                    SupportedHashAlgorithms.Add(quateza.WorkstepController.Types.XmlUtils.EnumParse<HashAlgorithms>(algorithm.Value, true));
                }
            }

            var signatureFriendlyName = root.Element(SIGNATURE_FRIENDLY_NAME);

            if (signatureFriendlyName != null)
            {
                SignatureFriendlyName = new TranslatedLabel(signatureFriendlyName);
            }

            // ConsentSettings is always created here, even when no consent elements exist. It is
            // given this element itself rather than a ConsentSettings child.
            ConsentSettings = new ConsentSettings(root);
        }

        /// <summary>
        /// Because this field is static readonly, it is set before any instance constructor runs,
        /// so its use in the constructor above already sees the value. The same name serves both
        /// reading and writing.
        /// </summary>
        private static readonly string SIGNATURE_FRIENDLY_NAME = "SignatureFriendlyName";

        public string Version { get; set; }

        public bool AllowUserSigning { get; set; }

        public bool AllowBatchUserSigning { get; set; }

        public bool AllowAutomaticSigning { get; set; }

        public List<HashAlgorithms> SupportedHashAlgorithms { get; set; } = new List<HashAlgorithms>();

        public TranslatedLabel SignatureFriendlyName { get; set; }

        public ConsentSettings ConsentSettings { get; set; }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("MetaInformation");
            // A null Version is written as an empty element.
            XmlUtils.WriteElement(writer, "Version", Version ?? string.Empty);
            XmlUtils.WriteElement(writer, "AllowUserSigning", AllowUserSigning);
            XmlUtils.WriteElement(writer, "AllowBatchUserSigning", AllowBatchUserSigning);
            XmlUtils.WriteElement(writer, "AllowAutomaticSigning", AllowAutomaticSigning);

            writer.WriteStartElement("SupportedHashAlgorithms");

            foreach (var algorithm in SupportedHashAlgorithms)
            {
                // ToString writes the enum member name exactly as declared.
                XmlUtils.WriteElement(writer, "HashAlgorithm", algorithm.ToString());
            }

            writer.WriteEndElement();

            SignatureFriendlyName?.AppendToXmlWriter(writer, SIGNATURE_FRIENDLY_NAME);

            ConsentSettings?.AppendToXmlWriter(writer, "ConsentSettings");
            writer.WriteEndElement();
        }
    }
}

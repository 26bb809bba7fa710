/*
 * Describes what a plugin supports: a version, three permission flags, its hash algorithms and an
 * optional translated signature name. The constructor reads these from child elements of a
 * MetaInformation element. AppendToXmlWriter writes them back in a fixed order, so that output can
 * be read again by the constructor. Subclasses can add extra children through
 * AppendToXmlWriterInnerNodes, which runs last, just before the closing tag.
 */
namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;
    using quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Meta Data Information such as Version and supported HashAlgorithms for the Plugin provided by <see cref="IGenericSigningPlugin.GetMetaInformationAsync"/>
    /// </summary>
    public class MetaInformation : XmlElement
    {
        /// <summary>
        /// The reader and the writer share this element name. Without it, TranslatedLabel would
        /// write its default TranslatedLabel name, and the constructor would not find the element.
        /// </summary>
        private static readonly string XmlSignatureFriendlyName = "SignatureFriendlyName";

        /// <summary>
        /// May be null. The writer substitutes an empty string, so a Version element is always
        /// emitted.
        /// </summary>
        public string? Version { get; set; }

        public bool AllowUserSigning { get; set; }

        public bool AllowBatchUserSigning { get; set; }

        public bool AllowAutomaticSigning { get; set; }

        /// <summary>
        /// Starts empty and keeps duplicates and order exactly as parsed or added.
        /// </summary>
        public List<HashAlgorithms> SupportedHashAlgorithms { get; set; } = new();

        public TranslatedLabel? SignatureFriendlyName { get; set; }

        public MetaInformation()
        {
        }

        public MetaInformation(XElement root)
        {
            if (root == null)
            {
                return;
            }

            Version = XmlUtils.GetValue(root, "Version", "");
            AllowUserSigning = XmlUtils.GetBoolValue(root, "AllowUserSigning");
            AllowBatchUserSigning = XmlUtils.GetBoolValue(root, "AllowBatchUserSigning");
            AllowAutomaticSigning = XmlUtils.GetBoolValue(root, "AllowAutomaticSigning");

            var supportedHashalgorithmsNode = root.Element("SupportedHashAlgorithms");

            if (supportedHashalgorithmsNode != null)
            {
                // Every child of the wrapper is read whatever its name, and only the text value is
                // parsed.
                foreach (var algorithm in supportedHashalgorithmsNode.Elements())
                {
                    SupportedHashAlgorithms.Add(XmlUtils.EnumParse<HashAlgorithms>(algorithm.Value, true));
                }
            }

            var signatureFriendlyNode = root.Element(XmlSignatureFriendlyName);

            if (signatureFriendlyNode != null)
            {
                SignatureFriendlyName = new TranslatedLabel(signatureFriendlyNode);
            }
        }

        /// <summary>
        /// Empty by default. Overrides add their own child elements inside MetaInformation, after
        /// all the base children.
        /// </summary>
        protected virtual void AppendToXmlWriterInnerNodes(XmlWriter writer)
        {
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("MetaInformation");

            XmlUtils.WriteElement(writer, "Version", Version ?? "");
            XmlUtils.WriteElement(writer, "AllowUserSigning", AllowUserSigning);
            XmlUtils.WriteElement(writer, "AllowBatchUserSigning", AllowBatchUserSigning);
            XmlUtils.WriteElement(writer, "AllowAutomaticSigning", AllowAutomaticSigning);

            // The wrapper is always written. For example, [Sha1, Sha256] becomes two
            // SupportedHashAlgorithm children with the texts Sha1 and Sha256, and an empty list
            // gives an empty wrapper, which reads back as an empty list.
            writer.WriteStartElement("SupportedHashAlgorithms");

            foreach (var algorithm in SupportedHashAlgorithms)
            {
                XmlUtils.WriteElement(writer, "SupportedHashAlgorithm", algorithm.ToString());
            }

            writer.WriteEndElement();

            // Skipped when no friendly name is set. The constructor then leaves the property null.
            SignatureFriendlyName?.AppendToXmlWriter(writer, XmlSignatureFriendlyName);

            AppendToXmlWriterInnerNodes(writer);

            writer.WriteEndElement();
        }
    }
}

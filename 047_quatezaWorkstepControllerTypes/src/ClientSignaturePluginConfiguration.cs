using System;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Parsed content of a signaturePluginConfiguration element. It is built by the LazyElement
    /// wrapper in ClientSignaturePluginConfiguration, and the element is parsed only when first
    /// needed.
    /// </summary>
    public class ClientSignaturePluginConfigurationImplementation : LazyConfigElement
    {
        public const String XmlRoot = "signaturePluginConfiguration";

        /// <summary>
        /// Configuration attribute to specify that a certain Certificate Filter configuration is used
        /// <para>
        /// If the <see cref="SpcId"/> is empty or or null this configuration is default configuration for adhoc signing or signing with an empty or or null SpcId.
        /// </para>
        /// </summary>
        public const String XmlAttrSpcId = "spcId";
        public String SpcId { get; set; }

        /// <summary>
        /// Writes only the inner content, without the surrounding element, so the content can be
        /// written inside an element opened elsewhere.
        /// </summary>
        public void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            CertificateFilter?.AppendToDocument(writer, outputDefinition);
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment($"Configurate the signatures for this workstep. One default configuration has to be defined. The default configuration is used for flatten signatures, adhoc signatures and signature fields which do not reference a special signature plugin configuration. The default configuration does not contain the attribute '{XmlAttrSpcId}'. If the attribute '{XmlAttrSpcId}' is defined the signature plugin configuration does only apply to signature fields referencing the configuration by specifiying <param name=\"{XmlAttrSpcId}\">id</param>.");
            }
            writer.WriteStartElement(ClientSignaturePluginConfigurationImplementation.XmlRoot);
            // A null or empty SpcId leaves out the attribute. This marks the default
            // configuration, so "" and null are written the same way.
            if (!string.IsNullOrEmpty(SpcId))
            {
                writer.WriteAttributeString(XmlAttrSpcId, SpcId);
            }
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        public CertificateFilter CertificateFilter { get; set; }

        public ClientSignaturePluginConfigurationImplementation()
        {
        }

        public ClientSignaturePluginConfigurationImplementation(XElement root) : base(root)
        {
            if (root != null)
            {
                // A missing attribute gives null, which the writer treats the same as empty, so
                // the default configuration is kept when the data is written back.
                SpcId = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrSpcId, null);

                // With no CertificateFilter child, the property stays null and nothing is written
                // for it.
                var certificateFilterElement = root.Element(CertificateFilter.XmlRoot);
                if (certificateFilterElement != null)
                {
                    CertificateFilter = CertificateFilter.FromXElement(certificateFilterElement);
                }
            }
        }
    }

    /// <summary>
    /// Public face of the plugin configuration. Every property access goes through
    /// _lazyElement.Value, so any get or set causes the implementation to be built.
    /// </summary>
    public class ClientSignaturePluginConfiguration : ConfigElement
    {
        private LazyElement<ClientSignaturePluginConfigurationImplementation> _lazyElement;

        public const String XmlRoot = "signaturePluginConfiguration";

        /// <summary>
        /// Configuration attribute to specify that a certain Certificate Filter configuration is used
        /// <para>
        /// If the <see cref="SpcId"/> is empty or or null this configuration is default configuration for adhoc signing or signing with an empty or or null SpcId.
        /// </para>
        /// </summary>
        public const String XmlAttrSpcId = "spcId";
        public String SpcId 
        {
            get => _lazyElement.Value.SpcId;
            set => _lazyElement.Value.SpcId = value;
        }

        public CertificateFilter CertificateFilter
        {
            get => _lazyElement.Value.CertificateFilter;
            set => _lazyElement.Value.CertificateFilter = value;    
        }

        /// <summary>
        /// allowUpdatingFromDocumentField is not read here. Only the element is handed to the lazy
        /// wrapper, and it is not parsed at this point.
        /// </summary>
        public static ClientSignaturePluginConfiguration FromXElement(XElement root, bool allowUpdatingFromDocumentField = false)
        {
            if (root == null)
                return null;

            var newSpConfiguration = new ClientSignaturePluginConfiguration()
            {
                _lazyElement = new LazyElement<ClientSignaturePluginConfigurationImplementation>(root)
            };

            return newSpConfiguration;
        }

        /// <summary>
        /// Writing is left to the wrapper, so an element that was never touched can be written
        /// without going through the parsed properties.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            _lazyElement.AppendToDocument(writer, outputDefinition);
        }

        public ClientSignaturePluginConfiguration()
        {
            _lazyElement = new LazyElement<ClientSignaturePluginConfigurationImplementation>();
        }
    }
}

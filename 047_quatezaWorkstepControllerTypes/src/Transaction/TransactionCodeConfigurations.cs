using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Transaction
{
    /// <summary>
    /// Configurable entity for container element for transaction code settings.
    /// </summary>
    public class TransactionCodeConfigurationsImplementation : LazyConfigElement
    {
        /// <summary>
        /// The root node of xml representation, for use in the settings xml of a workstep.
        /// </summary>
        public const string XmlRoot = "TransactionCodeConfigurations";

        /// <summary>
        /// List containing all declared transaction codes from the workstepConfiguration/specific xml file.
        /// </summary>
        public List<TransactionCodeConfiguration> TransactionConfigurations { get; set; }
        
        /// <summary>
        /// Initializes with empty list.
        /// </summary>
        public TransactionCodeConfigurationsImplementation()
        {
            // An empty list, so callers can add entries without a null check.
            this.TransactionConfigurations = new List<TransactionCodeConfiguration>();
        }

        /// <summary>
        /// Initializes with the XElement of TransactionCodeConfigurations.
        /// </summary>
        public TransactionCodeConfigurationsImplementation(XElement root) : base(root)
        {
            this.TransactionConfigurations = new List<TransactionCodeConfiguration>();
            if (root != null)
            {
                // Only direct children named exactly TransactionCodeConfiguration are read; any
                // other child is ignored silently.
                IEnumerable<XElement> transactionConfigurations = root.Elements("TransactionCodeConfiguration");

                foreach (var item in transactionConfigurations)
                {
                    TransactionCodeConfiguration transactionConfiguration = TransactionCodeConfiguration.FromXElement(item);

                    if (transactionConfiguration != null)
                    {
                        TransactionConfigurations.Add(transactionConfiguration);
                    }
                }
            }
        }

        /// <summary>
        /// Appends the content of this class to the given XmlWriter-document.
        /// </summary>
        /// <param name="writer">The writer to be used for writing the document.</param>
        /// <param name="outputDefinition">Outputdefinition which specifies whether xmlcomments are added.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("TransactionCode configurations.");
            }

            // The container element is written even when the list is empty, so an empty
            // configuration round-trips as an empty element.
            writer.WriteStartElement(TransactionCodeConfigurationsImplementation.XmlRoot);
            {
                foreach (TransactionCodeConfiguration transactionCodeConfiguration in this.TransactionConfigurations)
                {
                    transactionCodeConfiguration.AppendToDocument(writer, outputDefinition);
                }
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Public facade that defers parsing to a LazyElement wrapping
    /// TransactionCodeConfigurationsImplementation; the XML is parsed only when it is first needed.
    /// </summary>
    public class TransactionCodeConfigurations : ConfigElement
    {
        /// <summary>
        /// The root node of xml representation, for use in the settings xml of a workstep.
        /// </summary>
        public const string XmlRoot = "TransactionCodeConfigurations";

        /// <summary>
        /// The default instance has no source element, so its value is a fresh implementation
        /// rather than a parsed one.
        /// </summary>
        private LazyElement<TransactionCodeConfigurationsImplementation> _lazyElement = new LazyElement<TransactionCodeConfigurationsImplementation>();
        public List<TransactionCodeConfiguration> TransactionConfigurations
        {
            // Both getter and setter go through Value, so even assigning a list forces the lazy
            // element to materialise first.
            get => _lazyElement.Value.TransactionConfigurations;
            set => _lazyElement.Value.TransactionConfigurations = value;
        }

        /// <summary>
        /// Factory method to create a TransactionCodeConfigurations object from an XElement.
        /// </summary>
        public static TransactionCodeConfigurations FromXElement(XElement root, bool allowUpdatingFromDocumentField = false)
        {
            // A null root is still wrapped here, unlike FromXElement in LoggingMetaInformation, so
            // this method never returns null. allowUpdatingFromDocumentField is not read.
            return new TransactionCodeConfigurations
            {
                _lazyElement = new LazyElement<TransactionCodeConfigurationsImplementation>(root)
            };
        }

        /// <summary>
        /// Appends the content of this class to the given XmlWriter-document.
        /// </summary>
        /// <param name="writer">The writer to be used for writing the document.</param>
        /// <param name="outputDefinition">Outputdefinition which specifies whether xmlcomments are added.</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Writing is left to the lazy element, which may produce output without ever parsing
            // into the implementation.
            _lazyElement.AppendToDocument(writer, outputDefinition);
        }
    }
}

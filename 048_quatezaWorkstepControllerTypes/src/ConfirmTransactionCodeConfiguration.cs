using System.Xml;
using System.Xml.Linq;
using Quatevio.Ssp.Common;
using Quatevio.Ssp.Common.Log;
using Quatevio.Ssp.Common.QuatevioException;
using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Represents the Plugin ProvisionPlugin and is used to let another domain call the
    /// plugins for giving and confirming Transaction-Codes via Finish.
    /// </summary>
    public class ConfirmTransactionCodeConfiguration : PrepareSendTransactionCodeConfiguration
    {
        /// <summary>
        /// The xml root name of this element.
        /// </summary>
        public const string XmlRoot = nameof(ConfirmTransactionCodeConfiguration);

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmTransactionCodeConfiguration" /> class.
        /// </summary>
        public ConfirmTransactionCodeConfiguration()
        {
        }

        /// <summary>
        /// This is private so that callers must go through FromXElement, which maps a null element
        /// to null.
        /// </summary>
        private ConfirmTransactionCodeConfiguration(XElement root) : base(root)
        {
        }

        /// <summary>
        /// Appends this instance to an xml output writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The output.</param>
        /// <exception cref="Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentNullException"></exception>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (writer == null) throw new QuatevioArgumentNullException(nameof(writer), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(writer)));

            // The element name here is the same string as XmlRoot.
            writer.WriteStartElement(nameof(ConfirmTransactionCodeConfiguration));
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Converts from xml element to a ConfirmTransactionCodeConfiguration element.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>A new instance of ConfirmTransactionCodeConfiguration</returns>
        public static ConfirmTransactionCodeConfiguration FromXElement(XElement root)
        {
            if (root == null)
                return null;
            return new ConfirmTransactionCodeConfiguration(root);
        }
    }

    /// <summary>
    /// Container class for result data. If the confirm transaction code operation returns information back to the client, this can be transported here.
    /// Common use cases are:
    /// - The implementing provider does not know the client. In that case we'd like to provide a feature to let him update his systems or this code, so that he can later be associated with the transaction code again.
    /// </summary>
    public class ConfirmTransactionCodeInformation : AbstractGenericParameterList
    {
        /// <summary>
        /// The xml root name of this element.
        /// </summary>
        public const string XmlRoot = nameof(ConfirmTransactionCodeInformation);

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmTransactionCodeInformation"/> class.
        /// </summary>
        public ConfirmTransactionCodeInformation()
        {
        }

        private ConfirmTransactionCodeInformation(XElement root) : base(root)
        {
        }

        /// <summary>
        /// Appends this element to an xml output writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="outputDefinition">The output definition.</param>
        /// <exception cref="Quatevio.Ssp.Common.QuatevioException.QuatevioArgumentNullException"></exception>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (writer == null)
            {
                throw new QuatevioArgumentNullException(nameof(writer), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(writer)));
            }

            writer.WriteStartElement(XmlRoot);
            // The base writes the parameter entries inside the wrapper element opened here.
            base.AppendToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Converts from an xml element to a ConfirmTransactionCodeInformation element.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>An instance of ConfirmTransactionCodeInformation</returns>
        public static ConfirmTransactionCodeInformation FromXElement(XElement root)
        {
            if (root != null)
            {
                return new ConfirmTransactionCodeInformation(root);
            }
            return null;
        }
    }
}

/*
 * Wraps a generic parameter list in a RequestInformationForSendTransactionCode XML element.
 * FromXElement is the only way to read one: it gives null for a null element and otherwise passes
 * the element to the base class, which loads the parameters. AppendToDocument writes it back by
 * opening the root element, letting the base class write the parameters inside it and closing the
 * element, so a written instance can be read back with FromXElement.
 */
using System.Xml;
using System.Xml.Linq;
using Quatevio.Ssp.Common.Log;
using Quatevio.Ssp.Common.QuatevioException;

namespace quateza.WorkstepController.Types
{
    public class RequestInformationForSendTransactionCode : AbstractGenericParameterList
    {
        public const string XmlRoot = "RequestInformationForSendTransactionCode";

        public RequestInformationForSendTransactionCode()
        {
        }

        /// <summary>
        /// Private so that reading XML goes through FromXElement, which handles a null element
        /// before the base constructor sees it.
        /// </summary>
        private RequestInformationForSendTransactionCode(XElement root)
            : base(root)
        {
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Checked before anything is written, so a null writer fails without leaving a
            // half-written element.
            if (writer == null)
            {
                throw new QuatevioArgumentNullException(nameof(writer), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(writer)));
            }

            writer.WriteStartElement(XmlRoot);
            // Called between the start and end tags so the base class's parameters become children
            // of the root element.
            base.AppendToDocument(writer, outputDefinition);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates a new <see cref="RequestInformationForSendTransactionCode"/> from the xml element.
        /// </summary>
        /// <param name="root">The xml element.</param>
        /// <returns>The created <see cref="RequestInformationForSendTransactionCode"/>.</returns>
        public static RequestInformationForSendTransactionCode FromXElement(XElement root)
        {
            return root == null
                ? default
                : new RequestInformationForSendTransactionCode(root);
        }
    }
}

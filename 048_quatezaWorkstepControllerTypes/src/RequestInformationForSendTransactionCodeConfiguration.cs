/*
 * Holds a generic parameter list plus exactly one of two selectors, a task id or a provider, under
 * the element named by XmlRoot. Reading goes through FromXElement, which returns null for a null
 * element and otherwise calls the private constructor. That constructor loads the base parameters,
 * reads both selectors and throws WorkstepConfigurationException unless exactly one of them is
 * non-blank. The public constructor and the property setters do no such check, so the rule holds
 * only for instances read from XML. AppendToDocument writes the base parameters first and then
 * only the selectors that are non-blank.
 */
using System.Xml;
using System.Xml.Linq;
using Quatevio.Ssp.Common.Log;
using Quatevio.Ssp.Common.QuatevioException;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
    public class RequestInformationForSendTransactionCodeConfiguration : AbstractGenericParameterList
    {
        public const string XmlRoot = "RequestPrepareAuthenticationInformationConfiguration";

        public RequestInformationForSendTransactionCodeConfiguration()
        {
        }

        private RequestInformationForSendTransactionCodeConfiguration(XElement root)
            : base(root)
        {
            // Null is passed as the default value for both selectors, so a missing element and a
            // blank value are treated the same by the whitespace checks below.
            TaskId = XmlUtils.GetValue(root, nameof(TaskId), null);
            Provider = XmlUtils.GetValue(root, nameof(Provider), null);

            // Rejects the case where neither selector has content, for example both elements
            // missing or holding only spaces.
            if (string.IsNullOrWhiteSpace(TaskId) && string.IsNullOrWhiteSpace(Provider))
            {
                throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.EitherTaskIdOrProviderMustBeSet);
            }

            // Rejects the case where both selectors are given; for example, TaskId "t1" together
            // with Provider "p" throws the same exception as when neither is given.
            if (!string.IsNullOrWhiteSpace(TaskId) && !string.IsNullOrWhiteSpace(Provider))
            {
                throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.EitherTaskIdOrProviderMustBeSet);
            }
        }

        public string TaskId { get; set; }

        public string Provider { get; set; }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (writer == null)
            {
                throw new QuatevioArgumentNullException(nameof(writer), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(writer)));
            }

            writer.WriteStartElement(XmlRoot);
            base.AppendToDocument(writer, outputDefinition);
            // Blank selectors are left out of the output, so an instance read from XML writes back
            // exactly the one selector it was read with.
            if (!string.IsNullOrWhiteSpace(TaskId))
            {
                XmlUtils.WriteElement(writer, nameof(TaskId), TaskId);
            }

            if (!string.IsNullOrWhiteSpace(Provider))
            {
                XmlUtils.WriteElement(writer, nameof(Provider), Provider);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates a new <see cref="RequestInformationForSendTransactionCodeConfiguration"/> from the xml element.
        /// </summary>
        /// <param name="root">The xml element.</param>
        /// <returns>The created <see cref="RequestInformationForSendTransactionCodeConfiguration"/>.</returns>
        public static RequestInformationForSendTransactionCodeConfiguration FromXElement(XElement root)
        {
            return root == null
                ? default
                : new RequestInformationForSendTransactionCodeConfiguration(root);
        }
    }
}

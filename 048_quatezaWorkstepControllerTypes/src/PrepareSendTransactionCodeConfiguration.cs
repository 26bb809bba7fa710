/*
 * Configuration that names the signing source either by task id or by provider name, requiring
 * exactly one of them. The XElement constructor lets the base read its generic parameters, then
 * reads both values and rejects the case where both are blank and the case where both are set.
 * FromXElement returns null for a null root. Writing emits the base parameters first, then only
 * the non-blank values, inside an element named by the XmlRoot constant.
 */
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;
using Quatevio.Ssp.Common.QuatevioException;
using Quatevio.Ssp.Common.Log;
using Quatevio.Sdk.Log4Net;
using quateza.Sdk.Logging;

namespace quateza.WorkstepController.Types
{
    public partial class PrepareSendTransactionCodeConfiguration : AbstractGenericParameterList
    {
        #region xml config names

        /// <summary>
        /// xml node name
        /// </summary>
        public const string XmlRoot = "PrepareSendTransactionCodeConfiguration";

        #endregion

        #region constructors
        public PrepareSendTransactionCodeConfiguration() { }

        /// <summary>
        /// Protected, so XML input arrives through FromXElement, which already filters out a null
        /// root.
        /// </summary>
        protected PrepareSendTransactionCodeConfiguration(XElement root) : base(root)
        {
            TaskId = XmlUtils.GetValue(root, XmlTaskId);
            Provider = XmlUtils.GetValue(root, XmlProvider);

            // Both blank fails. For example, TaskId "t1" with an empty Provider passes, while "t1"
            // together with "p1" fails at the next check with the same message.
            if (string.IsNullOrWhiteSpace(TaskId) && string.IsNullOrWhiteSpace(Provider))
            {
                throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.EitherTaskIdOrProviderMustBeSet);
            }

            if (!string.IsNullOrWhiteSpace(TaskId) && !string.IsNullOrWhiteSpace(Provider))
            {
                throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.EitherTaskIdOrProviderMustBeSet);
            }
        }
        #endregion

        #region class properties
        /// <summary>
        /// Reference to a task that was created with TaskControllerClient using CreateTask (id is returned by CreateTask). This task contains the certificate profiles etc.
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// Name of the signature provider.
        /// </summary>
        public string Provider { get; set; }
        #endregion

        /// <summary>
        /// Base parameters are written before TaskId and Provider, the reverse of
        /// PreparePayloadConfiguration's order. Blank values are skipped, so the output still
        /// satisfies the either-or rule when read back.
        /// </summary>
        protected void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendToDocument(writer, outputDefinition);

            if (!string.IsNullOrWhiteSpace(TaskId))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Reference to a task that was created with TaskControllerClient using CreateTask (id is returned by CreateTask). This task contains the certificate profiles etc.");
                }

                XmlUtils.WriteElement(writer, XmlTaskId, TaskId);
            }

            if (!string.IsNullOrWhiteSpace(Provider))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Name of the signature provider.");
                }

                XmlUtils.WriteElement(writer, XmlProvider, Provider);
            }
        }

        /// <summary>
        /// A null writer is rejected before anything is written. outputDefinition is not checked
        /// here and is dereferenced in the inner method.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (writer == null)
            {
                throw new QuatevioArgumentNullException(nameof(writer), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(writer)));
            }

            // The derived class does not redeclare XmlRoot, so this resolves to this class's own
            // "PrepareSendTransactionCodeConfiguration".
            writer.WriteStartElement(PrepareSendTransactionCodeInternalConfiguration.XmlRoot);
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        #region static factories

        #region FromXElement
        /// <summary>
        /// There is no try block, so constructor exceptions, including the either-or check, reach
        /// the caller unwrapped.
        /// </summary>
        public static PrepareSendTransactionCodeConfiguration FromXElement(XElement root)
        {
            if (root != null)
            {
                return new PrepareSendTransactionCodeConfiguration(root);
            }

            return null;
        }
        #endregion

        #endregion
    }

}

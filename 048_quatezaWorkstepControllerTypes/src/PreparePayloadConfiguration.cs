/*
 * Reads and writes the prepare-payload configuration: a batch id and a selected signature field,
 * plus the generic parameter list handled by the base class. FromXmlString parses text, and
 * FromXml checks the root name before building the object. FromXml lets
 * WorkstepConfigurationException pass unchanged and wraps any other failure in one. The XElement
 * constructor reads BatchId for every subclass, but reads SelectedSigField and enforces both
 * values only when the exact runtime type is this class. Writing nests the two values and then the
 * base parameters under the root element.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using quateza.Sdk.Logging;
using Quatevio.Ssp.Common.Log;
using Quatevio.Ssp.Common.QuatevioException;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;
using Quatevio.Sdk.Log4Net;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// configuration for WSC types PreparePayloadConfiguration
    /// </summary>
    public partial class PreparePayloadConfiguration : AbstractGenericParameterList
    {
        #region xml config names

        /// <summary>
        /// xml node name
        /// </summary>
        public const string XmlRoot = "preparePayloadConfiguration";


        #endregion

        #region constructors
        public PreparePayloadConfiguration() { }

        protected PreparePayloadConfiguration(XElement root) : base(root)
        {
            // Read for subclasses too, since each of them inherits this constructor path.
            BatchId = XmlUtils.GetValue(root, XmlBatchId);

            //One cannot oly verify mandatory parameters if the concrete class is PreparePayloadConfiguration
            //because child classes like SendInvitationConfiguration do not have to contain these mandatory values
            //right.
            if (GetType() == typeof(PreparePayloadConfiguration))
            {
                // An empty or missing batchId element is rejected. Whitespace-only text passes
                // this check.
                if (string.IsNullOrEmpty(BatchId))
                {
                    throw new WorkstepConfigurationException(MutableWscTypesExceptionLogMessage.ConfigMustNotBeNull(XmlBatchId));
                }

                // Only read in this branch, so subclass instances built from XML leave
                // SelectedSigField null.
                SelectedSigField = XmlUtils.GetValue(root, XmlSelectedSigField);
                
                if (string.IsNullOrEmpty(SelectedSigField))
                {
                    throw new WorkstepConfigurationException(MutableWscTypesExceptionLogMessage.ConfigMustNotBeNull(XmlSelectedSigField));
                }
            }
        }
        #endregion

        #region class properties

        /// <summary>
        /// batchId
        /// </summary>
        public string BatchId { get; set;}

        /// <summary>
        /// SelectedSigField
        /// </summary>
        public string SelectedSigField { get; set; }

        #endregion

        /// <summary>
        /// Order is BatchId, SelectedSigField, then the base class output, all inside the caller's
        /// open element. The comment flag annotates only BatchId.
        /// </summary>
        protected void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if( outputDefinition.AddXmlComments )
                writer.WriteComment("BatchId");

            writer.WriteElementString(XmlBatchId, BatchId);

            writer.WriteElementString(XmlSelectedSigField, SelectedSigField);

            base.AppendToDocument(writer, outputDefinition);
        }

        /// <summary>
        /// Opens preparePayloadConfiguration, writes the inner elements and closes it, so the
        /// result matches what FromXml expects.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);

            AppendInnerElementsToDocument(writer, outputDefinition);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Null, empty or whitespace input returns null instead of throwing. XElement.Parse runs
        /// before FromXml's try block, so malformed text surfaces as the parser's own exception.
        /// </summary>
        public static PreparePayloadConfiguration FromXmlString(string configuration)
        {
            if (string.IsNullOrWhiteSpace(configuration))
                return null;

            var xml = XElement.Parse(configuration);

            return FromXml(xml);
        }

        private static PreparePayloadConfiguration FromXml(XElement xml)
        {
            if (xml == null)
                return null;

            // Compares only the local name, case-sensitively, so a namespace prefix is accepted
            // but "PreparePayloadConfiguration" with a capital P is rejected.
            if (!xml.Name.LocalName.Equals(XmlRoot))
            {
                throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.InvalidConfigurationProvided(XmlRoot));
            }

            try
            {
                return new PreparePayloadConfiguration(xml);
            }
            catch (WorkstepConfigurationException)
            {
                // Rethrown as is, so the specific "must not be null" messages from the constructor
                // reach the caller.
                throw;
            }
            catch (Exception exc)
            {
                // Any other failure, for example from base-class parsing, is reported as an
                // invalid configuration, with the original exception as inner.
                throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.InvalidConfigurationProvided(XmlRoot), exc);
            }
        }


    }

}

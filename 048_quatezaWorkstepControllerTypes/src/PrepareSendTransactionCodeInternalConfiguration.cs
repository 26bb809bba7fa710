/*
 * Extends the transaction-code configuration with a list of workstep ids that may be sent for
 * signing. Its XML has an outer element named by XmlInternalRoot. Inside it are the complete
 * parent element, written by the parent's AppendToDocument, and a validWorkstepIds container. The
 * XElement constructor hands the nested parent node to the base constructor, requires the
 * container, and keeps its distinct workstepId values. FromXElement wraps every failure in
 * WorkstepConfigurationException.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;
using Quatevio.Ssp.Common.QuatevioException;
using Quatevio.Ssp.Common.Log;
using Quatevio.Sdk.Log4Net;
using quateza.Sdk.Logging;
using System.Collections.Generic;
using System.Linq;

namespace quateza.WorkstepController.Types
{
    public class PrepareSendTransactionCodeInternalConfiguration : PrepareSendTransactionCodeConfiguration
    {
        #region xml config names

        /// <summary>
        /// xml node name
        /// </summary>
        public const string XmlInternalRoot = "PrepareSendTransactionCodeInternalConfiguration";

        /// <summary>
        /// xml node name
        /// </summary>
        public const string XmlValidWorkstepIds = "validWorkstepIds";

        public const string XmlWorkstepId = "workstepId";

        #endregion

        #region constructors
        public PrepareSendTransactionCodeInternalConfiguration()
        {
            // Starting with an empty list means a freshly built instance writes an empty
            // container, which the XElement constructor accepts.
            ValidWorkstepIds = new List<string>();
        }

        /// <summary>
        /// The base constructor receives the nested child named by the inherited XmlRoot, so its
        /// TaskId/Provider checks run on that child, and they run before this body.
        /// </summary>
        protected PrepareSendTransactionCodeInternalConfiguration(XElement root) : base(XmlUtils.GetNode(root, XmlRoot))
        {
            // A missing container throws; an empty container is allowed and yields an empty list.
            var validWorkstepIds = root?.Element(XmlValidWorkstepIds);
            if (validWorkstepIds == null)
            {
                throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.NodeHasToBeSet(XmlValidWorkstepIds));
            }

            var workstepIdNodes = validWorkstepIds.Elements(XmlWorkstepId);

            // Duplicates collapse by ordinal string equality. Nodes "a", "b", "a" give two
            // entries, while "A" and "a" stay separate.
            this.ValidWorkstepIds = workstepIdNodes.Select(x => x.Value).Distinct().ToList();
        }
        #endregion

        #region class properties

        /// <summary>
        /// gets or sets a list of valid worksteps with their worksteps name
        /// </summary>
        public List<string> ValidWorkstepIds { get; set; }
        #endregion

        /// <summary>
        /// The parent's AppendToDocument, called first, writes its own complete element with its
        /// own inner elements. The id list follows as a sibling inside the outer element.
        /// </summary>
        protected void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendToDocument(writer, outputDefinition);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("A list of valid PreparePayloadConfigurations that can be sent for signing with this configuration");
            }

            writer.WriteStartElement(XmlValidWorkstepIds);
            // A null list still produces an empty validWorkstepIds element, so the output can be
            // read back without the missing-node error.
            if (null != ValidWorkstepIds)
            {
                foreach (var workstepId in ValidWorkstepIds)
                {
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("Reference to a PreparePayloadConfiguration");
                    }

                    XmlUtils.WriteElement(writer, XmlWorkstepId, workstepId);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Validates the writer before opening the outer element, so nothing partial is written for
        /// a null writer.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (writer == null)
            {
                throw new QuatevioArgumentNullException(nameof(writer), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(writer)));
            }

            writer.WriteStartElement(XmlInternalRoot);
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        #region static factories

        #region FromXElement
        /// <summary>
        /// Returns null for a null root. Every exception, including WorkstepConfigurationException
        /// from the parent's checks, is rewrapped as an invalid configuration with the original as
        /// inner.
        /// </summary>
        public static PrepareSendTransactionCodeInternalConfiguration FromXElement(XElement root)
        {
            try
            {
                if (root != null)
                {
                    return new PrepareSendTransactionCodeInternalConfiguration(root);
                }
            }
            catch (Exception ex)
            {
                throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.InvalidConfigurationProvided(XmlInternalRoot), ex);
            }

            return null;
        }
        #endregion

        #endregion
    }

}

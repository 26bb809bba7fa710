/*
 * Records when an audit trail was generated and for which workstep and envelope, along with the
 * version and git hash of three components, the transaction status and the documents involved. The
 * XElement constructor parses these values, turning each Document child into an
 * AuditTrailDocumentInfo. AppendToDocument writes them back in a fixed order, with the documents
 * last. The generation date is kept as UTC and written with a suffix constant, which the parser
 * strips again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Auditing
{
    /// <summary>
    /// quateza.WorkstepController.Types.Auditing.AuditTrailGenerationMetaInfo
    /// </summary>
    public partial class AuditTrailGenerationMetaInfo : ConfigElement
    {
        public const string XmlRoot = "AuditTrailGenerationMetaInfo";

        #region ctor

        /// <summary>
        /// Starting with an empty list means both constructors leave AuditTrailDocumentInfos
        /// non-null, which AppendToDocument relies on. The setter still accepts null.
        /// </summary>
        public AuditTrailGenerationMetaInfo()
        {
            AuditTrailDocumentInfos = new List<AuditTrailDocumentInfo>();
        }

        /// <summary>
        /// A null element leaves the object as the parameterless constructor made it: an empty
        /// list, the default date and null strings.
        /// </summary>
        public AuditTrailGenerationMetaInfo(XElement xmlRoot)
            : this()
        {
            if (xmlRoot != null)
            {
                string timeStampWithTimeZoneOffset = XmlUtils.GetValue(xmlRoot, XmlNodeAuditTrailGenerationDate, false);

                // AppendToDocument adds this same suffix, so its own output parses back. Exactly
                // four characters are cut, so changing the suffix's length also requires changing
                // this count.
                if (timeStampWithTimeZoneOffset.EndsWith(Constants.TIME_STAMP_UTC_ZUFFIX))
                {
                    timeStampWithTimeZoneOffset = timeStampWithTimeZoneOffset.Remove(timeStampWithTimeZoneOffset.Length - 4);
                }

                // Parsing uses the invariant culture to match the invariant ToString in
                // AppendToDocument. Text that DateTime.Parse cannot read throws a FormatException
                // here.
                DateCreated = DateTime.Parse(timeStampWithTimeZoneOffset, CultureInfo.InvariantCulture);

                // SpecifyKind only relabels the value as UTC; the clock time itself is not
                // shifted.
                DateCreated = DateTime.SpecifyKind(DateCreated, DateTimeKind.Utc);

                WorkstepId = XmlUtils.GetValue(xmlRoot, XmlNodeWorkstepId, false);
                EnvelopeId = XmlUtils.GetValue(xmlRoot, XmlNodeEnvelopeId, string.Empty);

                WscVersion = XmlUtils.GetValue(xmlRoot, XmlNodeWscVersion, false);
                WscGitHash = XmlUtils.GetValue(xmlRoot, XmlNodeWscGitHash, string.Empty);
                SawVersion = XmlUtils.GetValue(xmlRoot, XmlNodeSawVersion, false);
                SawGitHash = XmlUtils.GetValue(xmlRoot, XmlNodeSawGitHash, string.Empty);
                ServerCoreVersion = XmlUtils.GetValue(xmlRoot, XmlNodeServerCoreVersion, false);
                ServerCoreGitHash = XmlUtils.GetValue(xmlRoot, XmlNodeServerCoreGitHash, string.Empty);

                CurrentStatusOfTransaction = XmlUtils.GetValue(xmlRoot, XmlNodeCurrentStatusoftransaction, false);

                // Only direct Document children are read, in document order, and each one is added
                // even when it has no content.
                foreach (var documentNode in xmlRoot.Elements(AuditTrailDocumentInfo.XmlRoot))
                {
                    AuditTrailDocumentInfos.Add(new AuditTrailDocumentInfo(documentNode));
                }
            }
        }
        #endregion

		#region properties

		private DateTime dateCreated;
        public DateTime DateCreated
        {
            get => dateCreated;
            set => dateCreated = value;
        }

        private string workstepId;
        public string WorkstepId
        {
            get => workstepId;
            set => workstepId = value;
        }

        private string envelopeId;
        public string EnvelopeId
        {
            get => envelopeId;
            set => envelopeId = value;
        }

        private string wscVersion;
        public string WscVersion
        {
            get => wscVersion;
            set => wscVersion = value;
        }

        private string wscGitHash;
        public string WscGitHash
        {
            get => wscGitHash;
            set => wscGitHash = value;
        }

        private string sawVersion;
        public string SawVersion
        {
            get => sawVersion;
            set => sawVersion = value;
        }

        private string sawGitHash;
        public string SawGitHash
        {
            get => sawGitHash;
            set => sawGitHash = value;
        }

        private string serverCoreVersion;
        public string ServerCoreVersion
        {
            get => serverCoreVersion;
            set => serverCoreVersion = value;
        }

        private string serverCoreGitHash;
        public string ServerCoreGitHash
        {
            get => serverCoreGitHash;
            set => serverCoreGitHash = value;
        }

        private string currentStatusOfTransaction;

        public string CurrentStatusOfTransaction
        {
            get => currentStatusOfTransaction;
            set => currentStatusOfTransaction = value;
        }

        private List<AuditTrailDocumentInfo> auditTrailDocumentInfos;

        public List<AuditTrailDocumentInfo> AuditTrailDocumentInfos
        {
            get => auditTrailDocumentInfos;
            set => auditTrailDocumentInfos = value;
        }
        #endregion

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);

            // Invariant DateTime.ToString uses a pattern with seconds precision, so fractional
            // seconds are lost in a write-then-read round trip.
            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailGenerationMetaInfo.XmlNodeAuditTrailGenerationDate, DateCreated.ToString(CultureInfo.InvariantCulture) + Constants.TIME_STAMP_UTC_ZUFFIX);
            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailGenerationMetaInfo.XmlNodeWorkstepId, WorkstepId);
            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailGenerationMetaInfo.XmlNodeEnvelopeId, EnvelopeId);
            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailGenerationMetaInfo.XmlNodeWscVersion, WscVersion);
            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailGenerationMetaInfo.XmlNodeWscGitHash, WscGitHash);
            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailGenerationMetaInfo.XmlNodeSawVersion, SawVersion);
            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailGenerationMetaInfo.XmlNodeSawGitHash, SawGitHash);
            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailGenerationMetaInfo.XmlNodeServerCoreVersion, ServerCoreVersion);
            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailGenerationMetaInfo.XmlNodeServerCoreGitHash, ServerCoreGitHash);
            WriteElement(writer, outputDefinition.AddXmlComments, AuditTrailGenerationMetaInfo.XmlNodeCurrentStatusoftransaction, CurrentStatusOfTransaction);


            // Documents are written after all scalar fields and in list order. A null list throws
            // here.
            foreach (var auditTrailDocumentInfo in AuditTrailDocumentInfos)
            {
                auditTrailDocumentInfo.AppendToDocument(writer, outputDefinition);
            }

            writer.WriteEndElement();
        }
    }
}

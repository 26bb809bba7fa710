// Names this class uses but does not declare (they stood in a part of the class that is missing).
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// an Xml-prefixed name otherwise drops the prefix and takes the letter case of the class's other
// Xml names; every other name is its member name, and an unknown root name is the class name.

namespace quateza.WorkstepController.Types.Auditing
{
    public partial class AuditTrailGenerationMetaInfo
    {
        /// <summary>
        /// The root name AppendToDocument writes.
        /// </summary>
        public const string EL_ROOT = XmlRoot;
        public const string XmlNodeAuditTrailGenerationDate = "NodeAuditTrailGenerationDate";
        public const string XmlNodeCurrentStatusoftransaction = "NodeCurrentStatusoftransaction";
        public const string XmlNodeEnvelopeId = "NodeEnvelopeId";
        public const string XmlNodeWorkstepId = "NodeWorkstepId";
        public const string XmlNodeSawVersion = "NodeSawVersion";
        public const string XmlNodeSawGitHash = "NodeSawGitHash";
        public const string XmlNodeServerCoreVersion = "NodeServerCoreVersion";
        public const string XmlNodeServerCoreGitHash = "NodeServerCoreGitHash";
        public const string XmlNodeWscVersion = "NodeWscVersion";
        public const string XmlNodeWscGitHash = "NodeWscGitHash";
    }
}

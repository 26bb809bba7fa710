/*
 * Abstract base for the results of an automatic prepare step. Its three dictionaries start empty
 * so entries can be added at once, while SignatureAppearance stays null until set.
 */
using System.Collections.Generic;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.PrepareResult.Automatic
{
    public abstract class BaseAutomaticPrepareResult
    {
        protected BaseAutomaticPrepareResult() { }

        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> AuditTrailInformation { get; set; } = new Dictionary<string, string>();

        public byte[] SignatureAppearance { get; set; }

        public Dictionary<string, string> SignatureImageRenderingData { get; set; } = new Dictionary<string, string>();
    }
}

/*
 * Shared base for the automatic prepare results, holding string dictionaries that start empty and
 * a SignatureAppearance byte array that starts null; it is separate from BasePrepareResult and has
 * no NextAction.
 */
using System.Collections.Generic;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult.Automatic
{
    public abstract class BaseAutomaticPrepareResult
    {
        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AuditTrailInformation { get; set; } = new Dictionary<string, string>();

        public byte[] SignatureAppearance { get; set; }
        public Dictionary<string, string> SignatureImageRenderingData { get; set; } = new Dictionary<string, string>();
    }
}

/*
 * Signature bytes plus an audit-trail string map, which starts empty; SignResult extends it.
 */
using System.Collections.Generic;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.SignResult
{
    public class AutomaticSignResult
    {
        public byte[] Signature { get; set; }
        public Dictionary<string, string> AuditTrailInformation { get; set; } = new Dictionary<string, string>();
    }
}

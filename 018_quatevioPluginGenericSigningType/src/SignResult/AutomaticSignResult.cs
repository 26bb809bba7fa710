/*
 * Holds a Signature byte array, null until set, and an audit dictionary that starts empty.
 */
using System.Collections.Generic;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.SignResult
{
    public class AutomaticSignResult
    {
        public byte[] Signature { get; set; }

        public Dictionary<string, string> AuditTrailInformation { get; set; } = new Dictionary<string, string>();

    }
}

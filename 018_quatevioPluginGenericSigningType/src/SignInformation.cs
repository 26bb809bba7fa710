/*
 * Property bag like PrepareInformation but with a DocumentHash byte array and without
 * CmsInformation or the localized message; the two dictionaries start empty and the other
 * properties start null.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types
{
    public class SignInformation
    {
        public XElement AdditionalClientWorkstepInformation { get; set; }
        public string TransactionId { get; set; }
        public byte[] DocumentHash { get; set; }
        public Dictionary<string, string> DataFieldValues { get; set; } = new Dictionary<string, string>();
        public string UsedLanguage { get; set; }
        public string WorkstepId { get; set; }
        public string HashType { get; set; }
        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();
    }
}

/*
 * Property bag with no behavior: the two string dictionaries start empty, while the XElement, the
 * strings and CmsInformation start null until a caller assigns them, so readers of those members
 * must expect null.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types
{
    public class PrepareInformation
    {
        public XElement AdditionalClientWorkstepInformation { get; set; }
        public string TransactionId { get; set; }
        public Dictionary<string, string> DataFieldValues { get; set; } = new Dictionary<string, string>();
        public string UsedLanguage { get; set; }
        public string WorkstepId { get; set; }
        public string HashType { get; set; }
        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();
        public string LocalizedTransactionCodeMessage { get; set; }
        public CmsInformation CmsInformation { get; set; }

    }
}

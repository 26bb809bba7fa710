/*
 * A plain container for the inputs of a prepare step, with no XML handling of its own. Both
 * dictionaries start empty, while the remaining properties, including the XElement and the
 * CmsInformation, stay null until set.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types
{
    public class PrepareInformation
    {
        public PrepareInformation() { }

        public Dictionary<string, string> DataFieldValues { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();

        public XElement AdditionalClientWorkstepInformation { get; set; }

        public string TransactionId { get; set; }

        public string UsedLanguage { get; set; }

        public string WorkstepId { get; set; }

        public string HashType { get; set; }

        public string LocalizedTransactionCodeMessage { get; set; }
        
        public CmsInformation CmsInformation { get; set; }
    }
}

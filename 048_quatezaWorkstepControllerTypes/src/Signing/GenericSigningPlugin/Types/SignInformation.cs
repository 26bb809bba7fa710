/*
 * Carries the data for signing a document hash: data-field values and plugin information as string
 * maps, an XML element of client information, transaction and workstep ids, hash type and
 * language.
 */
using System.Collections.Generic;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types
{
    public class SignInformation
    {
        public Dictionary<string, string> DataFieldValues { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AdditionalPluginInformation { get; set; } = new Dictionary<string, string>();
        public System.Xml.Linq.XElement AdditionalClientWorkstepInformation{ get; set; }
        public string TransactionId { get; set; }
        public byte[] DocumentHash { get; set; }
        public string UsedLanguage { get; set; }
        public string WorkstepId { get; set; }
        public string HashType { get; set; }
    }
}

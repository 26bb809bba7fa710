/*
 * Adds a phone number, a transaction id and a transaction token, each a serializable data member,
 * to the inherited signature image render settings.
 */
using System.Runtime.Serialization;

namespace quateza.WorkstepController.Types.RenderingConfiguration
{
    [DataContract]
    public class TransactionCodeSignatureImageRenderConfig : SignatureImageRenderConfig
    {
        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public string TransactionId { get; set; }

        [DataMember]
        public string TransactionToken { get; set; }
    }
}

/*
 * Extends BasePrepareResult with signer data fields, an external URI, a nullable
 * TransactionExpiration, a waiting message and signature appearance data; the list and dictionary
 * start empty, and the other members start null.
 */
using System;
using System.Collections.Generic;
using quatevio.Plugin.GenericSigning.Types.v3.Types.DataFields;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult
    {
    public abstract class BaseSigningPrepareResult : BasePrepareResult
    {
        public List<SignerDataField> DataFields { get; set; } = new List<SignerDataField>();

        public string ExternalUri { get; set; }
        public DateTime? TransactionExpiration { get; set; }
        public string LocalizedWaitingForSuccessAuthenticationMessage { get; set; }
        public byte[] SignatureAppearance { get; set; }
        public Dictionary<string, string> SignatureImageRenderingData { get; set; } = new Dictionary<string, string>();
    }
}

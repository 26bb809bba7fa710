/*
 * Abstract base for signing prepare results that adds to BasePrepareResult a signer data-field
 * list, an external URI, an optional expiration, a waiting message, appearance bytes and an
 * image-rendering map; the Cms and Hash results extend it.
 */
using System;
using System.Collections.Generic;

using quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.PrepareResult
{
    public abstract class BaseSigningPrepareResult:BasePrepareResult
    {
        public List<SignerDataField> DataFields { get; set; } = new List<SignerDataField>();

        public string ExternalUri { get; set; }
        public DateTime? TransactionExpiration { get; set; }
        public string LocalizedWaitingForSuccessAuthenticationMessage { get; set; }
        public byte[] SignatureAppearance { get; set; }

        public Dictionary<string, string> SignatureImageRenderingData { get; set; } = new Dictionary<string, string>();
    }
}

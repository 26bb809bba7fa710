/*
 * Per-signature results as a list, plus detached flag and original data.
 */
using System.Collections.Generic;

namespace quateza.Sdk.Signing.Pkcs7
{
    public class Pkcs7VerificationResult : List<Pkcs7SignatureVerificationResult>
    {
        public bool IsDetached { get; set; }
        public byte[] OriginalData { get; set; }
    }
}

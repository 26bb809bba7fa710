/*
 * Lists the per-signature verification results of one CMS object, together with whether that CMS
 * was detached and the content that was verified.
 */
namespace quateza.Sdk.Signing.Pkcs7
{
    using System.Collections.Generic;

    public class Pkcs7VerificationResult : List<Pkcs7SignatureVerificationResult>
    {
        private bool isDetached;

        private byte[] originalData;

        public bool IsDetached
        {
            get
            {
                return isDetached;
            }
            set
            {
                isDetached = value;
            }
        }

        public byte[] OriginalData
        {
            get
            {
                return originalData;
            }
            set
            {
                originalData = value;
            }
        }
    }
}

/*
 * Extends the general verification result with the signature verification data for an XML digital
 * signature, stored as a settable reference.
 */
namespace quateza.Sdk.Signing.Common.Verification.Signature
{
    public class XmlDSigVerificationResult : GeneralVerificationResult
    {
        private QuatezaSignatureVerificationData _sigData;

        public QuatezaSignatureVerificationData SignatureVerificationData
        {
            get { return _sigData; }
            set { _sigData = value; }
        }
    }
}

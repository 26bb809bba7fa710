// A class this assembly's callers use but that is not in the repository, written from the callers.
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// every other value is its member name (an unknown root name: the class name).

namespace quateza
{
    internal static class xmlns
    {
        public const string XMLNS_BIO = "XMLNS_BIO";
        public const string XMLNS_DATACONFIG = "XMLNS_DATACONFIG";
        public const string XMLNS_SIGNATURECONFIG = "XMLNS_SIGNATURECONFIG";
        public const string XMLNS_SIGNATUREDATA = "XMLNS_SIGNATUREDATA";
        public const string XMLNS_CERTIFICATESIGNATUREDATA = "XMLNS_CERTIFICATESIGNATUREDATA";
        public const string XMLNS_QUALIFIEDSIGNATUREDATA = "XMLNS_QUALIFIEDSIGNATUREDATA";
        public const string XMLNS_UNQUALIFIEDSIGNATUREDATA = "XMLNS_UNQUALIFIEDSIGNATUREDATA";
        public const string XMLNS_SigningCertChain = "XMLNS_SigningCertChain";
        public const string NAMESPACE_SIGNATURE = "NAMESPACE_SIGNATURE";
        public const string NAMESPACE_SIGNATURE_ID = "NAMESPACE_SIGNATURE_ID";
        public const string NAMESPACE_DOCREFNUMBER = "NAMESPACE_DOCREFNUMBER";
        public const string NAMESPACE_PositionPage = "NAMESPACE_PositionPage";
        public const string NAMESPACE_SIGNATUREIMAGE = "NAMESPACE_SIGNATUREIMAGE";
        public const string NAMESPACE_REASON = "NAMESPACE_REASON";
        public const string NAMESPACE_LOCATION = "NAMESPACE_LOCATION";
        public const string NAMESPACE_CONTACTINFO = "NAMESPACE_CONTACTINFO";
        public const string NAMESPACE_LocalTimeInUtc = "NAMESPACE_LocalTimeInUtc";
        public const string NAMESPACE_FORCEACCEPTSIGNATUREVERIFICATION = "NAMESPACE_FORCEACCEPTSIGNATUREVERIFICATION";
        public const string NAMESPACE_TransactionId = "NAMESPACE_TransactionId";
        public const string NAMESPACE_TransactionToken = "NAMESPACE_TransactionToken";
        public const string NAMESPACE_TransactionSignatureType = "NAMESPACE_TransactionSignatureType";
        public const string NAMESPACE_BIOUSERID = "NAMESPACE_BIOUSERID";
        public const string NAMESPACE_SigningCert = "NAMESPACE_SigningCert";
        public const string NAMESPACE_DocumentHash = "NAMESPACE_DocumentHash";
    }
}

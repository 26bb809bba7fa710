/*
 * Defines the short string keys used to name signature field parameters, such as user,
 * description, sequence, custom key/value pairs, sign method, layout, required flag and field
 * size.
 */
namespace quateza.client.Classes.Pdf.SignatureFields
{
    public static class SignatureFieldParameter
    {
        public const string UserId = "UID";

        public const string FieldDescription = "FD";

        public const string FieldNameAlternate = "FNA";

        public const string Sequence = "SQ";

        /// <summary>
        /// The custom entries come as three numbered pairs, CKn with CKVn, numbered 1 to 3.
        /// </summary>
        public const string CustomKey1 = "CK1";

        public const string CustomValue1 = "CKV1";

        public const string CustomKey2 = "CK2";

        public const string CustomValue2 = "CKV2";

        public const string CustomKey3 = "CK3";

        public const string CustomValue3 = "CKV3";

        public const string Signmethod = "SM";

        public const string Authenticate = "BIO";

        /// <summary>Value can be: Image, Line</summary>
        public const string Customsigntabletimage = "SIGNIMG";

        public const string Ref = "REF";

        public const string Layout = "LY";

        /// <summary>value can be: true, false</summary>
        public const string Required = "REQ";

        public const string SigFieldWidth = "SFW";

        public const string SigFieldHeight = "SFH";
    }
}

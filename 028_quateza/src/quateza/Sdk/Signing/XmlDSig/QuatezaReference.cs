using System;
using System.Xml;

namespace quateza.Sdk.Signing.XmlDSig
{
    /// <summary>
    /// overrides default .Net Reference class with custom Quateza Reference 
    /// </summary>
    public class QuatezaReference : System.Security.Cryptography.Xml.Reference
    {
        public QuatezaReference(string uri)
            : base(uri)
        {
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            System.Text.UnicodeEncoding uniCoding = new System.Text.UnicodeEncoding();

            // Round-tripping through UTF-8 replaces unpaired surrogates with U+FFFD; any other
            // string comes back unchanged.
            this.Uri = utf8.GetString(utf8.GetBytes(uri));
        }
    }
}

/*
 * Holds the metadata of a signature and converts it to and from an XML element. The metadata
 * covers the signature id, seal version, timestamp info and its signature, the external timestamp
 * server, provider and data, and OCSP responses. ToXml builds a root element named by the static
 * tag and adds a child element for each set field, base64-encoding the binary data and the TstInfo
 * text. FromXml checks the root name and passes each child to HandleXmlNode, which reverses those
 * encodings.
 */
using System;
using System.Text;
using System.Xml;

namespace quateza.Sdk.Signing.Common.Verification.Signature
{
    public class QuatezaSignatureData
    {
        /// <summary>
        /// Format version written into the root's "version" attribute, separate from SealVersion,
        /// which gets its own child element.
        /// </summary>
        private static readonly Version s_currentVersion = new Version(1, 0);

        private static string s_tag;

        public static string XmlNameRootElement
        {
            get { return s_tag; }
        }

        private static void SetXmlNameRootElement(string v)
        {
            s_tag = v;
        }

        /// <summary>
        /// Sets the root tag once before any member is used, so FromXml and ToXml compare against
        /// and write the same name.
        /// </summary>
        static QuatezaSignatureData()
        {
            SetXmlNameRootElement("QuatezaSignatureData");
        }

        private string _externalProvider;
        private byte[] _externalTsData;
        private string _externalTsServer;
        private string _ocspXmlResponses;

        private Version _signatureVersion;
        private string _signatureId;
        private string _tstInfo;
        private byte[] _tstInfoSignature;

        public string ExternalProviderName
        {
            get { return _externalProvider; }
            set { _externalProvider = value; }
        }

        public byte[] ExternalTimestampData
        {
            get { return _externalTsData; }
            set { _externalTsData = value; }
        }

        public string ExternalTimestampServer
        {
            get { return _externalTsServer; }
            set { _externalTsServer = value; }
        }

        public string OcspXmlResponses
        {
            get { return _ocspXmlResponses; }
            set { _ocspXmlResponses = value; }
        }

        public Version SealVersion
        {
            get { return _signatureVersion; }
            set { _signatureVersion = value; }
        }

        public string SignatureId
        {
            get { return _signatureId; }
            set { _signatureId = value; }
        }

        public string TstInfo
        {
            get { return _tstInfo; }
            set { _tstInfo = value; }
        }

        public byte[] TstInfoSignature
        {
            get { return _tstInfoSignature; }
            set { _tstInfoSignature = value; }
        }

        /// <summary>
        /// Throws ArgumentException when the root name differs from the tag. Children with unknown
        /// names are ignored, and fields with no matching child stay null.
        /// </summary>
        public static QuatezaSignatureData FromXml(XmlDocument doc)
        {
            XmlElement elem = doc.DocumentElement;
            if (elem.Name != XmlNameRootElement)
            {
                throw new ArgumentException("Invalid signature data");
            }

            QuatezaSignatureData data = new QuatezaSignatureData();
            if (elem.HasChildNodes)
            {
                // Visits every child node, including text or comment nodes, which match no case in
                // HandleXmlNode.
                for (XmlNode node = elem.FirstChild; node != null; node = node.NextSibling)
                {
                    HandleXmlNode(node, data);
                }
            }

            return data;
        }

        /// <summary>
        /// The returned root is owned by a fresh XmlDocument and is not appended to it, so callers
        /// must import it before inserting it into another document.
        /// </summary>
        public XmlNode ToXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(XmlNameRootElement);

            root.SetAttribute("version", s_currentVersion.ToString());

            // Empty strings and null values are omitted alike, so after a round trip both read
            // back as null.
            if (!string.IsNullOrEmpty(SignatureId))
            {
                XmlElement e = doc.CreateElement("SignatureId");
                e.InnerText = SignatureId;
                root.AppendChild(e);
            }
            if (SealVersion != null)
            {
                XmlElement e = doc.CreateElement("SealVersion");
                e.InnerText = SealVersion.ToString();
                root.AppendChild(e);
            }
            // The text is encoded as UTF-8 and then as base64; for example, "ab" becomes the bytes
            // 61 62 and then "YWI=". HandleXmlNode decodes it in the reverse order.
            if (!string.IsNullOrEmpty(TstInfo))
            {
                XmlElement e = doc.CreateElement("TstInfo");
                UTF8Encoding encoding = new UTF8Encoding();
                e.InnerText = Convert.ToBase64String(encoding.GetBytes(TstInfo));
                e.SetAttribute("hashEncodingType", "base64");
                root.AppendChild(e);
            }
            // A zero-length signature array is skipped, whereas ExternalTimestampData below is
            // written whenever it is not null.
            if (TstInfoSignature != null && TstInfoSignature.Length > 0)
            {
                XmlElement e = doc.CreateElement("TstInfoSignature");
                e.InnerText = Convert.ToBase64String(TstInfoSignature);
                e.SetAttribute("hashEncodingType", "base64");
                root.AppendChild(e);
            }

            // External Timestamp
            {
                XmlElement e = doc.CreateElement("ExternalTimestampServer");

                XmlAttribute a = doc.CreateAttribute("provider");
                a.InnerText = ExternalProviderName;
                e.Attributes.Append(a);

                e.InnerText = ExternalTimestampServer;
                root.AppendChild(e);
            }
            if (ExternalTimestampData != null)
            {
                var r = doc.CreateElement("ExternalTimestampData");

                var a = doc.CreateAttribute("hashEncodingType");
                a.InnerText = "base64";
                r.Attributes.Append(a);

                r.InnerText = Convert.ToBase64String(ExternalTimestampData);
                root.AppendChild(r);
            }
            // Assigned as InnerXml, so the string must be a well-formed XML fragment or the
            // assignment throws. HandleXmlNode reads it back as InnerXml.
            if (!string.IsNullOrEmpty(OcspXmlResponses))
            {
                XmlElement e = doc.CreateElement("OcspXmlResponses");
                e.InnerXml = OcspXmlResponses;
                root.AppendChild(e);
            }

            return root;
        }

        /// <summary>
        /// Dispatches on the element name, and each case sets one property (two for the server
        /// element). Bad base64 throws FormatException, and SealVersion text that is not a version
        /// string makes the Version constructor throw.
        /// </summary>
        private static void HandleXmlNode(XmlNode node, QuatezaSignatureData data)
        {
            switch (node.Name)
            {
                case "SealVersion":
                    data.SealVersion = new Version(node.InnerText);
                    break;
                case "OcspXmlResponses":
                    data.OcspXmlResponses = node.InnerXml;
                    break;
                case "TstInfo":
                    var utf8 = new System.Text.UTF8Encoding();
                    byte[] tstInfoUtf8 = Convert.FromBase64String(node.InnerText);
                    data.TstInfo = utf8.GetString(tstInfoUtf8);
                    break;
                case "TstInfoSignature":
                    data.TstInfoSignature = Convert.FromBase64String(node.InnerText);
                    break;
                case "SignatureId":
                    data.SignatureId = node.InnerText;
                    break;
                case "ExternalTimestampServer":
                    data.ExternalTimestampServer = node.InnerText;
                    // The provider attribute is optional; when it is absent, ExternalProviderName
                    // keeps its previous value.
                    if (node.Attributes["provider"] != null)
                        data.ExternalProviderName = node.Attributes["provider"].InnerText;
                    break;
                case "ExternalTimestampData":
                    data.ExternalTimestampData = Convert.FromBase64String(node.InnerText);
                    break;
            }
        }
    }
}

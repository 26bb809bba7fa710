/*
 * Holds the XML nodes that carry a certificate's CRL and OCSP revocation data, as two settable
 * properties with no validation.
 */
using System.Xml;

namespace quateza.Sdk.Signing.Common.Verification.Certificate {
	public class RevocationInformation {
		private XmlNode _crlInformation;
		private XmlNode _ocspInformation;
		public XmlNode CrlInformation {
			get { return _crlInformation; }
			set { _crlInformation = value; }
		}
		public XmlNode OcspInformation {
			get { return _ocspInformation; }
			set { _ocspInformation = value; }
		}
	}
}

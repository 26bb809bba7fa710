/*
 * Extends SignatureField with a Signed flag and two BioData strings, and compares instances by
 * base equality plus Signed.
 */
using System;
using quateza.Sdk.Utilities.Serialization;

namespace quateza.Sdk.PdfNetUtilities
{
	public class ParsedSignatureField : SignatureField
	{
		private bool m_Signed;
		private string m_BioData;
		private string m_BioDataCertificateInfo;

		public bool Signed { get { return m_Signed; } set { m_Signed = value; } }
		public string BioData { get { return m_BioData; } set { m_BioData = value; } }
		public string BioDataCertificateInfo { get { return m_BioDataCertificateInfo; } set { m_BioDataCertificateInfo = value; } }

		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is ParsedSignatureField)) return false;
			if (object.ReferenceEquals(obj, this)) { return true; }
			ParsedSignatureField another = obj as ParsedSignatureField;
			// Only Signed is compared here, so fields that differ just in BioData or
			// BioDataCertificateInfo count as equal.
			if (!base.Equals(obj)) { return false; }
			if (another.Signed != this.Signed) { return false; }
			
			return true;
		}
	}
}

using System;
using System.Text;

namespace quateza.Sdk.Utilities.Certificate
{

	/// <summary>
	/// Holds general information about the subject of an requested Certificate. Not all values have to be set.
	/// </summary>
	public class CertificateRequestInfo
	{
		string mCommonName = null;
		string mCountryName = null;
		string mEMail = null;
		string mOrgName = null;
		string mOrganisationalUnitName = null;

		/// <summary>
		/// Firstname of user
		/// </summary>
		string mUserFirstname = null;

		/// <summary>
		/// Lastname of user
		/// </summary>
		string mUserLastname = null;

		/// <summary>
		/// Middle initials of user.
		/// </summary>
		string mInitials = null;


		/// <summary>
		/// Common name of the certificate. This can be any name you
		/// want. Not that this name will be used to identify a user as 
		/// signer of a PDF document when using standard clients like
		/// Adobe Acrobat Reader. If users signing with a generic(in comparison
		/// to user specific) Certifcate this name should describe
		/// that the certificate is not for an individual person.
		/// E.g: myCompany Signing Certifcate
		/// </summary>
		public string CommonName
		{
			get { return mCommonName; }
			set { mCommonName = value; }
		}


		/// <summary>
		/// Landeskennung
		/// </summary>
		public string CountryName
		{
			get { return mCountryName; }
			set { mCountryName = value; }
		}


		/// <summary>
		/// E-Mail des Benutzers
		/// </summary>
		public string EMail
		{
			get { return mEMail; }
			set { mEMail = value; }
		}


		/// <summary>
		/// Name der Organisation/Firma
		/// </summary>
		public string OrgName
		{
			get { return mOrgName; }
			set { mOrgName = value; }
		}


		/// <summary>
		/// Abteilung/Backoffice o.&#228;. in einer Orgaisation/Firma
		/// </summary>
		public string OrganisationalUnitName
		{
			get { return mOrganisationalUnitName; }
			set { mOrganisationalUnitName = value; }
		}


		/// <summary>
		/// Firstname of user
		/// </summary>
		public string UserFirstname
		{
			get { return mUserFirstname; }
			set { mUserFirstname = value; }
		}


		/// <summary>
		/// Lastname of user
		/// </summary>
		public string UserLastname
		{
			get { return mUserLastname; }
			set { mUserLastname = value; }
		}


		/// <summary>
		/// Middle initials of user.
		/// </summary>
		public string Initials
		{
			get { return mInitials; }
			set { mInitials = value; }
		}

        /// <summary>
        /// Analyzes the subject of a certificate
        /// </summary>
        /// <param name="rawSubjectData">Raw data of the subject of the certificate</param>
        /// <returns>new <see cref="quateza.Sdk.Utilities.Certificate.CertificateRequestInfo"/> object with the contained values</returns> 
        public static CertificateRequestInfo AnalyzeCertificateSubject(byte[] rawSubjectData)
        {
            // Fields whose type is not recognised or is absent from the subject stay null.
            CertificateRequestInfo cri = new CertificateRequestInfo();

            quateza.Sdk.Utilities.Encoding.Asn1 SubjectBlob = new quateza.Sdk.Utilities.Encoding.Asn1(rawSubjectData);
            int n = SubjectBlob.Count;
            // The subject is walked as a list of sets, each holding type/value pairs. A field that
            // occurs more than once keeps the last value read, e.g. two OU entries leave only the
            // second.
            for (int i = 0; i < n; i++)
            {
                int m = SubjectBlob[i].Count;
                for (int j = 0; j < m; j++)
                {
                    quateza.Sdk.Utilities.Encoding.Asn1 pair = (quateza.Sdk.Utilities.Encoding.Asn1)SubjectBlob[i][j];
                    SetFieldFromPair(ref cri, pair);
                }
            }

            return cri;
        }

        /// <summary>
        /// Extracts the subject part of a perviously cerified certificate.
        /// </summary>
        /// <param name="certRawData">The raw certfiicate data, usually from a signed PDF</param>
        /// <returns>The certifcate request information of the subject </returns>
        public static CertificateRequestInfo GetSubjectFromCertificate(byte[] certRawData)
        {
            quateza.Sdk.Utilities.Encoding.Asn1 structure = new quateza.Sdk.Utilities.Encoding.Asn1(certRawData);
            // Index 5 of the to-be-signed part is the subject only when the explicit version field
            // is present, as in version 3 certificates; without that field the later fields shift
            // down by one.
            quateza.Sdk.Utilities.Encoding.Asn1 SubjectBlob = structure[0][5];
            return AnalyzeCertificateSubject(SubjectBlob.GetBytes());
        }

        /// <summary>
        /// Gets the subject from a Base64 encoded PKCS#10
        /// </summary>
        /// <param name="pkcs10base64">The base64 encoded PKCS#10</param>
        /// <returns>The <see cref="quateza.Sdk.Utilities.Certificate.CertificateRequestInfo"/> with the subject set</returns>
        public static CertificateRequestInfo getCRIfromPkcs10(string pkcs10base64)
        {
            // Throws FormatException if the text is not valid Base64, so PEM header and footer
            // lines must be removed first.
            byte[] raw = System.Convert.FromBase64String(pkcs10base64);
            quateza.Sdk.Utilities.Encoding.Asn1 decodedData = new quateza.Sdk.Utilities.Encoding.Asn1(raw);
            // In a PKCS#10 request the subject follows the version number, hence index 1 of the
            // first element.
            byte[] subject = decodedData[0][1].GetBytes();
            return AnalyzeCertificateSubject(subject);
        }

        /// <summary>
        /// Compares two byte arrays element by element.
        /// </summary>
        /// <param name="paraArr">The first byte array.</param>
        /// <param name="paraInteg">The byte array to compare against.</param>
        /// <returns>true if both arrays are not null and hold the same values; otherwise, false. </returns>
        static private bool CompareBlobWithIntegerArray(byte[] paraArr, byte[] paraInteg)
        {
            // Two null arrays also count as different.
            if (paraArr == null || paraInteg == null)
                return false;

            if (paraArr.Length != paraInteg.Length)
                return false;

            for (int i = 0; i < paraArr.Length; i++)
            {
                if (paraArr[i] != paraInteg[i])
                    return false;
            }
            return true;
        }

        static private void SetFieldFromPair(ref CertificateRequestInfo cri, quateza.Sdk.Utilities.Encoding.Asn1 paraPair)
        {
            // Null input, or a pair with fewer than two children, is ignored without an error.
            if (cri != null && paraPair != null && paraPair.Count >= 2)
            {
                // Value holds only the OID content bytes without tag and length, so the arrays
                // below are compared in that form too.
                byte[] oid = paraPair[0].Value; // get the OID
                if (CompareBlobWithIntegerArray(oid, new byte[] { 0x55, 0x04, 0x03 })) // CommonName
                {
                    string data = ExtractEncodedStringValue(paraPair[1]);
                    cri.CommonName = data;
                }
                else if (CompareBlobWithIntegerArray(oid, new byte[] { 0x55, 0x04, 0x2A })) // GivenName
                {
                    string data = ExtractEncodedStringValue(paraPair[1]);
                    cri.UserFirstname = data;
                }
                else if (CompareBlobWithIntegerArray(oid, new byte[] { 0x55, 0x04, 0x04 })) // Surname
                {
                    string data = ExtractEncodedStringValue(paraPair[1]);
                    cri.UserLastname = data;
                }
                else if (CompareBlobWithIntegerArray(oid, new byte[] { 0x55, 0x04, 0x06 })) // Country
                {
                    string data = ExtractEncodedStringValue(paraPair[1]);
                    cri.CountryName = data;
                }
                else if (CompareBlobWithIntegerArray(oid, new byte[] { 0x55, 0x04, 0x2B })) // Initials
                {
                    string data = ExtractEncodedStringValue(paraPair[1]);
                    cri.Initials = data;
                }
                else if (CompareBlobWithIntegerArray(oid, new byte[] { 0x55, 0x04, 0x0A })) // Organisation
                {
                    string data = ExtractEncodedStringValue(paraPair[1]);
                    cri.OrgName = data;
                }
                else if (CompareBlobWithIntegerArray(oid, new byte[] { 0x55, 0x04, 0x0B })) // OU
                {
                    string data = ExtractEncodedStringValue(paraPair[1]);
                    cri.OrganisationalUnitName = data;
                }
                else if (CompareBlobWithIntegerArray(oid, new byte[] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x09, 0x01, })) // E-Mail
                {
                    string data = ExtractEncodedStringValue(paraPair[1]);
                    cri.EMail = data;
                }

            }
        }

        /// <summary>
        /// Extracts the decoded value from the given Asn1 string structure
        /// </summary>
        /// <param name="asn">The Asn1 string structure</param>
        /// <returns>the real value of the string inside the Asn1 structure</returns>
        static private string ExtractEncodedStringValue(Encoding.Asn1 asn)
        {
            // using raw data to check the encoding
            byte[] rawData = asn.GetBytes();
            // using the BlobValue because this will give us the bare string value w/o any encoding or tag informations
            byte[] blobData = asn.Value;

            // extract the correct encoding value based on the tag value inside the raw data
            switch (rawData[0])
            {
                // UTF8String
                case 12:
                    return System.Text.Encoding.UTF8.GetString(blobData);

                // these encodings are (mostly) based on a convertible encoding scheme that inherited from ASCII
                // the String value and raw data can therefore be easily converted to a string
                case 18: // NumericString
                case 19: // PrintableString
                case 22: // IA5String
                case 26: // VisibleString
                case 27: // GeneralString
                    // The ASCII decoder turns bytes above 0x7F into '?', so non-ASCII text in
                    // these types does not survive.
                    return System.Text.Encoding.ASCII.GetString(blobData);

                // Unicode encodings are necessary to represent the full character set
                case 30:
                    // BMP is UCS-2
                    char[] bmpChars = new char[blobData.Length / 2];
                    // Each character is built from two big-endian bytes, and an odd trailing byte
                    // is dropped. Example: 0x00 0xE4 0x00 0x41 gives "äA".
                    for (int i = 0; i != bmpChars.Length; i++)
                    {
                        bmpChars[i] = (char)((blobData[2 * i] << 8) | (blobData[2 * i + 1] & 0xff));
                    }
                    return new string(bmpChars);

                // T61String (TeletexString)
                // it uses a single byte encoding, each byte is mapped directly to a character
                case 20:
                    char[] isoChars = new char[blobData.Length];
                    for (int i = 0; i < isoChars.Length; i++)
                    {
                        // Each byte becomes the character with the same code, 0 to 255, e.g. 0xE9
                        // becomes 'é'.
                        isoChars[i] = System.Convert.ToChar(blobData[i]);
                    }
                    return new string(isoChars);

                default:
                    // Any other string type, e.g. UniversalString, aborts the whole subject
                    // analysis, not just this field. The tag number is appended to the message.
                    throw new System.NotSupportedException("The Certificate Request Info currently only supports ASN.1 string values encoded as UTF-8, BMP and ISO646 strings. Please contact support: " + rawData[0]);
            }

        }

        /// <summary>
        /// Creates a new Distinct Name (DN) String from the values given in the current <see cref="quateza.Sdk.Utilities.Certificate.CertificateRequestInfo"/> object
        /// </summary>
        /// <returns>The derived DN string</returns>
        public string CreateDNString()
        {
            // All seven keys are always written in this fixed order, left empty when the value is
            // null, and only E has no trailing comma. Values are trimmed before escaping. Example:
            // CommonName " Max " alone gives "CN=Max,G=,SN=,initials=,O=,OU=,E=".
            StringBuilder dn = new StringBuilder("CN=");
            if (CommonName != null)
            {
                string temp = CommonName.Trim();
                temp = replaceSpecialChars(temp);
                dn.Append(temp);
            }
            dn.Append(",");

            dn.Append("G=");
            if (UserFirstname != null)
            {
                string temp = UserFirstname.Trim();
                temp = replaceSpecialChars(temp);
                dn.Append(temp);
            }
            dn.Append(",");

            dn.Append("SN=");
            if (UserLastname != null)
            {
                string temp = UserLastname.Trim();
                temp = replaceSpecialChars(temp);
                dn.Append(temp);
            }
            dn.Append(",");

            dn.Append("initials=");
            if (Initials != null)
            {
                string temp = Initials.Trim();
                temp = replaceSpecialChars(temp);
                dn.Append(temp);
            }
            dn.Append(",");

            dn.Append("O=");
            if (OrgName != null)
            {
                string temp = OrgName.Trim();
                temp = replaceSpecialChars(temp);
                dn.Append(temp);
            }
            dn.Append(",");

            dn.Append("OU=");
            if (OrganisationalUnitName != null)
            {
                string temp = OrganisationalUnitName.Trim();
                temp = replaceSpecialChars(temp);
                dn.Append(temp);
            }
            dn.Append(",");

            dn.Append("E=");
            if (EMail != null)
            {
                string temp = EMail.Trim();
                temp = replaceSpecialChars(temp);
                dn.Append(temp);
            }

            return dn.ToString();
        }

        /// <summary>
        /// Replaces each listed character with '%' and its hex code, e.g. "A+B" becomes "A%2BB".
        /// </summary>
        private string replaceSpecialChars(string paraInput)
        {
            string ret = paraInput;

            ret = ret.Replace("\"", "%22");
            ret = ret.Replace("/", "%2F");
            ret = ret.Replace("\\", "%5C");
            ret = ret.Replace("+", "%2B");
            ret = ret.Replace("<", "%3C");
            ret = ret.Replace(">", "%3E");
            ret = ret.Replace("=", "%3D");
            ret = ret.Replace(",", "%2C");

            return ret;
        }
        
        /// <summary>
        /// Converts the request information to a DN string and returns it
        /// </summary>
        /// <returns>The DN string</returns>
        public override string ToString()
        {
            // Logging or concatenating this object therefore yields the DN string rather than the
            // type name.
            return this.CreateDNString();
        }

	}
}

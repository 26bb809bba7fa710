/*
 * Models a biometric server's response and converts it to and from XML. ToXmlDoc checks the
 * required members, then builds a root element and appends the XML of each nested part: the
 * request information, an IResultInformation result and optional encrypted biometric data. Each
 * part builds its element in its own XmlDocument, and the caller imports a deep copy into its own
 * document. FromXmlDocument runs the other way: it finds each part by tag name, passes the element
 * to that part's static FromXml and wraps parse failures in ArgumentException. The Equals methods
 * compare member by member, using ordinal string comparison.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using quateza.Sdk.Signing.BiometricServer.SignedResponse.Results;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;

namespace quateza.Sdk.Signing.BiometricServer.SignedResponse
{
    /// <summary>
    /// Top-level response holding the server name, a timestamp, an audit log ID, the request that
    /// was answered, its result and, optionally, encrypted biometric data.
    /// </summary>
    public class BiometricServerResponse
    {
        /// <summary>
        /// Element name for the document root; FromXmlDocument rejects any document whose root
        /// element's Name differs from it.
        /// </summary>
        public const string XmlRootNode = "BiometricServerResponse";

        public string BiometricServerName { get; set; }
        public DateTime Time { get; set; }
        public string AuditLogRequestID { get; set; }
        public RequestInformation Request { get; set; }
        public IResultInformation Result { get; set; }
        /// <summary>
        /// Optional; a null value leaves the encrypted data element out of ToXmlDoc, and
        /// FromXmlDocument sets it only when such an element is present.
        /// </summary>
        public BioData EncryptedBiometricData { get; set; }

        #region Public/Private Methods

        /// <summary>
        /// Member-wise comparison that overloads, not overrides, object.Equals, so collections and
        /// == still use reference identity. The string members must be non-null on both sides, so
        /// two responses that both lack a server name compare unequal.
        /// </summary>
        public bool Equals(BiometricServerResponse resp)
        {
            if (resp == null)
                return false;

            // Ordinal comparison is case-sensitive and culture-independent: "Srv" and "srv"
            // differ.
            if (BiometricServerName == null || resp.BiometricServerName == null ||
                !BiometricServerName.Equals(resp.BiometricServerName, StringComparison.Ordinal))
                return false;

            // DateTime.Equals compares ticks only and ignores Kind, so a UTC and a local value
            // with the same ticks are equal here.
            if (!Time.Equals(resp.Time))
                return false;

            if (AuditLogRequestID == null || resp.AuditLogRequestID == null ||
                !AuditLogRequestID.Equals(resp.AuditLogRequestID, StringComparison.Ordinal))
                return false;

            // Request and Result use their own Equals; the result's Equals checks ResultType
            // first, so a verify result never equals an identify result.
            if (!Request.Equals(resp.Request))
                return false;

            if (!Result.Equals(resp.Result))
                return false;

            // Unlike the string members, two null data blocks count as equal; if only the other
            // side has data, the result is false.
            if (EncryptedBiometricData == null ? resp.EncryptedBiometricData != null
                                               : !EncryptedBiometricData.Equals(resp.EncryptedBiometricData))
                return false;

            return true;
        }

        /// <summary>
        /// Builds a standalone XmlDocument for the response. It throws ArgumentException before
        /// creating any node if a required member is missing, so a failed call leaves no partial
        /// document behind.
        /// </summary>
        public XmlDocument ToXmlDoc()
        {
            if (Request == null)
                throw new ArgumentException("Request is NULL");

            if (Result == null)
                throw new ArgumentException("Result is NULL");

            if (string.IsNullOrEmpty(AuditLogRequestID))
                throw new ArgumentException("AuditLogRequestID is NULL");

            // MinValue is also the default of an unset DateTime, so this rejects a response whose
            // Time was never assigned.
            if (Time == DateTime.MaxValue || Time == DateTime.MinValue)
                throw new ArgumentException("Time is MaxValue or MinValue");

            XmlDocument xmlDoc = new XmlDocument();
            // Whitespace nodes are kept rather than dropped when this document is loaded or saved,
            // so its text matches the nodes appended below exactly.
            xmlDoc.PreserveWhitespace = true;

            XmlElement rootElement = xmlDoc.CreateElement(XmlRootNode);
            // This sets a plain attribute named xmlns on the element. It does not move the element
            // into that namespace in the DOM; the children created below still have an empty
            // NamespaceURI until the text is parsed again.
            rootElement.SetAttribute("xmlns", "http://www.sdkvendor.example/SignSDK/BiometricServerResponse");
            xmlDoc.AppendChild(rootElement);

            // The server name is optional when writing: null or "" leaves the element out entirely
            // instead of writing an empty one.
            if (!string.IsNullOrEmpty(BiometricServerName))
            {
                XmlNode nameNode = xmlDoc.CreateElement("BiometricServerName");
                nameNode.InnerText = BiometricServerName;
                rootElement.AppendChild(nameNode);
            }

            XmlNode timeNode = xmlDoc.CreateElement("Time");
            // In Utc mode a local-kind time is converted to UTC before formatting, and the text
            // carries a trailing "Z".
            timeNode.InnerText = System.Xml.XmlConvert.ToString(Time, XmlDateTimeSerializationMode.Utc);
            rootElement.AppendChild(timeNode);

            XmlNode reqIdNode = xmlDoc.CreateElement("AuditLogRequestID");
            reqIdNode.InnerText = AuditLogRequestID;
            rootElement.AppendChild(reqIdNode);

            // Request.ToXml returns an element owned by a separate XmlDocument. AppendChild would
            // reject a node from another document, so ImportNode first makes a deep copy owned by
            // xmlDoc.
            XmlNode reqInfo = xmlDoc.ImportNode(Request.ToXml(), true);
            rootElement.AppendChild(reqInfo);

            XmlNode resInfo = xmlDoc.ImportNode(Result.ToXml(), true);
            rootElement.AppendChild(resInfo);

            // The data block is appended last, after the request and result, and only when it is
            // present.
            if (EncryptedBiometricData != null)
            {
                XmlNode encryptedData = xmlDoc.ImportNode(EncryptedBiometricData.ToXml(), true);
                rootElement.AppendChild(encryptedData);
            }

            return xmlDoc;
        }

        /// <summary>
        /// Parses a response in a fixed order: name, time, audit ID, request, result, then optional
        /// encrypted data. The first failure throws ArgumentException with the cause as
        /// InnerException. Lookups use GetElementsByTagName, which searches all descendants and not
        /// only direct children.
        /// </summary>
        public static BiometricServerResponse FromXmlDocument(XmlDocument significantBiometricServerResponseXmlDoc)
        {
            XmlElement rootElement = significantBiometricServerResponseXmlDoc.DocumentElement;
            // Name includes any prefix, so a root written as "x:BiometricServerResponse" fails
            // this check.
            if (rootElement.Name != XmlRootNode)
                throw new ArgumentException("Unexpected root node: " + rootElement.Name);

            string bioServerName;
            try
            {
                // On reading, the server name is required even though ToXmlDoc may leave it out.
                // When no element matches, the indexer returns null and InnerText throws; the
                // catch turns that into ArgumentException.
                bioServerName = rootElement.GetElementsByTagName("BiometricServerName")[0].InnerText;
            }
            catch (Exception e)
            {
                throw new ArgumentException("No defined Biometrc Server", e);
            }

            DateTime requestTime;
            try
            {
                // Utc mode returns a DateTime whose Kind is Utc. Text that is not a valid
                // xs:dateTime throws FormatException, which is wrapped below.
                requestTime = XmlConvert.ToDateTime(rootElement.GetElementsByTagName("Time")[0].InnerText,
                                                    XmlDateTimeSerializationMode.Utc);
            }
            catch (Exception e)
            {
                throw new ArgumentException("No time stamp attached to this XML data", e);
            }

            string auditLogId;
            try
            {
                auditLogId = rootElement.GetElementsByTagName("AuditLogRequestID")[0].InnerText;
            }
            catch (Exception e)
            {
                throw new ArgumentException("Audti Log ID missing", e);
            }

            RequestInformation reqInfo = null;
            try
            {
                // The cast and RequestInformation.FromXml run inside the try, so a missing element
                // and malformed content both surface as this ArgumentException.
                reqInfo = RequestInformation.FromXml((XmlElement) rootElement.GetElementsByTagName("RequestInformation")[0]);
            }
            catch (Exception e)
            {
                throw new ArgumentException("Request informaiton missing", e);
            }

            IResultInformation resInfo = null;
            try
            {
                // The helper chooses the verify or identify wrapper from the element's content.
                // Its own ArgumentException, raised when neither result kind is found, is wrapped
                // again here.
                resInfo = ResultInformationHelper.FromXml((XmlElement) rootElement.GetElementsByTagName("ResultInformation")[0]);
            }
            catch (Exception e)
            {
                throw new ArgumentException("Error parsing result information", e);
            }

            BioData encData = null;
            try
            {
                // The tag uses the same spelling as BioData.XmlRootNode, so it matches the
                // elements that BioData.ToXml writes. Only the first match is parsed, and none
                // leaves encData null.
                XmlNodeList bioDataNodes = rootElement.GetElementsByTagName("EncrpytedBioData");
                if (bioDataNodes.Count > 0)
                    encData = BioData.FromXml((XmlElement) bioDataNodes[0]);
            }
            catch (Exception e)
            {
                throw new ArgumentException("Error parsing encrypted biometric information", e);
            }

            // The object is created only after every part has parsed, so callers never receive a
            // partly filled response.
            BiometricServerResponse resp = new BiometricServerResponse();
            resp.BiometricServerName = bioServerName;
            resp.Time = requestTime;
            resp.AuditLogRequestID = auditLogId;
            resp.Request = reqInfo;
            resp.Result = resInfo;
            resp.EncryptedBiometricData = encData;

            return resp;
        }


        /// <summary>
        /// Compares two byte arrays by content. Either argument being null gives false, even when
        /// both are null. Example: {1,2} and {1,2} give true after two element checks; {1,2} and
        /// {1,2,3} give false on length without comparing bytes.
        /// </summary>
        protected static bool ByteArraysEquals(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return false;

            if (a.Length != b.Length)
                return false;

            // The loop stops at the first differing byte, so the time it takes depends on where
            // the arrays first differ.
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }

            return true;
        }

        #endregion


        #region Inner Classes

        #region Bio Data

        /// <summary>
        /// Encrypted biometric payload. It holds a hash of the plain data with its algorithm OID,
        /// the symmetrically encrypted bytes with their cipher parameters, and one or more entries
        /// describing how the session key was encrypted for a certificate.
        /// </summary>
        public class BioData
        {
            /// <summary>
            /// Element name shared by ToXml, BioData.FromXml's callers and the outer lookup;
            /// changing it here alone would break the match with the literal in FromXmlDocument.
            /// </summary>
            public const string XmlRootNode = "EncrpytedBioData";

            public byte[] BioDataHash { get; set; }
            public string HashAlgOid { get; set; }

            public byte[] EncryptedData { get; set; }
            public string SymEncrAlgName { get; set; }
            public string SymEncrBlockMode { get; set; }
            public string SymEncrPadding { get; set; }
            /// <summary>
            /// Serialized as the symEncrKeyLen attribute; ToXml requires a value above zero, while
            /// FromXml accepts any integer.
            /// </summary>
            public int SymEncrKeyLength { get; set; }
            public int SymEncrIVLength { get; set; }

            /// <summary>
            /// Entries are compared and written in list order, so the same entries in a different
            /// order are not equal.
            /// </summary>
            public List<AsymEncryptionInfo> AsymEncryptionInformation { get; set; }

            #region Public/Private Methods

            /// <summary>
            /// All members are required on both sides for equality. Both hash arrays must be
            /// non-null and equal, every string non-null and ordinal-equal, and both lists non-null
            /// and the same length.
            /// </summary>
            public bool Equals(BioData encBioData)
            {
                if (encBioData == null)
                    return false;

                if (!ByteArraysEquals(BioDataHash, encBioData.BioDataHash))
                    return false;

                if (HashAlgOid == null || encBioData.HashAlgOid == null ||
                    !HashAlgOid.Equals(encBioData.HashAlgOid, StringComparison.Ordinal))
                    return false;

                if (!ByteArraysEquals(EncryptedData, encBioData.EncryptedData))
                    return false;

                if (SymEncrAlgName == null || encBioData.SymEncrAlgName == null ||
                    !SymEncrAlgName.Equals(encBioData.SymEncrAlgName, StringComparison.Ordinal))
                    return false;

                if (SymEncrBlockMode == null || encBioData.SymEncrBlockMode == null ||
                    !SymEncrBlockMode.Equals(encBioData.SymEncrBlockMode, StringComparison.Ordinal))
                    return false;

                if (SymEncrPadding == null || encBioData.SymEncrPadding == null ||
                    !SymEncrPadding.Equals(encBioData.SymEncrPadding, StringComparison.Ordinal))
                    return false;

                if (SymEncrKeyLength != encBioData.SymEncrKeyLength)
                    return false;

                if (SymEncrIVLength != encBioData.SymEncrIVLength)
                    return false;

                // Two null lists, or two lists of different length, compare unequal before any
                // element is examined.
                if (AsymEncryptionInformation == null || encBioData.AsymEncryptionInformation == null ||
                    AsymEncryptionInformation.Count != encBioData.AsymEncryptionInformation.Count)
                    return false;

                // Compares by position: entry i is compared only with entry i on the other side.
                for (int i = 0; i < AsymEncryptionInformation.Count; i++)
                {
                    if (!AsymEncryptionInformation[i].Equals(encBioData.AsymEncryptionInformation[i]))
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Validates that every member is present and non-empty, then builds the element in its
            /// own XmlDocument. The caller must import the returned element before appending it to
            /// another document.
            /// </summary>
            public XmlElement ToXml()
            {
                if (BioDataHash == null || BioDataHash.Length <= 0)
                    throw new ArgumentException("No bio data has provided or 0 length");

                if (string.IsNullOrEmpty(HashAlgOid))
                    throw new ArgumentException("No hash algorithm has been provided for the bio data");

                if (EncryptedData == null || EncryptedData.Length <= 0)
                    throw new ArgumentException("No encrypted data has provided or 0 length");

                if (string.IsNullOrEmpty(SymEncrAlgName))
                    throw new ArgumentException("No symetric encryption algorithm name has been provided");

                if (string.IsNullOrEmpty(SymEncrBlockMode))
                    throw new ArgumentException("No symetric encryption block mode has been provided");

                if (string.IsNullOrEmpty(SymEncrPadding))
                    throw new ArgumentException("No symetric encryption padding has been provided");

                if (SymEncrKeyLength <= 0)
                    throw new ArgumentException("No symetric encryption key length has been provided");

                if (SymEncrIVLength <= 0)
                    throw new ArgumentException("No symetric encryption iv length has been provided");

                // At least one asymmetric entry is required, which matches the rule in FromXml
                // that rejects an element without any.
                if (AsymEncryptionInformation == null || AsymEncryptionInformation.Count <= 0)
                    throw new ArgumentException("No asymetric encryption information has been provided");

                XmlDocument doc = new XmlDocument();

                XmlElement encDataNode = doc.CreateElement("EncrpytedBioData");
                // This is the same namespace URI the outer root declares, written again as a plain
                // attribute so the element carries it when serialized on its own.
                encDataNode.SetAttribute("xmlns", "http://www.sdkvendor.example/SignSDK/BiometricServerResponse");
                doc.AppendChild(encDataNode);

                XmlElement bioDataHashNode = doc.CreateElement("BioDataHash");
                // Byte arrays are stored as Base64 text; the hash algorithm OID goes in the Alg
                // attribute of the same element.
                bioDataHashNode.InnerText = Convert.ToBase64String(BioDataHash);
                bioDataHashNode.SetAttribute("Alg", HashAlgOid);
                encDataNode.AppendChild(bioDataHashNode);

                XmlElement encBioDataNode = doc.CreateElement("EncryptedData");
                encBioDataNode.InnerText = Convert.ToBase64String(EncryptedData);
                encDataNode.AppendChild(encBioDataNode);
                // Cipher parameters are attributes on EncryptedData, and FromXml reads them back
                // from there by these exact names.
                encBioDataNode.SetAttribute("symEncrAlgName", SymEncrAlgName);
                encBioDataNode.SetAttribute("symEncrBlockMode", SymEncrBlockMode);
                encBioDataNode.SetAttribute("symEncrPadding", SymEncrPadding);
                // XmlConvert writes integers in invariant culture, such as "256", so parsing does
                // not depend on the current locale.
                encBioDataNode.SetAttribute("symEncrKeyLen", System.Xml.XmlConvert.ToString(SymEncrKeyLength));
                encBioDataNode.SetAttribute("symEncrIVLen", System.Xml.XmlConvert.ToString(SymEncrIVLength));

                // Each entry builds its element in a separate document, so it is imported before
                // it is appended, and the list order is kept.
                for (int i = 0; i < AsymEncryptionInformation.Count; i++)
                {
                    AsymEncryptionInfo info = AsymEncryptionInformation[i];
                    XmlNode importedNode = doc.ImportNode(info.ToXml(), true);
                    encDataNode.AppendChild(importedNode);
                }

                return encDataNode;
            }

            /// <summary>
            /// Parses an EncrpytedBioData element. It requires exactly one BioDataHash, exactly one
            /// EncryptedData and at least one AsymetricEncryptionInfo among all descendants, and
            /// throws ArgumentException otherwise. Attribute values are taken as read and are not
            /// checked for emptiness.
            /// </summary>
            public static BioData FromXml(XmlElement bioDataNode)
            {
                byte[] bioDataHash;
                string hashAlgOID;

                XmlNodeList bioHashNodes = bioDataNode.GetElementsByTagName("BioDataHash");
                // Both zero and two or more hash elements are rejected; only a count of exactly
                // one is accepted.
                if (bioHashNodes.Count == 1)
                {
                    try
                    {
                        XmlElement elem = (XmlElement) bioHashNodes[0];
                        bioDataHash = Convert.FromBase64String(elem.InnerText);
                        // GetAttribute returns "" rather than null when Alg is absent, so a
                        // missing attribute produces an empty OID instead of an error.
                        hashAlgOID = elem.GetAttribute("Alg");
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("Invalid bio data hash xml element", e);
                    }
                }
                else
                {
                    throw new ArgumentException("Invalid bio data hash xml element");
                }

                string symEncrAlgName, symEncrBlockMode, symEncrPadding;
                int symEncrKeyLength, symEncrIVLength;
                byte[] encyptedData;

                XmlNodeList encryptedDataNodes = bioDataNode.GetElementsByTagName("EncryptedData");
                if (encryptedDataNodes.Count == 1)
                {
                    try
                    {
                        XmlElement encBioDataNode = (XmlElement) encryptedDataNodes[0];
                        symEncrAlgName = encBioDataNode.GetAttribute("symEncrAlgName");
                        symEncrBlockMode = encBioDataNode.GetAttribute("symEncrBlockMode");
                        symEncrPadding = encBioDataNode.GetAttribute("symEncrPadding");
                        // A missing symEncrKeyLen attribute reads as "", and
                        // XmlConvert.ToInt32("") throws FormatException, which the catch wraps. A
                        // value such as "256" parses to 256.
                        symEncrKeyLength = System.Xml.XmlConvert.ToInt32(encBioDataNode.GetAttribute("symEncrKeyLen"));
                        symEncrIVLength = System.Xml.XmlConvert.ToInt32(encBioDataNode.GetAttribute("symEncrIVLen"));

                        encyptedData = Convert.FromBase64String(encBioDataNode.InnerText);
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("Invalid data encryption informaiton", e);
                    }
                }
                else
                {
                    throw new ArgumentException("Invalid data encryption informaiton");
                }

                // Each descendant AsymetricEncryptionInfo becomes one list entry, in document
                // order.
                List<AsymEncryptionInfo> asymEncInfoList = new List<AsymEncryptionInfo>();

                XmlNodeList asymNodes = bioDataNode.GetElementsByTagName("AsymetricEncryptionInfo");
                if (asymNodes.Count > 0)
                {
                    for (int i = 0; i < asymNodes.Count; i++)
                    {
                        // This call is not inside a try. An ArgumentException from an entry
                        // propagates unchanged here and is wrapped only by the outer
                        // FromXmlDocument.
                        AsymEncryptionInfo asymEncInfo = AsymEncryptionInfo.FromXml((XmlElement) asymNodes[i]);
                        asymEncInfoList.Add(asymEncInfo);
                    }
                }
                else
                {
                    throw new ArgumentException("Invlaid asymetric encrpytion informaiton");
                }

                BioData retVal = new BioData();
                retVal.BioDataHash = bioDataHash;
                retVal.HashAlgOid = hashAlgOID;
                retVal.EncryptedData = encyptedData;
                retVal.SymEncrAlgName = symEncrAlgName;
                retVal.SymEncrBlockMode = symEncrBlockMode;
                retVal.SymEncrKeyLength = symEncrKeyLength;
                retVal.SymEncrIVLength = symEncrIVLength;
                retVal.SymEncrPadding = symEncrPadding;
                retVal.AsymEncryptionInformation = asymEncInfoList;
                return retVal;
            }

            #endregion


            #region Asym Encryption Info

            /// <summary>
            /// Describes one encryption of the session key: the encrypted key bytes, the asymmetric
            /// padding mode used, and the certificate whose key encrypted it.
            /// </summary>
            public class AsymEncryptionInfo
            {
                public const string XmlRootNode = "AsymetricEncryptionInfo";

                /// <summary>
                /// Serialized as Base64 text with the padding mode stored as an attribute on the
                /// same element.
                /// </summary>
                public byte[] EncryptedSessionKey { get; set; }
                public string AsymPaddingMode { get; set; }
                public X509Certificate2 EncryptionCertificate { get; set; }

                #region Public/Private Methods

                /// <summary>
                /// Compares key bytes, then padding mode, then certificate. The certificate
                /// comparison uses X509Certificate.Equals, which compares issuer name and serial
                /// number rather than the full encoded bytes.
                /// </summary>
                public bool Equals(AsymEncryptionInfo asymEncInfo)
                {
                    if (asymEncInfo == null)
                        return false;

                    if (!ByteArraysEquals(EncryptedSessionKey, asymEncInfo.EncryptedSessionKey))
                        return false;

                    if (AsymPaddingMode == null || asymEncInfo.AsymPaddingMode == null ||
                        !AsymPaddingMode.Equals(asymEncInfo.AsymPaddingMode, StringComparison.Ordinal))
                        return false;

                    if (!EncryptionCertificate.Equals(asymEncInfo.EncryptionCertificate))
                        return false;

                    return true;
                }

                /// <summary>
                /// Requires the key bytes, the certificate and the padding mode, then builds the
                /// element in its own XmlDocument. Unlike the other elements in this file, this one
                /// carries no xmlns attribute.
                /// </summary>
                public XmlElement ToXml()
                {
                    if (EncryptedSessionKey == null || EncryptedSessionKey.Length <= 0)
                        throw new ArgumentException("No encrypted session key has been provided");

                    if (EncryptionCertificate == null)
                        throw new ArgumentException("No encryption certificate has been provided");

                    if (string.IsNullOrEmpty(AsymPaddingMode))
                        throw new ArgumentException("No asymetric padding mode has been provided");

                    XmlDocument doc = new XmlDocument();

                    XmlElement asymEncInfoNode = doc.CreateElement("AsymetricEncryptionInfo");
                    doc.AppendChild(asymEncInfoNode);

                    XmlElement encKeyNode = doc.CreateElement("EncryptedSessionKey");
                    encKeyNode.InnerText = Convert.ToBase64String(EncryptedSessionKey);
                    asymEncInfoNode.AppendChild(encKeyNode);
                    // FromXml reads the padding mode from this attribute on EncryptedSessionKey,
                    // so the two must keep the same attribute name.
                    encKeyNode.SetAttribute("asymPaddingMode", AsymPaddingMode);

                    XmlElement certNode = doc.CreateElement("EncryptionCertificate");
                    // RawData is the certificate's DER encoding; only the certificate is written,
                    // never a private key.
                    certNode.InnerText = Convert.ToBase64String(EncryptionCertificate.RawData);
                    asymEncInfoNode.AppendChild(certNode);

                    return asymEncInfoNode;
                }

                /// <summary>
                /// Requires exactly one EncryptedSessionKey and exactly one EncryptionCertificate
                /// element. Base64 or certificate parse errors are wrapped in ArgumentException
                /// with the cause kept.
                /// </summary>
                public static AsymEncryptionInfo FromXml(XmlElement asymEncryptionInfoNode)
                {
                    byte[] encSessKey;

                    XmlNodeList sessKeyNodes = asymEncryptionInfoNode.GetElementsByTagName("EncryptedSessionKey");
                    string asymPadding;
                    if (sessKeyNodes.Count == 1)
                    {
                        // The padding attribute is read outside the try; when it is absent,
                        // GetAttribute yields "".
                        asymPadding = ((XmlElement) sessKeyNodes[0]).GetAttribute("asymPaddingMode");
                        try
                        {
                            encSessKey = Convert.FromBase64String(sessKeyNodes[0].InnerText);
                        }
                        catch (Exception e)
                        {
                            throw new ArgumentException("Invlaid encrypted session key byte array", e);
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Invlaid encrypted session key byte array");
                    }

                    X509Certificate2 encCert;
                    XmlNodeList certNodes = asymEncryptionInfoNode.GetElementsByTagName("EncryptionCertificate");
                    if (certNodes.Count == 1)
                    {
                        try
                        {
                            byte[] base64RawCert = Convert.FromBase64String(certNodes[0].InnerText);
                            // The decoded bytes are passed to the X509Certificate2 constructor,
                            // and any exception from parsing them is wrapped by the catch below.
                            encCert = new X509Certificate2(base64RawCert);
                        }
                        catch (Exception e)
                        {
                            throw new ArgumentException("Error parsing encryption certificate", e);
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Error parsing encryption certificate");
                    }

                    AsymEncryptionInfo retVal = new AsymEncryptionInfo();
                    retVal.AsymPaddingMode = asymPadding;
                    retVal.EncryptedSessionKey = encSessKey;
                    retVal.EncryptionCertificate = encCert;

                    return retVal;
                }

                #endregion
            }

            #endregion
        }

        #endregion


        #region Request Information

        /// <summary>
        /// Operation is required. UserID, ProfileID and ProfileName are optional and are written
        /// only when non-empty.
        /// </summary>
        public class RequestInformation
        {
            public const string XmlRootNode = "RequestInformation";

            public string Operation { get; set; }
            public string UserID { get; set; }
            public string ProfileID { get; set; }
            public string ProfileName { get; set; }

            /// <summary>
            /// Operation must be non-null on both sides. Each optional field is equal when both
            /// sides are null or both hold the same ordinal string, so null and "" differ.
            /// </summary>
            public bool Equals(RequestInformation reqInfo)
            {
                if (reqInfo == null)
                    return false;

                if (Operation == null || reqInfo.Operation == null ||
                    !Operation.Equals(reqInfo.Operation, StringComparison.Ordinal))
                    return false;

                // The three conditions cover null against non-null in each direction and two
                // non-null values that differ; the check passes only when both are null or both
                // are equal.
                if (UserID == null && reqInfo.UserID != null ||
                    UserID != null && reqInfo.UserID == null ||
                    (UserID != null && reqInfo.UserID != null && !UserID.Equals(reqInfo.UserID, StringComparison.Ordinal)))
                    return false;

                if (ProfileID == null && reqInfo.ProfileID != null ||
                    ProfileID != null && reqInfo.ProfileID == null ||
                    (ProfileID != null && reqInfo.ProfileID != null && !ProfileID.Equals(reqInfo.ProfileID, StringComparison.Ordinal)))
                    return false;

                if (ProfileName == null && reqInfo.ProfileName != null ||
                    ProfileName != null && reqInfo.ProfileName == null ||
                    (ProfileName != null && reqInfo.ProfileName != null && !ProfileName.Equals(reqInfo.ProfileName, StringComparison.Ordinal)))
                    return false;

                return true;
            }

            /// <summary>
            /// Builds a RequestInformation element in its own XmlDocument. Operation is always
            /// written; the optional fields are written only when non-empty.
            /// </summary>
            public XmlElement ToXml()
            {
                if (string.IsNullOrEmpty(Operation))
                    throw new ArgumentException("No operation has been defined.");

                XmlDocument doc = new XmlDocument();

                XmlElement reqInfoNode = doc.CreateElement("RequestInformation");
                // Unlike the other elements in this file, this one uses a request namespace URI,
                // again set as a plain attribute.
                reqInfoNode.SetAttribute("xmlns", "http://www.sdkvendor.example/SignSDK/BiometricServerRequest");
                doc.AppendChild(reqInfoNode);

                XmlElement operationNode = doc.CreateElement("Operation");
                operationNode.InnerText = Operation;
                reqInfoNode.AppendChild(operationNode);

                if (!string.IsNullOrEmpty(UserID))
                {
                    XmlElement userIDNode = doc.CreateElement("UserID");
                    userIDNode.InnerText = UserID;
                    reqInfoNode.AppendChild(userIDNode);
                }

                if (!string.IsNullOrEmpty(ProfileID))
                {
                    XmlElement profileIDNode = doc.CreateElement("ProfileID");
                    profileIDNode.InnerText = ProfileID;
                    reqInfoNode.AppendChild(profileIDNode);
                }

                if (!string.IsNullOrEmpty(ProfileName))
                {
                    XmlElement profileNameNode = doc.CreateElement("ProfileName");
                    profileNameNode.InnerText = ProfileName;
                    reqInfoNode.AppendChild(profileNameNode);
                }

                return reqInfoNode;
            }

            /// <summary>
            /// Only Operation is required; a missing Operation element throws ArgumentException,
            /// while problems with the optional elements are swallowed.
            /// </summary>
            public static RequestInformation FromXml(XmlElement requestInformationNode)
            {
                string operation;
                try
                {
                    // A missing element makes the indexer return null, and reading InnerText from
                    // it throws; the catch reports this as a missing operation.
                    operation = requestInformationNode.GetElementsByTagName("Operation")[0].InnerText;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("No operation has been defined", e);
                }

                // A missing element leaves the empty string, because the indexer returns null and
                // the exception is swallowed. Absent UserID and ProfileID therefore read back as ""
                // rather than null; an absent ProfileName stays null.
                string userID = string.Empty;
                try
                {
                    userID = requestInformationNode.GetElementsByTagName("UserID")[0].InnerText;
                }
                catch
                {
                }

                string profID = string.Empty;
                try
                {
                    profID = requestInformationNode.GetElementsByTagName("ProfileID")[0].InnerText;
                }
                catch
                {
                }

                string profName = null;
                try
                {
                    profName = requestInformationNode.GetElementsByTagName("ProfileName")[0].InnerText;
                }
                catch
                {
                }

                RequestInformation retVal = new RequestInformation();
                retVal.Operation = operation;
                retVal.UserID = userID;
                retVal.ProfileID = profID;
                retVal.ProfileName = profName;
                return retVal;
            }
        }

        #endregion


        #region Result Information

        /// <summary>
        /// A verify result with a score, a quality level and match details. It does not implement
        /// IResultInformation, so the response's Result property takes the wrapper types further
        /// below instead.
        /// </summary>
        public class ResultInformation
        {
            public const string XmlRootNode = "ResultInformation";

            public string VerifyResult { get; set; }
            public int Score { get; set; }
            public string QualityLevel { get; set; }
            public VerifyMatchInfo VerifyMatchInformation { get; set; }

            /// <summary>
            /// Every string must be non-null on both sides, and the match information must be
            /// present on both sides, for the result to be true.
            /// </summary>
            public bool Equals(ResultInformation resultInfo)
            {
                if (resultInfo == null)
                    return false;

                if (VerifyResult == null || resultInfo.VerifyResult == null ||
                    !VerifyResult.Equals(resultInfo.VerifyResult, StringComparison.Ordinal))
                    return false;

                if (Score != resultInfo.Score)
                    return false;

                if (QualityLevel == null || resultInfo.QualityLevel == null ||
                    !QualityLevel.Equals(resultInfo.QualityLevel, StringComparison.Ordinal))
                    return false;

                if (VerifyMatchInformation == null || resultInfo.VerifyMatchInformation == null ||
                    !VerifyMatchInformation.Equals(resultInfo.VerifyMatchInformation))
                    return false;

                return true;
            }

            /// <summary>
            /// Requires VerifyResult, QualityLevel and match information. Score has no check, so 0
            /// and negative values are written as they are.
            /// </summary>
            public XmlElement ToXml()
            {
                if (string.IsNullOrEmpty(VerifyResult))
                    throw new ArgumentException("No verify result has been provided");

                if (string.IsNullOrEmpty(QualityLevel))
                    throw new ArgumentException("No quality level has been provided");

                if (VerifyMatchInformation == null)
                    throw new ArgumentException("No match information has been provided");

                XmlDocument doc = new XmlDocument();

                XmlElement resultInfoNode = doc.CreateElement("ResultInformation");
                doc.AppendChild(resultInfoNode);

                XmlElement verifyResultNode = doc.CreateElement("VerifyResult");
                verifyResultNode.InnerText = VerifyResult;
                resultInfoNode.AppendChild(verifyResultNode);

                XmlElement scoreNode = doc.CreateElement("Score");
                // Written as an invariant integer string, for example 87 becomes "87".
                scoreNode.InnerText = System.Xml.XmlConvert.ToString(Score);
                resultInfoNode.AppendChild(scoreNode);

                XmlElement qualityLevelNode = doc.CreateElement("QualityLevel");
                qualityLevelNode.InnerText = QualityLevel;
                resultInfoNode.AppendChild(qualityLevelNode);

                // The match element comes from a separate document and is imported before being
                // appended.
                XmlNode matchInfoNode = doc.ImportNode(VerifyMatchInformation.ToXml(), true);
                resultInfoNode.AppendChild(matchInfoNode);

                return resultInfoNode;
            }

            /// <summary>
            /// The initial values are never returned: each lookup either assigns the variable or
            /// throws ArgumentException. VerifyMatchInfo is required and must occur exactly once.
            /// </summary>
            public static ResultInformation FromXml(XmlElement resultInformationNode)
            {
                string verifyResult = string.Empty;
                try
                {
                    verifyResult = resultInformationNode.GetElementsByTagName("VerifyResult")[0].InnerText;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("No verify result has been provided", e);
                }


                int score = -1;
                try
                {
                    // XmlConvert.ToInt32 accepts "87" but rejects "87.5" or an empty string, and
                    // those rejections are wrapped as a missing score.
                    score = System.Xml.XmlConvert.ToInt32(resultInformationNode.GetElementsByTagName("Score")[0].InnerText);
                }
                catch (Exception e)
                {
                    throw new ArgumentException("No verify score has been provided", e);
                }

                string qualityLevel = string.Empty;
                try
                {
                    qualityLevel = resultInformationNode.GetElementsByTagName("QualityLevel")[0].InnerText;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("No verify quality level has been provided", e);
                }
               
               
                VerifyMatchInfo matchInfo;
                // Zero or several VerifyMatchInfo descendants are rejected;
                // VerifyMatchInfo.FromXml's own exceptions pass through unwrapped.
                XmlNodeList verifyMatchNodes = resultInformationNode.GetElementsByTagName("VerifyMatchInfo");
                if (verifyMatchNodes.Count == 1)
                {
                    matchInfo = VerifyMatchInfo.FromXml((XmlElement) verifyMatchNodes[0]);
                }
                else
                {
                    throw new ArgumentException("No verify match info has been provided");
                }

                ResultInformation retVal = new ResultInformation();
                retVal.VerifyResult = verifyResult;
                retVal.QualityLevel = qualityLevel;
                retVal.Score = score;
                retVal.VerifyMatchInformation = matchInfo;

                return retVal;
            }


            #region Verify Match Info

            /// <summary>
            /// Says which user and profile matched, and whether the signature stored in that
            /// profile was replaced.
            /// </summary>
            public class VerifyMatchInfo
            {
                public const string XmlRootNode = "VerifyMatchInfo";

                public string UserID { get; set; }
                public string ProfileID { get; set; }
                public bool SignatureInProfileReplaced { get; set; }

                /// <summary>
                /// UserID and ProfileID must be non-null and ordinal-equal on both sides, and the
                /// flags must match.
                /// </summary>
                public bool Equals(VerifyMatchInfo matchInfo)
                {
                    if (matchInfo == null)
                        return false;

                    if (UserID == null || matchInfo.UserID == null ||
                        !UserID.Equals(matchInfo.UserID, StringComparison.Ordinal))
                        return false;

                    if (ProfileID == null || matchInfo.ProfileID == null ||
                        !ProfileID.Equals(matchInfo.ProfileID, StringComparison.Ordinal))
                        return false;

                    if (SignatureInProfileReplaced != matchInfo.SignatureInProfileReplaced)
                        return false;

                    return true;
                }

                /// <summary>
                /// Requires UserID and ProfileID; the flag is always written, including when it is
                /// false.
                /// </summary>
                public XmlElement ToXml()
                {
                    if (string.IsNullOrEmpty(UserID))
                        throw new ArgumentException("No user ID has been provided");

                    if (string.IsNullOrEmpty(ProfileID))
                        throw new ArgumentException("No profile ID has been provided");

                    XmlDocument doc = new XmlDocument();

                    XmlElement matchInfoNode = doc.CreateElement("VerifyMatchInfo");
                    doc.AppendChild(matchInfoNode);

                    XmlElement userIDNode = doc.CreateElement("UserID");
                    userIDNode.InnerText = UserID;
                    matchInfoNode.AppendChild(userIDNode);

                    XmlElement profIDNode = doc.CreateElement("ProfileID");
                    profIDNode.InnerText = ProfileID;
                    matchInfoNode.AppendChild(profIDNode);

                    XmlElement profReplacedNode = doc.CreateElement("SignatureInProfileReplaced");
                    // XmlConvert writes the flag as "true" or "false".
                    profReplacedNode.InnerText = System.Xml.XmlConvert.ToString(SignatureInProfileReplaced);
                    matchInfoNode.AppendChild(profReplacedNode);

                    return matchInfoNode;
                }

                /// <summary>
                /// UserID and ProfileID are required. The replaced flag is optional on read, and
                /// its parse errors are wrapped in ArgumentException.
                /// </summary>
                public static VerifyMatchInfo FromXml(XmlElement verifyMatchInfoNode)
                {
                    string userID;
                    try
                    {
                        userID = verifyMatchInfoNode.GetElementsByTagName("UserID")[0].InnerText;
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("Invalid verifyMatchInfo user ID", e);
                    }

                    string profID;
                    try
                    {
                        profID = verifyMatchInfoNode.GetElementsByTagName("ProfileID")[0].InnerText;
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("Invlaid0 verifyMatchInfo profile ID", e);
                    }

                    // False is kept when there is no SignatureInProfileReplaced element or more
                    // than one. XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; other
                    // text throws and is wrapped.
                    bool profReplaced = false;
                    try
                    {
                        XmlNodeList profReplacedNodes = verifyMatchInfoNode.GetElementsByTagName("SignatureInProfileReplaced");
                        if (profReplacedNodes.Count == 1)
                            profReplaced = System.Xml.XmlConvert.ToBoolean(profReplacedNodes[0].InnerText);
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("Invlaid verifyMatchInfo profile replaced", e);
                    }

                    VerifyMatchInfo retVal = new VerifyMatchInfo();
                    retVal.UserID = userID;
                    retVal.ProfileID = profID;
                    retVal.SignatureInProfileReplaced = profReplaced;

                    return retVal;
                }
            }

            #endregion
        }

        #endregion


        #region Result Information Helper and implementations

        /// <summary>
        /// Chooses the IResultInformation implementation that matches a parsed ResultInformation
        /// element.
        /// </summary>
        public static class ResultInformationHelper
        {
            public static IResultInformation FromXml(XmlElement resultInformationNode)
            {
                // This is a substring search over the serialized child markup, not an element
                // lookup, and verify is tested first. Markup that contains both names, for example
                // in element text, is therefore parsed as a verify result.
                if (resultInformationNode.InnerXml.Contains("VerifyResult"))
                    return VerifyResultInfo.FromXml(resultInformationNode);

                if (resultInformationNode.InnerXml.Contains("IdentifyResult"))
                    return IdentifyResultInfo.FromXml(resultInformationNode);

                throw new ArgumentException("ResultInformation doesn't contain VerifyResult or IdentifyResult");
            }
        }

        ///<summary>
        /// A ResultInformation XmlElement that contains IdentifyResult wrapped into a wrapper to
        /// integrate nicely into the BiometricServerResponse
        ///</summary>
        public class IdentifyResultInfo : IdentifyResult, IResultInformation
        {
            public const string XmlRootNode = "ResultInformation";

            /// <summary>
            /// Fixed type tag; the Equals methods of both wrappers test it before casting.
            /// </summary>
            public ResultTypeEnum ResultType
            {
                get { return ResultTypeEnum.Identify; }
            }

            /// <summary>
            /// Requires exactly one IdentifyResult descendant; zero or several throw
            /// ArgumentException.
            /// </summary>
            public static IdentifyResultInfo FromXml(XmlElement resultInformationNode)
            {
                IdentifyResultInfo retVal = new IdentifyResultInfo();
                XmlNodeList verifyList = resultInformationNode.GetElementsByTagName("IdentifyResult");
                if (verifyList.Count == 1)
                {
                    IdentifyResult result = IdentifyResult.FromXml((XmlElement) verifyList[0]);
                    // The parsed base object's fields are copied into this wrapper so it can be
                    // returned as an IResultInformation.
                    retVal.identifyResult = result.identifyResult;
                    retVal.qualityLevel = result.qualityLevel;
                    retVal.infoIdentifyMatch = result.infoIdentifyMatch;
                }
                else
                    throw new ArgumentException("Invalid XmlDoc for IndentifyResult");

                return retVal;
            }

            #region IResultInformation Members

            /// <summary>
            /// Builds a new ResultInformation element in its own document and imports the base
            /// class's XML under it, so the identify result ends up one level below the wrapper.
            /// </summary>
            public XmlElement ToXml()
            {
                XmlDocument significantIdentifyResultInfoXmlDoc = new XmlDocument();
                XmlElement rootElement = significantIdentifyResultInfoXmlDoc.CreateElement("ResultInformation");
                significantIdentifyResultInfoXmlDoc.AppendChild(rootElement);
                XmlNode significantIdentifyResultNode =
                    significantIdentifyResultInfoXmlDoc.ImportNode(base.ToXml(), true);
                rootElement.AppendChild(significantIdentifyResultNode);
                return rootElement;
            }

            #endregion

            #region IResultInformation Members

            /// <summary>
            /// A result of another kind is unequal without any field comparison; otherwise the
            /// comparison continues with the base class's Equals.
            /// </summary>
            public bool Equals(IResultInformation toCompare)
            {
                if (toCompare.ResultType != ResultTypeEnum.Identify)
                    return false;

                return base.Equals(toCompare as IdentifyResult);
            }

            #endregion
        }

        ///<summary>
        /// A ResultInformation XmlElement that contains VerifyResult wrapped into a wrapper to
        /// integrate nicely into the BiometricServerResponse
        ///</summary>
        public class VerifyResultInfo : VerifyResult, IResultInformation
        {
            public const string XmlRootNode = "ResultInformation";

            public ResultTypeEnum ResultType
            {
                get { return ResultTypeEnum.Verify; }
            }

            /// <summary>
            /// Requires exactly one VerifyResult descendant, then copies the parsed fields into a
            /// new wrapper instance.
            /// </summary>
            public static VerifyResultInfo FromXml(XmlElement resultInformationNode)
            {
                VerifyResultInfo retVal = new VerifyResultInfo();
                XmlNodeList verifyList = resultInformationNode.GetElementsByTagName("VerifyResult");
                if (verifyList.Count == 1)
                {
                    VerifyResult result = VerifyResult.FromXml((XmlElement) verifyList[0]);
                    // All four fields of the base result are copied; any field left out here would
                    // keep its default in the returned wrapper.
                    retVal.verifyResult = result.verifyResult;
                    retVal.score = result.score;
                    retVal.qualityLevel = result.qualityLevel;
                    retVal.infoVerifyMatch = result.infoVerifyMatch;
                }
                else
                    throw new ArgumentException("Invalid XmlDoc for VerifyResult");

                return retVal;
            }

            #region IResultInformation Members

            /// <summary>
            /// Wraps the base class's XML in a new ResultInformation element without an xmlns
            /// attribute, in the same way as the identify wrapper.
            /// </summary>
            public XmlElement ToXml()
            {
                XmlDocument significantVerifyResultInfoXmlDoc = new XmlDocument();
                XmlElement rootElement = significantVerifyResultInfoXmlDoc.CreateElement("ResultInformation");
                significantVerifyResultInfoXmlDoc.AppendChild(rootElement);
                XmlNode significantVerifyResultNode =
                    significantVerifyResultInfoXmlDoc.ImportNode(base.ToXml(), true);
                rootElement.AppendChild(significantVerifyResultNode);
                return rootElement;
            }

            #endregion

            #region IResultInformation Members

            /// <summary>
            /// A non-verify result gives false at once; otherwise the other object is cast with as
            /// and compared by the base class's Equals.
            /// </summary>
            public bool Equals(IResultInformation toCompare)
            {
                if (toCompare.ResultType != ResultTypeEnum.Verify)
                    return false;

                return base.Equals(toCompare as VerifyResult);
            }

            #endregion
        }

        /// <summary>
        /// Contract shared by the verify and identify wrappers: a type tag, serialization to a
        /// ResultInformation element, and comparison with another result.
        /// </summary>
        public interface IResultInformation
        {
            ResultTypeEnum ResultType { get; }

            XmlElement ToXml();
            bool Equals(IResultInformation resInfo);
        }

        /// <summary>
        /// Identifies the kind of result; both wrappers compare it before casting in Equals.
        /// </summary>
        public enum ResultTypeEnum
        {
            Verify = 0,
            Identify = 1
        }

        #endregion


        #endregion
    }
}

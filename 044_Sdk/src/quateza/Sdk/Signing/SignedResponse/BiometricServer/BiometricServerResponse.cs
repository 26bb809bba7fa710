using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using quateza.Sdk.Certificate;
using quateza.Sdk.Common.Exceptions;
using quateza.Sdk.Signing.SignedResponse.BiometricServer.Results;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Signing.SignedResponse.BiometricServer
{
    /// <summary>
    /// This class holds information on the biometric server response
    /// according to the biometric server xml interface.
    /// </summary>
    public class BiometricServerResponse : ISignedResponseContent
    {
        /// <summary>
        /// ToXml writes this root name literally and LoadFromXml checks it literally, so a rename
        /// must change all three places.
        /// </summary>
        public const string XmlRootNode = "BiometricServerResponse";        
        
        #region properties

        /// <summary>
        /// The name of the biometric server instance.
        /// </summary>
        public string BiometricServerName { get; set; }

        /// <summary>
        /// The time of the request / response.
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// The audit log ID of the recorded event.
        /// </summary>
        public string AuditLogRequestID { get; set; }

        /// <summary>
        /// Describes the request information node.
        /// </summary>
        public RequestInformation Request { get; set; }

        /// <summary>
        /// Result of the request
        /// </summary>
        public IResultInformation Result { get; set; }

        /// <summary>
        /// The encrypted biometric data (for example signature).
        /// </summary>
        public BioData EncryptedBiometricDataV1 { get; set; }

        /// <summary>
        /// The enrypted biometric data (for example signature) in
        /// an encrypted xml document (according to the encrypted 
        /// xml data specification)
        /// </summary>
        public XmlDocument EncryptedBiometricDataV2 { get; set; }

        #endregion properties

        /// <summary>
        /// Convenience constructor to create a new BiometricServerResponse instance
        /// with all the necessary data.
        /// </summary>
        /// <param name="bioServerName">The name of the bioserver instance</param>
        /// <param name="time">The time of the request / response</param>
        /// <param name="pAuditLogRequestId">The audit log request id</param>
        /// <param name="request">The request information node</param>
        /// <param name="result">The results of the interface call</param>
        /// <param name="encBioData">The encypted biometric data (if any) according to the iso encrypted data specification</param>
        public BiometricServerResponse(
            string bioServerName,
            DateTime time,
            string pAuditLogRequestId,
            RequestInformation request,
            IResultInformation result,
            BioData encBioData)
            : this(bioServerName, time, pAuditLogRequestId, request, result)
        {
            // Only V1 is set, leaving V2 null, so this instance passes the single-payload check in
            // ToXml.
            EncryptedBiometricDataV1 = encBioData;
        }

        /// <summary>
        /// Convenience constructor to create a new BiometricServerResponse instance
        /// with all the necessary data.
        /// </summary>
        /// <param name="bioServerName">The name of the bioserver instance</param>
        /// <param name="time">The time of the request / response</param>
        /// <param name="pAuditLogRequestId">The audit log request id</param>
        /// <param name="request">The request information node</param>
        /// <param name="result">The results of the interface call</param>
        /// <param name="encBioData">A xmldocument holding the encypted biometric data (if any) according to the xml encrypted data specification</param>
        public BiometricServerResponse(
            string bioServerName,
            DateTime time,
            string pAuditLogRequestId,
            RequestInformation request,
            IResultInformation result,
            XmlDocument encBioData)
            : this(bioServerName, time, pAuditLogRequestId, request, result)
        {
            // Only V2 is set, leaving V1 null; ToXml rejects an instance holding both forms.
            EncryptedBiometricDataV2 = encBioData;
        }

        /// <summary>
        /// Convenience constructor to create a new BiometricServerResponse instance
        /// with all the necessary data.
        /// </summary>
        /// <param name="bioServerName">The name of the bioserver instance</param>
        /// <param name="time">The time of the request / response</param>
        /// <param name="pAuditLogRequestId">The unique audit log request id</param>
        /// <param name="request">The request information node</param>
        /// <param name="result">The results of the interface call</param>
        public BiometricServerResponse(
            string bioServerName,
            DateTime time,
            string pAuditLogRequestId,
            RequestInformation request,
            IResultInformation result)
        {
            // No validation happens here. ToXml checks the required fields, so an incomplete
            // instance can be built but not serialized.
            BiometricServerName = bioServerName;
            Time = time;
            AuditLogRequestID = pAuditLogRequestId;
            Request = request;
            Result = result;
        }

        /// <summary>
        /// Empty instance, filled by LoadFromXml (SignedResponseBuilder creates it this way).
        /// </summary>
        public BiometricServerResponse()
        {
        }

        #region interface methods

        /// <summary>
        /// Generates an xml representation of this instance.
        /// </summary>
        /// <returns>Xmldocument (with the biometricserverresponse as root node) of this instance</returns>
        public XmlDocument ToXml()
        {
            if (Request == null)
            {
                throw new ArgumentException("The request details must not be null");
            }

            if (Result == null)
            {
                throw new ArgumentException("The result must not be null");
            }

            if (string.IsNullOrEmpty(AuditLogRequestID))
            {
                throw new ArgumentException("The audit log id must not be null or empty");
            }

            // DateTime is a value type and cannot be null. MinValue, which is also the default of
            // an unset property, and MaxValue stand for a missing time.
            if (Time == DateTime.MaxValue || Time == DateTime.MinValue)
            {
                throw new ArgumentException("The time must not be null or empty");
            }

            // create the xml doc
            var doc = SafeXmlDocument.NewInstance(true);
            // create the biometric server response
            XmlElement savvyResponseNode = doc.CreateElement("BiometricServerResponse");
            // Children are appended in a fixed order: name, time, audit id, request, result, then
            // encrypted data. Reading looks them up by tag name, so the order only shapes the
            // written form.
            doc.AppendChild(savvyResponseNode);

            // biometric server instance name (optional)
            if (!string.IsNullOrEmpty(BiometricServerName))
            {
                // Written only when non-empty. LoadFromXml requires this element, so a document
                // written without it fails to load.
                XmlNode biometricServerNameNode = doc.CreateElement("BiometricServerName");
                biometricServerNameNode.InnerText = BiometricServerName;

                // add the name node to the bioserverresponse element
                savvyResponseNode.AppendChild(biometricServerNameNode);
            }

            // now add the time node
            XmlNode timeNode = doc.CreateElement("Time");
            // In Utc mode, a Local value is converted to UTC, and an Unspecified value is written
            // with its ticks unchanged as if it were already UTC. The text always ends in "Z".
            // Example: a Local 10:00 at UTC+2 is written as 08:00:00Z.
            timeNode.InnerText = XmlConvert.ToString(Time, XmlDateTimeSerializationMode.Utc);

            // add the time node to the savvyresponse element
            savvyResponseNode.AppendChild(timeNode);

            // audit log id node
            XmlNode auditLogIdNode = doc.CreateElement("AuditLogRequestID");
            auditLogIdNode.InnerText = AuditLogRequestID;

            // add the audit log id ndoe to the savvyresponse element
            savvyResponseNode.AppendChild(auditLogIdNode);

            // add the request info element
            XmlNode requestNode = doc.ImportNode(Request.ToXml(), true);
            // Request.ToXml builds its element in a separate XmlDocument. AppendChild of a node
            // owned by another document throws, so it must be imported first. The same applies to
            // every nested ToXml below.
            savvyResponseNode.AppendChild(requestNode);

            // add the result info element
            XmlNode resultNode = doc.ImportNode(Result.ToXml(), true);
            savvyResponseNode.AppendChild(resultNode);

            // check, if we should sign the encrytion data
            if (EncryptedBiometricDataV1 != null && EncryptedBiometricDataV2 != null)
            {
                // Thrown as ApplicationException, not ArgumentException, so callers catching only
                // the argument checks above will not catch it. The document built so far is
                // discarded.
                throw new ApplicationException("Multiple encryption data structures found, this is not allowed");
            }

            // now add the encryption data, first checking, what to do
            if (EncryptedBiometricDataV1 != null)
            {
                // add the encrypted biomdata node
                XmlNode bioDataNode = doc.ImportNode(EncryptedBiometricDataV1.ToXml(), true);
                savvyResponseNode.AppendChild(bioDataNode);

                // set the signature type attribute
                savvyResponseNode.SetAttribute(BiometricServerResponseConstants.DataTypeAttributeName,
                    BiometricServerResponseConstants.DataTypeEncryptedV1);
            }

            if (EncryptedBiometricDataV2 != null)
            {
                // A document without a root element, such as a fresh XmlDocument, is rejected
                // before the wrapper element is added.
                if (EncryptedBiometricDataV2.DocumentElement == null)
                {
                    throw new ApplicationException("Document element is null");
                }

                // The wrapper takes its name from ElementEncData, the same constant BioData.ToXml
                // uses for the element holding the base64 cipher text. The imported document
                // element becomes its only child.
                var encDataNode = savvyResponseNode.AppendChild(doc.CreateElement(BiometricServerResponseConstants.ElementEncData));
                XmlNode encDataDocNode = doc.ImportNode(EncryptedBiometricDataV2.DocumentElement, true);
                // ImportNode makes a deep copy, so later changes to EncryptedBiometricDataV2 do
                // not alter the returned document.
                encDataNode.AppendChild(encDataDocNode);

                // set the data type attribute
                savvyResponseNode.SetAttribute(BiometricServerResponseConstants.DataTypeAttributeName,
                    BiometricServerResponseConstants.DataTypeEncryptedV2);
            }

            // return the savvyresponse node
            return doc;
        }


        /// <summary>
        /// Parses the xml node and populates this class.
        /// </summary>
        /// <param name="xml">The xml node (should be the root node of the biometricserverresponse node)</param>
        public void LoadFromXml(XmlDocument xml)
        {
            // Both a null document and one without a root element are rejected the same way.
            if (xml == null || xml.DocumentElement == null)
            {
                throw new ArgumentException("The xml doc must not be null");
            }

            XmlElement savvyResponseNode = xml.DocumentElement;
            // Name includes any namespace prefix and is compared ordinally, so a prefixed or
            // differently cased root is rejected.
            if (!savvyResponseNode.Name.Equals("BiometricServerResponse"))
            {
                throw new ArgumentException("The passed node is not the BiometricServerResponse node, it is a node with name: " + savvyResponseNode.Name);
            }

            // get the bio server name node
            try
            {
                // GetElementsByTagName searches all descendants, and [0] takes the first match in
                // document order. On an empty list the indexer returns null, so InnerText throws
                // NullReferenceException, which is rethrown here as ArgumentException. Every
                // required lookup below follows the same pattern.
                BiometricServerName = savvyResponseNode.GetElementsByTagName(BiometricServerResponseConstants.ElementBioServerName)[0].InnerText;
            }
            catch (Exception e)
            {
                throw new ArgumentException("The name of the biometric server instance is missing", e);
            }

            // get the time element
            try
            {
                // Parsing in Utc mode always yields a DateTime whose Kind is Utc, whatever offset
                // the text carried.
                Time = XmlConvert.ToDateTime(savvyResponseNode.GetElementsByTagName(BiometricServerResponseConstants.ElementTime)[0].InnerText, XmlDateTimeSerializationMode.Utc);
            }
            catch (Exception e)
            {
                throw new ArgumentException("The time of the request is missing or invalid", e);
            }

            // get the audit log id node.
            try
            {
                AuditLogRequestID = savvyResponseNode.GetElementsByTagName(BiometricServerResponseConstants.ElementAuditLogId)[0].InnerText;
            }
            catch (Exception e)
            {
                throw new ArgumentException("The audit log id of the request is missing", e);
            }

            // get the verify request node (mandatory)
            try
            {
                // An empty lookup casts null, which makes RequestInformation.FromXml fail. That
                // failure is wrapped here like any other parse error.
                Request = RequestInformation.FromXml((XmlElement)savvyResponseNode.GetElementsByTagName(BiometricServerResponseConstants.ElementRequestInfo)[0]);
            }
            catch (Exception e)
            {
                throw new ArgumentException("The request information is missing", e);
            }

            // extract either a verify- or a storeresult
            try
            {
                // extract the proper result depending on the result element
                Result = ResultInformationHelper.FromXml(
                    (XmlElement)savvyResponseNode.GetElementsByTagName(
                        BiometricServerResponseConstants.ElementResultInfo)[0]);
            }
            catch (Exception e)
            {
                throw new ArgumentException("The result information node is missing", e);
            }

            // Both are cleared before parsing, so loading into a reused instance never keeps
            // encrypted data from an earlier document.
            EncryptedBiometricDataV1 = null;
            EncryptedBiometricDataV2 = null;

            // try to extract encrypted biometric data v1
            XmlNodeList encDataElements =
                savvyResponseNode.GetElementsByTagName(
                    BiometricServerResponseConstants.ElementEncBiometricData);

            // Only the first matching element is parsed; any further ones are ignored.
            if (encDataElements.Count > 0)
            {
                // we are expecting encypted data
                EncryptedBiometricDataV1 = BioData.FromXml((XmlElement)encDataElements[0]);
            }

            // try to extract encrypted biometric data v2
            encDataElements =
                savvyResponseNode.GetElementsByTagName(
                    BiometricServerResponseConstants.ElementEncData);

            // GetElementsByTagName matches elements at any depth below the root, not only direct
            // children, and only the first match is used. Only that element's first child node is
            // copied into a new document, which becomes EncryptedBiometricDataV2; ToXml writes
            // exactly one child there. V1 data holds an element of the same name, so this is
            // skipped once V1 data has been read.
            if (encDataElements.Count > 0 && EncryptedBiometricDataV1 == null)
            {
                // we are expecting encrypted data
                var encData = SafeXmlDocument.NewInstance(false);
                // Importing copies the node into the new document, so the result does not keep a
                // reference to the response document.
                encData.AppendChild(encData.ImportNode(encDataElements[0].FirstChild, true));
                EncryptedBiometricDataV2 = encData;
            }
        }

        #endregion interface methods

        #region helper classes

        /// <summary>
        /// This method compares two specified byte arrays through all of their bytes.
        /// </summary>
        /// <param name="first">the first byte array</param>
        /// <param name="second">the second byte array</param>
        /// <returns>
        /// true: the specified arrays are equal
        /// false: one or more entries or the size is not equal
        /// </returns>
        private static bool CompareByteArray(byte[] first, byte[] second)
        {
            // Null never equals anything here, not even another null. Two BioData instances that
            // both lack a hash therefore compare unequal. Example: {1,2} vs {1,2} is true; {1,2}
            // vs {1,2,3} fails on length.
            if (first == null || second == null)
            {
                return false;
            }

            if (first.Length != second.Length)
            {
                return false;
            }

            for (var i = 0; i < first.Length; ++i)
            {
                // Stops at the first differing byte.
                if (first[i] != second[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This class holds encrypted biometric data.
        /// </summary>
        public class BioData
        {
            public const string XmlRootNode = "EncrpytedBioData";
            
            #region properties

            /// <summary>
            /// Holds the hash (of the hash algorithm <c>HashAlgOid</c>) over the unencrypted biodata
            /// (encryption of that field is optional).
            /// </summary>
            public byte[] BioDataHash { get; set; }

            /// <summary>
            /// Specifies the used algorithm to create the hash in the <c>biometricdatahash</c> node.
            /// The encryption of the hash algorithm of BioMetricServer is currently specified in RFC4231.
            /// </summary>
            public string HashAlgOid { get; set; }

            /// <summary>
            /// Holds the encrypted information (e.g. signature details) from the BioMetricServer.
            /// </summary>
            public byte[] EncryptedData { get; set; }

            /// <summary>
            /// Specifies the used symmetric encryption algorithm, that was used to encrypt the
            /// encryptedbiodata node.
            /// </summary>
            public string SymEncrAlgName { get; set; }

            /// <summary>
            /// Specifies the used block mode in the symmetric_encryption element.
            /// The blockMode is “CBC” (Cipher Block Chaining) for AES. DES-standard
            /// only allows ECB mode, “CBC” is deprecated.
            /// </summary>
            public string SymEncrBlockMode { get; set; }

            /// <summary>
            /// Specifies the used padding schemes in the symmetric_encryption element.
            /// The paddingScheme is “ISO” for AES and DES with 3 Key triple DES.
            /// </summary>
            public string SymEncrPadding { get; set; }

            /// <summary>
            /// Specifies the encryption key length in the symmetric_encryption element.
            /// </summary>
            public int SymEncrKeyLength { get; set; }

            /// <summary>
            /// Specifies the initialization vector from the symmetric_encryption element.
            /// An initialization vector is necessary in the chain modes Cipher Block
            /// Chaining (CBC) or Cipher-FeedBack (CFB). IV-sizes:
            /// AES: 16 bytes
            /// (168-bit) Triple DES: 8 bytes
            /// (56-bit) DES: 8 bytes
            /// </summary>
            public int SymEncrIVLength { get; set; }

            /// <summary>
            /// Holds the asymmetric encryption information
            /// </summary>
            public List<AsymEncryptionInfo> AsymEncryptionInformation { get; set; }

            #endregion

            #region interface methods

            /// <summary>
            /// Method, used to check, if the current instance and the passed instance belongs to the
            /// same (encrypted biometric) data. The equal method was not written by intend, some properties
            /// are *not* compared! The properties which are not compared are:
            /// - EncryptedSessionKey (in each AsymEncryptionInfo instance)
            /// </summary>
            /// <param name="encBioData">the instance to compare with (this one should be the instance just created)</param>
            /// <returns>
            /// true: both instances are equal
            /// false: both instances are not equal
            /// </returns>
            public bool Equals(BioData encBioData)
            {
                // check if the passed instance is valid
                if (encBioData == null)
                {
                    // Each string field must be non-null on both sides and match ordinally
                    // (case-sensitive). Two nulls count as unequal.
                    return false;
                }

                // check if the biometricdatahash is the same
                if (!CompareByteArray(BioDataHash, encBioData.BioDataHash))
                {
                    return false;
                }

                // check if the hash algorithm oids are the same
                if (HashAlgOid == null || encBioData.HashAlgOid == null || !HashAlgOid.Equals(encBioData.HashAlgOid, StringComparison.Ordinal))
                {
                    // Oids are compared ordinally, so case differences count as different
                    // algorithms.
                    return false;
                }

                // compare the encrypted data
                if (!CompareByteArray(EncryptedData, encBioData.EncryptedData))
                {
                    return false;
                }

                // compare the symmetric encryption algorithm oids
                if (SymEncrAlgName == null || encBioData.SymEncrAlgName == null || !SymEncrAlgName.Equals(encBioData.SymEncrAlgName, StringComparison.Ordinal))
                {
                    return false;
                }

                // compare the block mode
                if (SymEncrBlockMode == null || encBioData.SymEncrBlockMode == null || !SymEncrBlockMode.Equals(encBioData.SymEncrBlockMode, StringComparison.Ordinal))
                {
                    return false;
                }

                // compare the padding  
                if (SymEncrPadding == null || encBioData.SymEncrPadding == null || !SymEncrPadding.Equals(encBioData.SymEncrPadding, StringComparison.Ordinal))
                {
                    return false;
                }

                // compare the key length
                if (SymEncrKeyLength != encBioData.SymEncrKeyLength)
                {
                    return false;
                }

                // compare the iv length
                if (SymEncrIVLength != encBioData.SymEncrIVLength)
                {
                    return false;
                }

                // compare the asymmetric encryption information
                if (AsymEncryptionInformation == null || encBioData.AsymEncryptionInformation == null || AsymEncryptionInformation.Count != encBioData.AsymEncryptionInformation.Count)
                {
                    return false;
                }

                // The lists are compared position by position, so the same entries in a different
                // order compare unequal. FromXml keeps document order, so two parses of the same
                // XML match.
                for (var i = 0; i < AsymEncryptionInformation.Count; i++)
                {
                    // Each entry is compared with AsymEncryptionInfo.Equals, including its session
                    // key bytes.
                    if (!AsymEncryptionInformation[i].Equals(encBioData.AsymEncryptionInformation[i]))
                    {
                        return false;
                    }
                }

                // it obviously worked
                return true;
            }

            /// <summary>
            /// Returns a xml node representation of this instance, the encrypted bio data xml node 
            /// that belongs to the biometric server interface.
            /// </summary>
            /// <returns></returns>
            public XmlElement ToXml()
            {
                // first do some error checking
                if (BioDataHash == null || BioDataHash.Length == 0)
                {
                    // All fields are validated before any node is created, so a failure leaves no
                    // half-built element behind.
                    throw new ArgumentException("The hash of the biometric data must not be null or empty");
                }

                if (string.IsNullOrEmpty(HashAlgOid))
                {
                    throw new ArgumentException("The hash oid must not be null or empty");
                }

                if (EncryptedData == null || EncryptedData.Length == 0)
                {
                    throw new ArgumentException("The encrypted biometric data must not be null or empty");
                }

                if (string.IsNullOrEmpty(SymEncrAlgName))
                {
                    throw new ArgumentException("The symmetric encryption method oid must not be null or empty");
                }

                if (string.IsNullOrEmpty(SymEncrBlockMode))
                {
                    throw new ArgumentException("The symmetric encryption block mode must not be null or empty");
                }

                if (string.IsNullOrEmpty(SymEncrPadding))
                {
                    throw new ArgumentException("The symmetric encryption padding method must not be null or empty");
                }

                if (SymEncrKeyLength <= 0)
                {
                    throw new ArgumentException("The symmetric encryption key length must be bigger then 0");
                }

                if (SymEncrIVLength <= 0)
                {
                    throw new ArgumentException("The symmetric encryption iv length must be bigger then 0");
                }

                if (AsymEncryptionInformation == null || AsymEncryptionInformation.Count <= 0)
                {
                    throw new ArgumentException("The asymmetric encryption information must be at least one information set");
                }

                // no error, so do it
                var xmlDoc = SafeXmlDocument.NewInstance(false);

                // create the encrypted biometric data node
                var bioDataNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementEncBiometricData);
                // The element carries the same encrypted-V1 data type marker that
                // BiometricServerResponse.ToXml sets on the root.
                bioDataNode.SetAttribute(
                    BiometricServerResponseConstants.DataTypeAttributeName, 
                    BiometricServerResponseConstants.DataTypeEncryptedV1);
                xmlDoc.AppendChild(bioDataNode);

                // create the biometric data hash node
                var bioDataHashNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementBioDataHash);
                bioDataHashNode.InnerText = Convert.ToBase64String(BioDataHash);
                // The hash oid is stored as an attribute of the hash element. FromXml reads it
                // back with the same constant, so both must stay in step.
                bioDataHashNode.SetAttribute(BiometricServerResponseConstants.ElementHashAlgOid, HashAlgOid);
                bioDataNode.AppendChild(bioDataHashNode);

                // create the encrypted data node
                var encDataNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementEncData);
                encDataNode.InnerText = Convert.ToBase64String(EncryptedData);
                bioDataNode.AppendChild(encDataNode);
                // setting the attributes of the encrypted data node
                encDataNode.SetAttribute(BiometricServerResponseConstants.AttSymEncrAlgName, SymEncrAlgName);
                encDataNode.SetAttribute(BiometricServerResponseConstants.AttBlockMode, SymEncrBlockMode);
                encDataNode.SetAttribute(BiometricServerResponseConstants.AttPaddingScheme, SymEncrPadding);
                // XmlConvert writes invariant digits without grouping. Example: 256 is written as
                // "256" on any culture.
                encDataNode.SetAttribute(BiometricServerResponseConstants.AttKeyLength, XmlConvert.ToString(SymEncrKeyLength));
                encDataNode.SetAttribute(BiometricServerResponseConstants.AttIVLength, XmlConvert.ToString(SymEncrIVLength));

                for (var i = 0; i < AsymEncryptionInformation.Count; ++i)
                {
                    var encInfo = AsymEncryptionInformation[i];
                    var encInfoNode = xmlDoc.ImportNode(encInfo.ToXml(), true);
                    bioDataNode.AppendChild(encInfoNode);
                }

                // The returned element belongs to a private document, so the caller must import it
                // before appending it elsewhere.
                return bioDataNode;
            }

            /// <summary>
            /// Static factory method to create an instance of this class out of the encryptedbiodata node.
            /// </summary>
            /// <param name="bioDataNode">the encryptedbiodata node</param>
            /// <returns>An BioMetricResponse.BioData instance, which holds the encrypted data.</returns>
            public static BioData FromXml(XmlElement bioDataNode)
            {
                // parse the hash of the biometric data node
                byte[] hash = null;
                string hashOid = null;
                var hashNode = bioDataNode.GetElementsByTagName(BiometricServerResponseConstants.ElementBioDataHash);
                // Exactly one hash element is required; zero or several both throw. The search
                // covers all descendants of the encrypted data element.
                if (hashNode.Count == 1)
                {
                    try
                    {
                        var hash1 = hashNode[0] as XmlElement;
                        hash = Convert.FromBase64String(hash1.InnerText);
                        // A missing oid attribute yields the empty string, not null. Equals then
                        // treats two such instances as equal on this field, while ToXml rejects
                        // them.
                        hashOid = hash1.GetAttribute(BiometricServerResponseConstants.ElementHashAlgOid);
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("There is a problem with the hash of the biometric data in the response", e);
                    }
                }
                else
                {
                    throw new ArgumentException("There is a problem with the hash of the biometric data in the response");
                }

                // now extract the data from the encrypteddata child node
                var encDataNode = bioDataNode.GetElementsByTagName(BiometricServerResponseConstants.ElementEncData);
                string symEncrOid;
                string blockmode;
                string paddingScheme;
                int keyLength;
                int ivLength;
                byte[] encData;
                // Exactly one encrypted data element is required below this node; zero or several
                // throw.
                if (encDataNode.Count == 1)
                {
                    // get general enc info
                    try
                    {
                        var encDataNode1 = encDataNode[0] as XmlElement;
                        symEncrOid = encDataNode1.GetAttribute(BiometricServerResponseConstants.AttSymEncrAlgName);
                        blockmode = encDataNode1.GetAttribute(BiometricServerResponseConstants.AttBlockMode);
                        paddingScheme = encDataNode1.GetAttribute(BiometricServerResponseConstants.AttPaddingScheme);
                        // GetAttribute returns "" for a missing attribute. A missing key or IV
                        // length therefore fails in ToInt32 and is reported. A missing algorithm,
                        // block mode or padding silently becomes "" and is only rejected later by
                        // ToXml.
                        keyLength = XmlConvert.ToInt32(encDataNode1.GetAttribute(BiometricServerResponseConstants.AttKeyLength));
                        ivLength = XmlConvert.ToInt32(encDataNode1.GetAttribute(BiometricServerResponseConstants.AttIVLength));
                        encData = Convert.FromBase64String(encDataNode1.InnerText);
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("There is a problem with the encrypted biometric data", e);
                    }
                }
                else
                {
                    // there is a problem, the biometric data node is invalid
                    throw new ArgumentException("There is a problem with the encrypted biometric data");
                }

                // now iterate thru all the asymmetricencryptioninformation nodes, to
                // parse the asymmetricencryption algorithm and its parameters plus 
                // the encrypted session key inside each node.
                var encInfoList = new List<AsymEncryptionInfo>();
                XmlNodeList asymEncInfoNodeList = bioDataNode.GetElementsByTagName(BiometricServerResponseConstants.ElementAsymEncInfo);
                // At least one asymmetric info element is required. Parse errors from
                // AsymEncryptionInfo.FromXml propagate as they are, without extra wrapping.
                if (asymEncInfoNodeList.Count > 0)
                {
                    for (var i = 0; i < asymEncInfoNodeList.Count; ++i)
                    {
                        // create an asymencinfo instance for each node
                        AsymEncryptionInfo encInfo = AsymEncryptionInfo.FromXml((XmlElement)asymEncInfoNodeList[i]);
                        encInfoList.Add(encInfo);
                    }
                }
                else
                {
                    // there is a problem, no asymencinfo set found
                    throw new ArgumentException("There is not enough asymmetric encryption information found");
                }

                // return a new bio data instance
                return new BioData
                {
                    BioDataHash = hash, 
                    HashAlgOid = hashOid, 
                    EncryptedData = encData,
                    SymEncrAlgName = symEncrOid, 
                    SymEncrBlockMode = blockmode,
                    SymEncrKeyLength = keyLength, 
                    SymEncrIVLength = ivLength, 
                    SymEncrPadding = paddingScheme, 
                    AsymEncryptionInformation = encInfoList
                };
            }

            #endregion interface methods

            #region helper classes

            /// <summary>
            /// This class holds asymetric encryption data.
            /// </summary>
            public class AsymEncryptionInfo
            {
                public const string XmlRootNode = "AsymetricEncryptionInfo";
                
                #region properties

                /// <summary>
                /// Holds the encrypted session key.
                /// </summary>
                public byte[] EncryptedSessionKey { get; set; }

                /// <summary>
                /// Specifies the used padding schemes in the Asymmetric Encryption element.
                /// </summary>
                public string AsymPaddingMode { get; set; }

                /// <summary>
                /// Holds the x509 certificate (encoded as base64) that is used for encryption.
                /// </summary>
                public X509Certificate2 EncryptionCertificate { get; set; }

                #endregion properties

                #region interface methods

                /// <summary>
                /// Checks, if the instance and the given instance are equal.
                /// </summary>
                /// <param name="asymEncInfo"></param>
                /// <returns>
                ///   <c>true</c> if both instances are the same; otherwise, <c>false</c>.
                /// </returns>
                public bool Equals(AsymEncryptionInfo asymEncInfo)
                {
                    if (asymEncInfo == null)
                    {
                        return false;
                    }

                    // The session key bytes are compared too, not only the padding and
                    // certificate.
                    if (!CompareByteArray(EncryptedSessionKey, asymEncInfo.EncryptedSessionKey))
                    {
                        return false;
                    }

                    if (AsymPaddingMode == null || asymEncInfo.AsymPaddingMode == null ||
                        !AsymPaddingMode.Equals(asymEncInfo.AsymPaddingMode, StringComparison.Ordinal))
                    {
                        return false;
                    }

                    // The cast selects X509Certificate.Equals(X509Certificate), which compares
                    // issuer and serial number only. Two certificates match when those agree, even
                    // if their raw bytes differ.
                    if (!EncryptionCertificate.Equals((X509Certificate)asymEncInfo.EncryptionCertificate))
                    {
                        return false;
                    }

                    return true;
                }

                /// <summary>
                /// Creates a xml node representation of this instance. The node is a child node of the encryptedbiodata node.
                /// </summary>
                /// <returns>The asymmetricencryptioninformation node</returns>
                public XmlElement ToXml()
                {
                    if (EncryptedSessionKey == null || EncryptedSessionKey.Length == 0)
                    {
                        throw new ArgumentException("The encrypted session key must not be null or empty");
                    }

                    if (EncryptionCertificate == null)
                    {
                        throw new ArgumentException("The encryption certificate must not be null");
                    }

                    if (string.IsNullOrEmpty(AsymPaddingMode))
                    {
                        throw new ArgumentException("The asymmetric encryption padding mode must not be null or empty");
                    }

                    // no error, create the asymencinfo node
                    var xmlDoc = SafeXmlDocument.NewInstance(false);
                    var asymEncInfoNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementAsymEncInfo);
                    xmlDoc.AppendChild(asymEncInfoNode);

                    // create the encryptedsessionkey node
                    var encSessionKeyNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementEncryptedSessionKey);
                    encSessionKeyNode.InnerText = Convert.ToBase64String(EncryptedSessionKey);
                    asymEncInfoNode.AppendChild(encSessionKeyNode);
                    // set the attribute
                    encSessionKeyNode.SetAttribute(BiometricServerResponseConstants.AttPaddingScheme, AsymPaddingMode);

                    // create the x509 certificate node
                    var x509DataNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementEncCert);
                    // RawData is the DER encoding of the certificate alone; no private key is
                    // written. FromXml decodes the base64 back into those bytes.
                    x509DataNode.InnerText = Convert.ToBase64String(EncryptionCertificate.RawData);
                    asymEncInfoNode.AppendChild(x509DataNode);

                    return asymEncInfoNode;
                }

                /// <summary>
                /// Helper to create an encryptedinfo instance out of an asymetricencryptioninfo node.
                /// </summary>
                /// <param name="asymEncryptionInfoNode">The asymmetricencryptioninfo node</param>
                /// <returns>The encryptedinfo instance (the session key stays encrypted).</returns>
                public static AsymEncryptionInfo FromXml(XmlElement asymEncryptionInfoNode)
                {
                    // first get the encryption padding methods and the encrypted session key
                    byte[] encSessionKey;
                    XmlNodeList encSessionKeyNode = asymEncryptionInfoNode.GetElementsByTagName(BiometricServerResponseConstants.ElementEncryptedSessionKey);
                    // Stays "" if the attribute is absent; GetAttribute never returns null. A
                    // missing padding is not rejected while parsing.
                    string asymPaddingMode = string.Empty;
                    // Exactly one session key element is required; zero or several throw.
                    if (encSessionKeyNode.Count == 1)
                    {
                        //retrieve encSessionKey node and padding scheme attribute
                        asymPaddingMode = ((XmlElement)encSessionKeyNode[0]).GetAttribute(BiometricServerResponseConstants.AttPaddingScheme);
                        try
                        {
                            encSessionKey = Convert.FromBase64String(encSessionKeyNode[0].InnerText);
                        }
                        catch (Exception e)
                        {
                            throw new ArgumentException("The encrypted session key is missing", e);
                        }
                    }
                    else
                    {
                        // there is a problem with the encrypted session key node
                        throw new ArgumentException("The encrypted session key is missing");
                    }

                    // get the certificate node
                    XmlNodeList encCertNode =
                        asymEncryptionInfoNode.GetElementsByTagName(BiometricServerResponseConstants.ElementEncCert);
                    if (encCertNode.Count == 1)
                    {
                        try
                        {
                            // The return sits inside the try, so a failure while decoding base64,
                            // parsing the certificate or building the instance is reported as a
                            // certificate problem.
                            var x509Cert = CertificateHelper.ParseCertificate(
                                Convert.FromBase64String(encCertNode[0].InnerText),
                                (string)null,
                                X509KeyStorageFlags.DefaultKeySet);
                            return new AsymEncryptionInfo
                            {
                                AsymPaddingMode = asymPaddingMode,

                                // session key will be calculated in the iso dec algorithm
                                EncryptedSessionKey = encSessionKey,
                                EncryptionCertificate = x509Cert
                            };
                        }
                        catch (Exception e)
                        {
                            throw new ArgumentException("There is a problem with the encryption certificate", e);
                        }
                    }

                    // encryt cert node missing
                    throw new ArgumentException("There is a problem with the encryption certificate");
                }

                #endregion interface methods
            }

            #endregion helper classes
        }

        /// <summary>
        /// Desribes a result of information for the identify operation.
        /// </summary>
        public class IdentifyResultInfo : IdentifyResult, IResultInformation
        {
            /// <summary>
            /// All three result classes share this root name, so only the child element tells
            /// identify, store and verify results apart.
            /// </summary>
            public const string XmlRootNode = "ResultInformation";

            #region interface methods

            public ResultTypeEnum ResultType
            {
                get { return ResultTypeEnum.Identify; }
            }

            /// <summary>
            /// Creates a new IdentifyResultInfo instance from the passed xml element
            /// </summary>
            /// <param name="resultInformationNode">this is the resultinformation node, which is the child node of the BiometricServerResponse-element</param>
            public static IdentifyResultInfo FromXml(XmlElement resultInformationNode)
            {
                var newInstanceIdentifyResult = new IdentifyResultInfo();

                // get the child node: identifyresult
                XmlNodeList identifyResultNodes = resultInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementIdentifyResult);
                // Exactly one identify result element is required below the result node.
                if (identifyResultNodes.Count == 1)
                {
                    // -> get both child nodes
                    // get identifyresult node
                    var tmpIdentifyResult = (IdentifyResult.FromXml((XmlElement)identifyResultNodes[0]));
                    // The base FromXml returns the base type, so its fields are copied into a new
                    // derived instance that also implements IResultInformation.
                    newInstanceIdentifyResult.identifyResult = tmpIdentifyResult.identifyResult;
                    newInstanceIdentifyResult.qualityLevel = tmpIdentifyResult.qualityLevel;
                    newInstanceIdentifyResult.infoIdentifyMatch = tmpIdentifyResult.infoIdentifyMatch;
                }
                else
                {
                    throw new ArgumentException("There is a problem with the identifyresult child node");
                }

                return newInstanceIdentifyResult;
            }

            /// <summary>
            /// Returns the current instance of the identifyresult object as xml element object.
            /// This is called by the biometricserverresponse class.
            /// </summary>
            /// <returns>The resultinformation node as xml element</returns>
            public XmlElement ToXml()
            {
                // create the root node
                var xmlDoc = SafeXmlDocument.NewInstance(false);
                XmlElement resultInfoNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementResultInfo);
                xmlDoc.AppendChild(resultInfoNode);

                // add identifyresult
                XmlNode identifyResultNode = xmlDoc.ImportNode(base.ToXml(), true);
                resultInfoNode.AppendChild(identifyResultNode);

                return resultInfoNode;
            }

            /// <summary>
            /// Compares this instance with the given IResultInformation-object of type IdentifyResult.
            /// </summary>
            /// <param name="toCompare">This object should have the type IdentifyResult.</param>
            /// <returns>Returns a boolean value which is true if the object of type IdentifyResult is equal to this instance. </returns>
            public bool Equals(IResultInformation toCompare)
            {
                // First check the type of the given instance
                if (toCompare.ResultType == ResultTypeEnum.Identify)
                {
                    // Cast it to IdentifyResult
                    var resultToCompare = (IdentifyResult)toCompare;
                    return base.Equals(resultToCompare);
                }

                // Give back false if the instance is not of type IdentifyResult
                return false;
            }

            #endregion interface methods
        }

        /// <summary>
        /// Details about the biometric asymmetric decryption request.
        /// </summary>
        public class RequestInformation
        {
            public const string XmlRootNode = "RequestInformation";

            #region properties

            /// <summary>
            /// The operation being called
            /// </summary>
            public string Operation { get; set; }

            /// <summary>
            /// The user id, which the biometric data belongs to.
            /// </summary>
            public string UserID { get; set; }

            /// <summary>
            /// The profile ID, which the biometric data belongs to.
            /// </summary>
            public string ProfileID { get; set; }

            /// <summary>
            /// The profile Name, which the biometric data belongs to.
            /// </summary>
            public string ProfileName { get; set; }
            #endregion properties
            #region methods

            /// <summary>
            /// Compares this instance with the given one.
            /// </summary>
            /// <param name="reqInfo">The instance to compare with.</param>
            /// <returns>True, if both instances are equal.</returns>
            public bool Equals(RequestInformation reqInfo)
            {
                // A null argument is unequal rather than an error.
                if (reqInfo == null)
                {
                    return false;
                }

                // Operation must be non-null on both sides. For the other fields, two nulls count
                // as equal. FromXml sets absent UserID and ProfileID to the empty string (an absent
                // ProfileName stays null), and ToXml omits empty values. So an instance with a null
                // UserID compares unequal to its own round-tripped copy, whose UserID is "".
                if (Operation == null || reqInfo.Operation == null || !Operation.Equals(reqInfo.Operation, StringComparison.Ordinal))
                {
                    return false;
                }

                if ((UserID != null && reqInfo.UserID == null) ||
                    (UserID == null && reqInfo.UserID != null) ||
                    (UserID != null && reqInfo.UserID != null && !UserID.Equals(reqInfo.UserID, StringComparison.Ordinal)))
                {
                    return false;
                }

                if ((ProfileID != null && reqInfo.ProfileID == null) ||
                    (ProfileID == null && reqInfo.ProfileID != null) ||
                    (ProfileID != null && reqInfo.ProfileID != null && !ProfileID.Equals(reqInfo.ProfileID, StringComparison.Ordinal)))
                {
                    return false;
                }

                if ((ProfileName != null && reqInfo.ProfileName == null) ||
                    (ProfileName == null && reqInfo.ProfileName != null) ||
                    (ProfileName != null && reqInfo.ProfileName != null && !ProfileName.Equals(reqInfo.ProfileName, StringComparison.Ordinal)))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Creates the xml element of this instance.
            /// </summary>
            public XmlElement ToXml()
            {
                if (string.IsNullOrEmpty(Operation))
                {
                    throw new ArgumentException("The secure query must not be null or empty");
                }

                // no error, create the request info node
                var xmlDoc = SafeXmlDocument.NewInstance(false);
                var reqInfoNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementRequestInfo);
                // The request node is always marked with the plain data type attribute.
                reqInfoNode.SetAttribute(BiometricServerResponseConstants.DataTypeAttributeName, BiometricServerResponseConstants.DataTypePlain);
                xmlDoc.AppendChild(reqInfoNode);

                // create the operation node
                var operationNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementOperation);
                operationNode.InnerText = Operation;
                reqInfoNode.AppendChild(operationNode);

                // create the user id node, if any
                if (!string.IsNullOrEmpty(UserID))
                {
                    var userIdNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementUserId);
                    userIdNode.InnerText = UserID;
                    reqInfoNode.AppendChild(userIdNode);
                }

                // create the profile id node, if any
                if (!string.IsNullOrEmpty(ProfileID))
                {
                    var profileIdNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementProfileId);
                    profileIdNode.InnerText = ProfileID;
                    reqInfoNode.AppendChild(profileIdNode);
                }

                // create the profile name node, if any
                if (!string.IsNullOrEmpty(ProfileName))
                {
                    var profileNameNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementProfileName);
                    profileNameNode.InnerText = ProfileName;
                    reqInfoNode.AppendChild(profileNameNode);
                }

                return reqInfoNode;
            }

            /// <summary>
            /// Helper to create a requestinformation instance from a xml node.
            /// </summary>
            /// <param name="requestInformationNode">The requestinformation xml element</param>
            /// <returns>A new requestinformation instance</returns>
            public static RequestInformation FromXml(XmlElement requestInformationNode)
            {
                // first extract the operation
                string operation;
                // Operation is the only required request field; its absence is reported as an
                // error.
                try
                {
                    operation = requestInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementOperation)[0].InnerText;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("The operation element is missing in the request", e);
                }

                // get the user id, if any (optional element)
                var storedUserId = string.Empty;
                // The bare catch covers the empty-list case. A missing user id leaves the empty
                // string, never null.
                try
                {
                    storedUserId = requestInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementUserId)[0].InnerText;
                }
                catch
                {
                    // this is optional, so no action here
                }

                // get the profile id, if any (optional)
                string storedProfileId = string.Empty;
                try
                {
                    storedProfileId = requestInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementProfileId)[0].InnerText;
                }
                catch
                {
                    // this is optional, so no action here
                }

                // get the profile name, if any (optional)
                string storedProfileName = null;
                try
                {
                    storedProfileName = requestInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementProfileName)[0].InnerText;
                }
                catch
                {
                    // this is optional, so no action here
                }

                // now return a new instance.
                return new RequestInformation
                {
                    Operation = operation, 
                    UserID = storedUserId, 
                    ProfileID = storedProfileId,
                    ProfileName = storedProfileName
                };
            }

            #endregion methods
        }

        /// <summary>
        /// Describes the result information node.
        /// </summary>
        public class ResultInformation
        {
            public const string XmlRootNode = "ResultInformation";
            
            #region properties

            /// <summary>
            /// The result of the verify operation
            /// </summary>
            public string VerifyResult { get; set; }

            /// <summary>
            /// The score that the presented signature was verified
            /// against the topmost sample in the user profile (the
            /// master sample). When biometric signatures are created
            /// in BioMetricLink SignRT and attached in BioMetricStudio,
            /// the master sample is also used as the signature model
            /// within the document. That means a low score value
            /// indicates that the signature in the document is of poor
            /// quality and may not be verified very well.
            /// 
            /// A high score can still mean a valid signature. But a good
            /// verify result will depend on a lot of factors, may not make
            /// sense to force a strictly valid or invalid interpretation.
            /// </summary>
            public int Score { get; set; }

            /// <summary>
            /// Quality level from QCx which may also be null.
            /// </summary>
            public string QualityLevel { get; set; }

            /// <summary>
            /// Holds additional verify match information.
            /// </summary>
            public VerifyMatchInfo VerifyMatchInformation { get; set; }

            #endregion properties

            #region interface methods

            public bool Equals(ResultInformation resultInfo)
            {
                if (resultInfo == null)
                {
                    return false;
                }

                if (VerifyResult == null || resultInfo.VerifyResult == null ||  !VerifyResult.Equals(resultInfo.VerifyResult, StringComparison.Ordinal))
                {
                    return false;
                }

                // The score must match exactly; no tolerance is applied.
                if (Score != resultInfo.Score)
                {
                    return false;
                }

                // Ordinal comparison; null on either side means unequal, so two nulls do not
                // match.
                if (QualityLevel == null || resultInfo.QualityLevel == null || !QualityLevel.Equals(resultInfo.QualityLevel, StringComparison.Ordinal))
                {
                    return false;
                }

                if (VerifyMatchInformation == null || resultInfo.VerifyMatchInformation == null || !VerifyMatchInformation.Equals(resultInfo.VerifyMatchInformation))
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Creates a xml element of this instance.
            /// </summary>
            /// <returns>The xml element</returns>
            public XmlElement ToXml()
            {
                if (string.IsNullOrEmpty(VerifyResult))
                {
                    throw new ArgumentException("The verify result must not be null or empty");
                }

                // Required for writing. Equals also treats a null level on either side as unequal.
                if (string.IsNullOrEmpty(QualityLevel))
                {
                    throw new ArgumentException("The quality level must not be null or empty");
                }

                if (VerifyMatchInformation == null)
                {
                    throw new ArgumentException("The verifymatchinfo must not be null");
                }

                // no error, create the request info node
                var xmlDoc = SafeXmlDocument.NewInstance(false);
                var resultInfoNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementResultInfo);
                xmlDoc.AppendChild(resultInfoNode);

                // create the result node
                var resultNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementResult);
                resultNode.InnerText = VerifyResult;
                resultInfoNode.AppendChild(resultNode);

                // create the score node
                var scoreNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementScore);
                // Invariant integer text, which XmlConvert.ToInt32 in FromXml reads back.
                scoreNode.InnerText = XmlConvert.ToString(Score);
                resultInfoNode.AppendChild(scoreNode);

                // create the quality node
                var qualityNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementQualityLevel);
                qualityNode.InnerText = QualityLevel;
                resultInfoNode.AppendChild(qualityNode);

                // and finally, create the verifymatchinfo node
                var matchInfoNode = xmlDoc.ImportNode(VerifyMatchInformation.ToXml(), true);
                resultInfoNode.AppendChild(matchInfoNode);

                return resultInfoNode;
            }

            /// <summary>
            /// Helper to create a resultinforamtion instance out of a given result node from an xml file.
            /// </summary>
            /// <param name="resultInformationNode">The resultinformation node</param>
            /// <returns>A resultinformation instance</returns>
            public static ResultInformation FromXml(XmlElement resultInformationNode)
            {
                // first get the verify result
                string verifyResult = string.Empty;
                try
                {
                    verifyResult = resultInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementResult)[0].InnerText;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("The verify result element is missing in the response", e);
                }

                // The -1 is never returned: a failed parse throws before the instance is built.
                int score = -1;
                try
                {
                    score = XmlConvert.ToInt32(resultInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementScore)[0].InnerText);
                }
                catch (Exception e)
                {
                    throw new ArgumentException("The score element is missing in the response / the value is invalid", e);
                }

                string qualityLevel = string.Empty;
                try
                {
                    qualityLevel = resultInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementQualityLevel)[0].InnerText;
                }
                catch (Exception e)
                {
                    throw new ArgumentException("The quality level element is missing in the response", e);
                }

                // now extract the verify match info node
                VerifyMatchInfo verifyMatchInfo;
                XmlNodeList verifyMatchInfoNodes = resultInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementVerifyMatchInfo);
                // Exactly one match info element is required; zero or several throw.
                if (verifyMatchInfoNodes.Count == 1)
                {
                    verifyMatchInfo = VerifyMatchInfo.FromXml((XmlElement)verifyMatchInfoNodes[0]);
                }
                else
                {
                    throw new ArgumentException("The verify match info node is missing");
                }

                return new ResultInformation
                {
                    VerifyResult = verifyResult,
                    QualityLevel = qualityLevel,
                    Score = score,
                    VerifyMatchInformation = verifyMatchInfo
                };
            }
            #endregion interface methods

            #region helper classes

            /// <summary>
            /// Holds the matched user, profile and replacement flag written below the result node;
            /// UserID and ProfileID are required for writing.
            /// </summary>
            public class VerifyMatchInfo
            {
                public const string XmlRootNode = "VerifyMatchInfo";
                
                #region properties

                /// <summary>
                /// The id of the user who has matched the profile.
                /// </summary>
                public string UserID { get; set; }

                /// <summary>
                /// The profile id that this signature has matched.
                /// </summary>
                public string ProfileID { get; set; }

                /// <summary>
                /// True: The signature verification was against a profile that was
                /// is not yet fully trained and the verified signature was being
                /// used to replace the master sample.
                /// </summary>
                public bool SignatureInProfileReplaced { get; set; }

                #endregion properties

                #region methods
                /// <summary>
                /// Compares this instance with the given one.
                /// </summary>
                /// <param name="matchInfo">The instance to compare with.</param>
                /// <returns></returns>
                public bool Equals(VerifyMatchInfo matchInfo)
                {
                    if (matchInfo == null)
                    {
                        return false;
                    }

                    // Both ids must be non-null and match ordinally; two nulls are unequal.
                    if (UserID == null || matchInfo.UserID == null || !UserID.Equals(matchInfo.UserID, StringComparison.Ordinal))
                    {
                        return false;
                    }

                    if (ProfileID == null || matchInfo.ProfileID == null || !ProfileID.Equals(matchInfo.ProfileID, StringComparison.Ordinal))
                    {
                        return false;
                    }

                    if (SignatureInProfileReplaced != matchInfo.SignatureInProfileReplaced)
                    {
                        return false;
                    }

                    return true;
                }

                /// <summary>
                /// Creates the xml element of this instance
                /// </summary>
                public XmlElement ToXml()
                {
                    if (string.IsNullOrEmpty(UserID))
                    {
                        throw new ArgumentException("The userid must not be null or empty");
                    }

                    if (string.IsNullOrEmpty(ProfileID))
                    {
                        throw new ArgumentException("The profileid must not be null or empty");
                    }

                    var xmlDoc = SafeXmlDocument.NewInstance(false);
                    var verifyMatchInfoNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementVerifyMatchInfo);
                    xmlDoc.AppendChild(verifyMatchInfoNode);

                    var userIdNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementUserId);
                    userIdNode.InnerText = UserID;
                    verifyMatchInfoNode.AppendChild(userIdNode);

                    var profileIdNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementProfileId);
                    profileIdNode.InnerText = ProfileID;
                    verifyMatchInfoNode.AppendChild(profileIdNode);

                    var boolNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementSigInProfileReplaced);
                    // XmlConvert writes lowercase "true" or "false", which ToBoolean reads back.
                    boolNode.InnerText = XmlConvert.ToString(SignatureInProfileReplaced);
                    verifyMatchInfoNode.AppendChild(boolNode);

                    return verifyMatchInfoNode;
                }

                /// <summary>
                /// Factory method to create a verifyinfo instance from a given xml element.
                /// </summary>
                /// <param name="verifyMatchInfoNode">The xml element</param>
                /// <returns>A verifyinfo instance</returns>
                public static VerifyMatchInfo FromXml(XmlElement verifyMatchInfoNode)
                {
                    // get the user id
                    string userId;
                    try
                    {
                        userId = verifyMatchInfoNode.GetElementsByTagName(BiometricServerResponseConstants.ElementUserId)[0].InnerText;
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("The userid is missing in the response", e);
                    }

                    // get the profile id
                    string profileId;
                    try
                    {
                        profileId = verifyMatchInfoNode.GetElementsByTagName(BiometricServerResponseConstants.ElementProfileId)[0].InnerText;
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("The profile id is missing in the response", e);
                    }

                    // get the signature in profile replaced information, this is
                    // an optional element according to its schema.
                    var sigInprofileReplaced = false;
                    // Optional: when the element is absent the value stays false. Two or more such
                    // elements are also ignored and give false, because only a count of exactly
                    // one is parsed.
                    XmlNodeList replacedInfoNode = verifyMatchInfoNode.GetElementsByTagName(BiometricServerResponseConstants.ElementSigInProfileReplaced);
                    try
                    {
                        if (replacedInfoNode.Count == 1)
                        {
                            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" after
                            // trimming whitespace. Any other text throws and is wrapped below.
                            sigInprofileReplaced = XmlConvert.ToBoolean(replacedInfoNode[0].InnerText);
                        }
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("The signature in profile replaced information is in a invalid format in the response", e);
                    }

                    // create and return a new instance
                    return new VerifyMatchInfo
                    {
                        UserID = userId,
                        ProfileID = profileId,
                        SignatureInProfileReplaced = sigInprofileReplaced
                    };
                }

                #endregion methods
            }

            #endregion helper classes
        }

        /// <summary>
        /// Helper class to create a verify or store result object instance
        /// </summary>
        public static class ResultInformationHelper
        {
            #region factory methods

            /// <summary>
            /// Factory method to create a result information instance
            /// specified by the resultinformation node.
            /// </summary>
            /// <param name="resultInformationNode">the resultinformation node</param>
            /// <returns>a resultinformation instance (either storeresult or verifyresult)</returns>
            public static IResultInformation FromXml(XmlElement resultInformationNode)
            {
                // The type is chosen by a plain substring test on the serialized inner markup, not
                // by element lookup. Any occurrence of the name counts: inside a longer element
                // name, in text content or in an attribute value. Verify is tested before store,
                // so markup containing both names is parsed as a verify result. Anything matching
                // neither name throws.
                if (resultInformationNode.InnerXml.Contains(BiometricServerResponseConstants.ElementVerifyResult))
                {
                    // this is a verification result
                    return VerifyResultInfo.FromXml(resultInformationNode);
                }

                if (resultInformationNode.InnerXml.Contains(BiometricServerResponseConstants.ElementStoreResult))
                {
                    // this is a store result
                    return StoreResultInfo.FromXml(resultInformationNode);
                }

                throw new ArgumentException("The result information node is missing in the response");
            }
            #endregion factory methods
        }

        /// <summary>
        /// Desribes a result of information for the store operation.
        /// </summary>
        public class StoreResultInfo : StoreResult, IResultInformation
        {
            public const string XmlRootNode = "ResultInformation";

            #region interface methods

            /// <summary>
            /// Fixed per class; Equals relies on it to choose the cast.
            /// </summary>
            public ResultTypeEnum ResultType => ResultTypeEnum.Store;

            /// <summary>
            /// Creates a new StoreResultInfo instance from the passed xml element
            /// </summary>
            /// <param name="resultInformationNode">this is the resultinformation node, which is the child node of the BiometricServerResponse-element</param>
            public static StoreResultInfo FromXml(XmlElement resultInformationNode)
            {
                var newInstanceStoreResult = new StoreResultInfo();

                // get the child node: storeresult
                var storeResultNodes = resultInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementStoreResult);
                // Exactly one store result element is required; only the per-device signature
                // count is carried over.
                if (storeResultNodes.Count == 1)
                {
                    // get storeresult node
                    var tmpStoreResult = StoreResult.FromXml((XmlElement)storeResultNodes[0]);
                    newInstanceStoreResult.numberOfSignaturesPerDevice = tmpStoreResult.numberOfSignaturesPerDevice;
                }
                else
                {
                    throw new ArgumentException("There is a problem with the identifyresult child node");
                }

                return newInstanceStoreResult;
            }

            /// <summary>
            /// Returns the current instance of the storeresult object as xml element object.
            /// This is called by the biometricserverresponse class.
            /// </summary>
            /// <returns>The resultinformation node as xml element</returns>
            public XmlElement ToXml()
            {
                // create the root node
                var xmlDoc = SafeXmlDocument.NewInstance(false);
                var resultInfoNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementResultInfo);
                xmlDoc.AppendChild(resultInfoNode);

                // add storeresult 
                XmlNode storeResultNode = xmlDoc.ImportNode(base.ToXml(), true);
                resultInfoNode.AppendChild(storeResultNode);

                return resultInfoNode;
            }

            /// <summary>
            /// Compares this instance with the given IResultInformation-object of type StoreResult.
            /// </summary> 
            /// <param name="toCompare">This object should have the type StoreResult.</param>
            /// <returns>Returns a boolean value which is true if the object of type StoreResult is equal to this instance. </returns>
            public bool Equals(IResultInformation toCompare)
            {
                // First check the type of the given instance
                if (toCompare.ResultType == ResultTypeEnum.Store)
                {
                    // Cast it to StoreResult
                    var resultToCompare = (StoreResult)toCompare;
                    // Compares through the StoreResult base implementation once the type marker
                    // matches.
                    return base.Equals(resultToCompare);
                }
                // Give back false if the instance is not of type StoreResult
                return false;
            }

            #endregion interface methods
        }

        /// <summary>
        /// Desribes a result of information for the verify operation.
        /// </summary>
        public class VerifyResultInfo : VerifyResult, IResultInformation
        {
            public const string XmlRootNode = "ResultInformation";

            #region interface methods

            public ResultTypeEnum ResultType => ResultTypeEnum.Verify;

            /// <summary>
            /// Creates a new VerifyResultInfo instance from the passed xml element
            /// </summary>
            /// <param name="resultInformationNode">this is the resultinformation node, which is the child node of the BiometricServerResponse-element</param>
            public static VerifyResultInfo FromXml(XmlElement resultInformationNode)
            {
                var newInstanceVerifyResult = new VerifyResultInfo();

                // get the child node: verifyresult
                XmlNodeList verifyResultNodes = resultInformationNode.GetElementsByTagName(BiometricServerResponseConstants.ElementResult);
                // Exactly one element must match ElementResult below the result node; its parsed
                // fields are copied into the derived instance.
                if (verifyResultNodes.Count == 1)
                {
                    // get verifyresult node (with value from the xml element "result" which is made static accessible from the VerifyResult class)
                    var tmpVerifyResult = VerifyResult.FromXml((XmlElement)verifyResultNodes[0]);
                    
                    newInstanceVerifyResult.verifyResult = tmpVerifyResult.verifyResult;
                    newInstanceVerifyResult.score = tmpVerifyResult.score;
                    newInstanceVerifyResult.qualityLevel = tmpVerifyResult.qualityLevel;
                    newInstanceVerifyResult.infoVerifyMatch = tmpVerifyResult.infoVerifyMatch;
                }
                else
                {
                    throw new ArgumentException("There is a problem with the verifyresult child node");
                }

                return newInstanceVerifyResult;
            }

            /// <summary>
            /// Returns the current instance of the verifyresult object as xml element object.
            /// This is called by the biometricserverresponse class.
            /// </summary>
            /// <returns>The resultinformation node as xml element</returns>
            public XmlElement ToXml()
            {
                // create the root node
                var xmlDoc = SafeXmlDocument.NewInstance(false);
                var resultInfoNode = xmlDoc.CreateElement(BiometricServerResponseConstants.ElementResultInfo);
                xmlDoc.AppendChild(resultInfoNode);

                // add verifyresult
                XmlNode verifyResultNode = xmlDoc.ImportNode(base.ToXml(), true);
                resultInfoNode.AppendChild(verifyResultNode);

                return resultInfoNode;
            }

            /// <summary>
            /// Compares this instance with the given IResultInformation-object of type verifyResult.
            /// </summary>
            /// <param name="toCompare">This object should have the type verifyResult.</param>
            /// <returns>Returns a boolean value which is true if the object of type verifyResult is equal to this instance. </returns>
            public bool Equals(IResultInformation toCompare)
            {
                // First check the type of the given instance
                if (toCompare.ResultType == ResultTypeEnum.Verify)
                {
                    // Cast it to verifyResult
                    var resultToCompare = (VerifyResult)toCompare;
                    // Compares through the VerifyResult base implementation once the type marker
                    // matches.
                    return base.Equals(resultToCompare);
                }

                // Give back false if the instance is not of type VerifyResult
                return false;
            }
            #endregion interface methods
        }

        /// <summary>
        /// Each implementation's ResultType must match the result base class it derives from,
        /// because the Equals implementations cast on it. ToXml must return a ResultInformation
        /// element; the caller imports it into its own document.
        /// </summary>
        public interface IResultInformation
        {
            ResultTypeEnum ResultType { get; }

            /// <summary>
            /// For the concrete IResultInformation type this method will return
            /// the xml element representation.
            /// </summary>
            /// <returns>The xml element</returns>
            XmlElement ToXml();

            /// <summary>
            /// Checks, if this instance and a given instance are equals.
            /// </summary>
            /// <param name="resInfo">The object to compare with.</param>
            /// <returns>
            ///   <c>true</c> if both instances are the same; otherwise, <c>false</c>.
            /// </returns>
            bool Equals(IResultInformation resInfo);
        }

        /// <summary>
        /// The underlying values run 0, 1, 2 in declaration order, and default(ResultTypeEnum) is
        /// Verify. Inserting a member shifts the values after it.
        /// </summary>
        public enum ResultTypeEnum
        {
            Verify,
            Identify,
            Store
        }

        #endregion
    }
}

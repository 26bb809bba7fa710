/*
 * Finds XML-DSig Signature elements in an XmlDocument and verifies each one, giving one result per
 * signature with its integrity status, the certificates taken from KeyInfo, the signature
 * algorithm OID and a digest OID. The main entry point gets the nodes through GetSignatureNodes
 * and verifies them with the per-node VerifyDSigDocument overload. If any signature is not Ok and
 * a retry is requested, it reloads the document without preserved whitespace and tries again, then
 * tries XmlV2Verifier. For each signature, the per-node overload first builds a copy of the
 * document with the later signatures cut out. The detached and global entry points feed their own
 * signature node lists into that same per-node overload.
 */
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections;
using System.Collections.Generic;
using System.Security.Policy;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Signing.Common.Verification.Signature;
using quateza.Sdk.Signing.Common.Verification.Certificate;
using quateza.Sdk.Signing.Common.Verification.Timestamp;

namespace quateza.Sdk.Signing.XmlDSig
{
    public class XmlDSigVerifier
	{
        /// <summary>
        /// Prefixes that FindSignatureNodes(XmlDocument) puts in front of "Signature" for its
        /// fallback lookup; the constructor adds one entry.
        /// </summary>
        private readonly List<string> mNamespaces = new List<string>();

		public XmlDSigVerifier()
		{
            mNamespaces.Add("http://www.w3.org/2000/02/");
		}
		/// <summary>
		/// Gibt die Signatur-Knoten des Dokuments in einer ArrayList zurück.
		/// </summary>
		public System.Collections.ArrayList GetSignatureNodes(System.Xml.XmlDocument doc, bool envelopedSignature)
		{
			// Any exception in the search or the filtering gives null, which callers treat the
			// same as finding no signatures.
			try
			{
				// Matches every element with local name Signature in the XML-DSig namespace, at
				// any depth.
				System.Xml.XmlNodeList nlSignatures = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
				// The fallback may return null. The foreach below then throws, and the catch turns
				// that into a null result.
				if (nlSignatures.Count == 0)
				{
					// second try: parse all nodes and find the elements including Signature and http://www.w3.org/2000/02/?
					nlSignatures = FindSignatureNodes(doc);
				}

				System.Collections.ArrayList nlNoDup = new System.Collections.ArrayList();

				foreach (System.Xml.XmlNode node in nlSignatures)
				{
					// When more than one signature is found in enveloped mode, only direct
					// children of the root element are kept. The parent's name must equal the
					// root's name, and the grandparent must be the document node or absent. For
					// example, two Signatures under <Doc> are both kept, but a Signature nested
					// inside another Signature's Object is dropped. A single signature is kept
					// wherever it sits.
					if (envelopedSignature && nlSignatures.Count > 1)
					{
						// Check if Parent and Root Element => don't set twice
						if (node.ParentNode != null && node.ParentNode.Name.Equals(doc.DocumentElement.Name) && (node.ParentNode.ParentNode == null || node.ParentNode.ParentNode.ParentNode == null))
						{
							nlNoDup.Add(node);
						}
					}
					else
					{
						nlNoDup.Add(node);
					}
				}
				return nlNoDup;
			}
			catch
			{
				return null;
			}
		}
		#region GeneralVerificationResult VerifyDSigDocument(System.Xml.XmlDocument, System.Collections.ArrayList)
		/// <summary>
		/// Prüft die Signatur eines XML-Dokuments.
		/// </summary>
        /// <param name="doc">XML-Dokument, welches geprüft werden soll.</param>
        /// <param name="tryV2IfInvalid">Schlägt die Prüfung fehl, wird versucht die XML - Datei gestreamt und erneut zu laden</param>
        /// <param name="validateExternalRessources">When deactivated, no external resources will be downloaded during the validation process. The resource passed should be a local file.</param>
        /// <returns>Ergebniss der Prüfung.</returns>
        public XmlDSigVerificationResult[] VerifyDSigDocument(System.Xml.XmlDocument doc
                                                             ,bool tryV2IfInvalid
                                                             ,bool validateExternalRessources
                                                             )
		{
            // A result counts as successful only when every signature reports
            // DocumentIntegrityStatus Ok.
            System.Collections.ArrayList signatureNodes = GetSignatureNodes(doc, true);
            if (null == signatureNodes || signatureNodes.Count == 0)
            {
                return new XmlDSigVerificationResult[] {};
            }

            XmlDSigVerificationResult[] results = VerifyDSigDocument(doc, signatureNodes, validateExternalRessources);
            bool verificationSuccessfull = true;
            foreach (XmlDSigVerificationResult normalRes in results)
            {
                verificationSuccessfull = verificationSuccessfull && normalRes.DocumentIntegrityStatus == VerificationResults.Ok;
            }

            if (!verificationSuccessfull)
            {
                if (tryV2IfInvalid)
                {
                    // Serializing and reloading with PreserveWhitespace false drops
                    // whitespace-only text nodes. A signature that only failed because of
                    // formatting whitespace can then validate.
                    StringBuilder sb = new StringBuilder();
                    System.IO.StringWriter sw = new System.IO.StringWriter(sb);
                    System.Xml.XmlTextWriter xw = new XmlTextWriter(sw);
                    doc.Save(xw);

                    XmlDocument retryDoc = new System.Xml.XmlDocument();
                    retryDoc.PreserveWhitespace = false;
                    retryDoc.LoadXml(sb.ToString());
                    // The reloaded document holds new node objects, so its signature nodes must be
                    // searched for again.
                    System.Collections.ArrayList signatureNodesRe = GetSignatureNodes(retryDoc, true);
                    if (null == signatureNodesRe || signatureNodesRe.Count == 0)
                    {
                        // If the reloaded document yields no signatures, an empty array is
                        // returned instead of the first results.
                        return new XmlDSigVerificationResult[] {};
                    }

                    XmlDSigVerificationResult[] retryResults = VerifyDSigDocument(retryDoc, signatureNodesRe, validateExternalRessources);
                    bool verificationSuccessfull_t = true;
                    foreach (XmlDSigVerificationResult retryResult in retryResults)
                    {
                        verificationSuccessfull_t = verificationSuccessfull_t && retryResult.DocumentIntegrityStatus == VerificationResults.Ok;
                        // Every retry result is labelled "XML v1.0", whether or not the retry
                        // succeeded.
                        retryResult.SignatureType = "XML v1.0";
                    }

                    if (verificationSuccessfull_t)
                    {
                        return retryResults;
                    }
                    else
                    {
                        bool verificationSuccessfull_tv = true;
                        XmlDSigVerificationResult[] gResultsTv = null;
                        try
                        {
                            // The third attempt passes the original document, not the reloaded
                            // one, to XmlV2Verifier. Any exception it throws counts as a failure.
                            XmlV2Verifier v2 = new XmlV2Verifier();
                            gResultsTv = v2.VerifyDSigDocument(doc, true, validateExternalRessources);

                            foreach (XmlDSigVerificationResult iterator in gResultsTv)
                            {
                                verificationSuccessfull_tv = verificationSuccessfull_tv && iterator.DocumentIntegrityStatus == VerificationResults.Ok;
                                iterator.SignatureType = "XML v2.0";
                            }
                        }
                        catch
                        {
                            verificationSuccessfull_tv = false;
                        }

                        if (verificationSuccessfull_tv)
                        {
                            return gResultsTv;
                        }
                        else
                        {
                            // When all attempts fail, the caller gets the first-pass results and
                            // so sees the original failures.
                            return results;
                        }
                    }
                }
                else
                {
                    return results;
                }
            }
            else
            {
                return results;
            }
		}

        public GeneralVerificationResult[] VerifyDSigDocument(System.Xml.XmlDocument doc, System.Collections.ArrayList signatureNodes)
        {
            // Calls the per-node overload with external resource resolution turned off.
            return VerifyDSigDocument(doc, signatureNodes, false);
        }

        public XmlDSigVerificationResult[] VerifyDSigDocument(System.Xml.XmlDocument doc
                                                             ,System.Collections.ArrayList signatureNodes
                                                             ,bool validateExternalRessources
                                                             )
        {
            // Handles a root element whose namespace URI contains the prefix above and which has
            // exactly one element child. The document is rebuilt from copies of the root's
            // children, so the former child becomes the new root. Only the local variable is
            // replaced; the caller's document is left as it was.
            if (doc.DocumentElement.NamespaceURI.Contains("http://www.w3.org/2000/02/") && doc.DocumentElement.SelectNodes("*").Count == 1)
            {
                //alle Funktionen funktionieren bis hierhin (Dotnet Standard funkt nicht...)
                //dadurch dass Namespace in DokumentElement, vereiteln die getElementsbyName alle denkbaren Knoten..
                //also Resetten und neu erstellen => DocumentElement wird ohne Namespace erstellt
                List<XmlNode>   nodesN = new List<XmlNode>();
                
                //add all nodes in new list
                XmlElement rootNode = doc.DocumentElement;
                // The children are gathered before doc is reassigned, because after that the old
                // root can no longer be reached through doc.
                for (int i = 0; i < rootNode.ChildNodes.Count; i++)
                {
                    nodesN.Add(rootNode.ChildNodes[i]);
                }
                //reset Document!
                doc = new XmlDocument { PreserveWhitespace = doc.PreserveWhitespace };
                //readd all nodes! => important is the importNode, otherwise you get different 
                //upcoming exception
                //“Impossibel Daten aus einem anderen Dokument in das aktuelle Dokument einzufügen”
                //found on: http://msdn.microsoft.com/en-us/library/w4ew00zb.aspx
                foreach (XmlNode node in nodesN)
                {
                    // ImportNode makes a deep copy owned by the new document. AppendChild rejects
                    // nodes that belong to another document.
                    XmlNode nodeImported = doc.ImportNode(node, true);
                    doc.AppendChild(nodeImported);
                }
            }

            // Results are stored at the same index as their signature node.
            XmlDSigVerificationResult[] results = new XmlDSigVerificationResult[signatureNodes.Count];

            for (int i = 0; i < signatureNodes.Count; i++)
            {
                // No timestamp is evaluated here, so every result carries Unknown and
                // NoTimestampAvailable.
                ValidateTimeResult timeResult = new ValidateTimeResult(DateTime.MinValue, TimestampStatus.Unknown, TimestampNotices.NoTimestampAvailable);
                CertificateValidationResult chainResult = new CertificateValidationResult();
                QuatezaSignatureVerificationData signatureVerificationData = null;

                // Only the first matching descendant of the signature is parsed, inside a separate
                // document of its own. If no such element exists, SignatureVerificationData stays
                // null.
                XmlNodeList quatezaDataNodes = ((XmlElement)(signatureNodes[i])).GetElementsByTagName(QuatezaSignatureData.XmlNameRootElement);
                if(quatezaDataNodes!=null&&quatezaDataNodes.Count>0)
                {
                    signatureVerificationData = new QuatezaSignatureVerificationData();

                    XmlDocument doc2 = new XmlDocument();
                    doc2.LoadXml(quatezaDataNodes[0].OuterXml);

                    signatureVerificationData.SignatureData = QuatezaSignatureData.FromXml(doc2);

                    XmlElement rootNode = (XmlElement)( signatureNodes[i]);
                    // Inside a signature that carries this data, at least one SignatureTimeStamp
                    // element in any namespace is required, or an exception is thrown. Elements
                    // without a Type attribute must contain a TSBaseHash in the DSig namespace.
                    // Elements with a Type are skipped. These exceptions are not caught in this
                    // method.
                    XmlNodeList TSNList = rootNode.GetElementsByTagName("SignatureTimeStamp", "*");
                    if (TSNList != null && TSNList.Count > 0)
                    {
                        foreach (XmlNode iNode in TSNList)
                        {
                            XmlElement tsnElement = iNode as XmlElement;
                            string type = tsnElement.GetAttribute("Type");
                            if (type.Equals(string.Empty))
                            {
                                XmlNodeList tsBaseList = tsnElement.GetElementsByTagName("TSBaseHash", SignedXml.XmlDsigNamespaceUrl);
                                if (tsBaseList != null && tsBaseList.Count > 0)
                                {
                                    // GetAttribute returns an empty string for a missing Type.
                                    // When several untyped timestamps exist, the last decoded hash
                                    // wins.
                                    signatureVerificationData.TimeStampBaseHash = Convert.FromBase64String(tsBaseList[0].InnerXml);
                                }
                                else
                                {
                                    throw new Exception("Could not parse Base64 encoded TSB hash for signature");
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Could not get SignatureTimeStamp node for base hash retrieval");
                    }
                }

                XmlElement topNode = (XmlElement)signatureNodes[i];
                // Signature i is checked against a copy of the document from which the text of
                // every later signature in the list has been removed.
                XmlDocument doc2Sign = GetXmlDocumentToSignForSignature(i, doc, signatureNodes);

                QuatezaSignedXml signedXml = new QuatezaSignedXml(doc2Sign);
                // The signature element is loaded from the node list, while the digests are
                // computed over doc2Sign.
                signedXml.LoadXml(topNode);

                //When validateExternalRessources is false => don't resolve any ressources
                if (validateExternalRessources == true)
                {
                    // Resolve exernal XML entities (secure, using the doc's URL as the base)
                    XmlDocumentType dt = doc.DocumentType;
                    // A resolver is only set up when the document has a DOCTYPE with a SystemId.
                    // It is an XmlSecureResolver limited to the policy permissions for that URL
                    // plus Connect access to it. Otherwise the resolver is left at its default.
                    if ((dt != null) && !String.IsNullOrEmpty(dt.SystemId))
                    {
                        string baseUri = dt.SystemId;
                        Evidence evidence = XmlSecureResolver.CreateEvidenceForUrl(baseUri);
                        PermissionSet permSet = SecurityManager.ResolvePolicy(evidence);
                        WebPermission wp = new WebPermission(NetworkAccess.Connect, baseUri);
                        permSet.SetPermission(wp);
                        XmlUrlResolver xmlUrlResolver = new XmlUrlResolver();
                        XmlSecureResolver xmlSecureResolver = new XmlSecureResolver(xmlUrlResolver, permSet);
                        signedXml.Resolver = xmlSecureResolver;
                    }
                }
                else
                {
                    // With a null resolver there is nothing to fetch resources that references
                    // point to outside the document.
                    signedXml.Resolver = null;
                }


                AsymmetricAlgorithm publicKey;
                bool verificationResultSignature = signedXml.VerifySignature(out publicKey);

                // Across all KeyInfoX509Data clauses, the first certificate becomes
                // ValidatedCertificate. Each later one is added as a key of RootCertificateChain
                // with null revocation information. No chain building or revocation check happens
                // here.
                if (signedXml.KeyInfo.Count > 0)
                {
                    foreach (object iObj in signedXml.KeyInfo)
                    {
                        KeyInfoX509Data keyInfo = iObj as KeyInfoX509Data;
                        if (keyInfo != null)
                        {
                            ArrayList certList = keyInfo.Certificates;
                            if (certList != null && certList.Count > 0)
                            {
                                try
                                {
                                    // A failed cast or a duplicate key in Dictionary.Add ends the
                                    // loop for this clause. Certificates already stored are kept,
                                    // and the exception is swallowed.
                                    foreach (X509Certificate2 cert in certList)
                                    {
                                        if (chainResult.ValidatedCertificate == null)
                                        {
                                            chainResult.ValidatedCertificate = cert;
                                        }
                                        else
                                        {
                                            if (chainResult.RootCertificateChain == null)
                                            {
                                                chainResult.RootCertificateChain = new Dictionary<X509Certificate2, RevocationInformation>();
                                            }
                                            chainResult.RootCertificateChain.Add(cert, null);
                                        }
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                }
                
                //Build list of available hashes from references
                IList<string> hashesOfReferences = new List<string>();

                // Digest methods are mapped to OIDs, with duplicates removed and the order of the
                // references kept. For example, two SHA-256 references and one SHA-1 reference
                // give a list of two entries.
                foreach (Reference reference in signedXml.SignedInfo.References)
                {
                    // Convert to OID because OID is also used in AdES signature
                    string oidDigestMethod = System.Security.Cryptography.CryptoConfig.MapNameToOID(reference.DigestMethod);
                    if (string.IsNullOrEmpty(oidDigestMethod))
                    {
                        // The helper covers digest URIs that CryptoConfig.MapNameToOID does not
                        // map.
                        oidDigestMethod = XmlDSigVerifierParserHelper.MapDigestAlgorithmNameToOID(reference.DigestMethod);
                    }
                    if (!string.IsNullOrEmpty(oidDigestMethod) && !hashesOfReferences.Contains(oidDigestMethod))
                        hashesOfReferences.Add(oidDigestMethod);
                }
                // The signature method URI is turned into an OID string by the helper.
                string signatureAlgorithmOidStr = XmlDSigVerifierParserHelper.MapSignatureMethodUriToAlgorithmOIDString(signedXml.SignatureMethod);

                if (verificationResultSignature == true)
                {
                    // Only the first distinct digest OID is reported. If no reference produced an
                    // OID, the indexer throws ArgumentOutOfRangeException.
                    results[i] = new XmlDSigVerificationResult(VerificationResults.Ok, chainResult, timeResult, "XMLDSig", signatureAlgorithmOidStr, hashesOfReferences[0]);
                }
                else
                {
                    results[i] = new XmlDSigVerificationResult(VerificationResults.IntegrityFailed, chainResult, timeResult, "XMLDSig", signatureAlgorithmOidStr, hashesOfReferences[0]);
                }

                results[i].SignatureVerificationData = signatureVerificationData;
            }
            return results;
        }

        public GeneralVerificationResult[] VerifyDSigDocumentDetached(XmlDocument doc,
                                                                      XmlDocument detachedSignature, 
                                                                      bool validateExternalRessources)
        {
            // Every signature in the detached document is kept, because the enveloped filtering is
            // switched off.
            System.Collections.ArrayList signatureNodes = GetSignatureNodes(detachedSignature, false);
            if (null == signatureNodes || signatureNodes.Count == 0)
            {
                return new GeneralVerificationResult[] {};
            }

            GeneralVerificationResult[] results;
            if (doc != null)
            {
                // With a content document, each signature is verified against that document.
                // Without one, the signature's own document is used.
                results = VerifyDSigDocument(doc, signatureNodes, validateExternalRessources);
            }
            else
            {
                results = VerifyGlobalDocument(signatureNodes, validateExternalRessources);
            }
            foreach (GeneralVerificationResult result in results)
            {
                // All results are relabelled "Detached XML", whichever path produced them.
                result.SignatureType = "Detached XML";
            }
            return results;
        }

        public GeneralVerificationResult[] VerifyGlobalDocument(System.Collections.ArrayList signatureNodes
                                                               ,bool validateExternalRessources
                                                               )
        {
            if (signatureNodes.Count == 0)
            {
                return new GeneralVerificationResult[] {};
            }
            // The owner document of the first node serves as the document for all of them, so the
            // nodes are expected to share one document.
            return VerifyDSigDocument(((XmlNode)signatureNodes[0]).OwnerDocument, signatureNodes, validateExternalRessources);
        }
		#endregion

		#region XmlNodeList FindSignatureNodes(XmlNode node, XmlDocument doc)
        /// <summary>
        /// Depth-first search below node that returns the first non-empty list found. It returns
        /// null on any exception, and null or an empty list when nothing matches.
        /// </summary>
        private XmlNodeList FindSignatureNodes(XmlNode node, XmlDocument doc)
		{
			XmlNodeList nodes = null;
			try
			{
				if (node.HasChildNodes)
				{
					foreach (XmlNode child in node.ChildNodes)
					{
						// The name test ignores case, so any name containing "signature" triggers
						// a namespace-qualified lookup over the whole document.
						if (child.Name.ToLower().IndexOf("signature") > -1)
						{
							nodes = doc.GetElementsByTagName(child.Name, SignedXml.XmlDsigNamespaceUrl);
							if (nodes.Count > 0) return nodes;
						}
                        if (child.HasChildNodes)
                        {
                            foreach (XmlNode iChildNode in child.ChildNodes)
                            {
                                // The recursion starts at each grandchild and looks at that node's
                                // own children.
                                nodes = FindSignatureNodes(iChildNode, doc);

                                if (nodes != null && nodes.Count > 0)
                                    return nodes;
                            }
                        }
					}
				}
				return nodes;
			}
			catch
			{
				return null;
			}
		}
		#endregion

		#region XmlDocument GetXmlDocumentToSignForSignature(int index, XmlDocument docToSign, ArrayList nodeList)
		/// <summary>
		/// Gibt das Dokument zurück, welches für die Signatur des Knotens an Stelle <code>index</code> verwendet wurde.
		/// Es wird immer ein neues XmlDocument erstellt, aus dem alle Signaturen nach der Stelle <code>index</code> entfernt wurden.
		/// </summary>
		private XmlDocument GetXmlDocumentToSignForSignature(int index, XmlDocument docToSign, ArrayList nodeList)
		{
			// Whitespace is preserved on reload because the referenced content's digests cover the
			// exact text.
			XmlDocument newDoc = new XmlDocument();
			newDoc.PreserveWhitespace = true;
				string outerXml = docToSign.OuterXml;
				// For index 0 of three signatures, the text of signatures 1 and 2 is removed. For
				// the last index nothing is removed, but the text is still reparsed. Replace drops
				// every occurrence of the exact OuterXml, so this depends on each node's OuterXml
				// matching its text within docToSign.OuterXml.
				for (int i = index + 1; i < nodeList.Count; i++)
				{
					XmlNode node = (XmlNode) nodeList[i];
					string elem = node.OuterXml;
					outerXml = outerXml.Replace(elem, string.Empty);
				}
				newDoc.LoadXml(outerXml);
				return newDoc;
		}
		#endregion
        #region XmlNodeList FindSignatureNodes(XmlDocument doc)
        /// <summary>
        /// Tries each prefix in mNamespaces joined with "Signature" as the local name in the DSig
        /// namespace and stops at the first match. If none matches, it walks the tree from the
        /// document element.
        /// </summary>
        private XmlNodeList FindSignatureNodes(XmlDocument doc)
        {
            XmlNodeList secondTryList = null;
            foreach (string iNs in this.mNamespaces)
            {
                string olNs;
                olNs = iNs;
                secondTryList = doc.GetElementsByTagName(olNs + "Signature", SignedXml.XmlDsigNamespaceUrl);
                if (secondTryList.Count > 0)
                    break;
            }
            if (secondTryList == null || secondTryList.Count == 0)
            {
                return FindSignatureNodes(doc.DocumentElement, doc);
            }
            else
            {
                return secondTryList;
            }
        }
        #endregion
    }
}

using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using quateza.Sdk;
using quateza.Sdk.CryptoUtilities.AsymmetricSigners;
using quateza.Sdk.Signing.Common.Verification.Signature;
using quateza.SignatureData.Sdk;
using quateza.SignatureData.Sdk.Hardwarecollecting;

namespace quateza.Sdk.Signing.XmlDSig
{
	/// <summary>
	/// Prepares an XML signature whose value is made outside the program. PrepareSigning builds the
	/// signature with a throwaway key and returns the bytes or hash the external signer must sign.
	/// FinalizeSigning then swaps the throwaway value for the real one. Both must be called on the
	/// same instance, in that order.
	/// </summary>
	public class ControlledXmlDSig
	{
		private readonly XmlSignatureType _signatureType;
		
		private XmlElement _xmlElementToInsertAt;
		
		private XmlDocument _xmlDocument;
		
		private readonly string _referenceUrl = string.Empty;
		
		private string _digestMethodUrl = string.Empty;
		
		/// <summary>
		/// Holds the signature algorithm identifier returned by GetDigestUri, not a digest
		/// identifier.
		/// </summary>
		private string _digestMethodTag = string.Empty;
		
		/// <summary>
		/// Set only when PrepareSigning returns a hash. Null means FinalizeSigning has nothing to
		/// verify against.
		/// </summary>
		private byte[] _dataToSign;
		
		/// <summary>
		/// True between a successful PrepareSigning and the next FinalizeSigning.
		/// </summary>
		private bool _validToSign = false;
		
		private X509Certificate2 _rootCertificate2;
		
		private SignedXml _signedXml;
		
		private X509Certificate2 _userCertificate2;
		
		/// <summary>
		/// Constructor for detached XmlSignature
		/// </summary>
		/// <param name="xmlDocument">document to be signed</param>
		/// <param name="signatureType">signature type which is either Detached or Enveloping</param>
		public ControlledXmlDSig(XmlDocument xmlDocument, XmlSignatureType signatureType)
		{
			if (xmlDocument == null)
				throw new ArgumentNullException("xmlDocument");
			
			_signatureType = signatureType;
			_xmlDocument = xmlDocument;
			
			_referenceUrl = String.Empty;
		}
		
		/// <summary>
		/// Constructor for detached Xml Signature.
		/// </summary>
		/// <param name="referenceUri">
		/// either a local or an external uri. If you refer to elements inside an xml document,
		/// dont forget to use the '#' operator.
		/// </param>
		public ControlledXmlDSig(string referenceUri)
		{
			_referenceUrl = referenceUri;
			_signatureType = XmlSignatureType.Detached;
		}
		
		/// <summary>
		/// After calculating the correct hashvalue, you use this sign this hashvalue.
		/// </summary>
		/// <param name="signature">string representing the signature.</param>
		/// <param name="insertAtFirst">if true (default), the signature will be inserted as first child of the document element, otherwise as last.</param>
		public SignedDocumentObject FinalizeSigning(byte[] signature, bool insertAtFirst)
		{
			// The returned signature is checked against the user certificate's public key only in
			// hash mode.
			if (_dataToSign != null)
			{
				bool isSignatureValid;

				// The signature algorithm identifier picks the verifier: ECDSA for the EC
				// identifier, RSA otherwise.
				if (!_digestMethodTag.Equals(SignatureAlgorithmIdentifier.SignatureEc256))
				{
					string algorithmOidString = SignatureAlgorithmIdentifier.mapSignatureAlgorithmToOid(_digestMethodTag);
					SignatureAlgorithmIdentifier.SignatureAlgorithm algorithm = SignatureAlgorithmIdentifier.mapOidToSignatureAlgorithm(algorithmOidString);
					
					var signer = new RsaSigner(_userCertificate2);
					
					isSignatureValid = signer.VerifyDataByHash(_dataToSign, signature, algorithm);
				}
				else
				{
					var signer = new EcdsaSigner(_userCertificate2);
					isSignatureValid = signer.VerifyHash(_dataToSign, new EcdsaSignatureValues(signature));
				}
				
				if (!isSignatureValid)
					throw new ArgumentException("Signature was signed with the wrong certificate.");
			}

			// This check runs after verification. A second call without a new PrepareSigning may
			// still fail verification first when a hash is stored.
			if (!_validToSign)
				throw new Exception("No previous call to PrepareSigning() performed.");
			
			// The identifiers written into the emitted Signature must equal those in the bytes
			// that were signed. Only the SignatureMethod directly under SignedInfo is changed.
			XmlElement signedXmlElementGetXml = _signedXml.GetXml();
			XmlNodeList namespaceNodeList = signedXmlElementGetXml.GetElementsByTagName("SignatureMethod");
			if (namespaceNodeList.Count > 0)
			{
				foreach (XmlElement removableItem in namespaceNodeList)
				{
					if (removableItem.ParentNode.Name.Equals("SignedInfo"))
					{
						removableItem.SetAttribute("Algorithm", _digestMethodTag);
						break;
					}
				}
			}
			else
			{
				throw new Exception("removableXmlElementNamespaces not found!");
			}
			
			var documentNamespacesReference = signedXmlElementGetXml.GetElementsByTagName("DigestMethod");
			if (documentNamespacesReference.Count > 0)
			{
				foreach (XmlElement itemReference in documentNamespacesReference)
				{
					if (itemReference.ParentNode.Name.Equals("Reference"))
					{
						itemReference.SetAttribute("Algorithm", _digestMethodUrl);
					}
				}
			}
			else
			{
				throw new Exception("documentNamespacesReference not found!");
			}
			
			// Append the element to the XML document.
			
			SignedDocumentObject returnValueSignedDocumentObject = null;
			
			if (_signatureType == XmlSignatureType.Enveloped)
			{
				if (_xmlElementToInsertAt != null)
				{
					// The root kept by PrepareSigning is rebuilt around the top-level nodes it
					// left. insertAtFirst is not consulted in this branch.
					var elementInsertAtDocument = new XmlDocument {PreserveWhitespace = true};
					XmlDocument newDocumentToInsertAt = elementInsertAtDocument;
					
					var newSignedXmlElementGetXml = newDocumentToInsertAt.ImportNode(signedXmlElementGetXml, true);
					var newXmlElementToInsertAt = newDocumentToInsertAt.ImportNode(_xmlElementToInsertAt, false);
					
					foreach (XmlNode child in _xmlDocument.ChildNodes)
					{
						var newNode = newDocumentToInsertAt.ImportNode(child, true);
						if (!(newNode is XmlComment || newNode is XmlWhitespace))
						{
							// The same imported signature node is appended on every pass, and
							// appending moves it. It ends up only under the last node that is
							// neither comment nor whitespace.
							newNode.AppendChild(newSignedXmlElementGetXml);
						}
						newXmlElementToInsertAt.AppendChild(newNode);
					}
					
					newDocumentToInsertAt.AppendChild(newXmlElementToInsertAt);
					
					addXmlElementSignedXmlElementGetXmlToParent(ref newDocumentToInsertAt, signature);
					returnValueSignedDocumentObject = new SignedDocumentObject(newDocumentToInsertAt);
				}
				else
				{
					var newSignedXmlElementGetXml = _xmlDocument.ImportNode(signedXmlElementGetXml, true);
					
					// This changes the caller's document in place.
					if (insertAtFirst)
						_xmlDocument.DocumentElement.InsertBefore(newSignedXmlElementGetXml, _xmlDocument.DocumentElement.FirstChild);
					else
						_xmlDocument.DocumentElement.AppendChild(newSignedXmlElementGetXml);

					addXmlElementSignedXmlElementGetXmlToParent(ref _xmlDocument, signature);
					returnValueSignedDocumentObject = new SignedDocumentObject(_xmlDocument);
				}
			}
			else if (_signatureType == XmlSignatureType.Detached)
			{
				// The original document is returned untouched. The Signature is the root of a
				// separate document.
				var documentElementSignedContainer = new XmlDocument {PreserveWhitespace = true};
				var newSignedXmlElementGetXml = documentElementSignedContainer.ImportNode(signedXmlElementGetXml, true);
				
				documentElementSignedContainer.AppendChild(newSignedXmlElementGetXml);
				addXmlElementSignedXmlElementGetXmlToParent(ref documentElementSignedContainer, signature);
				
				returnValueSignedDocumentObject = new SignedDocumentObject(_xmlDocument, documentElementSignedContainer);
			}
			else if (_signatureType == XmlSignatureType.Enveloping)
			{
				// does not need the insertion of the _signedXml.GetXml() in the given document
				var enveloppingDocument = new XmlDocument {PreserveWhitespace = true};
				XmlDocument newEnveloppingDocument = enveloppingDocument;
				
				// The signed content already sits inside the Signature's Object element, so the
				// Signature alone forms the result.
				var newSignedXmlElementGetXml = newEnveloppingDocument.ImportNode(signedXmlElementGetXml, true);
				newEnveloppingDocument.AppendChild(newSignedXmlElementGetXml);
				
				addXmlElementSignedXmlElementGetXmlToParent(ref newEnveloppingDocument, signature);
				
				returnValueSignedDocumentObject = new SignedDocumentObject(newEnveloppingDocument);
			}

			// A stored hash is kept, but a further FinalizeSigning needs a new PrepareSigning.
			_validToSign = false;
			
			return returnValueSignedDocumentObject;
		}
		
		/// <summary>
		/// Returns the serialized XML document as data for a time stamp.
		/// </summary>
		/// <returns></returns>
		public byte[] GetDataForTimestamp()
		{
			// The document is read as it stands now, including any rearrangement by PrepareSigning
			// or a signature inserted by FinalizeSigning. Only the clone is normalized.
			XmlDocument doc = this._xmlDocument.Clone() as XmlDocument;
			
			XmlHelper.Normalize(doc);
			
			byte[] dataForTimestamp;
			
			using (Stream messageDigestMethodStream = new System.IO.MemoryStream())
			{
				doc.Save(messageDigestMethodStream);
				
				dataForTimestamp = new byte[messageDigestMethodStream.Length];
				messageDigestMethodStream.Position = 0;
				messageDigestMethodStream.Read(dataForTimestamp, 0, (int)messageDigestMethodStream.Length);
			}
			
			return dataForTimestamp;
		}
		
		/// <summary>
		/// Computes hash value of unencrypted XML document.
		/// This method should be used if no timestamp should be signed with Digital Signature.
		/// </summary>
		/// <param name="hashAlgorithm"></param>
		/// <returns></returns>
		public byte[] GetHashForTimestamp(XmlDSigSignatureAlgorithm hashAlgorithm)
		{
			return this.GetHashForTimestamp(hashAlgorithm, null);	
		}
		
		/// <summary>
		/// Returns the hash value of the unencrypted XML document.
		/// </summary>
		public byte[] GetHashForTimestamp(XmlDSigSignatureAlgorithm hashAlgorithm, String signatureId)
		{
			// The Signature is removed from a clone, so the hash covers the document without it
			// while the instance's document keeps it.
			XmlDocument doc = this._xmlDocument.Clone() as XmlDocument;
			
			if (!String.IsNullOrEmpty(signatureId))
			{
				XmlElement oldSignature = null;
				
				// Only the first ds:Signature whose Id matches exactly is removed. With no match,
				// nothing is removed.
				var eles = doc.GetElementsByTagName(ElementName.SIGNATURE, DsNamespace.NAMESPACE);
				foreach (XmlNode signature in eles)
				{
					if (signature.Attributes != null)
					{
						var idAttribute = signature.Attributes["Id"];
						if (idAttribute != null && idAttribute.Value.Equals(signatureId))
						{
							oldSignature = signature as XmlElement;
							break;
						}
					}
				}
				
				if (oldSignature != null)
					if (oldSignature.ParentNode != null)
						oldSignature.ParentNode.RemoveChild(oldSignature);
			}
			
			XmlHelper.Normalize(doc);
			
			byte[] hash;
			HashAlgorithm hashAlgo;
			
			// Sha224 is accepted by GetDigestUri but is not hashable here and throws.
			switch (hashAlgorithm)
			{
				case XmlDSigSignatureAlgorithm.Sha1:
					hashAlgo = new SHA1Managed();
					break;
				case XmlDSigSignatureAlgorithm.Sha256:
					hashAlgo = new SHA256Managed();
					break;
				case XmlDSigSignatureAlgorithm.Sha384:
					hashAlgo = new SHA384Managed();
					break;
				case XmlDSigSignatureAlgorithm.Sha512:
					hashAlgo = new SHA512Managed();
					break;
				case XmlDSigSignatureAlgorithm.Ripemd160:
					hashAlgo = new RIPEMD160Managed();
					break;
				case XmlDSigSignatureAlgorithm.MD5:
					hashAlgo = System.Security.Cryptography.MD5.Create();
					break;
				default:
					throw new System.NotImplementedException();
			}
			
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// Save writes the serialized form, including any XML declaration, and that is what
				// gets hashed.
				doc.Save(memoryStream);
				memoryStream.Position = 0;
				hash = hashAlgo.ComputeHash(memoryStream);
			}
			
			return hash;
		}
		
		/// <summary>
		/// Prepares data for signing with right constructors
		/// </summary>
		/// <param name="userCertificate"></param>
		/// <returns>byte[] if Data is requested or hashvalue otherwise</returns>
		public byte[] PrepareSigning(X509Certificate2 userCertificate, X509Certificate2 rootCertificate, XmlDSigSignatureAlgorithm signatureAlgorithm, PrepareReturnData returnData)
		{
			return this.PrepareSigning(null, userCertificate, rootCertificate, null, signatureAlgorithm, returnData);
		}
		
		/// <summary>
		/// Prepares data for signing with right constructors.
		/// </summary>
		/// <param name="userCertificate"></param>
		/// <param name="xPath">if specified, xpath transformation expression used for signing.</param>
		/// <returns>byte[] if Data is requested or hashvalue otherwise</returns>
		public byte[] PrepareSigning(X509Certificate2 userCertificate, X509Certificate2 rootCertificate, string xPath, XmlDSigSignatureAlgorithm signatureAlgorithm, PrepareReturnData returnData)
		{
			return this.PrepareSigning(null, userCertificate, rootCertificate, xPath, signatureAlgorithm, returnData);
		}
		
		/// <summary>
		/// Prepares data for signing with right constructors
		/// </summary>
		/// <param name="signatureData"></param>
		/// <param name="userCertificate"></param>
		/// <returns>byte[] if Data is requested or hashvalue otherwise</returns>
		public byte[] PrepareSigning(QuatezaSignatureData signatureData, X509Certificate2 userCertificate, X509Certificate2 rootCertificate, XmlDSigSignatureAlgorithm signatureAlgorithm, PrepareReturnData returnData)
		{
			return this.PrepareSigning(signatureData, userCertificate, rootCertificate, null, signatureAlgorithm, returnData);
		}
		
		/// <summary>
		/// Prepares data for sigining with right constructors
		/// </summary>
		/// <param name="signatureData"></param>
		/// <param name="userCertificate"></param>
		/// <returns>byte[] if Data is requested or hashvalue otherwise</returns>
		public byte[] PrepareSigning(QuatezaSignatureData signatureData, X509Certificate2 userCertificate, X509Certificate2 rootCertificate, string xPath, string signatureAlgorithmUrl, PrepareReturnData returnData)
		{
			var algorithm = getSignatureAlgorithmFromUrl(signatureAlgorithmUrl);
			return this.PrepareSigning(signatureData, userCertificate, rootCertificate, xPath, algorithm, returnData);
		}
		
		/// <summary>
		/// Prepares data for sigining with right constructors
		/// </summary>
		/// <param name="signatureData"></param>
		/// <param name="userCertificate"></param>
		/// <returns>byte[] if Data is requested or hashvalue otherwise</returns>
		public byte[] PrepareSigning(QuatezaSignatureData signatureData, X509Certificate2 userCertificate, X509Certificate2 rootCertificate, string xPath, Oid signatureAlgorithmOid, PrepareReturnData returnData)
		{
			var algorithm = getSignatureAlgorithmFromOid(signatureAlgorithmOid.Value);
			return this.PrepareSigning(signatureData, userCertificate, rootCertificate, xPath, algorithm, returnData);
		}
		
		/// <summary>
		/// Prepares XmlElement for signing.
		/// </summary>
		/// <param name="signatureData">Signature who's XmlElementto be signed representation gets attached to the manifest.</param>
		/// <param name="userCertificate">The user's certificate used to generate the signature</param>
		/// <param name="rootCertificate">If using a chain of certificates, include the root certificate here.- it will then be included in the signed xml</param>
		/// <param name="xPath">if specified, xpath transformation expression</param>
		/// <param name="signatureAlgorithm">signature algorithm to use for signing</param>
		/// <returns></returns>
		public byte[] PrepareSigning(QuatezaSignatureData signatureData, X509Certificate2 userCertificate, X509Certificate2 rootCertificate, string xPath, XmlDSigSignatureAlgorithm signatureAlgorithm, PrepareReturnData returnData)
		{
			// Detached mode has no document to reference, so a reference URI is required.
			if (String.IsNullOrEmpty(_referenceUrl) && _signatureType == XmlSignatureType.Detached)
				throw new NotSupportedException("Illegal to create a ControlledXmlDSig object with no reference Uri and in detached mode!");
			
			if (userCertificate == null)
				throw new ArgumentNullException("userCertificate");
			
			_userCertificate2 = userCertificate;
			_rootCertificate2 = rootCertificate;
			
			DateTime dateTime = DateTime.Now;
			String dateString = dateTime.ToString("yyyyMMddHHmmssffffff");
			long uniqueRandomNumber = new System.Random().Next(10000000);
			// Shared suffix for all Ids of this signature: a 20-digit local time plus a random
			// number below 10,000,000, not zero-padded.
			var referenceId = dateString + uniqueRandomNumber;
			// An EC key is accepted only with Sha1. Any other key type than EC or RSA throws.
			_digestMethodTag = GetDigestUri(signatureAlgorithm, userCertificate.GetKeyAlgorithm(), out _digestMethodUrl);
			
			if (String.IsNullOrEmpty(_referenceUrl))
			{
				try
				{
					// For a root in this namespace, the root's children are lifted to the document
					// level. The root is kept in _xmlElementToInsertAt so FinalizeSigning can wrap
					// them again.
					if (_xmlDocument != null && _xmlDocument.DocumentElement != null && _xmlDocument.DocumentElement.NamespaceURI.Contains("www.signer-schema.example/Signer"))
					{
						var ns = new List<XmlNode>();
						var el = XmlHelper.GetRootElement(_xmlDocument.DocumentElement);
						for (int i = 0; i < el.ChildNodes.Count; i++)
							ns.Add(_xmlDocument.DocumentElement.ChildNodes[i]);
						
						_xmlElementToInsertAt = _xmlDocument.DocumentElement;
						// RemoveAll also drops the root and any declaration. An XmlDocument allows
						// one element, so more than one element child makes AppendChild throw.
						_xmlDocument.RemoveAll();
						foreach (var removableItem in ns)
						{
							var importNode = _xmlDocument.ImportNode(removableItem, true);
							_xmlDocument.AppendChild(importNode);
						}
					}
					
					_signedXml = new SignedXml(_xmlDocument);
				}
				catch
				{
					// After such a failure, the SignedXml is built over _xmlDocument in whatever
					// state it was left, and the exception is passed on.
					_signedXml = new SignedXml(_xmlDocument);
					throw;
				}
			}
			else
			{
				// A detached signature is built without a document and resolves its reference from
				// _referenceUrl.
				_signedXml = new SignedXml();
			}
			
			_signedXml.Signature.Id = "Document" + referenceId;
			
			// The generated key only lets ComputeSignature finish. Its SignatureValue is never
			// kept: FinalizeSigning finds it by its exact Base64 text and replaces it with the
			// external signature.
			if (_digestMethodTag.Equals(SignatureAlgorithmIdentifier.SignatureEc256))
			{
				_signedXml.SigningKey = EcdsaKeyFactory.CreateSigningKey();
			}
			else
			{
				_signedXml.SigningKey = RSA.Create();
			}
			
			// Attach Key Info
			if (_rootCertificate2 != null)
			{
				// With a root certificate, KeyInfo carries both certificates and both subject
				// names.
				var keyInfoData1 = new KeyInfoX509Data(_userCertificate2);
				
				keyInfoData1.AddSubjectName(_userCertificate2.SubjectName.Name);
				keyInfoData1.AddSubjectName(_rootCertificate2.SubjectName.Name);
				keyInfoData1.AddCertificate(_rootCertificate2);
				
				_signedXml.KeyInfo.AddClause(keyInfoData1);
			}
			else
			{
				// Without one, only the user's own certificate is included.
				var keyInfoData2 = new KeyInfoX509Data(_userCertificate2, X509IncludeOption.EndCertOnly);
				keyInfoData2.AddSubjectName(_userCertificate2.SubjectName.Name);
				_signedXml.KeyInfo.AddClause(keyInfoData2);
			}

			if (signatureData != null)
			{
				// The signature Id is set before ToXml, so the serialized signature data carries
				// it.
				signatureData.SignatureId = _signedXml.Signature.Id;
				
				var dataObjectId = "JsFinancialService" + referenceId;

				Reference sigDataReference = new Reference("#" + dataObjectId);
				sigDataReference.Id = "Reference" + referenceId;
				sigDataReference.DigestMethod = _digestMethodUrl;

				if (_xmlDocument == null || _xmlDocument.DocumentElement != null)
				{
					XmlElement signatureDataElement = (XmlElement) signatureData.ToXml();

					DataObject dataObject = new DataObject(dataObjectId, String.Empty, String.Empty, signatureDataElement);
					_signedXml.AddObject(dataObject);
				
					Transform signatureSpecificTransformation = new XmlDsigC14NTransform();
					sigDataReference.AddTransform(signatureSpecificTransformation);
				}
				
				_signedXml.AddReference(sigDataReference);
			}
			
			/* manifest with signature data + signed xml document */
			
			var reference = new Reference();
			reference.DigestMethod = _digestMethodUrl;
			
			// An empty URI refers to the whole document containing the signature.
			reference.Uri = _referenceUrl;
			
			if (_signatureType == XmlSignatureType.Enveloped)
			{
				// enveloped signatures are located inside the document being signed, 
				// so they can not be part of the reference. Let's exclude it.
				var enveloped = new XmlDsigEnvelopedSignatureTransform();
				// The enveloped transform drops the Signature from its own digest.
				// Canonicalization follows it.
				reference.AddTransform(enveloped);
				
				reference.AddTransform(new XmlDsigC14NTransform());
			}
			else if (_signatureType == XmlSignatureType.Enveloping && _xmlDocument.DocumentElement != null)
			{
				// embed the xmlDocument in an object tag
				// The signature has no reference to the document since it is embedded
				var objectId = "JsDocument" + referenceId;
				// The reference is replaced by one pointing at the Object that embeds the
				// document's root element.
				reference = new Reference("#" + objectId);
				reference.DigestMethod = _digestMethodUrl;
				reference.Id = "Rparent" + referenceId;
				var signedData = new DataObject(objectId, String.Empty, String.Empty, _xmlDocument.DocumentElement);
				_signedXml.AddObject(signedData);
				
				Transform signatureSpecificTransformation = new XmlDsigC14NTransform();
				reference.AddTransform(signatureSpecificTransformation);
			}

			// The XPath transform goes on whichever reference is current, including the enveloping
			// one.
			if (!String.IsNullOrEmpty(xPath))
			{
				XmlDsigXPathTransform xpathTransform = CreateXPathTransform(xPath);
				reference.AddTransform(xpathTransform);
			}
			_signedXml.AddReference(reference);
			
			// Compute the signature.
			_signedXml.ComputeSignature();

			// Canonicalized SignedInfo, rewritten with the actual algorithm identifiers
			byte[] tempSignature = ((MemoryStream) _signedXml.SignedInfo.CanonicalizationMethodObject.GetOutput()).ToArray();
			
			using (var memoryStreamSignedInfoCanonicalized = new MemoryStream(tempSignature))
			{
				using (TextReader signedXmlString = new StreamReader(memoryStreamSignedInfoCanonicalized))
				{
					var signedInfoCanonicalized = new XmlDocument
					{
						PreserveWhitespace = true
					};
					
					memoryStreamSignedInfoCanonicalized.Position = 0; // apparently this is needed to reset the source stream
					// PreserveWhitespace keeps the whitespace text nodes of the canonical output,
					// so saving or transforming this copy does not add or drop bytes.
					signedInfoCanonicalized.Load(memoryStreamSignedInfoCanonicalized);
					
					// ComputeSignature wrote the SignatureMethod for the generated key. It is
					// rewritten here to the algorithm the external signer will use, so the
					// returned bytes describe that algorithm. FinalizeSigning must write the same
					// value into the emitted SignedInfo, or a verifier canonicalizes different
					// bytes.
					var removableXmlElementNamespaces = signedInfoCanonicalized.GetElementsByTagName("SignatureMethod");
					
					if (removableXmlElementNamespaces.Count > 0)
					{
						((XmlElement) removableXmlElementNamespaces[0]).SetAttribute("Algorithm", _digestMethodTag);
					}
					else
					{
						throw new Exception("removableXmlElementNamespaces not found!");
					}
					
					// Only the first DigestMethod is rewritten here. FinalizeSigning rewrites
					// every DigestMethod under a Reference.
					var documentNamespacesReference = signedInfoCanonicalized.GetElementsByTagName("DigestMethod");
					
					if (documentNamespacesReference.Count > 0)
					{
						((XmlElement) documentNamespacesReference[0]).SetAttribute("Algorithm", _digestMethodUrl);
					}
					else
					{
						throw new Exception("documentNamespacesReference not found!");
					}
					
					var objectNamespacesTransforms = signedInfoCanonicalized.GetElementsByTagName("Transform");
					Stream memoryStreamTransformsC14N = new MemoryStream();
					if (objectNamespacesTransforms.Count > 0)
					{
						// The canonicalization method of SignedInfo is applied to the rewritten
						// SignedInfo. Its output becomes the data to sign.
						var transform = CryptoConfig.CreateFromName(_signedXml.SignedInfo.CanonicalizationMethod) as Transform;
						transform.LoadInput(signedInfoCanonicalized);
						memoryStreamTransformsC14N = (Stream) transform.GetOutput(typeof(System.IO.Stream));
						memoryStreamTransformsC14N.Position = 0;
						tempSignature = new byte[memoryStreamTransformsC14N.Length];
						memoryStreamTransformsC14N.Read(tempSignature, 0, (int) memoryStreamTransformsC14N.Length);
					}
					else
					{
						// With no Transform element, the rewritten SignedInfo is serialized by
						// Save as it stands.
						signedInfoCanonicalized.Save(memoryStreamTransformsC14N);
						memoryStreamTransformsC14N.Position = 0;
						tempSignature = new byte[memoryStreamTransformsC14N.Length];
						memoryStreamTransformsC14N.Read(tempSignature, 0, (int) memoryStreamTransformsC14N.Length);
					}
					
					memoryStreamTransformsC14N.Close();
					signedXmlString.Close();
				}
			}
			
			// Get the hashed signature value
			if (returnData == PrepareReturnData.Data)
			{
				// In data mode _dataToSign is not set, so FinalizeSigning skips the signature
				// check unless an earlier hash-mode call left a value.
				this._validToSign = true;
				
				return tempSignature;
			}
			else
			{
				// The hash uses the Reference digest algorithm. For RSA, FinalizeSigning verifies
				// against this stored hash.
				var cryptoServiceProvider = CryptoConfig.CreateFromName(_digestMethodUrl) as HashAlgorithm;
				this._dataToSign = cryptoServiceProvider.ComputeHash(tempSignature);
				this._validToSign = true;

				return this._dataToSign;
			}
		}
		
		/// <summary>
		/// returns an xPath transformation object
		/// </summary>
		/// <param name="xPath"></param>
		/// <returns></returns>
		private static XmlDsigXPathTransform CreateXPathTransform(string xPath)
		{
			var xpathDoc = new XmlDocument();
			var xmlApplyElement = xpathDoc.CreateElement("XPath");
			xmlApplyElement.InnerText = xPath;
			
			var xpathTransform = new XmlDsigXPathTransform();
			// The expression text becomes the content of an XPath element. The Algorithm set next
			// is what gets written for this transform.
			xpathTransform.LoadInnerXml(xmlApplyElement.SelectNodes("."));
			xpathTransform.Algorithm = SignedXml.XmlDsigXPathTransformUrl;
			return xpathTransform;
		}
		
		/// <summary>
		/// Maps XmlDSigSignatureAlgorithm flags to XMLDSig Url signature- and Digest-Identifiers.
		/// </summary>
		/// <param name="xmlDSigSignatureAlgorithm"></param>
		/// <param name="keyAlgorithm"></param>
		/// <param name="digestMethodUrl"></param>
		/// <returns></returns>
		private static string GetDigestUri(XmlDSigSignatureAlgorithm xmlDSigSignatureAlgorithm, string keyAlgorithm, out string digestMethodUrl)
		{
			string signatureAlgorithm = string.Empty;
			digestMethodUrl = string.Empty;
			
			// We want ecdsa? Then we shall have an ecdsa key! 
			if (xmlDSigSignatureAlgorithm == XmlDSigSignatureAlgorithm.Sha1 && keyAlgorithm.Equals(KeyAlgorithm.KeyAlgorithmEc256))
			{
				signatureAlgorithm = SignatureAlgorithmIdentifier.SignatureEc256;
				digestMethodUrl = DigestMethodIdentifier.Sha1Digest;
			}
			else if (keyAlgorithm.Equals(KeyAlgorithm.KeyAlgorithmRsa))
			{
				switch (xmlDSigSignatureAlgorithm)
				{
					case XmlDSigSignatureAlgorithm.Sha1:
						signatureAlgorithm = SignatureAlgorithmIdentifier.SignatureRsaSha1;
						digestMethodUrl = DigestMethodIdentifier.Sha1Digest;
						break;
					case XmlDSigSignatureAlgorithm.Sha224:
						signatureAlgorithm = SignatureAlgorithmIdentifier.SignatureRsaSha224;
						digestMethodUrl = DigestMethodIdentifier.Sha224Digest;
						break;
					case XmlDSigSignatureAlgorithm.Sha256:
						signatureAlgorithm = SignatureAlgorithmIdentifier.SignatureRsaSha256;
						digestMethodUrl = DigestMethodIdentifier.Sha256Digest;
						break;
					case XmlDSigSignatureAlgorithm.Sha384:
						signatureAlgorithm = SignatureAlgorithmIdentifier.SignatureRsaSha384;
						digestMethodUrl = DigestMethodIdentifier.Sha384Digest;
						break;
					case XmlDSigSignatureAlgorithm.Sha512:
						signatureAlgorithm = SignatureAlgorithmIdentifier.SignatureRsaSha512;
						digestMethodUrl = DigestMethodIdentifier.Sha512Digest;
						break;
					case XmlDSigSignatureAlgorithm.MD5:
						signatureAlgorithm = SignatureAlgorithmIdentifier.SignatureRsaMd5;
						digestMethodUrl = DigestMethodIdentifier.MD5Digest;
						break;
					case XmlDSigSignatureAlgorithm.Ripemd160:
						signatureAlgorithm = SignatureAlgorithmIdentifier.SignatureRsaRipemd160;
						digestMethodUrl = DigestMethodIdentifier.Ripemd160Digest;
						break;
					// An RSA key with an unlisted algorithm leaves both identifiers empty.
					default:
						break;
				}
			}
			else
			{
				throw new NotSupportedException("The certificate key type: " + keyAlgorithm + " is not supported!");
			}
			
			return signatureAlgorithm;
		}

		private XmlDSigSignatureAlgorithm getSignatureAlgorithmFromOid(string oid)
		{
			switch(oid)
			{
				case SignatureAlgorithmIdentifier.SignatureRsaSha1Oid:
					return XmlDSigSignatureAlgorithm.Sha1;
				case SignatureAlgorithmIdentifier.SignatureRsaSha224Oid:
					return XmlDSigSignatureAlgorithm.Sha224;
				case SignatureAlgorithmIdentifier.SignatureRsaSha256Oid:
					return XmlDSigSignatureAlgorithm.Sha256;
				case SignatureAlgorithmIdentifier.SignatureRsaSha384Oid:
					return XmlDSigSignatureAlgorithm.Sha384;
				case SignatureAlgorithmIdentifier.SignatureRsaSha512Oid:
					return XmlDSigSignatureAlgorithm.Sha512;
				case SignatureAlgorithmIdentifier.SignatureRsaRipemd160Oid:
					return XmlDSigSignatureAlgorithm.Ripemd160;
				case SignatureAlgorithmIdentifier.SignatureRsaMd5Oid:
					return XmlDSigSignatureAlgorithm.MD5;
				// EC maps to Sha1 because GetDigestUri accepts EC only with Sha1.
				case SignatureAlgorithmIdentifier.SignatureEc256Oid:
					return XmlDSigSignatureAlgorithm.Sha1;
				default:
					throw new NotSupportedException("The selected signing algorithm: " + oid + " is not supported");
			}
		}

		private XmlDSigSignatureAlgorithm getSignatureAlgorithmFromUrl(string url)
		{
			switch(url)
			{
				case SignatureAlgorithmIdentifier.SignatureRsaSha1:
					return XmlDSigSignatureAlgorithm.Sha1;
				case SignatureAlgorithmIdentifier.SignatureRsaSha224:
					return XmlDSigSignatureAlgorithm.Sha224;
				case SignatureAlgorithmIdentifier.SignatureRsaSha256:
					return XmlDSigSignatureAlgorithm.Sha256;
				case SignatureAlgorithmIdentifier.SignatureRsaSha384:
					return XmlDSigSignatureAlgorithm.Sha384;
				case SignatureAlgorithmIdentifier.SignatureRsaSha512:
					return XmlDSigSignatureAlgorithm.Sha512;
				case SignatureAlgorithmIdentifier.SignatureRsaRipemd160:
					return XmlDSigSignatureAlgorithm.Ripemd160;
				case SignatureAlgorithmIdentifier.SignatureRsaMd5:
					return XmlDSigSignatureAlgorithm.MD5;
				// Same EC-to-Sha1 rule as the OID mapping.
				case SignatureAlgorithmIdentifier.SignatureEc256:
					return XmlDSigSignatureAlgorithm.Sha1;
				default:
					throw new NotSupportedException("The selected signing algorithm: " + url + " is not supported");
			}
		}

		/// <summary>
		/// Adds the given signature value to the SignedDocumentObject.xmlDocument that it and its
		/// signed XmlElement representation is changed to contain the given signature.
		/// </summary>
		/// <param name="documentToChange"></param>
		/// <param name="signature"></param>
		private void addXmlElementSignedXmlElementGetXmlToParent(ref XmlDocument documentToChange, byte[] signature)
		{
			var signatureBase64 = Convert.ToBase64String(signature);
			// Base64 of the throwaway value, used to find this signature's SignatureValue among
			// others in the document.
			var signatureValue = Convert.ToBase64String(_signedXml.SignatureValue);
			
			XmlNodeList objNodeList = documentToChange.GetElementsByTagName("SignatureValue", DsNamespace.NAMESPACE);
			for (int x = 0; x < objNodeList.Count; x++)
			{
				if (objNodeList[x] is XmlElement)
				{
					XmlElement signatureValueElement = (XmlElement) objNodeList[x];
					// Only the first element whose text matches is replaced. With no match, the
					// document is left unchanged.
					if (signatureValueElement.FirstChild.Value.Equals(signatureValue))
					{
						signatureValueElement.RemoveAll();
						signatureValueElement.AppendChild(documentToChange.CreateTextNode(signatureBase64));
						return;
					}
				}
			}
		}
	}
}

/*
 * Prepares a PDF for an external signature by adding a signature field and signature dictionary to
 * the document and reserving a Contents placeholder, whose size is tracked in the inherited
 * ContentsDummyLength. Both PrepareSignature overloads first grow ContentsDummyLength and then
 * call GetRawDocumentWithContentsPlaceholder, which validates any XML inputs, opens the document,
 * and finds or creates the field through CreateSignature and DrawAnnot. It then fills the
 * dictionary's metadata, applies the lock and returns the serialized bytes with the offsets of the
 * placeholder. The certificate overload either builds an Adobe PKCS#7 container over the digest of
 * the bytes around the placeholder or returns those bytes themselves; the CMS overload returns
 * only the digest.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Signing.Pkcs7;
using pdftron.PDF;
using pdftron.SDF;

namespace quateza.Sdk.Pdf.PdfSignature
{
	/// <summary>
	/// The temporary directory given to the constructor is only passed on to the image appearance
	/// builder when a visible signature is drawn.
	/// </summary>
	internal class SignaturePreparation : SignatureHandlingBase
	{
		// Filter and SubFilter values of ISO 32000-1, 12.8.3.
		private const string PDF_SigningStandardizedFilter = PdfConstants.PdfNameAdobePpkLite;
		/// <summary>
		/// Written as the SubFilter when PadesPart4CompliantSignature is set; otherwise the
		/// detached SubFilter below is used.
		/// </summary>
		private const string PadesSubfilterPart4 = PdfConstants.PdfNameFilterPades;
		private const string PAdES_SubFilter_KEY = PdfConstants.PdfNameFilterDetached;

		///	<summary>
		///	directory path to temporary directory
		///	</summary>
		private readonly DirectoryInfo _tempFileDirectory;

		///	<summary>
		///	Initializes a new instance of the class. 
		///	</summary>
		///	<param name="documentContent">PDF document that shall be signed</param>
		///	<param name="password">Password required to open the PDF document. Can be null.</param>
		public SignaturePreparation(byte[] documentContent, string password, bool preAppliedPasswords, DirectoryInfo directoryInformation)
			: base(documentContent, password, preAppliedPasswords)
		{ _tempFileDirectory = directoryInformation; }

		/// Prepare PDF file for signatures. This will add a signature annotation to the document as well as a dictionary
		/// for the signature at the location where later the signature data will be inserted.
		///The Configuration to build the signatures
		/// The certificate Chain for signing the document
		/// <param name="pdfSignatureAsCms">true to prepare the CMS container and return the hash to be signed;
		///	otherwise the document content to be signed is returned</param>
		///	<returns>Returns a SignatureSerializationData containing the serialization data needed after serialization</returns>
		public SignatureSerializationData PrepareSignature(SignaturePreparationConfiguration currentConfiguration, SignatureCryptographicDataCertificate cred, bool pdfSignatureAsCms)
		{
			if (cred == null)
			{
				throw new ArgumentNullException("cred");
			}

			if (cred.SigningCertificate == null)
			{
				throw new ArgumentNullException("cred.SigningCertificate");
			}

			// Must run before the raw document is built, because the placeholder size is read when
			// the document is serialized; each entry of the chain, CRLs and OCSP responses adds to
			// it.
			AdjustPlaceholderLengthAccordingToCertificateChain(cred);
			var fixedDoc = GetRawDocumentWithContentsPlaceholder(currentConfiguration);
			var rawDocument = fixedDoc.RawDocument;
			if (pdfSignatureAsCms)
			{
				// The digest covers only the two byte ranges around the Contents placeholder, so
				// the signature later written into the placeholder does not change the hashed
				// data.
				var documentHash = CreateDigestFromDocument(fixedDoc, cred.HashAlgorithm);

				var externalSigner = new AdobePkcs7ExternalSigner();
				// In PAdES part 4 mode no local time is passed into the CMS; the signing time then
				// appears only in the M entry of the signature dictionary.
				var adobeResult = externalSigner.PrepareDocumentUseHash(
					documentHash,
					new Pkcs7Configuration
					{
						HashAlgorithm = cred.HashAlgorithm,
						SigningCertificate = cred.SigningCertificate,
						Detached = true,
						AdobeSignature = true,
						LocalTime = currentConfiguration.PadesPart4CompliantSignature ? null : currentConfiguration.SignatureInformation?.LocalTimeInUtc,
						RootCertificateChain = cred.CertificateChain,
						OcspResponses = cred.CertificateChainOcspResponses,
						CrlData = cred.CertificateChainCrls
					});

				// Carries both the hash to be signed and the prepared CMS, together with the
				// serialized document and placeholder offsets, so the signed value can later be
				// inserted at the same position.
				return new SignaturePreparationResultHash
				{
					VDictOffset = fixedDoc.VDictOffset,
					ContentsOffsetInVDict = fixedDoc.ContentsStart,
					ContentsLength = fixedDoc.ContentsLength,
					PdfACompliantSignature = currentConfiguration.PdfACompliantSignature,
					HashAlgorithm = cred.HashAlgorithm,
					SigningCertificate = cred.SigningCertificate,
					CertificateChain = cred.CertificateChain,
					SignatureTimestampConfiguration = currentConfiguration.SignatureTimestampConfiguration,
					Hash = adobeResult,
					PreparedCms = externalSigner.GetPreparedCms(),
					PreparedDocument = rawDocument,
					DocumentHash = documentHash
				};
			}
			else
			{
				// Joins the two ranges around the placeholder. For example, with ContentsStart1 0
				// and ContentsLength1 400, and ContentsStart2 600 and ContentsLength2 400, the
				// result is 800 bytes: document bytes 0–399 followed by bytes 600–999.
				var preparedDocument = new byte[fixedDoc.ContentsLength1 + fixedDoc.ContentsLength2];
				Array.Copy(rawDocument, fixedDoc.ContentsStart1, preparedDocument, 0, fixedDoc.ContentsLength1);
				Array.Copy(rawDocument, fixedDoc.ContentsStart2, preparedDocument, fixedDoc.ContentsLength1, fixedDoc.ContentsLength2);

				// raw document content needed for post processing to reconstruct the document
				return new SignaturePreparationResultCms
				{
					VDictOffset = fixedDoc.VDictOffset,
					ContentsOffsetInVDict = fixedDoc.ContentsStart,
					ContentsLength = fixedDoc.ContentsLength,
					PdfACompliantSignature = currentConfiguration.PdfACompliantSignature,
					SignatureTimestampConfiguration = currentConfiguration.SignatureTimestampConfiguration,
					Data = preparedDocument,
					PreparedDocument = rawDocument
				};
			}
		}

		/// <summary>
		/// Adds twice the encoded size of every CRL, OCSP response and certificate to
		/// ContentsDummyLength; null collections add nothing. For example, two certificates of 1200
		/// and 900 bytes and one CRL of 500 bytes add 2400 + 1800 + 1000 = 5200 bytes.
		/// </summary>
		private void AdjustPlaceholderLengthAccordingToCertificateChain(SignatureCryptographicDataCertificate cred)
		{
			/* Reserve adequate space for the Contents entry:
			 *  -  CRLs consume space
			 *  -  OCSP responses consume space
			 *  -  Certificates consume space.
			 * 
			 * We reserve twice as much space to be generous.
			 */
			byte[] caCRL = null;
			if (cred.CertificateChainCrls != null)
			{
				foreach (var crl in cred.CertificateChainCrls)
				{
					caCRL = crl;
					ContentsDummyLength = ContentsDummyLength + 2 * caCRL.Length;
				}
			}

			if (cred.CertificateChainOcspResponses != null)
			{
				foreach (var ocspResponse in cred.CertificateChainOcspResponses)
				{
					ContentsDummyLength = ContentsDummyLength + 2 * ocspResponse.Length;
				}
			}

			if (cred.CertificateChain != null)
			{
				foreach (var cert in cred.CertificateChain)
				{
					// GetRawCertData returns the DER encoding, which is the form the certificate
					// takes inside the CMS.
					ContentsDummyLength = ContentsDummyLength + 2 * cert.GetRawCertData().Length;
				}
			}
		}

		/// <summary>
		/// Used when the caller builds the CMS itself. The placeholder grows by the caller's
		/// ContentsPlaceholderLength instead of an estimate derived from a certificate chain, and
		/// only the document digest is returned.
		/// </summary>
		public SignaturePreparationResultDocumentHash PrepareSignature(SignaturePreparationConfiguration currentConfiguration, SignatureCryptographicDataCms cred)
		{
			ContentsDummyLength = ContentsDummyLength + cred.ContentsPlaceholderLength;

			var fixedDoc = GetRawDocumentWithContentsPlaceholder(currentConfiguration);
			var rawDocument = fixedDoc.RawDocument;
			var documentHash = CreateDigestFromDocument(fixedDoc, cred.HashAlgorithm);

			// raw document content needed for post processing to reconstruct the document
			return new SignaturePreparationResultDocumentHash
			{
				VDictOffset = fixedDoc.VDictOffset,
				ContentsOffsetInVDict = fixedDoc.ContentsStart,
				ContentsLength = fixedDoc.ContentsLength,
				PdfACompliantSignature = currentConfiguration.PdfACompliantSignature,
				HashAlgorithm = cred.HashAlgorithm,
				SignatureTimestampConfiguration = currentConfiguration.SignatureTimestampConfiguration,
				DocumentHash = documentHash,
				PreparedDocument = rawDocument
			};
		}

		///	<param name="currentConfiguration"></param>
		private RawDocumentWithIndexers GetRawDocumentWithContentsPlaceholder(SignaturePreparationConfiguration currentConfiguration)
		{
			if (currentConfiguration == null)
			{
				throw new ArgumentNullException("currentConfiguration");
			}

			// The biometric and BankID XML are checked before the PDF is opened, so bad input
			// fails before any document work is done.
			if (currentConfiguration.SignatureInformation != null
				&& currentConfiguration.SignatureInformation.EncryptedBiometricSignatureContainer != null
				&& currentConfiguration.SignatureInformation.EncryptedBiometricSignatureContainer.HasData)
			{
				// validate xml before adding it to the signature dictionary, to provide a better error message
				// for the scenario where the data has not been encrypted before being forwarded to this method.
				currentConfiguration.SignatureInformation.EncryptedBiometricSignatureContainer.ValidateXmlForSigning();
			}

			if (!string.IsNullOrWhiteSpace(currentConfiguration.SignatureInformation?.BankIdResponseXml))
			{
				try
				{
					// Parsed only to prove it is well-formed. The string is embedded unchanged
					// further down, and a parse error is rethrown as an ArgumentException with the
					// original exception as its inner exception.
					XElement.Parse(currentConfiguration.SignatureInformation.BankIdResponseXml);
				}
				catch (Exception ex)
				{
					throw new ArgumentException("BankIdResponseXml must be a valid xml string.", ex);
				}
			}

			// The raw document is produced inside this block, so it is taken before the PDFDoc is
			// disposed.
			using (var pdfCore = new PDFDoc(this.DocumentContent, this.DocumentContent.Length))
			{
				// The password must be applied before the document's fields and pages are read.
				SetPassword(pdfCore);

				PdfNetUtils.CheckPreExistingSignatureFieldName(pdfCore, currentConfiguration.ExistingSignatureFieldName, nameof(currentConfiguration.ExistingSignatureFieldName), currentConfiguration.AllowSigningOfLockedDocuments);

				if (currentConfiguration.PadesPart4CompliantSignature)
				{
					// PDFTron takes care about the BasePDFVersion, need to set pades version if required
					Pades.PadesLtv.AddExtensionForPades(pdfCore, 2);
				}

				// Returns the signature dictionary (V) of the field, which already holds Filter,
				// SubFilter and lock information.
				var dict = CreateSignature(currentConfiguration, pdfCore);

				if (!string.IsNullOrEmpty(currentConfiguration.SignatureInformation?.Reason))
				{
					// Reason, Location and ContactInfo are encoded with the base class encoding,
					// while the XML streams below are encoded as UTF-8.
					dict.PutString("Reason", SignatureHandlingBase.Encoding.GetBytes(currentConfiguration.SignatureInformation.Reason));
				}

				if (!string.IsNullOrEmpty(currentConfiguration.SignatureInformation?.Location))
				{
					dict.PutString("Location", SignatureHandlingBase.Encoding.GetBytes(currentConfiguration.SignatureInformation.Location));
				}

				if (!string.IsNullOrEmpty(currentConfiguration.SignatureInformation?.ContactInformation))
				{
					dict.PutString("ContactInfo", SignatureHandlingBase.Encoding.GetBytes(currentConfiguration.SignatureInformation.ContactInformation));
				}

				// A private sub-dictionary that holds the assembly version, optional XML streams,
				// custom fields and batch id.
				var sigContainer = dict.PutDict(SignatureKeywords.SignatureOriginalDocumentContainer);
				sigContainer.PutString(SignatureKeywords.CoreVersion, Assembly.GetExecutingAssembly().GetName().Version.ToString());

				var xmlContainer = currentConfiguration.SignatureInformation?.EncryptedBiometricSignatureContainer;
				if (xmlContainer != null && currentConfiguration.SignatureInformation.EncryptedBiometricSignatureContainer.HasData)
				{
					var xmlAsString = currentConfiguration.SignatureInformation.EncryptedBiometricSignatureContainer.ToXmlDocument().OuterXml;
					// Stored as an indirect stream rather than a string entry in the dictionary.
					sigContainer.Put(SignatureKeywords.BiometricXmlData, pdfCore.CreateIndirectStream(Encoding.UTF8.GetBytes(xmlAsString)));
				}

				if (!string.IsNullOrWhiteSpace(currentConfiguration.SignatureInformation?.BankIdResponseXml))
				{
					sigContainer.Put(SignatureKeywords.BankIdSignatureXmlData, pdfCore.CreateIndirectStream(Encoding.UTF8.GetBytes(currentConfiguration.SignatureInformation.BankIdResponseXml)));
				}

				if (currentConfiguration.SignatureInformation?.CustomFields != null && currentConfiguration.SignatureInformation.CustomFields.Count > 0)
				{
					var sigCustomContainer = sigContainer.PutDict(SignatureKeywords.SignatureCustomContainer);
					// Custom field keys are written as given, so each key becomes an entry name in
					// the custom container.
					foreach (var item in currentConfiguration.SignatureInformation.CustomFields)
					{
						sigCustomContainer.PutString(item.Key, item.Value);
					}
				}

				if (currentConfiguration.SignatureInformation != null && !string.IsNullOrEmpty(currentConfiguration.SignatureInformation.BatchId))
				{
					sigContainer.PutString(SignatureKeywords.BatchId, currentConfiguration.SignatureInformation.BatchId);
				}

				if (currentConfiguration.SignatureInformation != null)
				{
					// The M entry is written only when SignatureInformation exists, using the
					// configured UTC time or, if none is set, the current UTC time.
					var dateString = PdfNetUtils.FormatDateTimeForPdf(currentConfiguration.SignatureInformation.LocalTimeInUtc ?? DateTime.UtcNow);
					dict.PutString("M", dateString);
				}

				/* increase for timestamp */
				if (currentConfiguration.SignatureTimestampConfiguration != null && currentConfiguration.SignatureTimestampConfiguration.TimestampRequester != null)
				{
					// A timestamp is embedded in the same Contents entry, so the placeholder grows
					// by 12000 bytes plus the configured increase. For example, 5200 + 12000 +
					// 2000 gives 19200 reserved bytes.
					ContentsDummyLength = ContentsDummyLength
														+ 12000
														+ currentConfiguration.SignatureTimestampConfiguration.TimestampPlaceholderIncreaseInBytes;
				}

				SdkLogging.Log("Reserved bytes for the pkcs7 signature: " + ContentsDummyLength);

				// Calls the base overload, which serializes the document with the placeholder and
				// reports its offsets.
				return GetRawDocumentWithContentsPlaceholder(pdfCore, dict);
			}
		}

		// Create the digest from the document bytes, taking into account, that we do not include the Contents placeholder.
		private static byte[] CreateDigestFromDocument(RawDocumentWithIndexers fixedDoc, Digest.DigestAlgorithms hashAlgorithm)
		{
			var raw = fixedDoc.RawDocument;

			Digest digester = new Digest(hashAlgorithm);
			// The first update covers the bytes before the placeholder and the second the bytes
			// after it; DoFinal returns the digest of both together.
			digester.BlockUpdate(raw, fixedDoc.ContentsStart1, fixedDoc.ContentsLength1);
			digester.BlockUpdate(raw, fixedDoc.ContentsStart2, fixedDoc.ContentsLength2);
			return digester.DoFinal();
		}

		private static Annot GetSignatureAnnot(Field field, SignaturePreparationConfiguration configuration, PDFDoc doc)
		{
			// case A: Use and existing signature field
			var sigAnnot = new Annot(field.GetSDFObj());
			// Thrown when the field's object cannot be used as an annotation.
			if (!sigAnnot.IsValid())
			{
				throw new ApplicationException("No annot for signature field found!");
			}

			return sigAnnot;
		}

		///	Create a new signature field
		private static Annot GetNewSignatureAnnot(SignaturePreparationConfiguration configuration, PDFDoc doc)
		{
			// add signature annotation into page
			int pageNumber = 1;
			// Defaults to page 1; a page of -1 selects the last page. In a 5-page document, -1
			// becomes 5, while 0 or 6 throws PdfPageDoesNotExistException.
			if (configuration.SignatureLocation != null)
			{
				pageNumber = configuration.SignatureLocation.Page;
				if (pageNumber == -1)
				{
					pageNumber = doc.GetPageCount();
				}
			}

			if (pageNumber < 1 || pageNumber > doc.GetPageCount())
			{
				throw new PdfPageDoesNotExistException(pageNumber);
			}

			// When no field name is configured, a new GUID string is used as the field name.
			return SignatureHandlingBase.CreateSignatureAnnot(
							doc,
							pageNumber,
							string.IsNullOrEmpty(configuration.ExistingSignatureFieldName) ? Guid.NewGuid().ToString()
							: configuration.ExistingSignatureFieldName,
							configuration.SignatureLocation);
		}

		///	<param name="isInvisible">true for an invisible signature</param>
		///	<param name="currentConfiguration"></param>
		///	<param name="doc"></param>
		///	<param name="xRot"></param>
		///	<param name="yRot"></param>
		///	<param name="pagesLimitLeft"></param>
		///	<param name="pagesLimitTop"></param>
		private void DrawAnnot(bool isInvisible, Annot sigAnnot, SignaturePreparationConfiguration currentConfiguration, PDFDoc doc, double xRot, double yRot, double pagesLimitLeft, double pagesLimitTop)
		{
			// A visible signature needs an image. An invisible one gets an empty appearance only
			// in PDF/A mode; otherwise no appearance is set.
			if (!isInvisible)
			{
				if (currentConfiguration.SignatureInformation?.SignatureAppearanceImage == null)
				{
					throw new ArgumentException("No image provided for visible signature!");
				}

				var bBox = sigAnnot.GetRect();
				// The offsets and scale factors computed by CreateSignature for certified
				// documents are passed here, so the image is drawn inside the original field
				// rectangle.
				using (var imageAppearance =
							 PdfNetUtils.CreateImageAppearance(
									doc,
									PdfNetUtils.FindPageForAnnot(doc, sigAnnot).GetRotation(),
									currentConfiguration.SignatureInformation.SignatureAppearanceImage,
									currentConfiguration.PdfACompliantSignature,
									true,
									bBox.Width(),
									bBox.Height(),
									_tempFileDirectory,
									xRot,
									yRot,
									pagesLimitLeft,
									pagesLimitTop))
				{
					sigAnnot.SetAppearance(imageAppearance, Annot.AnnotationState.e_normal);
				}
			}
			else if (currentConfiguration.PdfACompliantSignature)
			{
				using (var pdfACompliantInvisibleSignatureAppearance = PdfNetUtils.CreateInvisibleImageAppearance(doc))
				{
					sigAnnot.SetAppearance(pdfACompliantInvisibleSignatureAppearance, Annot.AnnotationState.e_normal);
				}
			}
		}

		///	<param name="currentConfiguration">configuration of the signature</param>
		///	<param name="doc"></param>
		private Obj CreateSignature(SignaturePreparationConfiguration currentConfiguration, PDFDoc doc)
		{
			// The defaults describe an invisible signature with no offset and a scale of 1, which
			// CreateSignature changes only for existing fields.
			var isInvisible = true;
			Field field = null;
			double xRot = 0;
			double yRot = 0;
			double xLimit = 1;
			double yLimit = 1;
			Annot sigAnnot = null;

			try
			{
				if (!string.IsNullOrEmpty(currentConfiguration.ExistingSignatureFieldName))
				{
					field = doc.GetField(currentConfiguration.ExistingSignatureFieldName);
				}

				// Case A: an existing field is always drawn as visible.
				if (field != null)
				{
					// In certification case we don't change signature flags and setting them might actually create a new signature again. 
					// in case we are having Adobe signatures prior to that, we must not touch the signature flags in any way
					if (!PdfNetUtils.IsSignedWithAdobe(doc))
					{
						PdfNetUtils.SetSigFlags(doc, true);
					}

					isInvisible = false;
					sigAnnot = GetSignatureAnnot(field, currentConfiguration, doc);

					var cfgSigRect = currentConfiguration.SignatureLocation;

					if (cfgSigRect != null)
					{
						var sigPage = PdfNetUtils.FindPageForAnnot(doc, sigAnnot);
						var sigRect = GetSignatureRect(sigPage, cfgSigRect);

						// In a certified document the field rectangle is kept. The requested
						// rectangle must lie within the original one widened by 2 on each side,
						// and the image is shifted and scaled inside it instead.
						if (PdfNetUtils.IsCertified(doc))
						{
							using (var origSigRect = sigAnnot.GetRect())
							using (var inflateRect = new Rect(origSigRect.x1, origSigRect.y1, origSigRect.x2, origSigRect.y2))
							{
								inflateRect.Inflate(2);
								if (inflateRect.Contains(sigRect.x1, sigRect.y1) && inflateRect.Contains(sigRect.x2, sigRect.y2))
								{
									// For example, original (100,100)-(300,200) and requested
									// (110,120)-(210,170) give xRot 10, yRot 20, xLimit 100/200 =
									// 0.5 and yLimit 50/100 = 0.5.
									xRot = sigRect.x1 - origSigRect.x1;
									yRot = sigRect.y1 - origSigRect.y1;
									xLimit = sigRect.Width() / origSigRect.Width();
									yLimit = sigRect.Height() / origSigRect.Height();
								}
								else
								{
									throw new CertifiedDocumentException("In certified signature mode it is not allowed to set the signature outside the signature field!");
								}
							}
						}
						else
						{
							// Outside certification the annotation itself is moved to the
							// requested rectangle.
							sigAnnot.SetRect(sigRect);
						}
					}
				}
				else
				{
					// A new field is visible only when a location is configured.
					if (currentConfiguration.SignatureLocation != null)
					{
						isInvisible = false;
					}

					// case B: Create a new signature field:
					sigAnnot = GetNewSignatureAnnot(currentConfiguration, doc);
				}

				DrawAnnot(isInvisible, sigAnnot, currentConfiguration, doc, xRot, yRot, xLimit, yLimit);

				var v = GenerateVDict(
						 sigAnnot,
						 doc,
						 PDF_SigningStandardizedFilter,
						 currentConfiguration.PadesPart4CompliantSignature ? PadesSubfilterPart4 : PAdES_SubFilter_KEY);

				var annotObj = sigAnnot.GetSDFObj();

				// The configured lock takes precedence; without one, any lock already on the field
				// is used. Only a configured lock is written to the field, while the merged lock
				// is applied to the signature dictionary.
				PdfSignatureLock mergedLock = currentConfiguration.PdfSignatureLock;

				if (mergedLock == null)
				{
					mergedLock = PdfSignatureLock.FromExistingField(annotObj);
				}

				currentConfiguration.PdfSignatureLock?.AddToField(annotObj, doc);

				PdfSignatureLock.HandleLockDictionary(mergedLock, doc, v);

				return v;
			}
			finally
			{
				// Only the annotation wrapper is disposed; the returned dictionary remains part of
				// the document.
				sigAnnot?.Dispose();
			}
		}
	}
}

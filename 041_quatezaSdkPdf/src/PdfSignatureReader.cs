/*
 * Reads the signature fields of a PDF held in memory and verifies them, building one
 * PdfVerificationResult per field. Each public entry point opens the document from bytes and a
 * password, finds its signature fields and passes each one to VerifySignature. VerifySignature
 * parses the field dictionary, rebuilds the signed bytes from the byte range and picks a PKCS#7
 * check based on the filter name. Reason, location, custom fields, biometric pen data and XML
 * response streams are then read from the signature value, and revocation data from the document
 * security store is merged in. VerifyAllSignatures sorts its results by signed-data length, and
 * GetPadesLevel relies on that order. Every member is static, and no state is shared between
 * calls.
 */
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using pdftron.Filters;
using pdftron.PDF;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk;
using quateza.Sdk.Certificate;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Pdf;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfDocument;
using quateza.Sdk.Pdf.PdfSignature.Pades;
using quateza.Sdk.Pdf.PdfVerification;
using quateza.Sdk.Signing.Certificates;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Signing.Common.Verification.Timestamp;
using quateza.Sdk.Signing.Pkcs7;
using quateza.Sdk.Utilities.Encoding;
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.Utilities.Xml;

internal sealed partial class PdfSignatureReader
{
	/// <summary>
	/// Turns a PDF string object into text by checking its leading byte-order mark. For example,
	/// bytes FE FF 00 41 drop the two-byte mark and become "A" read as big-endian UTF-16. A size-0
	/// object or an empty buffer gives an empty string.
	/// </summary>
	private static string GetStringValue(Obj val)
	{
		if (val.Size() == 0)
		{
			return string.Empty;
		}
		byte[] buffer = val.GetBuffer();
		int length = buffer.Length;
		if (length == 0)
		{
			return string.Empty;
		}
		// The marks are only checked when there are more than two bytes. A buffer holding nothing
		// but a two-byte mark falls through to UTF-8.
		if (length > 2)
		{
			if (buffer[0] == 254 && buffer[1] == 255)
			{
				byte[] textBytes = new byte[length - 2];
				Array.Copy(buffer, 2, textBytes, 0, length - 2);
				return System.Text.Encoding.BigEndianUnicode.GetString(textBytes);
			}
			// FF FE counts as UTF-16 little-endian only when the third byte is nonzero. The FF FE
			// 00 00 pattern is left for the four-byte UTF-32 branch below.
			if (buffer[0] == 255 && buffer[1] == 254 && buffer[2] != 0)
			{
				byte[] textBytes = new byte[length - 2];
				Array.Copy(buffer, 2, textBytes, 0, length - 2);
				return System.Text.Encoding.Unicode.GetString(textBytes);
			}
			if (length > 4 && buffer[0] == 255 && buffer[1] == 254 && buffer[2] == 0 && buffer[3] == 0)
			{
				byte[] textBytes = new byte[length - 4];
				Array.Copy(buffer, 4, textBytes, 0, length - 4);
				return System.Text.Encoding.UTF32.GetString(textBytes);
			}
		}
		// Input with no recognised mark, or with a mark whose pattern fits none of the branches
		// above, is read as UTF-8 over the whole buffer, mark bytes included.
		return System.Text.Encoding.UTF8.GetString(buffer);
	}

	/// <summary>
	/// Expects an iterator positioned on an entry of the signature value. If that entry is a
	/// dictionary, it looks up a nested container and collects that container's string entries as
	/// name/text pairs. It returns an empty list when the entry, the nested container or any string
	/// entries are missing.
	/// </summary>
	private static List<KeyValuePair<string, string>> GetCustomFields(DictIterator sigDictItr)
	{
		List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
		if (sigDictItr.HasNext() && sigDictItr.Value().IsDict())
		{
			DictIterator dictIterator = sigDictItr.Value().Find(ResourceStrings.GetString(-469339372));
			if (dictIterator.HasNext() && dictIterator.Value().IsContainer())
			{
				dictIterator = dictIterator.Value().GetDictIterator();
				while (dictIterator.HasNext())
				{
					// Non-string entries, such as numbers or nested dictionaries, are skipped, so
					// only text values become custom fields.
					if (dictIterator.Value().IsString())
					{
						string name = dictIterator.Key().GetName();
						string stringValue = PdfSignatureReader.GetStringValue(dictIterator.Value());
						list.Add(new KeyValuePair<string, string>(name, stringValue));
					}
					// The iterator is advanced whether or not the entry was kept. Without this
					// step the loop would never end.
					dictIterator.Next();
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Reads the whole stream behind the given object and returns it as UTF-8 text. It returns null
	/// when the object is null or is not a stream.
	/// </summary>
	private static string ParseBankIdXml(Obj sigDictionary)
	{
		if (sigDictionary != null && sigDictionary.IsStream())
		{
			using (FilterReader filterReader = new FilterReader(sigDictionary.GetRawStream(true)))
			{
				byte[] array = new byte[1024];
				using (MemoryStream memoryStream = new MemoryStream())
				{
					int count;
					// Reads 1024 bytes at a time until Read returns 0, appending each chunk, so
					// streams of any length are collected in full.
					while ((count = filterReader.Read(array)) != 0)
					{
						memoryStream.Write(array, 0, count);
					}
					return System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Finds pen-signature data in a signature value dictionary and returns it as bytes, together
	/// with an optional certificate and a version tag that says how the text was encoded. It tries
	/// a nested dictionary first and then the top-level keys. If nothing usable is found, it
	/// returns an empty BiometricData.
	/// </summary>
	private static BiometricData GetBioData(Obj sigDictValue)
	{
		X509Certificate2 certificate = null;
		EncryptedPenSigVersions encryptedPenSigVersions = EncryptedPenSigVersions.SignatureDataContainer;
		string value = string.Empty;
		DictIterator moaIterator = sigDictValue.Find(ResourceStrings.GetString(-469349182));
		if (moaIterator.HasNext())
		{
			Obj obj = moaIterator.Value();
			DictIterator signatureValueIterator = obj.Find(ResourceStrings.GetString(-469337276));
			DictIterator penSignatureIterator = obj.Find(ResourceStrings.GetString(-469337255));
			DictIterator encPenSignatureIterator = obj.Find(ResourceStrings.GetString(-469337244));
			// The XML stream is read first, but a string entry under signatureValueIterator's key
			// replaces it when that entry is present.
			value = PdfSignatureReader.ParseBankIdXml(obj.FindObj(ResourceStrings.GetString(-469349146)));
			if (signatureValueIterator.HasNext() && signatureValueIterator.Value().IsString())
			{
				value = System.Text.Encoding.UTF8.GetString(signatureValueIterator.Value().GetBuffer());
			}
			if (!string.IsNullOrEmpty(value))
			{
				// When the text contains any of the six markers, it is handled as an XML container
				// and tagged EncContainer. Otherwise it is handled as a hex string, and a
				// certificate entry is read when one exists.
				if (value.Contains(ResourceStrings.GetString(-469338169)) || value.Contains(ResourceStrings.GetString(-469338608)) || value.Contains(ResourceStrings.GetString(-469338569)) || value.Contains(ResourceStrings.GetString(-469337229)) || value.Contains(ResourceStrings.GetString(-469338134)) || value.Contains(ResourceStrings.GetString(-469339984)))
				{
					SafeXmlDocument.FromString(value, false);
					encryptedPenSigVersions = EncryptedPenSigVersions.EncContainer;
				}
				else
				{
					DictIterator certificateIterator = obj.Find(ResourceStrings.GetString(-469337202));
					if (certificateIterator.HasNext())
					{
						// The certificate is loaded with EphemeralKeySet, so no key material is
						// saved to a key store while the certificate is parsed.
						certificate = CertificateHelper.ParseCertificate(certificateIterator.Value().GetBuffer(), null, X509KeyStorageFlags.EphemeralKeySet);
					}
					encryptedPenSigVersions = EncryptedPenSigVersions.SigString;
				}
			}
			else if (penSignatureIterator.HasNext())
			{
				value = System.Text.Encoding.UTF8.GetString(penSignatureIterator.Value().GetBuffer());
				encryptedPenSigVersions = EncryptedPenSigVersions.SigString;
			}
			else if (encPenSignatureIterator.HasNext())
			{
				value = System.Text.Encoding.UTF8.GetString(encPenSignatureIterator.Value().GetBuffer());
				encryptedPenSigVersions = EncryptedPenSigVersions.SigString;
			}
		}
		// Fallback: when the nested dictionary gives no text, the same pen-signature key and then
		// the encrypted-pen key are tried directly on the outer dictionary.
		if (string.IsNullOrEmpty(value))
		{
			DictIterator fallbackPenIterator = sigDictValue.Find(ResourceStrings.GetString(-469337255));
			if (fallbackPenIterator.HasNext())
			{
				value = System.Text.Encoding.UTF8.GetString(fallbackPenIterator.Value().GetBuffer());
				encryptedPenSigVersions = EncryptedPenSigVersions.SigString;
			}
		}
		if (string.IsNullOrEmpty(value))
		{
			DictIterator fallbackEncPenIterator = sigDictValue.Find(ResourceStrings.GetString(-469337244));
			if (fallbackEncPenIterator.HasNext())
			{
				value = System.Text.Encoding.UTF8.GetString(fallbackEncPenIterator.Value().GetBuffer());
				encryptedPenSigVersions = EncryptedPenSigVersions.SigString;
			}
		}
		if (!string.IsNullOrEmpty(value))
		{
			// EncContainer text is stored as UTF-32 bytes, and every other kind is hex-decoded.
			// ParseSignatureField reverses this with UTF32.GetString or ToHexString to rebuild the
			// text.
			byte[] array = (encryptedPenSigVersions == EncryptedPenSigVersions.EncContainer) ? System.Text.Encoding.UTF32.GetBytes(value) : HexEncoding.HexStringToBytes(value);
			// If the hex string gives back null or no bytes, the result is an empty BiometricData
			// rather than one holding an empty array.
			if (array != null && array.Length != 0)
			{
				return new BiometricData(array, certificate, encryptedPenSigVersions);
			}
		}
		return new BiometricData();
	}

	/// <summary>
	/// Builds a ParsedSignatureField from a form field's dictionary: its name, flags, page,
	/// rectangle, signed state, biometric data and extra string properties. It returns null when
	/// the field's annotation is invalid or is not on any page, and VerifySignature depends on
	/// this. Rendering the signature image is optional because it is costly.
	/// </summary>
	internal static ParsedSignatureField ParseSignatureField(PDFDoc doc, Field field, bool parseSignatureImage)
	{
		Obj fieldObj = field.GetSDFObj();
		using (Annot annot = new Annot(fieldObj))
		{
			if (!annot.IsValid())
			{
				return null;
			}
			Page page = PdfUtilities.GetAnnotationPage(doc, annot);
			if (page == null)
			{
				return null;
			}
			ParsedSignatureField parsedSignatureField = new ParsedSignatureField();
			parsedSignatureField.Name = (field.GetName() ?? string.Empty);
			parsedSignatureField.Signed = false;
			parsedSignatureField.IsRequired = field.GetFlag(Field.Flag.e_required);
			parsedSignatureField.IsReadonly = field.GetFlag(Field.Flag.e_read_only);
			// Position defaults to empty points and keeps them when the dictionary has no
			// rectangle array.
			parsedSignatureField.PositionLowerLeft = PointD.Empty;
			parsedSignatureField.PositionUpperRight = PointD.Empty;
			parsedSignatureField.PositionPage = page.GetIndex();
			DictIterator fieldIterator = fieldObj.GetDictIterator();
			// Each entry of the field dictionary is visited once, in dictionary order. The
			// matching branch depends on both the key name and the value type.
			while (fieldIterator.HasNext())
			{
				Obj key = fieldIterator.Key();
				if (key.IsName())
				{
					string name = key.GetName();
					Obj entryValue = fieldIterator.Value();
					// A container value under this key means the field holds a signature value, so
					// the field is marked signed and the value is inspected for biometric data and
					// custom fields.
					if (entryValue.IsContainer() && name.Equals(ResourceStrings.GetString(-469345545)))
					{
						parsedSignatureField.Signed = true;
						if (parseSignatureImage)
						{
							parsedSignatureField.SignatureImage = PdfUtilities.RenderAnnotToBitmap(doc, annot);
						}
						DictIterator dictIterator = entryValue.Find(ResourceStrings.GetString(-469349182));
						// Biometric data and custom fields are read only when the nested entry is
						// a dictionary. This is the same entry that GetBioData and GetCustomFields
						// look up inside.
						if (dictIterator.HasNext() && dictIterator.Value().IsDict())
						{
							BiometricData bioData = PdfSignatureReader.GetBioData(entryValue);
							if (bioData.EncryptedPenSignature != null)
							{
								parsedSignatureField.BioData = ((bioData.PenSignatureVersion == EncryptedPenSigVersions.EncContainer) ? System.Text.Encoding.UTF32.GetString(bioData.EncryptedPenSignature) : HexEncoding.ToHexString(bioData.EncryptedPenSignature));
							}
							if (bioData.EncryptionCertificate != null)
							{
								parsedSignatureField.BioDataCertificateInfo = Convert.ToBase64String(bioData.EncryptionCertificate.RawData);
							}
							foreach (KeyValuePair<string, string> keyValuePair in PdfSignatureReader.GetCustomFields(dictIterator))
							{
								parsedSignatureField.SetProperty(keyValuePair.Key, keyValuePair.Value);
							}
						}
					}
					else if (entryValue.IsArray() && name.Equals(ResourceStrings.GetString(-469337188)))
					{
						// Corners are sorted with Min and Max, so corner order in the array does
						// not matter. For example, [200, 100, 50, 300] becomes lower-left (50,100)
						// and upper-right (200,300). The array is read at indices 0 to 3.
						using (Rect rect = new Rect(Math.Min(entryValue.GetAt(0).GetNumber(), entryValue.GetAt(2).GetNumber()), Math.Min(entryValue.GetAt(1).GetNumber(), entryValue.GetAt(3).GetNumber()), Math.Max(entryValue.GetAt(0).GetNumber(), entryValue.GetAt(2).GetNumber()), Math.Max(entryValue.GetAt(1).GetNumber(), entryValue.GetAt(3).GetNumber())))
						{
							// The rectangle is converted to unrotated page space using the page's
							// rotation before the corners are stored.
							using (Rect unrotatedRect = PdfUtilities.ToUnrotatedRect(rect, page))
							{
								parsedSignatureField.PositionLowerLeft = new PointD(unrotatedRect.x1, unrotatedRect.y1);
								parsedSignatureField.PositionUpperRight = new PointD(unrotatedRect.x2, unrotatedRect.y2);
							}
						}
					}
					else if (entryValue.IsString() && !quateza.Sdk.Pdf.SignatureField.IsDefaultProperty(name) && !parsedSignatureField.HasProperty(name))
					{
						parsedSignatureField.SetProperty(name, PdfSignatureReader.GetStringValue(entryValue));
					}
				}
				fieldIterator.Next();
			}
			return parsedSignatureField;
		}
	}

	/// <summary>
	/// Verifies one signature field, found by its full name. It throws
	/// SignatureDoesNotExistException when the field is missing, invalid or not a signature field.
	/// If VerifySignature returns null, for example for a field not placed on any page, that null
	/// is returned unchanged.
	/// </summary>
	public static PdfVerificationResult VerifySignatureField(byte[] pdfInputData, string password, string sigName)
	{
		using (PDFDoc pdfdoc = PdfUtilities.OpenPdfDocument(pdfInputData, password))
		{
			Field field = pdfdoc.GetField(sigName);
			if (field != null && field.IsValid())
			{
				Field.Type type = field.GetType();
				if (type.Equals(Field.Type.e_signature))
				{
					return PdfSignatureReader.VerifySignature(pdfInputData, pdfdoc, field);
				}
			}
			throw new SignatureDoesNotExistException(sigName);
		}
	}

	/// <summary>
	/// Verifies the named field and copies out the signer and timestamp certificates and their
	/// chains. Any missing value becomes an empty X509Certificate2 or an empty collection, so
	/// callers always get non-null members.
	/// </summary>
	public static SignatureCertificateInformation GetSignerCertificateInfo(byte[] pdfInputData, string password, string sigName)
	{
		PdfVerificationResult pdfVerificationResult = PdfSignatureReader.VerifySignatureField(pdfInputData, password, sigName);
		return new SignatureCertificateInformation
		{
			SigningCertificate = (((pdfVerificationResult.SigningCertificateInformation != null) ? pdfVerificationResult.SigningCertificateInformation.ValidatedCertificate : null) ?? new X509Certificate2()),
			SigningCertificateRootCertificateChain = (((pdfVerificationResult.SigningCertificateInformation != null) ? pdfVerificationResult.SigningCertificateInformation.RootCertificateChain : null) ?? new X509Certificate2Collection()),
			TimestampSigningCertificate = (((pdfVerificationResult.TimeTrustState != null) ? pdfVerificationResult.TimeTrustState.TimeServerSigningCertificate : null) ?? new X509Certificate2()),
			TimestampSigningCertificateChain = (((pdfVerificationResult.TimeTrustState != null) ? pdfVerificationResult.TimeTrustState.RootCertificateChain : null) ?? new X509Certificate2Collection())
		};
	}

	/// <summary>
	/// Verifies every signature field in the document, merges revocation data from the security
	/// store, applies the certification level, and returns the results sorted by signed-data
	/// length.
	/// </summary>
	public static List<PdfVerificationResult> VerifyAllSignatures(byte[] pdfInputData, string password)
	{
		List<PdfVerificationResult> verificationResults = new List<PdfVerificationResult>();
		using (PDFDoc pdfdoc = PdfUtilities.OpenPdfDocument(pdfInputData, password))
		{
			FieldIterator fieldIterator = pdfdoc.GetFieldIterator();
			while (fieldIterator.HasNext())
			{
				Field field = fieldIterator.Current();
				// The iterator is moved forward before the field is processed, so any later early
				// exit from this iteration cannot stall the loop.
				fieldIterator.Next();
				if (field.IsValid())
				{
					Field.Type type = field.GetType();
					if (type.Equals(Field.Type.e_signature))
					{
						PdfVerificationResult pdfVerificationResult = PdfSignatureReader.VerifySignature(pdfInputData, pdfdoc, field);
						// Fields not placed on a page, or with no value, give null and are left
						// out of the list.
						if (pdfVerificationResult != null)
						{
							verificationResults.Add(pdfVerificationResult);
						}
					}
				}
			}
			try
			{
				// A failure while merging security-store data is only logged. The verification
				// results are still returned without that data.
				PadesLtv.AddCertificateInformationFromDSS(pdfdoc, verificationResults);
			}
			catch (Exception ex)
			{
				SdkLogging.Log(string.Format(ResourceStrings.GetString(-469337175), ex), null);
			}
			// The certification level is only applied when there is more than one signature. If
			// the document is certified with no changes allowed, every result is marked invalid,
			// because the extra signatures changed the certified document.
			if (verificationResults.Count > 1)
			{
				CertificationLevels certificationLevels = PdfUtilities.GetCertificationLevel(pdfdoc);
				if (certificationLevels != CertificationLevels.Unknown)
				{
					foreach (PdfVerificationResult pdfVerificationResult2 in verificationResults)
					{
						if (certificationLevels == CertificationLevels.NoChangesAllowed)
						{
							pdfVerificationResult2.Integrity = SignatureIntegrity.INVALID;
						}
						pdfVerificationResult2.Certified = true;
					}
				}
			}
		}
		// Results are sorted in ascending order of OriginalDataLength. Results built here receive
		// the signed byte count, or -1 for unsupported filters, so those sort first.
		verificationResults.Sort(new Comparison<PdfVerificationResult>(PdfSignatureReader.SortVerificationResultsByLength));
		return verificationResults;
	}

	/// <summary>
	/// Reports whether the bytes carry a signature. The data is read as Latin-1 text with trailing
	/// whitespace trimmed. If it ends with the marker string, the answer is false. Otherwise, or
	/// when reading the text throws, the answer comes from the PKCS#7 check.
	/// </summary>
	public static bool IsSigned(byte[] data)
	{
		bool result;
		try
		{
			if (SignatureFieldBase.Latin1Encoding.GetString(data).TrimEnd(new char[0]).EndsWith(ResourceStrings.GetString(-469337129)))
			{
				result = false;
			}
			else
			{
				result = Pkcs7Verifier.IsSignedWithPkcs7(data);
			}
		}
		catch
		{
			result = Pkcs7Verifier.IsSignedWithPkcs7(data);
		}
		return result;
	}

	/// <summary>
	/// Reads the document security store once and adds its revocation data to each result. Any
	/// exception is logged and not rethrown, so verification can go on without this data.
	/// </summary>
	private static void AddCertificateInformationFromDss(PDFDoc doc, List<PdfVerificationResult> verificationResults)
	{
		try
		{
			LongTermValidationInformation dssDictionary = new PadesLtv(doc).GetDssDictionary();
			foreach (PdfVerificationResult verificationResult in verificationResults)
			{
				CertificateRevocationChecker.AddRevocationInformationFromDssDictionary(verificationResult, dssDictionary);
			}
		}
		catch (Exception ex)
		{
			SdkLogging.Log(ResourceStrings.GetString(-469337119), ex);
		}
	}

	/// <summary>
	/// Verifies one signature field. It returns null when the field is on no page or has no value.
	/// When the filter is not supported, it returns an INDETERMINATE result with length -1 and an
	/// empty certificate result.
	/// </summary>
	private static PdfVerificationResult VerifySignature(byte[] fileData, PDFDoc doc, Field field)
	{
		PdfVerificationResult pdfVerificationResult = null;
		// The field is parsed without rendering an image. This happens before the visibility
		// check, but a field with no page returns null from both steps.
		ParsedSignatureField parsedSignatureField = PdfSignatureReader.ParseSignatureField(doc, field, false);
		if (!PdfSignatureReader.IsVisibleSignature(doc, field))
		{
			return null;
		}
		Obj value = field.GetValue();
		if (value != null)
		{
			string filter = value.FindObj(ResourceStrings.GetString(-469348636))?.GetName();
			// Four filter names go to the byte-range based verification. Any other name, including
			// a missing one, leads to an INDETERMINATE result.
			if (filter != null && (filter.Equals(ResourceStrings.GetString(-469339529)) || filter.Equals(ResourceStrings.GetString(-469337581)) || string.Equals(filter, ResourceStrings.GetString(-469350119)) || string.Equals(filter, ResourceStrings.GetString(-469339503))))
			{
				pdfVerificationResult = PdfSignatureReader.VerifyNonAdobePpkliteSignature(fileData, value, filter, parsedSignatureField);
			}
			else
			{
				pdfVerificationResult = new PdfVerificationResult(filter, SignatureIntegrity.INDETERMINATE, parsedSignatureField, -1)
				{
					SigningCertificateInformation = new CertificateValidationResult()
				};
			}
			// Reason, location and remarks already set by the PKCS#7 result are kept. The
			// dictionary entries only fill in values that are empty.
			if (string.IsNullOrEmpty(pdfVerificationResult.Reason))
			{
				pdfVerificationResult.Reason = value.FindObj(ResourceStrings.GetString(-469349228))?.GetAsPDFText();
			}
			if (string.IsNullOrEmpty(pdfVerificationResult.Location))
			{
				pdfVerificationResult.Location = value.FindObj(ResourceStrings.GetString(-469349213))?.GetAsPDFText();
			}
			if (string.IsNullOrEmpty(pdfVerificationResult.Remarks))
			{
				pdfVerificationResult.Remarks = value.FindObj(ResourceStrings.GetString(-469349200))?.GetAsPDFText();
			}
			pdfVerificationResult.BiometricData = PdfSignatureReader.GetBioData(value);
			// The nested dictionary that GetBioData reads also supplies custom fields, the
			// display-name pair, a batch id and an XML response stream.
			DictIterator dictIterator = value.Find(ResourceStrings.GetString(-469349182));
			if (dictIterator.HasNext())
			{
				foreach (KeyValuePair<string, string> item in PdfSignatureReader.GetCustomFields(dictIterator))
				{
					pdfVerificationResult.CustomFields.Add(item);
				}
				Obj obj = dictIterator.Value();
				string firstValue = string.Empty;
				DictIterator firstValueIterator = obj.Find(ResourceStrings.GetString(-469337559));
				if (firstValueIterator.HasNext())
				{
					firstValue = firstValueIterator.Value().GetAsPDFText();
				}
				string secondValue = string.Empty;
				DictIterator secondValueIterator = obj.Find(ResourceStrings.GetString(-469337540));
				if (secondValueIterator.HasNext())
				{
					secondValue = secondValueIterator.Value().GetAsPDFText();
				}
				// Either half of the display-name pair stays an empty string when its entry is
				// missing.
				pdfVerificationResult.DisplayNameValues = new KeyValuePair<string, string>(firstValue, secondValue);
				Obj batchIdObj = obj.FindObj(ResourceStrings.GetString(-469339351));
				if (batchIdObj != null && batchIdObj.IsString())
				{
					pdfVerificationResult.BatchId = batchIdObj.GetAsPDFText();
				}
				pdfVerificationResult.BankIdResponseXml = PdfSignatureReader.ParseBankIdXml(obj.FindObj(ResourceStrings.GetString(-469339391)));
			}
			// Revocation data from the security store is added for this result alone, so results
			// from VerifySignatureField get it as well.
			PdfSignatureReader.AddCertificateInformationFromDss(doc, new List<PdfVerificationResult>
			{
				pdfVerificationResult
			});
		}
		return pdfVerificationResult;
	}

	private static bool IsVisibleSignature(PDFDoc doc, Field field)
	{
		using (Annot annot = new Annot(field.GetSDFObj()))
		{
			using (Annot annot2 = new Annot(annot))
			{
				if (PdfUtilities.GetAnnotationPage(doc, annot2) == null)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Rebuilds the signed bytes from the ByteRange pairs, checks the signature for the given
	/// filter, then fills in signing time and notes whether more data follows the signature. It
	/// throws when ByteRange has an odd number of values, when no bytes are collected, or when the
	/// contents entry is missing.
	/// </summary>
	private static PdfVerificationResult VerifyNonAdobePpkliteSignature(byte[] fileData, Obj valueObj, string filter, ParsedSignatureField parsedSignatureField)
	{
		PdfVerificationResult pdfVerificationResult = null;
		byte[] signedData = null;
		bool byteRangeExceedsFile = false;
		bool dataFollowsSignature = false;
		DictIterator byteRangeIterator = valueObj.Find(ResourceStrings.GetString(-469345537));
		if (byteRangeIterator.HasNext())
		{
			int byteRangeSize = byteRangeIterator.Value().Size();
			if (byteRangeSize % 2 != 0)
			{
				throw new ApplicationException(string.Format(ResourceStrings.GetString(-469337515), byteRangeSize));
			}
			using (MemoryStream memoryStream = new MemoryStream())
			{
				int i;
				// ByteRange is read as offset/length pairs. For example, [0, 1000, 5000, 2000] in
				// an 8000-byte file collects 3000 bytes, skipping the signature contents that sit
				// between the two ranges.
				for (i = 0; i < byteRangeSize; i += 2)
				{
					int offset = (int)byteRangeIterator.Value().GetAt(i).GetNumber();
					int length = (int)byteRangeIterator.Value().GetAt(i + 1).GetNumber();
					// A range reaching past the end of the file sets the flag and stops the loop,
					// keeping only the earlier ranges. In a 6500-byte file, 5000+2000 goes past
					// the end, so only the first 1000 bytes are kept.
					if (offset + length > fileData.Length)
					{
						byteRangeExceedsFile = true;
						break;
					}
					if (fileData.Length != 0)
					{
						byte[] fileCopy = new byte[fileData.Length];
						fileData.CopyTo(fileCopy, 0);
						memoryStream.Write(fileCopy, offset, length);
					}
					// Only the last pair is checked. In the 8000-byte example its end is 7000, so
					// data follows the signature, which means a later revision was appended.
					if (i == byteRangeSize - 2)
					{
						dataFollowsSignature = (offset + length < fileData.Length);
					}
				}
				signedData = memoryStream.ToArray();
			}
		}
		// An empty ByteRange, or a first range that already goes past the end, leaves no signed
		// bytes and throws.
		if (signedData == null || signedData.Length == 0)
		{
			throw new ApplicationException(ResourceStrings.GetString(-469337473));
		}
		// The contents buffer is read before the out-of-range check, so a missing contents entry
		// throws even when the result would be INVALID.
		byte[] rawBuffer = PdfSignatureReader.GetRawBuffer(valueObj);
		if (byteRangeExceedsFile)
		{
			pdfVerificationResult = new PdfVerificationResult(filter, SignatureIntegrity.INVALID, parsedSignatureField, signedData.Length)
			{
				SigningCertificateInformation = new CertificateValidationResult()
			};
		}
		else if (filter.Equals(ResourceStrings.GetString(-469337581)))
		{
			pdfVerificationResult = PdfSignatureReader.VerifyAdobePpkliteSignature(rawBuffer, byteRangeExceedsFile, signedData, filter, parsedSignatureField);
		}
		else if (string.Equals(filter, ResourceStrings.GetString(-469350119)))
		{
			pdfVerificationResult = PdfSignatureReader.VerifyBvrl2Signature(rawBuffer, signedData, filter, parsedSignatureField);
		}
		else
		{
			// Other supported filters are checked as detached PKCS#7 over the collected bytes, and
			// only the first signer's result is used.
			Pkcs7VerificationResult pkcs7VerificationResult = Pkcs7Verifier.VerifyDetachedData(rawBuffer, signedData);
			pdfVerificationResult = new PdfVerificationResult(filter, parsedSignatureField, pkcs7VerificationResult[0], signedData.Length);
		}
		// A DateTime.MinValue validated time means no time was proven. The time then falls back to
		// the dictionary's date entry when that entry parses, and the notice is set to
		// NO_TIMESTAMP even when the date is missing.
		if (pdfVerificationResult.TimeTrustState != null && pdfVerificationResult.TimeTrustState.ValidatedTimeInUtc == DateTime.MinValue)
		{
			DictIterator dateIterator = valueObj.Find(ResourceStrings.GetString(-469350628));
			if (dateIterator.HasNext())
			{
				using (Date date = new Date(dateIterator.Value()))
				{
					DateTime? dateTimeFromPdfDate = PdfUtilities.ParsePdfDate(date);
					if (dateTimeFromPdfDate != null)
					{
						pdfVerificationResult.TimeTrustState.ValidatedTimeInUtc = dateTimeFromPdfDate.Value;
					}
				}
			}
			pdfVerificationResult.TimeTrustState.Notice = TimestampNotices.NO_TIMESTAMP;
		}
		// A revision appended after the signature is only flagged on results that are otherwise
		// VALID.
		if (dataFollowsSignature && pdfVerificationResult.Integrity == SignatureIntegrity.VALID)
		{
			pdfVerificationResult.RevisionAddedAfterSignature = true;
		}
		return pdfVerificationResult;
	}

	/// <summary>
	/// Returns the raw bytes of the signature contents entry, as stored, and throws when the entry
	/// is absent.
	/// </summary>
	private static byte[] GetRawBuffer(Obj valueObj)
	{
		Obj obj = valueObj.FindObj(ResourceStrings.GetString(-469346495));
		if (obj != null)
		{
			return obj.GetRawBuffer();
		}
		throw new ApplicationException(ResourceStrings.GetString(-469337437));
	}

	/// <summary>
	/// Ascending comparison on OriginalDataLength, giving 0 for equal lengths, so results covering
	/// fewer bytes come first.
	/// </summary>
	private static int SortVerificationResultsByLength(PdfVerificationResult result1, PdfVerificationResult result2)
	{
		if (result1.OriginalDataLength == result2.OriginalDataLength)
		{
			return 0;
		}
		if (result1.OriginalDataLength > result2.OriginalDataLength)
		{
			return 1;
		}
		return -1;
	}

	/// <summary>
	/// Verifies a signature whose signed content is embedded in the PKCS#7 structure. Exactly one
	/// signer is required, otherwise it throws. If possibleModification is set, integrity is forced
	/// to INVALID without hashing.
	/// </summary>
	private static PdfVerificationResult VerifyAdobePpkliteSignature(byte[] cmsSignedData, bool possibleModification, byte[] signedData, string subFilter, ParsedSignatureField parsedSignatureField)
	{
		Pkcs7VerificationResult pkcs7VerificationResult = Pkcs7Verifier.VerifyAttachedData(cmsSignedData);
		if (pkcs7VerificationResult == null || pkcs7VerificationResult.Count != 1)
		{
			throw new ApplicationException(ResourceStrings.GetString(-469337374));
		}
		Pkcs7SignatureVerificationResult pkcs7SignatureVerificationResult = pkcs7VerificationResult[0];
		if (possibleModification)
		{
			pkcs7SignatureVerificationResult.Integrity = SignatureIntegrity.INVALID;
		}
		else
		{
			// Integrity is decided by comparing the SHA-1 of the signed bytes with the content
			// embedded in the signature.
			bool hashMatches;
			using (System.Security.Cryptography.SHA1 sha1 = System.Security.Cryptography.SHA1.Create())
			{
				hashMatches = Arrays.AreEqual(sha1.ComputeHash(signedData), pkcs7VerificationResult.OriginalData);
			}
			pkcs7SignatureVerificationResult.Integrity = (hashMatches ? SignatureIntegrity.VALID : SignatureIntegrity.INVALID);
		}
		return new PdfVerificationResult(subFilter, parsedSignatureField, pkcs7VerificationResult[0], signedData.Length);
	}

	/// <summary>
	/// Works out the PAdES level of the named signature. It verifies all signatures, takes the
	/// first result whose field name matches, and checks timestamp, security store, revocation and
	/// later document timestamps in turn. It returns None when nothing is found.
	/// </summary>
	public static PadesLevels GetPadesLevel(byte[] pdfInputData, string password, string sigName)
	{
		List<PdfVerificationResult> allSignaturesForDocument = PdfSignatureReader.VerifyAllSignatures(pdfInputData, password);
		if (allSignaturesForDocument == null || allSignaturesForDocument.Count < 1)
		{
			return PadesLevels.None;
		}
		for (int i = 0; i < allSignaturesForDocument.Count; i++)
		{
			PdfVerificationResult pdfVerificationResult = allSignaturesForDocument[i];
			if (pdfVerificationResult.SignatureField.Name == sigName)
			{
				List<OcspResp> ocspResponses;
				List<X509Crl> crls;
				LongTermValidationInformation dssDictionary;
				// The document is opened a second time here, because VerifyAllSignatures has
				// already disposed its copy, and the security store is read from the new copy.
				using (PDFDoc pdfdoc = PdfUtilities.OpenPdfDocument(pdfInputData, password))
				{
					dssDictionary = new PadesLtv(pdfdoc).GetDssDictionary();
				}
				// An empty LongTermValidationInformation stands in for a missing store, so the
				// revision parsing below always gets an object. dssDictionary keeps its null to
				// tell the two cases apart later.
				LongTermValidationInformation longTermValidationInformation = new LongTermValidationInformation();
				if (dssDictionary != null)
				{
					longTermValidationInformation = dssDictionary;
				}
				ocspResponses = new List<OcspResp>();
				crls = new List<X509Crl>();
				CertificateRevocationChecker.ParseRevocationInformation(longTermValidationInformation, ocspResponses, crls);
				// For every filter other than this one, the signature's own revocation data and
				// root chain are added to the store data. The answer is then LTA_Enabled or None,
				// and the baseline ladder below is not used.
				if (!pdfVerificationResult.Filter.Equals(ResourceStrings.GetString(-469339503)))
				{
					CertificateRevocationChecker.ParseRevocationInformation(pdfVerificationResult, ocspResponses, crls);
					longTermValidationInformation.Certificates.AddRange(pdfVerificationResult.SigningCertificateInformation.RootCertificateChain);
					if (!CertificateRevocationChecker.HasRelevantRevocationInformation(pdfVerificationResult, longTermValidationInformation.Certificates, ocspResponses, crls, false))
					{
						return PadesLevels.None;
					}
					return PadesLevels.LTA_Enabled;
				}
				else if (pdfVerificationResult.TimeTrustState.TimestampInformation == null)
				{
					return PadesLevels.PAdES_BASELINE_B;
				}
				else if (dssDictionary == null)
				{
					return PadesLevels.PAdES_BASELINE_T;
				}
				else if (!CertificateRevocationChecker.HasRelevantRevocationInformation(pdfVerificationResult, longTermValidationInformation.Certificates, ocspResponses, crls, false))
				{
					return PadesLevels.PAdES_BASELINE_T;
				}
				else if (PdfSignatureReader.GetLastDocTimestamp(allSignaturesForDocument, i + 1) == null)
				{
					return PadesLevels.PAdES_BASELINE_LT;
				}
				else
				{
					// The timestamp signer's chain must be complete from the store's certificates,
					// and it must have valid revocation data, for the result to reach LTA.
					// Otherwise the level stays at LT.
					List<CertificateHelper> completeCertificateChain = new CertificateHelper(pdfVerificationResult.TimeTrustState.TimeServerSigningCertificate).GetCompleteCertificateChain(longTermValidationInformation.Certificates, out bool isChainComplete);
					if (!isChainComplete)
					{
						return PadesLevels.PAdES_BASELINE_LT;
					}
					List<X509Crl> validCrls = new List<X509Crl>();
					List<OcspResp> validOcspResponses = new List<OcspResp>();
					bool hasValidRevocationInformation = CertificateRevocationChecker.HasValidRevocationInformation(completeCertificateChain, ocspResponses, crls, validOcspResponses, validCrls, true);
					if (hasValidRevocationInformation)
					{
						return PadesLevels.PAdES_BASELINE_LTA;
					}
					return PadesLevels.PAdES_BASELINE_LT;
				}
			}
		}
		return PadesLevels.None;
	}

	/// <summary>
	/// Returns the first result from signatureIndex onward whose filter matches the given filter
	/// name, or null when none does or when the index is at or past the end of the list.
	/// </summary>
	private static PdfVerificationResult GetLastDocTimestamp(List<PdfVerificationResult> allSignaturesForDocument, int signatureIndex)
	{
		for (int i = signatureIndex; i < allSignaturesForDocument.Count; i++)
		{
			PdfVerificationResult pdfVerificationResult = allSignaturesForDocument[i];
			if (pdfVerificationResult.Filter == ResourceStrings.GetString(-469350119))
			{
				return pdfVerificationResult;
			}
		}
		return null;
	}
}

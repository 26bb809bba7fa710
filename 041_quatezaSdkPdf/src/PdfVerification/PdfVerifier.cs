/*
 * Verifies the digital signatures held in PDF signature fields, reading each field and its
 * signature dictionary through the PDFNet SDF object model. The public entry points open the
 * document from bytes, find its signature fields and send each one through the private
 * VerifySignature. That method rebuilds the signed bytes from the ByteRange entry and chooses a
 * detached PKCS#7, attached time-signature or timestamp-token check from the Filter name. Around
 * that check it gathers field metadata, biometric pen-signature data, custom fields, reason and
 * location text, and DSS revocation data into a PdfVerificationResult. VerifySignatures also
 * applies the document's certification level and sorts the results by covered length, and
 * GetPadesLevel depends on that order when it looks for a later document timestamp.
 */
using Org.BouncyCastle.Utilities;
using pdftron.Common;
using pdftron.Filters;
using pdftron.PDF;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using quateza.Sdk.Certificate;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfSignature;
using quateza.Sdk.Pdf.PdfSignature.Pades;
using quateza.Sdk.Signing.Certificates;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Signing.Common.Verification.Timestamp;
using quateza.Sdk.Signing.Pkcs7;
using quateza.Sdk.Utilities.Encoding;
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.Utilities.Xml;
using static quateza.Sdk.Pdf.PdfDocument;

namespace quateza.Sdk.Pdf.PdfVerification
{
    /// <summary>
    /// Every member is static, and each public call opens its own PDFDoc or is handed one, so no
    /// state carries over between calls.
    /// </summary>
    internal class PdfVerifier
    {
        /// <summary>
        /// Decodes a PDF string object into text by checking for a byte-order mark at the start of
        /// its buffer; size-zero objects and empty buffers both give string.Empty.
        /// </summary>
        private static string GetString(Obj st)
        {
            if (st.Size() == 0)
            {
                return string.Empty;
            }

            byte[] buf = st.GetBuffer();
            int len = buf.Length;
            if (len == 0)
            {
                return string.Empty;
            }

            // A mark is only recognised when more than two bytes are present, so a buffer holding
            // nothing but a two-byte mark is decoded as UTF-8 below.
            if (len > 2)
            {
                // FE FF marks big-endian UTF-16 and the two mark bytes are dropped before
                // decoding; for example FE FF 00 41 becomes "A".
                if (buf[0] == 254 && buf[1] == 255)
                {
                    byte[] strippedBuf = new byte[len - 2];
                    Array.Copy(buf, 2, strippedBuf, 0, len - 2);
                    return Encoding.BigEndianUnicode.GetString(strippedBuf);
                }

                // FF FE followed by a non-zero third byte is little-endian UTF-16; requiring a
                // non-zero third byte leaves FF FE 00 00 for the UTF-32 branch below.
                if (buf[0] == 255 && buf[1] == 254 && buf[2] != 0)
                {
                    byte[] strippedBuf = new byte[len - 2];
                    Array.Copy(buf, 2, strippedBuf, 0, len - 2);
                    return Encoding.Unicode.GetString(strippedBuf);
                }

                // FF FE 00 00 is taken as a little-endian UTF-32 mark and four bytes are dropped;
                // for example FF FE 00 00 41 00 00 00 becomes "A".
                if (len > 4 && buf[0] == 255 && buf[1] == 254 && buf[2] == 0 && buf[3] == 0)
                {
                    byte[] strippedBuf = new byte[len - 4];
                    Array.Copy(buf, 4, strippedBuf, 0, len - 4);
                    return Encoding.UTF32.GetString(strippedBuf);
                }
            }

            // Any buffer without one of the marks above is decoded as UTF-8.
            return Encoding.UTF8.GetString(buf);
        }

        /// <summary>
        /// Expects an iterator positioned on the biometric-data entry of a signature dictionary,
        /// and returns the string-valued entries of that dictionary's custom-fields sub-dictionary
        /// as (key name, decoded text) pairs in dictionary order.
        /// </summary>
        private static List<KeyValuePair<string, string>> GetCustomFields(DictIterator it)
        {
            List<KeyValuePair<string, string>> customFields = new List<KeyValuePair<string, string>>();
            if (it.HasNext())
            {
                if (it.Value().IsDict())
                {
                    DictIterator customFieldsDict = it.Value().Find(PdfStringLiteralConstants.m_sCustomFields);

                    if (customFieldsDict.HasNext())
                    {
                        if (customFieldsDict.Value().IsContainer())
                        {
                            customFieldsDict = customFieldsDict.Value().GetDictIterator();
                            while (customFieldsDict.HasNext())
                            {
                                // Only string values are kept; numbers, names, arrays and nested
                                // dictionaries under the custom-fields entry are skipped without
                                // error.
                                if (customFieldsDict.Value().IsString())
                                {
                                    string key = customFieldsDict.Key().GetName();
                                    string value = GetString(customFieldsDict.Value());
                                    customFields.Add(new KeyValuePair<string, string>(key, value));
                                }
                                customFieldsDict.Next();
                            }
                        }
                    }
                }
            }

            // The list is empty when the iterator is exhausted, the value is not a dictionary, or
            // there is no custom-fields container.
            return customFields;
        }

        /// <summary>
        /// Copies a stream object's bytes in 1024-byte chunks into memory and decodes them as UTF-8
        /// text; callers use it for the encrypted biometric data and the BankID response XML.
        /// </summary>
        private static string GetRawStreamData(Obj stream)
        {
            if (stream != null && stream.IsStream())
            {
                using FilterReader r = new FilterReader(stream.GetRawStream(true));
                byte[] buf = new byte[1024];
                using MemoryStream ms = new MemoryStream();
                int len;
                // Read returning 0 marks the end of the stream, so the loop collects everything
                // regardless of its length.
                while ((len = r.Read(buf)) != 0)
                {
                    ms.Write(buf, 0, len);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
            else
            {
                // A null or non-stream object gives null instead of an empty string, and callers
                // store that null as it is.
                return null;
            }
        }

        /// <summary>
        /// Collects the pen-signature payload from the signature dictionary and records which
        /// format it is in, checking several places in a fixed order and stopping at the first that
        /// gives non-empty text.
        /// </summary>
        private static BiometricData ParseBioDataContainer(Obj sigDictObj)
        {
            X509Certificate2 encryptionCertificate = null;
            EncryptedPenSigVersions penSignatureVersion = EncryptedPenSigVersions.SignatureDataContainer;
            string encPenSignature = string.Empty;
            DictIterator biometricDict = sigDictObj.Find(PdfStringLiteralConstants.m_sBiometricData);
            if (biometricDict.HasNext())
            {
                Obj bioObj = biometricDict.Value();

                DictIterator sigStringIterator = bioObj.Find(PdfStringLiteralConstants.m_sSigString);
                DictIterator encStringIterator = bioObj.Find(PdfStringLiteralConstants.m_sEncryptionCertificate);

                // The EncryptedData stream is the first candidate; a null or missing stream leaves
                // the value null, which the later IsNullOrEmpty checks treat as absent.
                encPenSignature = GetRawStreamData(bioObj.FindObj(PdfStringLiteralConstants.m_sEncryptedData));
                DictIterator pensigStreamIterator = bioObj.Find(PdfStringLiteralConstants.m_sPenSignatureDataFileDir);
                // A string under the PenSignatureDataFileDir entry replaces whatever the
                // EncryptedData stream gave.
                if (pensigStreamIterator.HasNext())
                {
                    if (pensigStreamIterator.Value().IsString())
                    {
                        // get pensig data
                        encPenSignature = Encoding.UTF8.GetString(pensigStreamIterator.Value().GetBuffer());
                    }
                }

                if (!string.IsNullOrEmpty(encPenSignature))
                {
                    // Text containing any one of these six markers is treated as the XML container
                    // format; every other text is treated as the hex SigString format.
                    if (encPenSignature.Contains(PdfStringLiteralConstants.m_sSignatureDataContainer_EncReport) ||
                        encPenSignature.Contains(PdfStringLiteralConstants.m_sSignatureDataContainer_EncSignatureData) ||
                        encPenSignature.Contains(PdfStringLiteralConstants.m_sSignatureDataField_SignatureBox) ||
                        encPenSignature.Contains(PdfStringLiteralConstants.m_sRssDisplayNameTwoElements_First) ||
                        encPenSignature.Contains(PdfStringLiteralConstants.m_sRssDisplayNameTwoElements_Second) ||
                        encPenSignature.Contains(PdfStringLiteralConstants.m_sEncNameTwoElements_Second))
                    {
                        // The container text is parsed as XML here, before the version is switched
                        // to EncContainer.
                        SafeXmlDocument.FromString(encPenSignature);
                        penSignatureVersion = EncryptedPenSigVersions.EncContainer;
                    }
                    else
                    {
                        // Only the SigString path reads an encryption certificate, and only from
                        // the biometric dictionary's EncryptionCertificate entry.
                        DictIterator encCertIterator = bioObj.Find(PdfStringLiteralConstants.m_sEncryptionCertificate);
                        if (encCertIterator.HasNext())
                        {
                            encryptionCertificate =
                                CertificateHelper.ParseCertificate(encCertIterator.Value().GetBuffer());
                        }

                        penSignatureVersion = EncryptedPenSigVersions.SigString;
                    }
                }
                else if (sigStringIterator.HasNext())
                {
                    // These two fallbacks, like the two on the outer signature dictionary below,
                    // store no encryption certificate.
                    encPenSignature = Encoding.UTF8.GetString(sigStringIterator.Value().GetBuffer());
                    penSignatureVersion = EncryptedPenSigVersions.SigString;
                }
                else if (encStringIterator.HasNext())
                {
                    encPenSignature = Encoding.UTF8.GetString(encStringIterator.Value().GetBuffer());
                    penSignatureVersion = EncryptedPenSigVersions.SigString;
                }
            }

            // When the biometric dictionary gave nothing, the SigString entry of the signature
            // dictionary itself is tried next, and then its EncryptionCertificate entry.
            if (string.IsNullOrEmpty(encPenSignature))
            {
                DictIterator sigStringIterator = sigDictObj.Find(PdfStringLiteralConstants.m_sSigString);
                if (sigStringIterator.HasNext())
                {
                    encPenSignature = Encoding.UTF8.GetString(sigStringIterator.Value().GetBuffer());
                    penSignatureVersion = EncryptedPenSigVersions.SigString;
                }
            }

            if (string.IsNullOrEmpty(encPenSignature))
            {
                DictIterator encStringIterator = sigDictObj.Find(PdfStringLiteralConstants.m_sEncryptionCertificate);
                if (encStringIterator.HasNext())
                {
                    encPenSignature = Encoding.UTF8.GetString(encStringIterator.Value().GetBuffer());
                    penSignatureVersion = EncryptedPenSigVersions.SigString;
                }
            }

            if (!string.IsNullOrEmpty(encPenSignature))
            {
                // The format decides how text turns into bytes: SigString text is hex, so "AB01"
                // becomes the two bytes AB 01, while container XML is stored as UTF-32, so a
                // 4-character string becomes 16 bytes. ParseSignatureField reverses this same
                // choice.
                byte[] encryptedPenSignatureBytes = penSignatureVersion == EncryptedPenSigVersions.EncContainer ?
                    Encoding.UTF32.GetBytes(encPenSignature) :
                    HexEncoding.HexStringToBytes(encPenSignature);

                // If hex decoding gives null or no bytes, this falls through to an empty
                // BiometricData, as it also does when no source gave any text.
                if (encryptedPenSignatureBytes != null && encryptedPenSignatureBytes.Length != 0)
                {
                    return new BiometricData(encryptedPenSignatureBytes, encryptionCertificate, penSignatureVersion);
                }
            }

            return new BiometricData();
        }

        /// <summary>
        /// Builds a ParsedSignatureField from a form field's widget dictionary. It returns null
        /// when the field is not a valid annotation or sits on no page, and otherwise reads the
        /// signed state, position, lock data, biometric data and extra string entries.
        /// </summary>
        internal static ParsedSignatureField ParseSignatureField(PDFDoc doc, pdftron.PDF.Field f, bool exportImageFromSig)
        {
            Obj fieldObj = f.GetSDFObj();

            using Annot annot = new Annot(fieldObj);

            if (!annot.IsValid())
            {
                return null;
            }

            Page annotPage = PdfNetUtils.FindPageForAnnot(doc, annot);
            if (annotPage == null)
            {
                return null;
            }

            ParsedSignatureField sigField = new ParsedSignatureField();

            sigField.Name = f.GetName() ?? string.Empty;
            // The field counts as unsigned, with empty corner points, until a V or Rect entry is
            // found in the loop below.
            sigField.Signed = false;
            sigField.IsRequired = f.GetFlag(Field.Flag.e_required);
            sigField.IsReadonly = f.GetFlag(Field.Flag.e_read_only);
            sigField.PositionLowerLeft = PointD.Empty;
            sigField.PositionUpperRight = PointD.Empty;

            sigField.PositionPage = annotPage.GetIndex();

            // Lock information comes straight from the field's SDF object, apart from the key loop
            // below.
            sigField.LockInformation = PdfSignatureLock.FromExistingField(f.GetSDFObj());

            DictIterator widgetKeys = fieldObj.GetDictIterator();
            while (widgetKeys.HasNext())
            {
                Obj objKey = widgetKeys.Key();
                if (objKey.IsName())
                {
                    string key = objKey.GetName();
                    Obj val = widgetKeys.Value();

                    // A container value under the V key is the signature dictionary, and its
                    // presence alone marks the field as signed.
                    if (val.IsContainer() && key.Equals(PdfStringLiteralConstants.m_sV))
                    {
                        sigField.Signed = true;

                        if (exportImageFromSig)
                        {
                            sigField.SignatureImage = PdfNetUtils.GetAppearanceImageFromSignature(doc, annot);
                        }

                        DictIterator sigDictIterator = val.Find(PdfStringLiteralConstants.m_sBiometricData);
                        // Biometric data is only read when the BiometricData entry is a
                        // dictionary, so the same iterator can be handed to GetCustomFields
                        // afterwards.
                        if (sigDictIterator.HasNext() && sigDictIterator.Value().IsDict())
                        {
                            BiometricData data = ParseBioDataContainer(val);
                            if (data.EncryptedPenSignature != null)
                            {
                                // Turns the decoded bytes back into text by reversing
                                // ParseBioDataContainer: UTF-32 for container XML and a hex string
                                // otherwise.
                                sigField.BioData = data.PenSignatureVersion == EncryptedPenSigVersions.EncContainer ?
                                    Encoding.UTF32.GetString(data.EncryptedPenSignature) :
                                    HexEncoding.ToHexString(data.EncryptedPenSignature);
                            }

                            if (data.EncryptionCertificate != null)
                            {
                                sigField.BioDataCertificateInfo = System.Convert.ToBase64String(data.EncryptionCertificate.RawData);
                            }

                            // Custom fields become field properties; a later plain string entry
                            // with the same key is skipped by the HasProperty check further down.
                            foreach (KeyValuePair<string, string> kv in GetCustomFields(sigDictIterator))
                            {
                                sigField.SetProperty(kv.Key, kv.Value);
                            }
                        }
                    }
                    else if (val.IsArray() && key.Equals(PdfStringLiteralConstants.m_sRect))
                    {
                        using Rect r = new Rect(
                            Math.Min(val.GetAt(0).GetNumber(), val.GetAt(2).GetNumber()),
                            Math.Min(val.GetAt(1).GetNumber(), val.GetAt(3).GetNumber()),
                            Math.Max(val.GetAt(0).GetNumber(), val.GetAt(2).GetNumber()),
                            Math.Max(val.GetAt(1).GetNumber(), val.GetAt(3).GetNumber()));

                        using Rect unRotRect = PdfNetUtils.GetUnrotatedBboxRect(r, annotPage);
                        // Rect corners are put in order before the page rotation is removed; for
                        // example [200 50 100 10] becomes lower-left (100,10) and upper-right
                        // (200,50).
                        sigField.PositionLowerLeft = new PointD(unRotRect.x1, unRotRect.y1);
                        sigField.PositionUpperRight = new PointD(unRotRect.x2, unRotRect.y2);
                    }
                    else if (val.IsString() && !SignatureField.IsDefaultProperty(key) && !sigField.HasProperty(key))
                    {
                        // Any other string entry becomes a property, unless it is one of
                        // SignatureField's default properties or a property of that name was
                        // already set by an earlier entry.
                        sigField.SetProperty(key, GetString(val));
                    }
                }
                // The iterator moves on for every key, including keys that are not names, so the
                // loop always ends.
                widgetKeys.Next();
            }
            return sigField;

        }

        /// <summary>
        /// Verify a signature with a specific name in the given pdf document.
        /// </summary>
        /// <param name="pdfDocument">The original pdf document</param>
        /// <param name="fieldName">The name of the signature</param>
        /// <returns>The verification result</returns>
        public static PdfVerificationResult VerifySignature(byte[] pdfDocument, string pdfDocumentPassword, string fieldName)
        {
            using PDFDoc doc = PdfNetUtils.CreatePdfDoc(pdfDocument, pdfDocumentPassword);
            // A null or empty name skips the lookup, so it ends in the same exception as a missing
            // field, an invalid field or a non-signature field.
            Field signatureField = !string.IsNullOrEmpty(fieldName) ? doc.GetField(fieldName) : null;
            if (signatureField != null && signatureField.IsValid() &&
                signatureField.GetType().Equals(Field.Type.e_signature))
            {
                return VerifySignature(pdfDocument, doc, signatureField);
            }

            // VerifySignature is the only path that returns; any other outcome raises
            // SignatureDoesNotExistException with the requested name.
            throw new SignatureDoesNotExistException(fieldName);
        }

        /// <summary>
        /// Returns certificates that have been used in the signing of the pdf document that have been included in the signature.
        /// </summary>
        /// <returns>The certificates that have been used</returns>
        public static SignatureCertificateInformation GetSignatureCertificateInformation(byte[] pdfDocument, string pdfDocumentPassword, string fieldName)
        {
            // Runs a full verification only to pull certificates out of the result;
            // null-conditional access leaves an entry null when the result has no signing or
            // time-trust data.
            PdfVerificationResult verificationResult = VerifySignature(pdfDocument, pdfDocumentPassword, fieldName);

            return new SignatureCertificateInformation()
            {
                SigningCertificate = verificationResult.SigningCertificateInformation?.ValidatedCertificate,
                SigningCertificateRootCertificateChain = verificationResult.SigningCertificateInformation?.RootCertificateChain,
                TimestampSigningCertificate = verificationResult.TimeTrustState?.TimeServerSigningCertificate,
                TimestampSigningCertificateChain = verificationResult.TimeTrustState?.RootCertificateChain,
            };
        }

        /// <summary>
        /// Verify all signatures in the given pdf document.
        /// </summary>
        /// <param name="pdfDocument">The original pdf document</param>
        /// <returns>The verification results</returns>
        public static List<PdfVerificationResult> VerifySignatures(byte[] pdfDocument, string pdfDocumentPassword)
        {
            // Verifies every valid signature field in one open document, adds DSS certificate
            // data, applies the certification level and returns the results in ascending order of
            // covered byte length.
            List<PdfVerificationResult> verificationResults = new List<PdfVerificationResult>();
            using (PDFDoc doc = PdfNetUtils.CreatePdfDoc(pdfDocument, pdfDocumentPassword))
            {
                FieldIterator itr = doc.GetFieldIterator();
                while (itr.HasNext())
                {
                    Field f = itr.Current();
                    itr.Next();

                    if (f.IsValid() && f.GetType().Equals(Field.Type.e_signature))
                    {
                        // A null result means the field's annotation is on no page, and such
                        // fields are left out of the list.
                        PdfVerificationResult verificationResult = VerifySignature(pdfDocument, doc, f);
                        if (verificationResult != null)
                        {
                            verificationResults.Add(verificationResult);
                        }
                    }
                }

                try
                {
                    // DSS certificate data is best effort: an exception is logged and the results
                    // collected so far are still returned.
                    PadesLtv.AddCertificateInformationFromDSS(doc, verificationResults);
                }
                catch (Exception ex)
                {
                    SdkLogging.Log($"Exception adding certificate information from pdf timestamps: {ex}");
                }

                // Certification rules are applied only when the document has more than one
                // signature; then every result is marked Certified, and under NoChangesAllowed
                // every result is also marked Broken.
                if (verificationResults.Count > 1)
                {
                    var certificationLevel = PdfNetUtils.GetCertificationLevel(doc);
                    if (certificationLevel != CertificationLevels.Unrestricted)
                    {
                        foreach (PdfVerificationResult verificationResult in verificationResults)
                        {
                            if (certificationLevel == CertificationLevels.NoChangesAllowed)
                            {
                                verificationResult.Integrity = SignatureIntegrity.Broken;
                            }

                            verificationResult.Certified = true;
                        }
                    }
                }
            }

            // After sorting, a signature that covers a shorter prefix of the file comes first;
            // GetSubsequentTimestamps depends on this order.
            verificationResults.Sort(VerificationResultSizeSortAscending);

            return verificationResults;
        }

        /// <summary>
        /// Returns whether the PDF was signed with PKCS#7
        /// </summary>
        /// <param name="pdfDocument">The original pdf document</param>
        /// <returns>true if signed with PKCS#7, false otherwise</returns>
        public static bool IsSignedWithPkcs7(byte[] pdfDocument)
        {
            try
            {
                // A document whose text, after trailing whitespace is trimmed, ends with the
                // micro-transaction marker is reported as not PKCS#7-signed, and the PKCS#7 check
                // is skipped.
                if (SignatureHandlingBase.Encoding.GetString(pdfDocument).TrimEnd().EndsWith(PdfStringLiteralConstants.m_sMicroTransactionDocument))
                {
                    return false;
                }

                return Pkcs7Verifier.IsSignedWithPkcs7(pdfDocument);
            }
            catch
            {
                // return the result of Pkcs7Verifier.IsSignedWithPkcs7() even if the document can't be
                // read due to inconsistencies
                return Pkcs7Verifier.IsSignedWithPkcs7(pdfDocument);
            }
        }

        /// <summary>
        /// Loads the DSS dictionary once and adds its revocation data to each result; any failure
        /// is logged and swallowed, so verification still returns its result.
        /// </summary>
        private static void AddLtvInformationFromDssDictionary(PDFDoc doc, List<PdfVerificationResult> verificationResults)
        {
            try
            {
                var dssDictionary = new PadesLtv(doc).GetDssDictionary();

                foreach (PdfVerificationResult verificationResult in verificationResults)
                {
                    CertificateRevocationChecker.AddRevocationInformationFromDssDictionary(verificationResult, dssDictionary);
                }
            }
            catch (Exception e)
            {
                SdkLogging.Log("Error getting the DSS dictionary", e);
            }
        }

        /// <summary>
        /// Verifies one signature field against the full original file bytes. It returns null when
        /// the field's widget is on no page, and otherwise always returns a result for a non-null
        /// signature value.
        /// </summary>
        private static PdfVerificationResult VerifySignature(byte[] pdfDocument, PDFDoc doc, Field signatureField)
        {
            // The field is parsed before the existence check; a null parse result is passed on
            // unchanged into the verification result.
            ParsedSignatureField parsedSignature = ParseSignatureField(doc, signatureField, false);

            // make sure its not an annot
            PdfVerificationResult verificationResult = null;
            if (!DoesSignatureFieldActuallyExist(doc, signatureField))
            {
                return null;
            }

            Obj signatureObject = signatureField.GetValue();
            if (signatureObject != null)
            {
                string filter = signatureObject.FindObj(PdfStringLiteralConstants.m_sFilter)?.GetName();
                // Only these four Filter names reach the byte-range check; any other name, or a
                // missing one, gives an UnsupportedFormat result with an empty certificate result
                // and a length of -1.
                if (filter != null &&
                    (filter.Equals(PdfStringLiteralConstants.m_SAdobePpklite) ||
                     filter.Equals(PdfStringLiteralConstants.m_sEntrustPpF) ||
                     string.Equals(filter, PdfStringLiteralConstants.m_sTimestamp) ||
                     string.Equals(filter, PdfStringLiteralConstants.m_sPkcs12)))
                {
                    verificationResult = VerifyPkcsSignature(pdfDocument, signatureObject, filter, parsedSignature);
                }
                else
                {
                    verificationResult = new PdfVerificationResult(filter, SignatureIntegrity.UnsupportedFormat, parsedSignature, -1)
                    {
                        SigningCertificateInformation = new CertificateValidationResult()
                    };
                }
                // Reason, Location and Remarks from the signature dictionary only fill values that
                // the verifier left empty.
                if (string.IsNullOrEmpty(verificationResult.Reason))
                {
                    verificationResult.Reason = signatureObject.FindObj(PdfStringLiteralConstants.m_sReason)?.GetAsPDFText();
                }
                if (string.IsNullOrEmpty(verificationResult.Location))
                {
                    verificationResult.Location = signatureObject.FindObj(PdfStringLiteralConstants.m_sLocation)?.GetAsPDFText();
                }
                if (string.IsNullOrEmpty(verificationResult.Remarks))
                {
                    verificationResult.Remarks = signatureObject.FindObj(PdfStringLiteralConstants.m_sRemarks)?.GetAsPDFText();
                }

                // Biometric data is read for every supported or unsupported signature, and is
                // empty when none of its sources exist.
                verificationResult.BiometricData = ParseBioDataContainer(signatureObject);

                DictIterator bioDataIterator = signatureObject.Find(PdfStringLiteralConstants.m_sBiometricData);
                if (bioDataIterator.HasNext())
                {
                    // custom fields in PDF
                    foreach (KeyValuePair<string, string> kv in GetCustomFields(bioDataIterator))
                    {
                        verificationResult.CustomFields.Add(kv);
                    }

                    Obj biometricDict = bioDataIterator.Value();

                    // The display name is stored as a (name, value) pair read from the two
                    // RssDisplayName entries; either part stays empty when its entry is missing.
                    string displayNameName = string.Empty;
                    DictIterator displayNameIterator = biometricDict.Find(PdfStringLiteralConstants.m_sRssDisplayNameTwoElements_Second);
                    if (displayNameIterator.HasNext())
                    {
                        displayNameName = displayNameIterator.Value().GetAsPDFText();
                    }

                    string displayNameValue = string.Empty;
                    DictIterator displayNameTextIterator = biometricDict.Find(PdfStringLiteralConstants.m_sRssDisplayNameTwoElements_First);
                    if (displayNameTextIterator.HasNext())
                    {
                        displayNameValue = displayNameTextIterator.Value().GetAsPDFText();
                    }
                    verificationResult.DisplayNameValues = new KeyValuePair<string, string>(displayNameName, displayNameValue);

                    // BatchId is only taken when it is a string object; otherwise the result's
                    // BatchId is left as it was.
                    Obj batchIdObj = biometricDict.FindObj(PdfStringLiteralConstants.m_sBatchId);
                    if (batchIdObj != null && batchIdObj.IsString())
                    {
                        verificationResult.BatchId = batchIdObj.GetAsPDFText();
                    }

                    // BankIdResponse must be a stream; if it is missing or not a stream,
                    // BankIdResponseXml becomes null.
                    verificationResult.BankIdResponseXml = GetRawStreamData(biometricDict.FindObj(PdfStringLiteralConstants.m_sBankIdResponse));
                }

                // Revision data from the DSS is added to this single result, and this runs for
                // each signature that VerifySignatures processes.
                AddLtvInformationFromDssDictionary(doc, new List<PdfVerificationResult> { verificationResult });
            }

            return verificationResult;
        }

        /// <summary>
        /// True only when the field's annotation can be found on one of the document's pages;
        /// VerifySignature uses this to drop fields that are not placed on any page.
        /// </summary>
        private static bool DoesSignatureFieldActuallyExist(PDFDoc doc, pdftron.PDF.Field f)
        {
            Obj fieldObj = f.GetSDFObj();

            using Annot annot = new Annot(fieldObj);

            using Annot annotInDoc = new Annot(annot);
            return PdfNetUtils.FindPageForAnnot(doc, annotInDoc) != null;
        }

        /// <summary>
        /// Rebuilds the signed bytes from the ByteRange pairs, checks that the pairs cover the file
        /// with only the hex Contents gap left out, then sends the bytes to the verifier the filter
        /// calls for.
        /// </summary>
        private static PdfVerificationResult VerifyPkcsSignature(byte[] pdf, Obj sigDictObj, string filter, ParsedSignatureField sigField)
        {
            byte[] originalData = null;

            bool byteRangeExceedsDocument = false;
            bool additionOfRevisionDetected = false;

            DictIterator byteRangeIter = sigDictObj.Find(PdfStringLiteralConstants.m_sByteRange);
            if (byteRangeIter.HasNext())
            {
                int byteRangeSize = byteRangeIter.Value().Size();
                // ByteRange must hold (offset, length) pairs, so an odd count throws before any
                // bytes are read.
                if (byteRangeSize % 2 != 0)
                {
                    throw new ApplicationException(string.Format("Invalid byte range size: {0}", byteRangeSize));
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    // Holds the end of the previous range, so the space between ranges can be
                    // checked to be exactly the Contents hex string.
                    long previousEnd = 0;

                    for (int i = 0; i < byteRangeSize; i += 2)
                    {
                        // If an attacker adds a second signature to the document after the first signature has
                        // been applied, we need to user the GetByteRange to build the original signature data.
                        int offset = (int)byteRangeIter.Value().GetAt(i).GetNumber();
                        int range = (int)byteRangeIter.Value().GetAt(i + 1).GetNumber();

                        // The sum is done in long so that a large offset plus a large length
                        // cannot wrap around int and pass the length check.
                        if (offset < 0 || range < 0 || (long)offset + range > pdf.Length)
                        {
                            byteRangeExceedsDocument = true;
                            break;
                        }

                        // the ranges must start at the beginning of the document and may only leave out
                        // the hex-encoded signature contents between them
                        if ((i == 0 && offset != 0) || (i > 0 && !IsContentsGap(pdf, (int)previousEnd, offset)))
                        {
                            byteRangeExceedsDocument = true;
                            break;
                        }

                        // For example, with ByteRange [0 100 300 50] in a 350-byte file, bytes
                        // 0-99 and 300-349 are collected, bytes 100-299 must form the Contents
                        // gap, and previousEnd ends at 350.
                        previousEnd = (long)offset + range;

                        if (pdf.Length > 0)
                        {
                            byte[] buf = new byte[pdf.Length];
                            pdf.CopyTo(buf, 0);
                            ms.Write(buf, offset, range);
                        }

                        // After the last pair, any bytes past the covered end count as a later
                        // revision; in the example above, a 400-byte file would set the flag.
                        if (i == byteRangeSize - 2)
                        {
                            // we are at the last part of the original signature.
                            // check if there are more bytes in the document.
                            additionOfRevisionDetected = offset + range < pdf.Length;
                        }
                    }

                    originalData = ms.ToArray();
                }
            }

            // A missing ByteRange entry, or a break on the first pair, leaves no data, and the
            // method throws instead of returning a result.
            if (originalData == null || originalData.Length == 0)
            {
                throw new ApplicationException("Signature data is empty!");
            }

            // Contents is read before the integrity branch, so a missing Contents entry throws
            // even when the byte range was already found broken.
            byte[] encodedSig = GetSignatureData(sigDictObj);
            PdfVerificationResult pdfResult;
            // A broken byte range gives a Broken result with an empty certificate result, and no
            // cryptographic check is run.
            if (byteRangeExceedsDocument)
            {
                pdfResult = new PdfVerificationResult(filter, SignatureIntegrity.Broken, sigField, originalData.Length)
                {
                    SigningCertificateInformation = new CertificateValidationResult()
                };
            }
            else if (filter.Equals(PdfStringLiteralConstants.m_sEntrustPpF))
            {
                pdfResult = VerifyTimeSignature(encodedSig, byteRangeExceedsDocument, originalData, filter, sigField);
            }
            else if (string.Equals(filter, PdfStringLiteralConstants.m_sTimestamp))
            {
                pdfResult = VerifyTimestampToken(encodedSig, originalData, filter, sigField);
            }
            else
            {
                Pkcs7VerificationResult pkcs7VerificationResult = Pkcs7Verifier.VerifyDetachedData(encodedSig, originalData);
                // Adobe PPKLite and the PKCS12 filter both go through detached PKCS#7
                // verification, and only the first signer result is used.
                pdfResult = new PdfVerificationResult(filter, sigField, pkcs7VerificationResult[0], originalData.Length);
            }

            // When no trusted time was found, the M entry of the dictionary supplies the time,
            // converted to UTC, and the notice records that no timestamp was available.
            if (pdfResult.TimeTrustState != null && pdfResult.TimeTrustState.ValidatedTimeInUtc == DateTime.MinValue)
            {
                DictIterator signingTimeIter = sigDictObj.Find(PdfStringLiteralConstants.m_sM);
                if (signingTimeIter.HasNext())
                {
                    using Date signingTimePdfStyle = new Date(signingTimeIter.Value());
                    DateTime? signingTimeCs = PdfNetUtils.GetDateInUtc(signingTimePdfStyle);
                    if (signingTimeCs != null)
                    {
                        pdfResult.TimeTrustState.ValidatedTimeInUtc = signingTimeCs.Value;
                    }
                }
                pdfResult.TimeTrustState.Notice = TimestampNotices.NoTimestampAvailable;
            }

            // A revision added after signing is only flagged on results whose integrity is still
            // Ok.
            if (additionOfRevisionDetected == true && pdfResult.Integrity == SignatureIntegrity.Ok)
            {
                pdfResult.RevisionAddedAfterSignature = true;
            }
            return pdfResult;
        }

        /// <summary>
        /// Returns the encoded signature data for the given sigDictObj.
        /// For ppkms, the serialized PKCS7 structure of the signer.
        /// For pkcs7 the serialized PKCS7 structure of the signer.
        /// </summary>
        /// <param name="sigDictObj">
        /// The sigDict to get the signature data from
        /// </param>
        /// <returns>
        /// Returns the encoded signature data for the given sigDictObj.
        /// For ppkms, the serialized PKCS7 structure of the signer.
        /// For pkcs7 the serialized PKCS7 structure of the signer
        /// </returns>
        private static byte[] GetSignatureData(Obj sigDictObj)
        {
            Obj objSignatureData = sigDictObj.FindObj(PdfStringLiteralConstants.m_sContents);
            if (objSignatureData != null)
            {
                // The Contents string bytes are returned as stored and go unchanged to the PKCS#7
                // and timestamp verifiers.
                return objSignatureData.GetRawBuffer();
            }

            throw new ApplicationException("Signature data can not be retrieved!");
        }

        /// <summary>
        /// Checks that the half-open range [start, end) of the file is a hex string literal: '&lt;'
        /// at start, '&gt;' at end - 1, and only hex digits, whitespace or NUL bytes between them.
        /// For example, start 100 and end 300 need pdf[100] == '&lt;' and pdf[299] == '&gt;'.
        /// </summary>
        private static bool IsContentsGap(byte[] pdf, int start, int end)
        {
            // Fewer than two bytes cannot hold both delimiters, so a gap of zero or one byte is
            // rejected.
            if (end - start < 2 || pdf[start] != '<' || pdf[end - 1] != '>')
            {
                return false;
            }

            for (int j = start + 1; j < end - 1; j++)
            {
                byte b = pdf[j];
                bool isHex = (b >= '0' && b <= '9') || (b >= 'a' && b <= 'f') || (b >= 'A' && b <= 'F');
                bool isSpace = b == ' ' || b == '\r' || b == '\n' || b == '\t' || b == '\f' || b == 0;
                if (!isHex && !isSpace)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Orders results by ascending OriginalDataLength and treats equal lengths as equal, so
        /// results covering the same length keep no fixed order.
        /// </summary>
        private static int VerificationResultSizeSortAscending(PdfVerificationResult r1, PdfVerificationResult r2)
        {
            if (r1.OriginalDataLength == r2.OriginalDataLength)
            {
                return 0;
            }
            else if (r1.OriginalDataLength > r2.OriginalDataLength)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Verifies an RFC 3161 timestamp token stored as a document timestamp, hashing the covered
        /// bytes with the algorithm named inside the token.
        /// </summary>
        private static PdfVerificationResult VerifyTimestampToken(byte[] timestampToken, byte[] fileContent, string filter, ParsedSignatureField parsedSignature)
        {
            TimeStampValidator validator = new TimeStampValidator();

            // Calculate fileContentToken digest using the digest algorithm defined in the timestampToken
            byte[] messageDigest = new Digest(Digest.MapOidToDigestAlgorithm(validator.GetHashAlgorithmOidFromToken(timestampToken))).ComputeHash(fileContent);

            // Integrity starts as Ok and only changes to Broken when the validator reports an
            // error code other than None.
            ValidateTimeResult timestampValidationResult = validator.VerifyTimeStampToken(messageDigest, timestampToken);

            PdfVerificationResult verificationResult = new PdfVerificationResult(filter, SignatureIntegrity.Ok, parsedSignature, fileContent.Length);
            if (timestampValidationResult.ErrorCode != TimestampErrors.None)
            {
                verificationResult.Integrity = SignatureIntegrity.Broken;
            }

            // The time server certificate is stored as the signing certificate with a null second
            // argument, and the full validation result also becomes the time-trust state.
            verificationResult.SigningCertificateInformation = new CertificateValidationResult(timestampValidationResult.TimeServerSigningCertificate, null);
            verificationResult.HashAlgorithmOid = timestampValidationResult.TimestampInformation.HashAlgOid;
            verificationResult.TimeTrustState = timestampValidationResult;

            return verificationResult;
        }

        /// <summary>
        /// Checks an attached PKCS#7 time signature whose embedded content is compared with the
        /// SHA-1 hash of the covered bytes.
        /// </summary>
        private static PdfVerificationResult VerifyTimeSignature(byte[] pkcs7Signature, bool additionOfRevisionDetected, byte[] originalData, string filter, ParsedSignatureField parsedSignature)
        {
            Pkcs7VerificationResult timeSignatureResult = Pkcs7Verifier.VerifyAttachedData(pkcs7Signature);
            // Exactly one signer result is needed; a null result or any other count throws.
            if (timeSignatureResult != null && timeSignatureResult.Count == 1)
            {
                var timeSignature = timeSignatureResult[0];
                if (additionOfRevisionDetected)
                {
                    timeSignature.Integrity = SignatureIntegrity.Broken;
                }
                else
                {
                    // The embedded content must equal the SHA-1 digest of the reconstructed bytes
                    // byte for byte; any difference sets the integrity to Broken.
                    bool digestMatches = Arrays.AreEqual(new Digest(Digest.DigestAlgorithms.Sha1).ComputeHash(originalData), timeSignatureResult.OriginalData);
                    timeSignature.Integrity = digestMatches ? SignatureIntegrity.Ok : SignatureIntegrity.Broken;
                }

                // Note: real sign time is never available, so we simply use the signature timestamp available
                return new PdfVerificationResult(filter, parsedSignature, timeSignatureResult[0], originalData.Length);
            }

            throw new ApplicationException("Time signature verification failed");
        }

        /// <summary>
        /// Works out the PAdES level of the named signature from a full verification run plus the
        /// document's DSS revocation data. It returns None when there are no signatures or no
        /// result has that name.
        /// </summary>
        public static PadesLevels GetPadesLevel(byte[] pdf, string documentPassword, string signatureName)
        {
            var verificationResults = VerifySignatures(pdf, documentPassword);
            if (verificationResults == null || verificationResults.Count < 1)
            {
                return PadesLevels.None;
            }

            for (int i = 0; i < verificationResults.Count; i++)
            {
                PdfVerificationResult signature = verificationResults[i];

                if (signature.SignatureField.Name == signatureName)
                {
                    LongTermValidationInformation dssDictionary;
                    // A second PDFDoc is opened only to read the DSS dictionary, because the
                    // document opened by VerifySignatures is already disposed.
                    using (PDFDoc doc = PdfNetUtils.CreatePdfDoc(pdf, documentPassword))
                    {
                        dssDictionary = new PadesLtv(doc).GetDssDictionary();
                    }

                    // A missing DSS is replaced by an empty one so that the parsing below still
                    // runs, while dssDictionary keeps null for the baseline-T test.
                    LongTermValidationInformation dssInformation = dssDictionary ?? new LongTermValidationInformation();

                    List<Org.BouncyCastle.Ocsp.OcspResp> embeddedOcspResps = new List<Org.BouncyCastle.Ocsp.OcspResp>();
                    List<Org.BouncyCastle.X509.X509Crl> embeddedCrls = new List<Org.BouncyCastle.X509.X509Crl>();
                    CertificateRevocationChecker.ParseRevocationInformation(dssInformation, embeddedOcspResps, embeddedCrls);

                    // Any filter other than PKCS12 gives either LTA_Enabled or None, depending
                    // only on whether the signature has relevant revocation data; the PKCS12 path
                    // climbs the baseline levels step by step.
                    if (!signature.Filter.Equals(PdfStringLiteralConstants.m_sPkcs12))
                    {
                        CertificateRevocationChecker.ParseRevocationInformation(signature, embeddedOcspResps, embeddedCrls);
                        dssInformation.Certificates.AddRange(signature.SigningCertificateInformation.RootCertificateChain);

                        if (!CertificateRevocationChecker.HasRelevantRevocationInformation(signature, dssInformation.Certificates, embeddedOcspResps, embeddedCrls, false))
                        {
                            return PadesLevels.None;
                        }

                        return PadesLevels.LTA_Enabled;
                    }
                    else
                    {
                        // Without timestamp information the PKCS12 signature stays at baseline B.
                        if (signature.TimeTrustState.TimestampInformation == null)
                        {
                            return PadesLevels.PAdES_BASELINE_B;
                        }

                        // A timestamp without a DSS dictionary, or without relevant revocation
                        // data in it, stops at baseline T.
                        if (dssDictionary == null)
                        {
                            return PadesLevels.PAdES_BASELINE_T;
                        }

                        if (!CertificateRevocationChecker.HasRelevantRevocationInformation(signature, dssInformation.Certificates, embeddedOcspResps, embeddedCrls, false))
                        {
                            return PadesLevels.PAdES_BASELINE_T;
                        }

                        // check on other signatures after the timestamp, it could be a doc timestamp
                        PdfVerificationResult subsequentTimestamp = GetSubsequentTimestamps(verificationResults, i + 1);
                        if (subsequentTimestamp == null)
                        {
                            return PadesLevels.PAdES_BASELINE_LT;
                        }

                        // The time server's chain must be completed from the DSS certificates, and
                        // every chain member must have valid revocation data, before LTA is
                        // granted.
                        List<CertificateHelper> certChain = new CertificateHelper(signature.TimeTrustState.TimeServerSigningCertificate)
                            .GetCompleteCertificateChain(dssInformation.Certificates, out bool chainCompleted);

                        if (!chainCompleted)
                        {
                            return PadesLevels.PAdES_BASELINE_LT;
                        }

                        List<Org.BouncyCastle.X509.X509Crl> crls = new List<Org.BouncyCastle.X509.X509Crl>();
                        List<Org.BouncyCastle.Ocsp.OcspResp> ocsps = new List<Org.BouncyCastle.Ocsp.OcspResp>();
                        if (!CertificateRevocationChecker.HasValidRevocationInformation(certChain, embeddedOcspResps, embeddedCrls, ocsps, crls, true))
                        {
                            return PadesLevels.PAdES_BASELINE_LT;
                        }

                        return PadesLevels.PAdES_BASELINE_LTA;
                    }
                }
            }

            return PdfDocument.PadesLevels.None;
        }

        /// <summary>
        /// Returns the first result at or after index whose Filter is the timestamp filter, or
        /// null; since the list is sorted by covered length, that is the nearest later document
        /// timestamp.
        /// </summary>
        private static PdfVerificationResult GetSubsequentTimestamps(List<PdfVerificationResult> verificationResults, int index)
        {
            for (int i = index; i < verificationResults.Count; i++)
            {
                PdfVerificationResult verificationResult = verificationResults[i];
                if (verificationResult.Filter == PdfStringLiteralConstants.m_sTimestamp)
                {
                    return verificationResult;
                }
            }

            return null;
        }

    }
}

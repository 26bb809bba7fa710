/*
 * Verifies the signatures in PDF bytes with iTextSharp and reports signature fields, page counts
 * and embedded files. Every public entry point opens the bytes through GetPdfReader. The verifying
 * calls all go through Verify_Internal, which orders signature fields by revision and rebuilds the
 * signed byte ranges. It checks those ranges with Pkcs7Verifier or with iTextSharp's own check,
 * then gathers signer and biometric data from each signature dictionary. Results and field
 * pointers come back in the same chronological order, and GetSignatureFieldInformations pairs them
 * by index. Attachments come from the embedded-files name tree and page annotations, and
 * ExtractRevisions re-reads each signed revision so attachments can be tied to the signatures that
 * cover them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text.pdf;
using quateza.Sdk.CryptoUtilities.Digests;
using quateza.Sdk.Signing.Adobe.Exceptions;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Signing.Common.Verification.Certificate;
using quateza.Sdk.Signing.Common.Verification.Signature;
using quateza.Sdk.Signing.Common.Verification.Timestamp;
using quateza.Sdk.Signing.Pkcs7;
using quateza.Sdk.Utilities.Certificate;
using Org.BouncyCastle.X509;
using System.Text;

namespace quateza.Sdk.Signing.Adobe
{
    /// <summary>
    /// This type provides api services for Pdf verification.
    /// </summary>
    public class Verifier
    {

        /// <summary>
        /// Retrieves the document revisions covered by its signatures as byte arrays, in chronological order and keyed starting at 1.
        /// </summary>
        /// <param name="authDocumentToVerify">The document to verify.</param>
        /// <param name="readPwd">The read password.</param>
        /// <returns>The revisions of the document.</returns>
        public Dictionary<int, byte[]> ExtractRevisions(byte[] authDocumentToVerify, string readPwd)
        {

            // A null document is rejected with an ArgumentNullException before any parsing starts.
            if (authDocumentToVerify == null)
            {
                throw new ArgumentNullException("signedAuthDocumentToVerify");
            }


            // Password and I/O failures surface here as AdobeSignaturePasswordException, so a
            // wrong password fails before any revision is read.
            PdfReader inputPdfReader = GetPdfReader(authDocumentToVerify, readPwd);

            AcroFields inputAcroFields = inputPdfReader.AcroFields;
            // Only fields that actually carry a signature are listed; a document without
            // signatures yields an empty dictionary.
            ArrayList signNames = inputAcroFields.GetSignatureNames();

            // Ordering by revision number makes the earliest signed revision come first, so
            // dictionary key 1 is always the oldest signature.
            ICollection signNamesChronological = SortSignaturesChronologically(inputAcroFields, signNames);

            Dictionary<int, byte[]> result = new Dictionary<int, byte[]>();
            // add all signature revisions in chronologically order
            foreach (string signatureName in signNamesChronological)
            {
                // A signed revision is a prefix of the full file, so the file length is an upper
                // bound for the buffer; the loop stops when the stream ends or the buffer is full.
                byte[] buffer = new byte[authDocumentToVerify.Length];
                int totalRead = 0;
                using (AcroFields.RevisionStream revisionStream = (AcroFields.RevisionStream)inputAcroFields.ExtractRevision(signatureName))
                {
                    // The int.MaxValue start value only makes the loop condition true on the first
                    // pass.
                    int readBytes = int.MaxValue;
                    while (readBytes > 0 && totalRead < authDocumentToVerify.Length)
                    {
                        // Read may return fewer bytes than requested, so the offset advances by
                        // what was actually read. For a 10,000-byte file whose revision is 6,000
                        // bytes, reads of 4,096 and 1,904 bytes are followed by a 0-byte read,
                        // leaving totalRead at 6,000.
                        readBytes = revisionStream.Read(buffer, totalRead, authDocumentToVerify.Length - totalRead);
                        if (readBytes > 0)
                            totalRead += readBytes;
                    }
                }
                // The buffer is trimmed to the bytes really read, so each value holds exactly one
                // revision and no zero padding.
                byte[] temp = new byte[totalRead];
                Array.Copy(buffer, temp, totalRead);
                // Count + 1 yields keys 1, 2, 3 in chronological order; Verify_Internal relies on
                // this when it reads revDatas[i + 1] for result i.
                result.Add(result.Count + 1, temp);
            }


            return result;
        }

        /// <summary>
        /// Gets the number of embedded attachments.
        /// </summary>
        /// <param name="document">The document to retrieve the number of attached documents from.</param>
        /// <param name="readPwd">The read password for <paramref name="document"/></param>
        /// <returns>The number of embedded attachments of the <paramref name="document"/></returns>
        public int GetAttachmentCount(byte[] document, string readPwd)
        {
            // The count covers both sources scanned by ExtractAttachmentData, so a file that is
            // both in the name tree and in an annotation counts twice.
            PdfReader pdfReader = GetPdfReader(document, readPwd);

            return ExtractAttachmentData(pdfReader).Count;
        }

        /// <summary>
        /// Retrieves a list of attached documents if the document contains any.
        /// </summary>
        /// <param name="document">The document to extract attached files from.</param>
        /// <param name="readPwd">The read password</param>
        /// <returns>A list of attachments or an empty list if no attachments are available.</returns>
        public List<AttachmentData> GetAttachments(byte[] document, string readPwd)
        {
            // Returns an empty list, never null, when the document has no attachments.
            PdfReader pdfReader = GetPdfReader(document, readPwd);

            return ExtractAttachmentData(pdfReader);
        }

        /// <summary>
        /// Gets the document information.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="readPwd">The read password.</param>
        /// <returns>A DocumentInformation instance.</returns>
        public DocumentInformation GetDocumentInformation(byte[] document, string readPwd)
        {

            // The reader is opened outside the try, so password and corrupt-file exceptions from
            // GetPdfReader reach the caller unwrapped, while later failures become
            // AdobeSignatureException.
            PdfReader pdfReader = GetPdfReader(document, readPwd);

            DocumentInformation documentInfos = new DocumentInformation();
            try
            {
                AcroFields inputAcroFields = pdfReader.AcroFields;
                // The document counts as signed as soon as at least one signature field exists,
                // whether or not that signature is valid.
                documentInfos.DocumentIsSigned = (inputAcroFields.GetSignatureNames() != null && inputAcroFields.GetSignatureNames().Count >= 1);
                documentInfos.NumberOfPages = pdfReader.NumberOfPages;
                // The same attachment extraction as GetAttachments is used, so both embedded-file
                // and annotation attachments are included.
                documentInfos.Attachments = ExtractAttachmentData(pdfReader);
                return documentInfos;
            }
            catch (Exception ex)
            {
                throw new AdobeSignatureException("Can't get signature infos!", ex);
            }
            finally
            {
                // Closing in finally releases the reader on both the success path and the
                // wrapped-failure path.
                if (pdfReader != null)
                {
                    pdfReader.Close();
                }
            }
        }

        /// <summary>
        /// Gets a list of descriptive objects about the containing signatures of the document.
        /// </summary>
        /// <param name="authDocumentToVerify">The document to verify.</param>
        /// <returns>List of SignatureFieldInformation.</returns>
        public List<SignatureFieldInformation> GetSignatureFieldInformations(byte[] authDocumentToVerify)
        {
            // With a null password, GetPdfReader passes no password bytes, so an encrypted
            // document fails with the "Decryption failed" password exception.
            return GetSignatureFieldInformations(authDocumentToVerify, null);
        }

        /// <summary>
        /// Gets a list of descriptive objects about the containing signatures of the document.
        /// </summary>
        /// <param name="authDocumentToVerify">The document to verify.</param>
        /// <param name="readPwd">The read password.</param>
        /// <returns>List of SignatureFieldInformation.</returns>
        public List<SignatureFieldInformation> GetSignatureFieldInformations(byte[] authDocumentToVerify, string readPwd)
        {

            // Runs the full verification, so any exception Verify_Internal raises (for example
            // "Biometric data invalid.") also ends this call.
            KeyValuePair<GeneralVerificationResults, SignatureFieldPointer[]> vrInternal = Verify_Internal(authDocumentToVerify, readPwd);
            GeneralVerificationResults generalResult = vrInternal.Key;
            SignatureFieldPointer[] dataChunkAndSignatureFieldPointer = vrInternal.Value;

            List<SignatureFieldInformation> result = new List<SignatureFieldInformation>();
            // Index i addresses both arrays because Verify_Internal fills pointer slot k and
            // appends result k in the same chronological loop.
            for (int i = 0; i < dataChunkAndSignatureFieldPointer.Length; i++)
            {
                // Each pointer already holds at most one page and one rectangle, so taking the
                // first entry below loses nothing.
                SignatureFieldPointer structu = dataChunkAndSignatureFieldPointer[i];
                GeneralVerificationResult individualResult = generalResult.VerificationResults[i];
                SignatureFieldInformation asf = new SignatureFieldInformation
                {
                    FieldName = structu.FieldName,
                    BiometricData = individualResult.BiometricData
                };
                // Fields without any widget have empty arrays, leaving PageNumber and Position at
                // their defaults.
                if (structu.PageNumbers.Length > 0)
                {
                    asf.PageNumber = structu.PageNumbers[0];
                }
                if (structu.Positions.Length > 0)
                {
                    asf.Position = structu.Positions[0];
                }
                // If no display name was found, DisplayNameValues is a default pair and
                // DisplayName ends up null.
                if (individualResult.AdditionalSignerInformation != null)
                {
                    asf.DisplayName = individualResult.AdditionalSignerInformation.DisplayNameValues.Value;
                    asf.Location = individualResult.AdditionalSignerInformation.SealComments.Location;
                    asf.Reason = individualResult.AdditionalSignerInformation.SealComments.Reason;
                }
                // The time may be DateTime.MinValue when neither a timestamp nor a signing-client
                // date could be read.
                if (individualResult.TimeTrustState != null)
                {
                    asf.SignatureDate = individualResult.TimeTrustState.ValidatedTimeInUtc;
                }
                if (individualResult.CertificateTrustStatus != null)
                {
                    // The signer name is the common name parsed from the raw DER subject of the
                    // validated certificate.
                    byte[] x500 = individualResult.CertificateTrustStatus.ValidatedCertificate.SubjectName.RawData;
                    CertificateRequestInfo details = CertificateRequestInfo.AnalyzeCertificateSubject(x500);
                    asf.SignerName = details.CommonName;
                }
                result.Add(asf);
            }


            return result;

        }

        /// <summary>
        /// Verifies the specified signed document.
        /// </summary>
        /// <param name="signedDocument">The signed document.</param>
        /// <returns>GeneralVerificationResults.</returns>
        public GeneralVerificationResults Verify(byte[] signedDocument)
        {
            // A null password means the document is opened without password bytes.
            return Verify(signedDocument, null);
        }

        /// <summary>
        /// Verifies the specified signed document.
        /// </summary>
        /// <param name="signedDocument">The signed document.</param>
        /// <param name="readPwd">The read password.</param>
        /// <returns>GeneralVerificationResults.</returns>
        public GeneralVerificationResults Verify(byte[] signedDocument, string readPwd)
        {
            // Only the verification results are returned; the field pointers Verify_Internal
            // builds alongside them are dropped.
            return Verify_Internal(signedDocument, readPwd).Key;
        }

        /// <summary>
        /// Compares two byte arrays with each other
        /// </summary>
        /// <param name="arrayOne">first comparee</param>
        /// <param name="arrayTwo">second comparee</param>
        /// <returns>lengths and content of byte arrays are the same</returns>
        private static bool IsEqualTo(byte[] arrayOne, byte[] arrayTwo)
        {
            
            // Arrays of different length are unequal at once; two empty arrays compare equal.
            // Otherwise the loop returns false at the first differing byte.
            if (arrayOne.Length == arrayTwo.Length)
            {
                for (int i = 0; i < arrayTwo.Length; i++)
                {
                    if (arrayOne[i] != arrayTwo[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorts the signatures chronologically ascending.
        /// </summary>
        /// <param name="acroFields">The acro fields.</param>
        /// <param name="signatureNames">The signature names.</param>
        /// <returns></returns>
        private static ArrayList SortSignaturesChronologically(AcroFields acroFields, ArrayList signatureNames)
        {
            string signName;
            // The SortedDictionary keyed by revision number gives ascending order. For example,
            // names A in revision 2 and B in revision 1 come out as [B, A]. Two names with the
            // same revision make Add throw ArgumentException.
            SortedDictionary<int, string> chronologically = new SortedDictionary<int, string>();
            foreach (string signatureName in signatureNames)
            {
                signName = signatureName;
                chronologically.Add(acroFields.GetRevision(signName), signName);
            }
            ArrayList signaturesChronological = new ArrayList();
            // Values enumerate in ascending key order, which is what gives the returned list its
            // chronological order.
            signaturesChronological.AddRange(chronologically.Values);
            return signaturesChronological;
        }

        /// <summary>
        /// Collects attachments from two sources: the EmbeddedFiles name tree under the catalog's
        /// /Names entry, and FileAttachment annotations on each page. Entries that
        /// ProcessFileSpecification cannot turn into data are skipped. A file referenced from both
        /// places appears twice, and an empty list is returned when nothing is found.
        /// </summary>
        private List<AttachmentData> ExtractAttachmentData(PdfReader pdfReader)
        {
            List<AttachmentData> list = new List<AttachmentData>();
            PdfDictionary pdfDictionary = PdfReader.GetPdfObject(pdfReader.Catalog.Get(PdfName.NAMES)) as PdfDictionary;
            PdfDictionary pdfDictionary2;
            // The break at the end of the body means this loop runs at most once; it acts as an if
            // that also assigns the EmbeddedFiles dictionary.
            while (pdfDictionary != null && (pdfDictionary2 = (PdfReader.GetPdfObject(pdfDictionary.Get(new PdfName("EmbeddedFiles"))) as PdfDictionary)) != null)
            {
                // ReadTree flattens the name tree, including its kids, into a Hashtable, so the
                // order in which attachments are added is not defined.
                Hashtable hashtable = PdfNameTree.ReadTree(pdfDictionary2);
                foreach (DictionaryEntry dictionaryEntry in hashtable)
                {
                    // Entries that are not PDF objects, or that do not resolve to a dictionary,
                    // are silently skipped.
                    PdfObject value = dictionaryEntry.Value as PdfObject;
                    if (value != null)
                    {
                        PdfDictionary dictionary = PdfReader.GetPdfObject(value) as PdfDictionary;
                        if (dictionary != null)
                        {
                            AttachmentData attachment = ProcessFileSpecification(dictionary);
                            if (attachment != null)
                            {
                                list.Add(attachment);
                            }
                        }
                    }
                }
                break;
            }
            // Page numbers are 1-based in iTextSharp, so the loop runs from 1 up to and including
            // NumberOfPages.
            for (int i = 1; i <= pdfReader.NumberOfPages; i++)
            {
                // Pages without an /Annots array contribute nothing.
                PdfArray pdfArray = PdfReader.GetPdfObject(pdfReader.GetPageN(i).Get(PdfName.ANNOTS)) as PdfArray;
                if (pdfArray != null)
                {
                    ListIterator listIterator = pdfArray.GetListIterator();
                    while (listIterator.HasNext())
                    {
                        PdfDictionary pdfDictionary3 = PdfReader.GetPdfObject((PdfObject)listIterator.Next()) as PdfDictionary;
                        if (pdfDictionary3 != null)
                        {
                            PdfName pdfName = PdfReader.GetPdfObject(pdfDictionary3.Get(PdfName.SUBTYPE)) as PdfName;
                            // Only annotations whose /Subtype is FileAttachment are considered;
                            // links, widgets and other annotations are ignored.
                            if (pdfName != null && PdfName.FILEATTACHMENT.Equals(pdfName))
                            {
                                // A file specification given as a plain string instead of a
                                // dictionary resolves to null here and is skipped.
                                PdfDictionary dictionary2 = PdfReader.GetPdfObject(pdfDictionary3.Get(PdfName.FS)) as PdfDictionary;
                                if (dictionary2 != null)
                                {
                                    AttachmentData attachment2 = ProcessFileSpecification(dictionary2);
                                    if (attachment2 != null)
                                    {
                                        list.Add(attachment2);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Turns one file specification dictionary into AttachmentData, or null when it cannot be
        /// used. The /Type must be /F or /Filespec, and /EF, a string /F and an embedded /F stream
        /// must all be present. An entry of an unexpected PDF type makes a cast throw
        /// InvalidCastException instead.
        /// </summary>
        private AttachmentData ProcessFileSpecification(PdfDictionary fileSpec)
        {
            if (fileSpec != null)
            {
                // A specification without /Type yields null here; neither Equals check matches
                // null, so such specifications return null.
                PdfName pdfName = (PdfName)PdfReader.GetPdfObject(fileSpec.Get(PdfName.TYPE));
                if (!PdfName.F.Equals(pdfName))
                {
                    if (!PdfName.FILESPEC.Equals(pdfName))
                    {
                        return null;
                    }
                }
                PdfDictionary streamDictionary = (PdfDictionary)PdfReader.GetPdfObject(fileSpec.Get(PdfName.EF));
                if (streamDictionary == null)
                {
                    return null;
                }
                // The file name is taken from the /F string only; no other name entry is read.
                PdfString pdfString = (PdfString)PdfReader.GetPdfObject(fileSpec.Get(PdfName.F));
                if (pdfString == null)
                {
                    return null;
                }
                string fileName = pdfString.ToUnicodeString();
                string description = null;
                // The description is optional and stays null when /Desc is absent.
                PdfString pdfString2 = (PdfString)PdfReader.GetPdfObject(fileSpec.Get(PdfName.DESC));
                if (pdfString2 != null)
                {
                    description = pdfString2.ToUnicodeString();
                }
                // The stream under /EF /F holds the file contents; a missing stream makes the
                // whole specification unusable.
                PRStream pRStream = (PRStream)PdfReader.GetPdfObject(streamDictionary.Get(PdfName.F));
                if (pRStream == null)
                {
                    return null;
                }
                // GetStreamBytes returns the decoded stream, so Data holds the file bytes rather
                // than the compressed form.
                return new AttachmentData(PdfReader.GetStreamBytes(pRStream), fileName, description);
            }
            return null;
        }

        /// <summary>
        /// Core verification shared by Verify and GetSignatureFieldInformations. For every
        /// signature, in revision order, it records the field position and rebuilds and checks the
        /// signed bytes. It then adds signer comments and biometric data and marks signatures that
        /// later revisions extend. Afterwards it applies the certification level to all results and
        /// links attachments to the signatures whose revisions contain them.
        /// </summary>
        private KeyValuePair<GeneralVerificationResults, SignatureFieldPointer[]> Verify_Internal(byte[] authDocumentToVerify, string readPwd)
        {

            if (authDocumentToVerify == null)
            {
                throw new ArgumentNullException("signedAuthDocumentToVerify");
            }


            PdfReader inputPdfReader = GetPdfReader(authDocumentToVerify, readPwd);

            AcroFields inputAcroFields = inputPdfReader.AcroFields;
            ArrayList signNames = inputAcroFields.GetSignatureNames();

            GeneralVerificationResults result = new GeneralVerificationResults();
            // One slot per signature; every slot is filled in the loop, or the loop throws before
            // returning.
            SignatureFieldPointer[] chunksAndFieldPointers = new SignatureFieldPointer[signNames.Count];

            // The certification level is read once and applied to all results after the loop.
            int certificationLevel = inputPdfReader.GetCertificationLevel();
            ArrayList signNamesChronological = SortSignaturesChronologically(inputAcroFields, signNames);

            for (int k = 0; k < signNamesChronological.Count; k++)
            {
                GeneralVerificationResult individualResult;
                // These defaults (minimum time, Unknown status, no-timestamp notice) are used only
                // by the branch that does not go through Pkcs7Verifier.
                ValidateTimeResult timeTrustState = new ValidateTimeResult(DateTime.MinValue, TimestampStatus.Unknown, TimestampNotices.NoTimestampAvailable);
                CertificateValidationResult certificateTrustStatus = new CertificateValidationResult();

                string name = (string)signNamesChronological[k];
                // iTextSharp returns five floats per widget: page, lower-left x, lower-left y,
                // upper-right x and upper-right y.
                float[] signatureFieldPosition = inputAcroFields.GetFieldPositions(name);

                // For [1, 100, 200, 300, 250], the pointer gets page 1 and a rectangle at (100,
                // 200) with width 200 and height 50.
                if (signatureFieldPosition.Length == 5)
                {
                    chunksAndFieldPointers[k] = new SignatureFieldPointer() { FieldName = name, PageNumbers = new int[] { (int)signatureFieldPosition[0] }, Positions = new System.Drawing.RectangleF[] { new System.Drawing.RectangleF(signatureFieldPosition[1], signatureFieldPosition[2], signatureFieldPosition[3] - signatureFieldPosition[1], signatureFieldPosition[4] - signatureFieldPosition[2]) } };
                }
                else if (signatureFieldPosition.Length == 0)
                {
                    // Invisible or widget-less signature fields get empty arrays instead of null,
                    // so callers can check Length safely.
                    chunksAndFieldPointers[k] = new SignatureFieldPointer() { FieldName = name, PageNumbers = new int[0], Positions = new System.Drawing.RectangleF[0] };
                }
                else if (signatureFieldPosition.Length == (5 * inputPdfReader.NumberOfPages))
                {
                    // This applies only when the widget count equals the page count; each pass
                    // replaces slot k, so the pointer keeps the last widget's page and rectangle.
                    for (int j = 0; j < signatureFieldPosition.Length; j += 5)
                    {
                        chunksAndFieldPointers[k] = new SignatureFieldPointer() { FieldName = name, PageNumbers = new int[] { (int)signatureFieldPosition[j] }, Positions = new System.Drawing.RectangleF[] { new System.Drawing.RectangleF(signatureFieldPosition[j + 1], signatureFieldPosition[j + 2], signatureFieldPosition[j + 3] - signatureFieldPosition[j + 1], signatureFieldPosition[j + 4] - signatureFieldPosition[j + 2]) } };
                    }
                }
                else
                {
                    // Any other length, such as 10 floats in a three-page document, aborts
                    // verification of the whole document.
                    throw new Exception("Unexpected signatureFieldPosition.Length");
                }

                // The revision is the 1-based number of the incremental update in which this field
                // was signed.
                int revisionOfSignature = inputAcroFields.GetRevision(name);

                bool signatureCoversWholeDocument = false;
                // For a field signed in revision 1 of 2 the flag becomes true, meaning content was
                // appended after this signature. The signature in the last revision leaves it
                // false.
                if (revisionOfSignature != inputAcroFields.TotalRevisions && revisionOfSignature < inputAcroFields.TotalRevisions)
                {
                    signatureCoversWholeDocument = true;
                }

                PdfDictionary pdfDictionary = inputAcroFields.GetSignatureDictionary(name);

                PdfName pdfSubFilter = null;
                // Get returns the raw entry; only a direct PdfName is accepted, otherwise
                // pdfSubFilter stays null.
                object objSubFilter = pdfDictionary.Get(PdfName.SUBFILTER);
                if (objSubFilter is PdfName)
                {
                    pdfSubFilter = (PdfName)objSubFilter;
                }

                string pdfFilter = null;
                object objFilter = pdfDictionary.Get(PdfName.FILTER);
                if (objFilter is PdfName)
                {
                    // The filter name is kept as text for the detached-data comparison further
                    // down.
                    pdfFilter = objFilter.ToString();
                }

                // Only these two subfilters go through Pkcs7Verifier over rebuilt byte ranges;
                // every other subfilter is verified with iTextSharp's own check in the else
                // branch.
                if (pdfSubFilter.Equals(PdfName.ADBE_PKCS7_DETACHED) || pdfSubFilter.Equals(PdfName.ADBE_PKCS7_SHA1))
                {
                    byte[] data = null;

                    // authDocumentToVerify => hashable data
                    foreach (PdfName dictionaryKey in pdfDictionary.Keys)
                    {

                        // The /ByteRange array lists offset/length pairs that together cover
                        // everything in the file except the /Contents value.
                        if (dictionaryKey.ToString() == "/ByteRange")
                        {

                            PdfArray arr = (PdfArray)pdfDictionary.Get(dictionaryKey);
                            ArrayList signedDocumentByteRange = arr.ArrayList;
                            // A byte range must consist of whole pairs; an odd count aborts with a
                            // plain Exception.
                            if ((signedDocumentByteRange.Count % 2) != 0)
                            {
                                throw new Exception();
                            }

                            List<int> list = new List<int>();
                            foreach (object o in signedDocumentByteRange)
                            {
                                // Each number is parsed from its text form, so a non-integer entry
                                // throws FormatException.
                                list.Add(Int32.Parse(o.ToString()));
                            }

                            using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
                            {
                                for (int i = 0; i + 1 < signedDocumentByteRange.Count; i += 2)
                                {
                                    int start = list[i];
                                    int end = list[i + 1];

                                    // workaround for ByteRange containing 0 and Contents
                                    // see #2433
                                    int lenAuthDoc = authDocumentToVerify.Length;
                                    // The segment is skipped when offset plus length runs past the
                                    // file. With ByteRange [0, 1000, 3000, 500] and a 3,500-byte
                                    // file, both segments are written, giving 1,500 bytes. With a
                                    // 3,400-byte file, the loop stops after the first segment.
                                    if ((start + end) > lenAuthDoc)
                                    {
                                        break;
                                    }

                                    // MemoryStream.Write takes an offset and a count, matching the
                                    // offset/length meaning of each pair.
                                    mem.Write(authDocumentToVerify, list[i], list[i + 1]);
                                }
                                // The concatenated segments are the signed bytes; without a
                                // /ByteRange entry, data stays null.
                                data = mem.ToArray();
                            }

                        }

                    } // of foreach

                    // actual signature content
                    PdfString signatureContent = pdfDictionary.GetAsString(PdfName.CONTENTS);
                    // Without /Contents there is no signature to check, so verification stops with
                    // an AdobeSignatureException.
                    if (signatureContent == null)
                    {
                        throw new AdobeSignatureException("Not enough details about signature contained in document.");
                    }

                    // hex string => signature raw data
                    byte[] signatureData = signatureContent.GetOriginalBytes();
                    // va is set by whichever verifier call the subfilter selects below.
                    Pkcs7VerificationResult va;
                    if (pdfSubFilter.Equals(PdfName.ADBE_PKCS7_SHA1))
                    {
                        // Adobe.PPKMS case
                        va = new Pkcs7Verifier().VerifyAttachedData(signatureData);
                        // For this subfilter the PKCS#7 structure carries its content inside. The
                        // signature over that content is checked first, and the content is then
                        // compared with a SHA-1 digest of the signed ranges. Exactly one result is
                        // required.
                        if (va != null && va.VerificationResults != null && va.VerificationResults.Count == 1)
                        {
                            GeneralVerificationResult d = va.VerificationResults[0];
                            // The 20-byte SHA-1 of the rebuilt ranges must equal the signed
                            // content byte for byte. A mismatch sets IntegrityFailed and leaves
                            // the certificate and time results untouched.
                            byte[] doc2hash = new Digest(Digest.DigestAlgorithms.Sha1).ComputeHash(data);
                            bool integrityCheck = IsEqualTo(doc2hash, va.OriginalData);
                            if (!integrityCheck)
                            {
                                // Only the integrity status changes here; the result object is the
                                // same one read from va below.
                                d.DocumentIntegrityStatus = VerificationResults.IntegrityFailed;
                            }
                        }
                        else
                        {
                            // Zero or several results for a single signature abort the
                            // verification.
                            throw new AdobeSignatureException("VerificationResults");
                        }
                    }
                    else
                    {
                        // The p7mCase flag tells VerifyDetachedData which structure to expect,
                        // based on the signature dictionary's /Filter value.
                        bool p7mCase = (pdfFilter != null && pdfFilter.Equals("Adobe.PPKLite"));
                        // For detached signatures the rebuilt byte ranges are passed as the
                        // external content that the signature covers.
                        va = new Pkcs7Verifier().VerifyDetachedData(signatureData, data, p7mCase);
                    }

                    // singletons in list atm - single value of interest at index 0
                    individualResult = va.VerificationResults[0];

                    // preliminary
                    individualResult.SignatureType = "VisibleDigitallySignedSignature";

                    // Timestamp (at Adobe.PPKMS file structure) - no timestamp available, use time given by signing client program embedded at signature structure
                    if (individualResult.TimeTrustState == null || individualResult.TimeTrustState.ValidatedTimeInUtc == DateTime.MinValue)
                    {
                        // Without a usable time, the signing date written by the signing program
                        // is used. It is not a trusted timestamp, so the notice stays
                        // NoTimestampAvailable.
                        try
                        {
                            // temporary - using iTextSharp
                            PdfPKCS7 pks = inputAcroFields.VerifySignature(name);
                            // Any failure, including a null TimeTrustState, is swallowed and
                            // leaves the time as it was.
                            individualResult.TimeTrustState.ValidatedTimeInUtc = pks.SignDate.ToUniversalTime();
                            individualResult.TimeTrustState.Notice = TimestampNotices.NoTimestampAvailable;
                        }
                        catch
                        {

                        }
                    }
                }
                else
                {

                    // temporary stuff here for Adobe.PPKLite structure

                    PdfPKCS7 pks2 = inputAcroFields.VerifySignature(name);
                    // signature info on document - whether similar to timestamping response or?
                    string hashAlgorithm = "NotAvailable";
                    // If the digest name cannot be mapped to an OID, hashAlgorithm keeps the text
                    // "NotAvailable".
                    try
                    {
                        hashAlgorithm = Digest.MapNameToOid(pks2.GetHashAlgorithm());
                    }
                    catch (Exception)
                    {
                    }

                    // hard-coded, because unknown wrt to interpretation as of now (Nov 2017), but assumed to mean
                    // that this method is advanced (advance as opposed to qualified - hardly more advanced than 
                    // that, in fact)
                    string signatureMethod = "BinaryBiometricAdvancedElectronicSignature";

                    // iTextSharp's Verify recomputes the digest of the signed ranges and checks it
                    // against the signature; the result drives IntegrityCheck or IntegrityFailed
                    // below.
                    bool integrityCheck = pks2.Verify(); // true

                    // timestamp - pdf structure
                    #region timestamp

                    timeTrustState.ValidatedTimeInUtc = pks2.SignDate.ToUniversalTime();
                    #endregion timestamp

                    #region among certificates, find and match 'the' one with timestamp
                    // The signing certificate is rebuilt from its DER encoding as an
                    // X509Certificate2 so the common result types can hold it.
                    certificateTrustStatus.ValidatedCertificate = new X509Certificate2(pks2.SigningCertificate.GetEncoded());
                    // All other embedded certificates go into RootCertificateChain without
                    // revocation data; a thumbprint match keeps the signing certificate itself
                    // out.
                    foreach (Org.BouncyCastle.X509.X509Certificate certificate in pks2.Certificates)
                    {
                        X509Certificate2 cert = new X509Certificate2(certificate.GetEncoded());
                        if (!certificateTrustStatus.ValidatedCertificate.GetCertHashString().Equals(cert.GetCertHashString()))
                        {
                            certificateTrustStatus.RootCertificateChain.Add(cert, (RevocationInformation)null);
                        }
                    }
                    #endregion

                    // The result is assembled from the values gathered above with fixed signature
                    // type and method strings; the time comes from the signing date.
                    individualResult = new GeneralVerificationResult((integrityCheck ? VerificationResults.IntegrityCheck : VerificationResults.IntegrityFailed), certificateTrustStatus, timeTrustState, "VisibleDigitallySignedSignature", signatureMethod, hashAlgorithm, new AdditionalSignerInformation());
                    individualResult.AdditionalSignerInformation.SealComments.Location = pks2.Location;
                    individualResult.AdditionalSignerInformation.SealComments.Reason = pks2.Reason;
                    // Remarks start as null so the /ContactInfo fallback below can fill them.
                    individualResult.AdditionalSignerInformation.SealComments.Remarks = null;
                }

                #region Biosig and biometricdata ---------------------
                // A DocMDP entry that is not a dictionary makes the cast fail; the catch leaves
                // the dictionary null, and the sections that depend on it are skipped.
                PdfDictionary sigCertHashDictionary = null;
                try
                {
                    sigCertHashDictionary = (PdfDictionary)pdfDictionary.Get(new PdfName("DocMDP"));
                }
                catch { }
                if (sigCertHashDictionary != null)
                {
                    try
                    {
                        // Every key in this sub-dictionary becomes a custom field, with the name
                        // decoded and the value read as Unicode text. A non-string value throws
                        // partway, leaving the fields added so far and skipping the Reverse.
                        PdfDictionary sigCertHashSubDictionary = (PdfDictionary)sigCertHashDictionary.Get(new PdfName("SeeClientsSignatureCommentsAndInformation"));
                        if (sigCertHashSubDictionary != null)
                        {
                            foreach (PdfName dictionaryKey in sigCertHashSubDictionary.Keys)
                            {
                                string customName = PdfName.DecodeName(dictionaryKey.ToString());
                                string customValue = sigCertHashSubDictionary.GetAsString(dictionaryKey).ToUnicodeString();
                                individualResult.AdditionalSignerInformation.SealComments.CustomFields.Add(new KeyValuePair<string, string>(customName, customValue));
                            }
                            // Reversing flips the order in which the fields were added.
                            individualResult.AdditionalSignerInformation.SealComments.CustomFields.Reverse();
                        }
                    }
                    catch
                    {

                    }

                    try
                    {
                        string displayNameKey = null;
                        string displayNameValue = null;
                        PdfString displayNameKeyString = (PdfString)sigCertHashDictionary.Get(new PdfName("DisplayNameKey"));
                        if (displayNameKeyString != null)
                        {
                            displayNameKey = displayNameKeyString.ToUnicodeString();
                        }
                        PdfString displayNameValueString = (PdfString)sigCertHashDictionary.Get(new PdfName("DisplayNameValue"));
                        if (displayNameValueString != null)
                        {
                            displayNameValue = displayNameValueString.ToUnicodeString();
                        }
                        // A pair is stored as soon as one half exists; the missing half becomes an
                        // empty string. For example, only a DisplayNameValue of "X" gives ("",
                        // "X").
                        if (displayNameKey != null || displayNameValue != null)
                        {
                            if (displayNameKey == null)
                            {
                                displayNameKey = string.Empty;
                            }
                            if (displayNameValue == null)
                            {
                                displayNameValue = string.Empty;
                            }
                            individualResult.AdditionalSignerInformation.DisplayNameValues = new KeyValuePair<string, string>(displayNameKey, displayNameValue);
                        }
                    }
                    catch
                    {

                    }
                }

                // These fallbacks fill Reason, Location and Remarks from the signature dictionary
                // only when the verifier left them null or empty; read errors are ignored.
                if (individualResult.AdditionalSignerInformation.SealComments.Reason == null || individualResult.AdditionalSignerInformation.SealComments.Reason.Equals(""))
                {
                    try
                    {
                        PdfString reasonValueReversed = (PdfString)pdfDictionary.Get(PdfName.REASON);
                        if (reasonValueReversed != null)
                        {
                            individualResult.AdditionalSignerInformation.SealComments.Reason = reasonValueReversed.ToUnicodeString();
                        }
                    }
                    catch
                    {
                    }
                }

                if (individualResult.AdditionalSignerInformation.SealComments.Location == null || individualResult.AdditionalSignerInformation.SealComments.Location.Equals(""))
                {
                    try
                    {
                        PdfString locationValueReversed = (PdfString)pdfDictionary.Get(PdfName.LOCATION);
                        if (locationValueReversed != null)
                        {
                            individualResult.AdditionalSignerInformation.SealComments.Location = locationValueReversed.ToUnicodeString();
                        }
                    }
                    catch
                    {
                    }
                }

                if (individualResult.AdditionalSignerInformation.SealComments.Remarks == null || individualResult.AdditionalSignerInformation.SealComments.Remarks.Equals(""))
                {
                    try
                    {
                        // Remarks are taken from the /ContactInfo entry of the signature
                        // dictionary.
                        PdfString remarksValueReversed = (PdfString)pdfDictionary.Get(PdfName.CONTACTINFO);
                        if (remarksValueReversed != null)
                        {
                            individualResult.AdditionalSignerInformation.SealComments.Remarks = remarksValueReversed.ToUnicodeString();
                        }
                    }
                    catch
                    {
                    }
                }

                // The biometric string is searched in order: SignatureDataContainerXml in DocMDP,
                // then BSigXMLContent in DocMDP, then BSigXMLContent and BSigString in the
                // signature dictionary.
                PdfString cVal = null;

                X509Certificate2 sigPenCrt = null;
                // The type stays SignatureDataContainer when the XML string cannot be parsed,
                // which sends that string to hex decoding further down.
                var encryptedPenSignatureType = EncryptedPenSigVersions.SignatureDataContainer;
                try
                {
                    if (sigCertHashDictionary != null)
                    {
                        cVal = (PdfString)sigCertHashDictionary.Get(new PdfName("SignatureDataContainerXml"));

                        if (cVal == null)
                        {
                            cVal = (PdfString)sigCertHashDictionary.Get(new PdfName("BSigXMLContent"));
                            // Both string-based fallbacks are marked SigString, which means hex
                            // decoding later on.
                            encryptedPenSignatureType = EncryptedPenSigVersions.SigString;
                        }
                        else
                        {
                            try
                            {
                                var stringSigData = cVal.ToUnicodeString();
                                // The container type is picked by a marker in the XML text. For
                                // the two marker-matched types no pen certificate is kept.
                                if (stringSigData.Contains("<StepOverSignatureDataContainer"))
                                {
                                    var soSigData = Biometric.Signature.Types.Signature.StepOverSignatureDataContainer.FromXmlString(stringSigData);
                                    if (soSigData != null)
                                    {
                                        sigPenCrt = null;
                                        encryptedPenSignatureType = EncryptedPenSigVersions.StepOverSignatureDataContainer;
                                    }
                                }
                                else if (stringSigData.Contains("<Signature_Container"))
                                {
                                    var soSigData = Biometric.Signature.Types.Signature.SignotecSignatureDataContainer.FromXmlString(stringSigData);
                                    if (soSigData != null)
                                    {
                                        sigPenCrt = null;
                                        encryptedPenSignatureType = EncryptedPenSigVersions.SignotecSignatureDataContainer;
                                    }
                                }
                                else
                                {
                                    // Any other XML is parsed as an encrypted container, and its
                                    // encryption certificate becomes the pen certificate passed to
                                    // BiometricData.
                                    var sigData = Biometric.Signature.Types.Signature.EncryptedSignatureDataContainer.FromXmlString(stringSigData);
                                    if (sigData != null)
                                    {
                                        sigPenCrt = sigData.EncryptionCertificate;
                                        encryptedPenSignatureType = EncryptedPenSigVersions.EncryptedSignatureDataContainer;
                                    }
                                }
                            }
                            catch
                            {
                                //might be base64, let decoding sections below do their thing...
                            }
                        }

                        // For the types not parsed as XML here, the pen certificate comes from the
                        // Base64 text in PenSignatureCertificate.
                        if (encryptedPenSignatureType != EncryptedPenSigVersions.EncryptedSignatureDataContainer &&
                            encryptedPenSignatureType != EncryptedPenSigVersions.StepOverSignatureDataContainer &&
                            encryptedPenSignatureType != EncryptedPenSigVersions.SignotecSignatureDataContainer)
                        {
                            PdfString p = (PdfString)sigCertHashDictionary.Get(new PdfName("PenSignatureCertificate"));

                            //newer versions need not include the meta data field PenSignatureCertificate,
                            //thus p can be null
                            if (p != null)
                            {
                                try
                                {
                                    // Invalid Base64 or certificate bytes leave sigPenCrt null
                                    // instead of failing the verification.
                                    sigPenCrt = new X509Certificate2(Convert.FromBase64String(p.ToUnicodeString()));
                                }
                                catch { }
                            }
                        }
                    }

                    // The signature dictionary is consulted only when DocMDP had no biometric
                    // string.
                    if (cVal == null)
                    {
                        cVal = (PdfString)pdfDictionary.Get(new PdfName("BSigXMLContent"));
                        encryptedPenSignatureType = EncryptedPenSigVersions.SigString;
                    }

                    if (cVal == null)
                    {
                        cVal = (PdfString)pdfDictionary.Get(new PdfName("BSigString"));
                        encryptedPenSignatureType = EncryptedPenSigVersions.SigString;
                    }

                }
                catch
                {
                }

                //#770: no byte data signing was performed yet, hence no inspection on biodata should be done
                if (cVal != null)
                {
                    // Unlike the sections above, a failure here is not swallowed: it ends the
                    // whole verification as "Biometric data invalid."
                    try
                    {
                        byte[] biometricData;
                        // The parsed XML containers are stored as UTF-32 bytes of their text, four
                        // bytes per character, so a 10-character string gives 40 bytes.
                        if (encryptedPenSignatureType == EncryptedPenSigVersions.EncryptedSignatureDataContainer ||
                            encryptedPenSignatureType == EncryptedPenSigVersions.StepOverSignatureDataContainer ||
                            encryptedPenSignatureType == EncryptedPenSigVersions.SignotecSignatureDataContainer)
                        {
                            //#959: StepOver/ASig XML strings
                            biometricData = Encoding.UTF32.GetBytes(cVal.ToUnicodeString());
                        }
                        else
                        {
                            //in order to re-create the signature data, we need to manually decode the string against hex data, since
                            //string encoding isn't taking place unless we specifically ask for it, here:
                            biometricData = hexToBytes(cVal.ToUnicodeString());
                        }
                        // An empty decoded result leaves BiometricData unset.
                        if (biometricData != null && biometricData.Length > 0)
                        {
                            var tmpCert = sigPenCrt;

                            individualResult.BiometricData = new BiometricData(biometricData, tmpCert, encryptedPenSignatureType);
                        }
                    }
                    catch
                    {
                        // Hex parsing errors, odd-length strings and BiometricData construction
                        // errors all end up as this plain Exception.
                        throw new Exception("Biometric data invalid.");
                    }
                }
                #endregion


                //#765: in situation of certified document, in which signature revision was added after certification,
                //     with signature (spec.s) being verifiable, automatically assumes document as not IntegrityFailed - set to Warning
                if (signatureCoversWholeDocument
                    && individualResult.DocumentIntegrityStatus != VerificationResults.IntegrityFailed)
                {

                    // A passing integrity check becomes a Warning when later revisions exist.
                    // Statuses other than IntegrityFailed are kept, and the error code is set in
                    // either case.
                    if (individualResult.DocumentIntegrityStatus == VerificationResults.IntegrityCheck)
                    {
                        individualResult.DocumentIntegrityStatus = VerificationResults.Warning;
                    }

                    individualResult.SignatureError = SignatureErrorCodes.RevisionAddedAfterSignature;
                }

                // Results are appended in chronological order, so result k matches
                // chunksAndFieldPointers[k].
                result.VerificationResults.Add(individualResult);
            }

            // Certification rules apply only when there are at least two signatures in a certified
            // document.
            if (result.VerificationResults.Count > 1 && certificationLevel!=PdfSignatureAppearance.NOT_CERTIFIED)
            {
                // more than one signature AND the document is certified
                foreach(GeneralVerificationResult res in result.VerificationResults)
                {
                    // When no changes are allowed, every result, including the certifying
                    // signature, is marked IntegrityFailed.
                    if(certificationLevel == PdfSignatureAppearance.CERTIFIED_NO_CHANGES_ALLOWED)
                    {
                        res.DocumentIntegrityStatus = VerificationResults.IntegrityFailed;
                    }
                    // Every result gets the certified notice, whatever the certification level.
                    res.SignatureNotice = SignatureNotices.DocumentIsCertified;
                }

            }



            # region handling attachment data
            // Errors in this region are swallowed, so AttachmentData may be set while the
            // attachment references are incomplete.
            try
            {
                List<AttachmentData> attached = ExtractAttachmentData(inputPdfReader);
                if (attached != null && (attached.Count > 0))
                {
                    result.AttachmentData = attached;

                    // Attachments are linked per revision only when there are several revisions
                    // and at least one signature.
                    if(inputAcroFields.TotalRevisions > 1 && result.VerificationResults.Count>0)
                    {
                        #region determine what attachment associates with what signature

                        // The whole document is parsed again to cut out each signed revision.
                        Dictionary<int, byte[]> revDatas = ExtractRevisions(authDocumentToVerify, readPwd);
                        // Fewer revisions than results means indexes cannot be paired; the
                        // exception is caught below and stops the linking.
                        if (revDatas.Count < result.VerificationResults.Count)
                        {
                            throw new Exception("[fatal] cannot process known quantity of verification results!");
                        }

                        for(int i = 0; i < result.VerificationResults.Count;i++)
                        {
                            // Result i pairs with revision key i + 1 because both are in ascending
                            // revision order.
                            byte[] performingVerifcationOverThisDocumentRevisionAt_i = revDatas[i + 1]; // first revision number is '1' ..

                            if(performingVerifcationOverThisDocumentRevisionAt_i!=null)
                            {
                                // Each revision is opened as a standalone PDF with the same
                                // password.
                                PdfReader rev = GetPdfReader(performingVerifcationOverThisDocumentRevisionAt_i, readPwd);
                                List < AttachmentData > subsetAttachments = ExtractAttachmentData(rev);

                                foreach (AttachmentData ad in subsetAttachments)
                                {
                                    // attachment is embedded in this revision and thus takes part in this individual signature's authenticity

                                    foreach (AttachmentData att in result.AttachmentData)
                                    {
                                        // Matching uses file name, description and data length,
                                        // not content. Because revisions are prefixes, an
                                        // attachment added in revision 1 is matched by the
                                        // signatures of revision 1 and of every later revision.
                                        if(ad.FileName==att.FileName && 
                                            ad.Description == att.Description && 
                                            ad.Data.Length == att.Data.Length)
                                        {
                                            // Each matching full-document attachment adds its id,
                                            // so duplicate entries can add the same id more than
                                            // once.
                                            result.VerificationResults[i].ReferencedAttachmentId.Add(att.AttachmentId);
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // no revision - only one signature ...
                        if(result.AttachmentData.Count>0 && result.VerificationResults.Count==1)
                        {
                            // With only one signature, every attachment is referenced by that
                            // signature.
                            foreach(AttachmentData ad in result.AttachmentData)
                            {
                                result.VerificationResults[0].ReferencedAttachmentId.Add(ad.AttachmentId);
                            }
                        }
                    }
                }
            }
            catch
            {
                //in the case of an inconsistency while retrieving and/or interpreting attachment data, continuing with verify
                //which will, or will not, fail on other places
            }
            #endregion
            


            // Results and pointers are returned together so callers can pair them by index.
            return new KeyValuePair<GeneralVerificationResults, SignatureFieldPointer[]>(result, chunksAndFieldPointers);
        }

        /// <summary>
        /// Fields describe where a signature field sits; PageNumbers and Positions are parallel
        /// arrays that are empty for fields without widgets.
        /// </summary>
        private struct SignatureFieldPointer
        {
            public string FieldName;
            public int[] PageNumbers;
            public System.Drawing.RectangleF[] Positions;
        }
        /// <summary>
        /// Turns a hex string into bytes, two characters per byte. "0aff" gives {0x0A, 0xFF}. An
        /// odd length makes the last Substring throw, and any non-hex pair makes Convert.ToByte
        /// throw.
        /// </summary>
        private static byte[] hexToBytes(string data)
        {
            // Integer division drops a trailing odd character from the array size.
            int length = data.Length / 2;
            byte[] bytes = new byte[length];
            int i = 0, j = 0;
            while (i < data.Length)
            {
                string hex = data.Substring(i, 2);
                bytes[j] = Convert.ToByte(hex, 16);
                i += 2;
                j++;
            }
            return bytes;
        }

        /// <summary>
        /// Opens the bytes with iTextSharp and maps its failures to
        /// AdobeSignaturePasswordException. A bad password gives a message that depends on whether
        /// one was supplied, and an I/O error is reported as an invalid or corrupt document.
        /// </summary>
        private static PdfReader GetPdfReader(byte[] document, string readPwd)
        {
            try
            {
                // The password is converted with Encoding.Default, which depends on the runtime,
                // so non-ASCII passwords can encode differently across platforms.
                PdfReader pdfReader = new PdfReader(new RandomAccessFileOrArray(document), (readPwd != null) ? Encoding.Default.GetBytes(readPwd) : null);
                return pdfReader;
            }
            catch(BadPasswordException ex)
            {
                // A non-empty password means a wrong password was given; a null or empty one means
                // the document needs a password the caller did not supply.
                if (!string.IsNullOrEmpty(readPwd))
                {
                    throw new AdobeSignaturePasswordException("Invalid read password.", "You may request a valid read password from the document provider.", ex);
                }
                throw new AdobeSignaturePasswordException("Decryption failed.", "The document is encrypted and requires a valid read password.", ex);
            }
            catch (System.IO.IOException ex)
            {
                // Read errors from iTextSharp are reported with the same exception type but a
                // message about a corrupt document.
                throw new AdobeSignaturePasswordException("Invalid or corrupt document.", "The document may be corrupt. Please check the document's validity.", ex);
            }
        }
    }
}

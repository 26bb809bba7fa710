using pdftron.PDF;
using pdftron.SDF;
using System;
using Org.BouncyCastle.Cms;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;

namespace quateza.Sdk.Pdf.PdfSignature.Pades
{
    /// <summary>
    /// Builds a PAdES document timestamp, where the RFC 3161 token itself is the signature
    /// contents.
    /// </summary>
    internal class DocumentTimestamp : SignatureHandlingBase
    {
        public DocumentTimestamp(byte[] documentContent, string password, bool incrementalSave)
            : base(documentContent, password, incrementalSave)
        {
        }

        /// <summary>
        /// Adds a DocumentTimestamp to the PDF document, according to the PAdES specification (PDFTron doesn't have native support for this feature).
        /// Contrary to regular a regular <see cref="XS_PdfSignature"/> this particular signer candidate doesn't operate on the signature structures themselves.
        /// </summary>
        /// <param name="timestampConfiguration">The collection of configuration properties required to successfully request and include a timestamp response according to RFC 3161.</param>
        /// <param name="signerCandidateDigestAlgorithm">The digest algorithm used to build the initial message imprint handed to the TSA.</param>
        /// <param name="signatureId">The name of the signature field the plugin is trying to add the document timestamp to. Defaults to a random UUID.</param>
        /// <param name="overwriteExistingSignatureVersions">true to identify and overwrite existing signature versions with the same id, otherwise false.</param>
        /// <returns>The PDF document containing the documenttimestamp signature</returns>
        public byte[] AddDocumentTimestamp(SignatureTimestampConfiguration timestampConfiguration, Digest.DigestAlgorithms signerCandidateDigestAlgorithm, string signatureId, bool overwriteExistingSignatureVersions)
        {
            // A null configuration and a null requester both end up here, reported under the
            // requester's name.
            if (timestampConfiguration?.TimestampRequester is null)
            {
                throw new ArgumentNullException(nameof(timestampConfiguration.TimestampRequester));
            }

            // A null, empty or whitespace id is replaced by a new GUID.
            if (string.IsNullOrWhiteSpace(signatureId))
            {
                signatureId = Guid.NewGuid().ToString();
            }

            using var document = new PDFDoc(DocumentContent, DocumentContent.Length);

            SetPassword(document);
            // Checked before the placeholder is written, so a clashing field name fails before the
            // document is changed.
            PdfNetUtils.CheckPreExistingSignatureFieldName(document, signatureId, "DocumentTimestamp", overwriteExistingSignatureVersions);

            // Reserves room for the token in the Contents placeholder. Each call adds to this
            // instance's value again.
            ContentsDummyLength += timestampConfiguration.TimestampPlaceholderIncreaseInBytes;

            // Retrieves the PDF and the positions to replace the values in the v-dictionary.
            var rawDocument = BuildSignatureDictionaryPlaceholder(document, pageNumber: 1, signatureId);
            var document2 = rawDocument.RawDocument;

            // Hash the relevant byterange of the document contents to generate the hash necessary for the POST request
            var digest = new Digest(signerCandidateDigestAlgorithm);
            // The two ranges cover everything except the Contents placeholder. The token signs
            // this hash, so hashing must happen before the placeholder is filled.
            digest.BlockUpdate(document2, rawDocument.ContentsStart1, rawDocument.ContentsLength1);
            digest.BlockUpdate(document2, rawDocument.ContentsStart2, rawDocument.ContentsLength2);
            var documentBytesHash = digest.DoFinal();

            // POST request to retrieve the timestamp response
            var timestampResponse = timestampConfiguration.TimestampRequester.GetTimeStamp(documentBytesHash, MapSignatureAlgorithms(signerCandidateDigestAlgorithm), timestampConfiguration.SkipTimestampTokenCertificateVerification, timestampConfiguration.SkipNonce);

            string signatureString = BitConverter.ToString(TimestampRequester.GetTimestampRespInstance((ExternalTimestampResponse)timestampResponse).TimeStampToken.GetDerEncoded());
            signatureString = signatureString.Replace("-", string.Empty).ToLower();
            // Pads with '0' to exactly the placeholder length. The 2 accounts for the angle
            // brackets. A token longer than the reserved space makes the count negative and
            // throws.
            signatureString = "<" + signatureString + new string('0', rawDocument.ContentsLength - 2 - signatureString.Length) + ">";

            var bytes = rawDocument.VDictionaryBytes;
            var text = rawDocument.VDictionaryText;
            System.Array.Copy(document2, rawDocument.VDictOffset, bytes, 0, bytes.Length);

            // The replacement has the same length as the placeholder, so the earlier byte ranges
            // and VDictOffset still line up.
            text = text.Remove(rawDocument.ContentsStart, rawDocument.ContentsLength);
            text = text.Insert(rawDocument.ContentsStart, signatureString);
            bytes = Encoding.GetBytes(text);

            // Copy manipulated V-Dict-String into previously copied DocumentBytes
            System.Array.Copy(bytes, 0, document2, rawDocument.VDictOffset, bytes.Length);

            return document2;
        }

        /// <summary>
        /// Prepares the document & DocumentTimestamp XS_Signature <c>v</c>-dictionary (part of the <c>CO</c>-dictionary in the signature dictionary).
        /// </summary>
        /// <param name="document">Document to add the signature field to</param>
        /// <param name="pageNumber">The page number of the appearance</param>
        /// <param name="signatureKey">The key of the signature (which is the UUID of the XS_Signature)</param>
        private RawDocumentWithIndexers BuildSignatureDictionaryPlaceholder(PDFDoc document, int pageNumber, string signatureKey)
        {
            using (var widget = CreateSignatureAnnot(document, pageNumber, signatureKey, null))
            {
                using (var appearance = PdfNetUtils.CreateInvisibleImageAppearance(document))
                {
                    widget.SetAppearance(appearance);
                }

                // Create a new signature dictionary (V-Dictionary), set filter name and sub-filter
                var vDictionary = GenerateVDict(widget, document, "ETSI.RFC3161", "ETSI.RFC3161");
                // The placeholder document is built while the widget is still alive, inside its
                // using scope.
                return GetRawDocumentWithContentsPlaceholder(document, vDictionary);
            }
        }

        /// <summary>
        /// Maps to BouncyCastle digest OIDs for the timestamp request; any other algorithm throws.
        /// </summary>
        protected string MapSignatureAlgorithms(Digest.DigestAlgorithms algo)
        {
            return algo switch
            {
                Digest.DigestAlgorithms.Md5 => Org.BouncyCastle.Cms.CmsSignedGenerator.DigestMD5,
                Digest.DigestAlgorithms.Sha1 => Org.BouncyCastle.Cms.CmsSignedGenerator.DigestSha1,
                Digest.DigestAlgorithms.Sha256 => Org.BouncyCastle.Cms.CmsSignedGenerator.DigestSha256,
                Digest.DigestAlgorithms.Sha384 => Org.BouncyCastle.Cms.CmsSignedGenerator.DigestSha384,
                Digest.DigestAlgorithms.Sha512 => CmsSignedGenerator.DigestSha512,
                _ => throw new ArgumentOutOfRangeException($"Digest algorithm {algo} is either not implemented or not supported in BouncyCaste in the required Timestamp Digest Strength of 256 bits")
            };
        }
    }

}

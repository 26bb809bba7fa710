/*
 * Embeds a finished CMS signature into a prepared PDF byte buffer. The hash overload first builds
 * the CMS from an external signature value and then passes it to the CMS overload. That overload
 * optionally checks the signed message digest against the document hash, optionally adds
 * timestamps, hex-encodes the CMS and overwrites the reserved contents placeholder in place. The
 * placeholder's offsets and length come from the preparation step, and the buffer's length never
 * changes, so those offsets stay valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Text;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common;
using quateza.Sdk.Signing.Common.Timestamping;
using quateza.Sdk.Signing.Pkcs7;

namespace quateza.Sdk.Pdf.PdfSignature
{
  internal class SignatureFinalization
  {
    /// <summary>
    /// ISO-8859-1 maps each byte to exactly one character and back, so string offsets equal byte
    /// offsets and binary bytes survive the round trip.
    /// </summary>
    private readonly Encoding latin1Encoding = Encoding.GetEncoding(28591);

    public byte[] FinalizeSignature(SignatureFinalizationConfigurationHash config)
    {
      Pkcs7ExternalSigner signer = new AdobePkcs7ExternalSigner(config.PreparedCms, config.HashAlgorithm, config.Hash, config.SigningCertificate, config.CertificateChain);
      var cms = signer.FinalizeDocument(config.Signature);
      // A CMS configuration is built from the hash configuration, with the freshly produced CMS
      // set on it.
      return this.FinalizeSignature(new SignatureFinalizationConfigurationCms(config) { Cms = cms });
    }

    public byte[] FinalizeSignature(SignatureFinalizationConfigurationCms config)
    {
      Pkcs9MessageDigest digest = null;
      string cms;
      var cmsData = config.Cms;
      // The digest check runs only when a document hash is supplied; if no signed attribute
      // carries the expected OID, the CMS passes without comparison.
      if (config.DocumentHash != null)
      {
        var signedCms = new SignedCms();
        try
        {
          signedCms.Decode(cmsData);
        }
        catch (CryptographicException)
        {
          throw new ArgumentException(SdkTranslations.Instance.GetTranslation("InvalidPKCS7DocumentException"));
        }

        // Only the first signer's attributes are examined below, so at least one signer is
        // required.
        if (signedCms.SignerInfos.Count < 1)
        {
          throw new ArgumentException(SdkTranslations.Instance.GetTranslation("InvalidPKCS7DocumentException"));
        }

        var attributesEnumerator = signedCms.SignerInfos[0].SignedAttributes.GetEnumerator();
        while (attributesEnumerator.MoveNext())
        {
          var attributeObject = attributesEnumerator.Current;
          if (attributeObject.Oid.Value == PdfSignature_Constants.Oid_PdfSignature_HashValue)
          {
            var attributeValue = attributeObject.Values[0] as Pkcs9MessageDigest;
            digest = attributeValue;
            if (digest != null && digest.MessageDigest.SequenceEqual(config.DocumentHash) == false)
            {
              throw new ArgumentException(SdkTranslations.Instance.GetTranslation("HashCheckFailedException"));
            }
          }
        }
      }

      // Timestamping replaces cmsData, so the size check below applies to the timestamped, larger
      // CMS.
      if (config.SignatureTimestampConfiguration?.TimestampRequester != null)
      {
        // if a timestamp requester has been provided we want to add a timestamp via RFC3161 to the CAdES signature
        var timestampedSignature = IPkcs7Signer.TimestampAllPkcs7Signatures(
          cmsData,
          new SignatureTimestampConfiguration
          {
            TimestampRequester = config.SignatureTimestampConfiguration.TimestampRequester,
            HashAlgorithm = config.SignatureTimestampConfiguration.HashAlgorithm,
#pragma warning disable 612
            SkipNonce = config.SignatureTimestampConfiguration.SkipNonce,
#pragma warning restore 612
            SkipTimestampTokenCertificateVerification = config.SignatureTimestampConfiguration.SkipTimestampTokenCertificateVerification,
            TimestampPlaceholderIncreaseInBytes = config.SignatureTimestampConfiguration.TimestampPlaceholderIncreaseInBytes
          });
        cmsData = timestampedSignature;
      }

      cms = System.BitConverter.ToString(cmsData).Replace("-", string.Empty).ToLower();
      SdkLogging.Log("CMS Length for PDF Finalization: " + cms.Length);

      // ContentsLength counts the two angle brackets, so only ContentsLength - 2 hex digits fit; a
      // CMS too long for that throws rather than shifting later bytes.
      if (config.ContentsLength - 2 - cms.Length < 0)
      {
        throw new ArgumentException(string.Format(SdkTranslations.Instance.GetTranslation("PdfContentValueLengthValidationMessage"), config.ContentsLength - 2, cms.Length));
      }

      // Zero padding makes the value exactly ContentsLength characters; for example, length 10 and
      // hex 0a1b give <0a1b0000>.
      cms = "<" + cms + new String('0', config.ContentsLength - 2 - cms.Length) + ">";

      var byteArray = config.PreparedDocument;

      var ccc = new byte[byteArray.Length - config.VDictOffset];
      Array.Copy(byteArray, config.VDictOffset, ccc, 0, ccc.Length);
      var helperString = this.latin1Encoding.GetString(ccc);

      // ContentsOffsetInVDict is relative to VDictOffset; an equal-length removal and insertion
      // keeps every later byte where it was, so the copy-back fits exactly.
      helperString = helperString.Remove(config.ContentsOffsetInVDict, config.ContentsLength);
      helperString = helperString.Insert(config.ContentsOffsetInVDict, cms);

      ccc = this.latin1Encoding.GetBytes(helperString);

      Array.Copy(ccc, 0, byteArray, config.VDictOffset, ccc.Length);
      return byteArray;
    }
  }
}

/*
 * Prepares a PDF for a signature produced outside this class: it adds or reuses a signature
 * widget, writes a signature dictionary with signer details, reserves a Contents gap and computes
 * the byte range around it. PrepareForExternalSigning and PrepareForCms first grow the inherited
 * placeholderLength, then call PrepareDocument, which may grow it further before ComputeByteRange
 * is called. Every addition to the gap has to happen before that call. The external path returns
 * either a document hash with a prepared CMS, or the bytes outside the gap; the CMS path returns
 * only the document hash and layout offsets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfSignature;
using quateza.Sdk.Pdf.PdfSignature.Pades;
using quateza.Sdk.Signing.Pkcs7;

internal sealed partial class SignatureDocumentPreparer : SignatureFieldBase
{
  /// <summary>
  /// Folder passed to the image appearance builder when a visible signature image is rendered.
  /// </summary>
  private readonly DirectoryInfo tempDirectory;
  /// <summary>
  ///   Initializes the class to allow signatures
  /// </summary>
  /// <param name="documentData"></param>
  /// <param name="unlockPassword"></param>
  public SignatureDocumentPreparer(byte[] documentData, string unlockPassword, bool isModificationAllowed, DirectoryInfo tempDIr)
    : base(documentData, unlockPassword, isModificationAllowed)
  {
    this.tempDirectory = tempDIr;
  }

  public SignatureSerializationData PrepareForExternalSigning(SignaturePreparationConfiguration signaturePreparationConfiguration, SignatureCryptographicDataCertificate signatureCryptographicData, bool usingHashApi)
  {
    if (signatureCryptographicData == null)
    {
      throw new ArgumentNullException("signatureCryptographicData");
    }
    if (signatureCryptographicData.SigningCertificate == null)
    {
      throw new ArgumentNullException("SigningCertificate");
    }
    // Sizes the gap before PrepareDocument computes the byte range. placeholderLength is instance
    // state that only ever grows here, so each call on the same instance adds to it again.
    this.AddCertificateDataLength(signatureCryptographicData);
    SignatureFieldBase.SignedContentParts contentParts = this.PrepareDocument(signaturePreparationConfiguration);
    byte[] preparedDocument = contentParts.Content;
    if (usingHashApi)
    {
      // Hash path: the hash of the byte ranges goes into a detached Adobe-style PKCS#7
      // configuration carrying the certificate, chain, OCSP responses and CRLs. LocalTime is left
      // null for PAdES part 4 and otherwise taken from the signature information. The result
      // carries Hash, the prepared CMS and the document hash.
      byte[] bytes = this.ComputeDocumentHash(contentParts, signatureCryptographicData.HashAlgorithm);
      AdobePkcs7ExternalSigner externalSigner = new AdobePkcs7ExternalSigner();
      byte[] hash = externalSigner.PrepareDocumentUseHash(bytes, new Pkcs7Configuration()
      {
        HashAlgorithm = signatureCryptographicData.HashAlgorithm,
        SigningCertificate = signatureCryptographicData.SigningCertificate,
        Detached = true,
        AdobeSignature = true,
        LocalTime = signaturePreparationConfiguration.PadesPart4CompliantSignature ? new DateTime?() : signaturePreparationConfiguration.SignatureInformation?.LocalTimeInUtc,
        RootCertificateChain = signatureCryptographicData.CertificateChain,
        OcspResponses = signatureCryptographicData.CertificateChainOcspResponses,
        CrlData = signatureCryptographicData.CertificateChainCrls
      });
      return new SignaturePreparationResultHash()
      {
        VDictOffset = contentParts.FirstRangeLength,
        ContentsOffsetInVDict = contentParts.ContentsOffset,
        ContentsLength = contentParts.ContentsLength,
        PdfACompliantSignature = signaturePreparationConfiguration.PdfACompliantSignature,
        HashAlgorithm = signatureCryptographicData.HashAlgorithm,
        SigningCertificate = signatureCryptographicData.SigningCertificate,
        CertificateChain = signatureCryptographicData.CertificateChain,
        SignatureTimestampConfiguration = signaturePreparationConfiguration.SignatureTimestampConfiguration,
        Hash = hash,
        PreparedCms = externalSigner.GetPreparedCms(),
        PreparedDocument = preparedDocument,
        DocumentHash = bytes
      };
    }
    // Non-hash path: copies SecondRangeStart bytes from Start, then TailLength bytes from
    // SecondRangeEnd. With Start 0, SecondRangeStart 1000, SecondRangeEnd 9000 and TailLength 500,
    // data is 1500 bytes: source bytes 0 to 999 followed by 9000 to 9499.
    byte[] data = new byte[contentParts.SecondRangeStart + contentParts.TailLength];
    Array.Copy(preparedDocument, contentParts.Start, data, 0, contentParts.SecondRangeStart);
    Array.Copy(preparedDocument, contentParts.SecondRangeEnd, data, contentParts.SecondRangeStart, contentParts.TailLength);
    return new SignaturePreparationResultCms()
    {
      VDictOffset = contentParts.FirstRangeLength,
      ContentsOffsetInVDict = contentParts.ContentsOffset,
      ContentsLength = contentParts.ContentsLength,
      PdfACompliantSignature = signaturePreparationConfiguration.PdfACompliantSignature,
      SignatureTimestampConfiguration = signaturePreparationConfiguration.SignatureTimestampConfiguration,
      Data = data,
      PreparedDocument = preparedDocument
    };
  }

  private void AddCertificateDataLength(SignatureCryptographicDataCertificate signatureCryptographicData)
  {
    // Each CRL, OCSP response and chain certificate adds twice its byte length, since the Contents
    // value is hex with two digits per byte. A 1500-byte certificate plus a 2000-byte OCSP
    // response add 7000. Null lists are skipped.
    if (signatureCryptographicData.CertificateChainCrls != null)
    {
      foreach (byte[] certificateChainCrl in signatureCryptographicData.CertificateChainCrls)
        this.placeholderLength = this.placeholderLength + 2 * certificateChainCrl.Length;
    }
    if (signatureCryptographicData.CertificateChainOcspResponses != null)
    {
      foreach (byte[] ocspResponse in signatureCryptographicData.CertificateChainOcspResponses)
        this.placeholderLength = this.placeholderLength + 2 * ocspResponse.Length;
    }
    if (signatureCryptographicData.CertificateChain == null)
      return;
    foreach (X509Certificate cert in signatureCryptographicData.CertificateChain)
      this.placeholderLength = this.placeholderLength + 2 * cert.GetRawCertData().Length;
  }

  public SignaturePreparationResultDocumentHash PrepareForCms(SignaturePreparationConfiguration signaturePreparationConfiguration, SignatureCryptographicDataCms signatureCryptographicData)
  {
    // The caller supplies the extra gap for its own CMS; no certificate data is counted on this
    // path.
    this.placeholderLength += signatureCryptographicData.ContentsPlaceholderLength;
    SignatureFieldBase.SignedContentParts contentParts = this.PrepareDocument(signaturePreparationConfiguration);
    byte[] preparedDocument = contentParts.Content;
    // Only the hash of the byte ranges is computed here and returned with the prepared document
    // and the gap offsets.
    byte[] bytes = this.ComputeDocumentHash(contentParts, signatureCryptographicData.HashAlgorithm);
    return new SignaturePreparationResultDocumentHash()
    {
      VDictOffset = contentParts.FirstRangeLength,
      ContentsOffsetInVDict = contentParts.ContentsOffset,
      ContentsLength = contentParts.ContentsLength,
      PdfACompliantSignature = signaturePreparationConfiguration.PdfACompliantSignature,
      HashAlgorithm = signatureCryptographicData.HashAlgorithm,
      SignatureTimestampConfiguration = signaturePreparationConfiguration.SignatureTimestampConfiguration,
      DocumentHash = bytes,
      PreparedDocument = preparedDocument
    };
  }

  private SignatureFieldBase.SignedContentParts PrepareDocument(
    SignaturePreparationConfiguration signaturePreparationConfiguration)
  {
    if (signaturePreparationConfiguration == null)
      throw new ArgumentNullException("signaturePreparationConfiguration");
    // Input XML is checked before the document is opened, so malformed biometric or BankID data
    // fails before any PDF work. A BankID parse error surfaces as an ArgumentException wrapping
    // the parser's exception.
    if (signaturePreparationConfiguration.SignatureInformation != null && signaturePreparationConfiguration.SignatureInformation.EncryptedBiometricSignatureContainer != null && signaturePreparationConfiguration.SignatureInformation.EncryptedBiometricSignatureContainer.HasData)
      signaturePreparationConfiguration.SignatureInformation.EncryptedBiometricSignatureContainer.ValidateXmlForSigning();
    if (!string.IsNullOrWhiteSpace(signaturePreparationConfiguration.SignatureInformation?.BankIdResponseXml))
    {
      try
      {
        System.Xml.Linq.XElement.Parse(signaturePreparationConfiguration.SignatureInformation.BankIdResponseXml);
      }
      catch (Exception ex)
      {
        throw new ArgumentException("BankIdResponse.Xml", ex);
      }
    }
    // The document is rebuilt from the stored bytes on every call and disposed at the end. The
    // byte range is computed while it is still open.
    using (pdftron.PDF.PDFDoc doc = new pdftron.PDF.PDFDoc(this.documentBytes, this.documentBytes.Length))
    {
      this.ApplyToDocument(doc);
      PdfUtilities.ValidateFieldForSigning(doc, signaturePreparationConfiguration.ExistingSignatureFieldName, "");
      // PAdES part 4 calls PadesLtv.AddExtensionForPades before the signature dictionary exists;
      // the same setting later selects the ETSI.CAdES.detached SubFilter.
      if (signaturePreparationConfiguration.PadesPart4CompliantSignature)
        PadesLtv.AddExtensionForPades(doc, 2);
      pdftron.SDF.Obj dictionaryToCreate = this.CreateSignatureDictionary(signaturePreparationConfiguration, doc);
      // Reason, Location and ContactInfo are written as bytes from the base's Latin1Encoding; null
      // or empty values are left out.
      if (signaturePreparationConfiguration.SignatureInformation?.Reason != null && !string.IsNullOrEmpty(signaturePreparationConfiguration.SignatureInformation?.Reason))
        dictionaryToCreate.PutString("Reason", SignatureFieldBase.Latin1Encoding.GetBytes(signaturePreparationConfiguration.SignatureInformation.Reason));
      if (!string.IsNullOrEmpty(signaturePreparationConfiguration.SignatureInformation?.Location))
        dictionaryToCreate.PutString("Location", SignatureFieldBase.Latin1Encoding.GetBytes(signaturePreparationConfiguration.SignatureInformation.Location));
      if (!string.IsNullOrEmpty(signaturePreparationConfiguration.SignatureInformation?.ContactInformation))
        dictionaryToCreate.PutString("ContactInfo", SignatureFieldBase.Latin1Encoding.GetBytes(signaturePreparationConfiguration.SignatureInformation.ContactInformation));
      // This sub-dictionary always records the executing assembly's version, whatever else is
      // supplied.
      pdftron.SDF.Obj dictionaryToCreate2 = dictionaryToCreate.PutDict("SignatureInformation");
      dictionaryToCreate2.PutString("SignatureLibraryVersion", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
      if (signaturePreparationConfiguration.SignatureInformation?.EncryptedBiometricSignatureContainer != null && signaturePreparationConfiguration.SignatureInformation.EncryptedBiometricSignatureContainer.HasData)
      {
        string text = signaturePreparationConfiguration.SignatureInformation.EncryptedBiometricSignatureContainer.ToXmlDocument().OuterXml;
        // The biometric XML and the BankID response are stored as indirect UTF-8 streams rather
        // than strings inside the dictionary.
        dictionaryToCreate2.Put("BiometricSignatureData", doc.CreateIndirectStream(System.Text.Encoding.UTF8.GetBytes(text)));
      }
      if (!string.IsNullOrWhiteSpace(signaturePreparationConfiguration.SignatureInformation?.BankIdResponseXml))
        dictionaryToCreate2.Put("BankIdResponse", doc.CreateIndirectStream(System.Text.Encoding.UTF8.GetBytes(signaturePreparationConfiguration.SignatureInformation.BankIdResponseXml)));
      // The CustomFields sub-dictionary is created only when there is at least one entry.
      if (signaturePreparationConfiguration.SignatureInformation?.CustomFields != null && signaturePreparationConfiguration.SignatureInformation.CustomFields.Count > 0)
      {
        pdftron.SDF.Obj dictionaryToCreate3 = dictionaryToCreate2.PutDict("CustomFields");
        foreach (KeyValuePair<string, string> customField in signaturePreparationConfiguration.SignatureInformation.CustomFields)
          dictionaryToCreate3.PutString(customField.Key, customField.Value);
      }
      if (signaturePreparationConfiguration.SignatureInformation != null && !string.IsNullOrEmpty(signaturePreparationConfiguration.SignatureInformation.BatchId))
        dictionaryToCreate2.PutString("BatchId", signaturePreparationConfiguration.SignatureInformation.BatchId);
      // M, the signing time, is written only when SignatureInformation exists. It uses
      // LocalTimeInUtc, or the current UTC time when that is null.
      if (signaturePreparationConfiguration.SignatureInformation != null)
        dictionaryToCreate.PutString("M", PdfUtilities.FormatPdfDate(signaturePreparationConfiguration.SignatureInformation.LocalTimeInUtc ?? System.DateTime.UtcNow));
      // A timestamp requester reserves 12000 more in the gap. This comes after the certificate
      // data is counted and before ComputeByteRange fixes the layout.
      if ((object) signaturePreparationConfiguration.SignatureTimestampConfiguration != null && (object) signaturePreparationConfiguration.SignatureTimestampConfiguration.TimestampRequester != null)
        this.placeholderLength += 12000;
      quateza.Sdk.SdkLogging.Log("Preparation: byterange gap now: " + this.placeholderLength.ToString(), null);
      return this.ComputeByteRange(doc, dictionaryToCreate);
    }
  }

  private static pdftron.PDF.Annot GetExistingWidget(pdftron.PDF.Field destinationField, SignaturePreparationConfiguration signaturePreparationConfiguration, pdftron.PDF.PDFDoc pdfDocument)
  {
    // Wraps the field's own SDF object as its widget annotation; an invalid result throws
    // ApplicationException.
    pdftron.PDF.Annot annot = new pdftron.PDF.Annot(destinationField.GetSDFObj());
    if (!annot.IsValid())
      throw new ApplicationException("Cannot get widget annotation from destination field");
    return annot;
  }

  private static pdftron.PDF.Annot CreateNewWidget(SignaturePreparationConfiguration signaturePreparationConfiguration, pdftron.PDF.PDFDoc pdfDocument)
  {
    // Page defaults to 1, and a Page of -1 means the last page. In a 5-page document, -1 becomes
    // 5, while 0 or 6 throw PdfPageDoesNotExistException.
    int pageNumber = 1;
    if (signaturePreparationConfiguration.SignatureLocation != null)
    {
      pageNumber = signaturePreparationConfiguration.SignatureLocation.Page;
      if (pageNumber == -1)
        pageNumber = pdfDocument.GetPageCount();
    }
    if (pageNumber < 1 || pageNumber > pdfDocument.GetPageCount())
      throw new PdfPageDoesNotExistException(pageNumber);
    // A new field takes the configured name, or a fresh GUID string when none is given.
    return SignatureFieldBase.CreateWidgetAnnot(pdfDocument, pageNumber, string.IsNullOrEmpty(signaturePreparationConfiguration.ExistingSignatureFieldName) ? Guid.NewGuid().ToString() : signaturePreparationConfiguration.ExistingSignatureFieldName, signaturePreparationConfiguration.SignatureLocation);
  }

  private void SetWidgetAppearance(bool lockAllNonSignatureFields, pdftron.PDF.Annot signatureWidget, SignaturePreparationConfiguration signaturePreparationConfiguration, pdftron.PDF.PDFDoc pdfDocument, double grabbedOffsetXPercent, double grabbedOffsetYPercent, double grabbedWidthPercent, double grabbedHeightPercent)
  {
    // A false flag means a visible appearance. That requires an appearance image, drawn at the
    // widget's current size and page rotation. The offsets and ratios from
    // CreateSignatureDictionary are passed through.
    if (!lockAllNonSignatureFields)
    {
      if (signaturePreparationConfiguration.SignatureInformation?.SignatureAppearanceImage == null)
        throw new ArgumentException("Invalid parameters for PrepareSignatureWithPreview. There is neither an image nor a text appearance defined");
      pdftron.PDF.Rect rect = signatureWidget.GetRect();
      using (pdftron.SDF.Obj signatureAppearance11 = PdfUtilities.CreateImageAppearance(pdfDocument, PdfUtilities.GetAnnotationPage(pdfDocument, signatureWidget).GetRotation(), signaturePreparationConfiguration.SignatureInformation.SignatureAppearanceImage, signaturePreparationConfiguration.PdfACompliantSignature, true, rect.Width(), rect.Height(), this.tempDirectory, grabbedOffsetXPercent, grabbedOffsetYPercent, grabbedWidthPercent, grabbedHeightPercent))
        signatureWidget.SetAppearance(signatureAppearance11, pdftron.PDF.Annot.AnnotationState.e_normal);
    }
    else
    {
      // Invisible signature: only PDF/A output gets an empty appearance stream; otherwise the
      // widget's appearance is left as it is.
      if (!signaturePreparationConfiguration.PdfACompliantSignature)
        return;
      using (pdftron.SDF.Obj appearanceStream = PdfUtilities.CreateEmptyAppearance(pdfDocument))
        signatureWidget.SetAppearance(appearanceStream, pdftron.PDF.Annot.AnnotationState.e_normal);
    }
  }

  private pdftron.SDF.Obj CreateSignatureDictionary(SignaturePreparationConfiguration signaturePreparationConfiguration, pdftron.PDF.PDFDoc pdfDocument)
  {
    // Starts as invisible with zero offsets and unit ratios. These values change only when a
    // certified document's widget is asked to resize.
    bool flag = true;
    double grabbedOffsetXPercent = 0.0;
    double grabbedOffsetYPercent = 0.0;
    double grabbedWidthPercent = 1.0;
    double grabbedHeightPercent = 1.0;
    pdftron.PDF.Field existingField = pdfDocument.GetField(signaturePreparationConfiguration.ExistingSignatureFieldName);
    pdftron.PDF.Annot signatureWidget1 = null;
    try
    {
      if (existingField != null)
      {
        // Reusing a field: signature flags are set only when no signature field already has a
        // value.
        if (!PdfUtilities.HasSignatureFieldWithValue(pdfDocument))
          PdfUtilities.SetSignatureFlags(pdfDocument, true);
        // An existing field always gets a visible appearance, so it needs an appearance image or
        // SetWidgetAppearance throws.
        flag = false;
        signatureWidget1 = SignatureDocumentPreparer.GetExistingWidget(existingField, signaturePreparationConfiguration, pdfDocument);
        if (signaturePreparationConfiguration.SignatureLocation != null)
        {
          pdftron.PDF.Rect rect1 = SignatureFieldBase.ToPdfRect(PdfUtilities.GetAnnotationPage(pdfDocument, signatureWidget1), signaturePreparationConfiguration.SignatureLocation);
          // In a certified document the widget is not moved. The requested rect must lie inside
          // the current rect grown by 2 on every side, and the difference goes on as offsets and
          // scale ratios. Widget (100,100)-(300,200) with request (110,120)-(210,170) gives
          // offsets 10 and 20 and ratios 0.5 and 0.5. Uncertified documents just take the
          // requested rect.
          if (PdfUtilities.IsDocumentCertified(pdfDocument))
          {
            using (pdftron.PDF.Rect rect2 = signatureWidget1.GetRect())
            using (pdftron.PDF.Rect rect3 = new pdftron.PDF.Rect(rect2.x1, rect2.y1, rect2.x2, rect2.y2))
            {
              rect3.Inflate(2.0);
              if (!rect3.Contains(rect1.x1, rect1.y1) || !rect3.Contains(rect1.x2, rect1.y2))
                throw new CertifiedDocumentException("Cannot move/resize the signature field as its page is mad certification-only.");
              grabbedOffsetXPercent = rect1.x1 - rect2.x1;
              grabbedOffsetYPercent = rect1.y1 - rect2.y1;
              grabbedWidthPercent = rect1.Width() / rect2.Width();
              grabbedHeightPercent = rect1.Height() / rect2.Height();
            }
          }
          else
            signatureWidget1.SetRect(rect1);
        }
      }
      else
      {
        // A new field is visible only when a location is given; without one it stays invisible.
        if (signaturePreparationConfiguration.SignatureLocation != null)
          flag = false;
        signatureWidget1 = SignatureDocumentPreparer.CreateNewWidget(signaturePreparationConfiguration, pdfDocument);
      }
      this.SetWidgetAppearance(flag, signatureWidget1, signaturePreparationConfiguration, pdfDocument, grabbedOffsetXPercent, grabbedOffsetYPercent, grabbedWidthPercent, grabbedHeightPercent);
      // Filter is always Adobe.PPKLite; the SubFilter depends on the PAdES part 4 setting.
      pdftron.SDF.Obj sigDictionary = SignatureFieldBase.CreateSignatureDict(signatureWidget1, pdfDocument, "Adobe.PPKLite", signaturePreparationConfiguration.PadesPart4CompliantSignature ? "ETSI.CAdES.detached" : "adbe.pkcs7.detached");
      pdftron.SDF.Obj sdfObj = signatureWidget1.GetSDFObj();
      // A configured lock takes precedence over one parsed from the widget. Only a configured lock
      // is written back to the widget before the chosen lock is applied to the document.
      PdfSignatureLock signatureLock = signaturePreparationConfiguration.PdfSignatureLock ?? PdfSignatureLock.ParseLock(sdfObj);
      signaturePreparationConfiguration.PdfSignatureLock?.WriteLockDictionary(sdfObj, pdfDocument);
      PdfSignatureLock.ApplyLockToDocument(signatureLock, pdfDocument, sigDictionary);
      return sigDictionary;
    }
    finally
    {
      // Only the annotation wrapper is disposed; the returned signature dictionary is left alone.
      signatureWidget1?.Dispose();
    }
  }
}

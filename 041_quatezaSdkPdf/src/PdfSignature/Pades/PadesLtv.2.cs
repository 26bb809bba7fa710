/*
 * Manages the Document Security Store (DSS) of a PDF catalog, where certificates, CRLs and OCSP
 * responses are kept for long-term validation. An instance is bound to one document.
 * AddDSSDictionary first reads the current store through GetDssDictionary, then creates the DSS
 * dictionary and its arrays if they are absent, and appends only entries not already stored.
 * GetDssDictionary and the static AddCertificateInformationFromDSS both decode the stream arrays;
 * the latter uses the stored certificates to extend each verification result's chain of issuers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using pdftron.PDF;
using pdftron.SDF;
using quateza.Sdk.Pdf.PdfVerification;
using quateza.Sdk.Signing.Certificates;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Certificate;
// ReSharper disable UseStringInterpolation

namespace quateza.Sdk.Pdf.PdfSignature.Pades
{
  public class PadesLtv
  {
    #region Members
    /// <summary>
    /// Document that every instance method reads and writes; it is kept as given.
    /// </summary>
    private readonly PDFDoc mDoc;

    /// <summary>
    /// Initializes a new instance of the <see cref="PadesLtv" /> class.
    /// </summary>
    /// <param name="pdfDoc">The PDF document.</param>
    public PadesLtv( PDFDoc pdfDoc )
    {
      mDoc = pdfDoc;
    }
    #endregion

    /// <summary>
    /// Callback that receives one decoded stream, so that ReadDssArray can fill any of the three
    /// lists.
    /// </summary>
    private delegate void ByteArrayAction( byte[] data );

    #region Static Methods

    /// <summary>
    ///   Adds the certificate information from DSS.
    /// </summary>
    /// <param name="doc">The PDF document.</param>
    /// <param name="results">The results.</param>
    public static void AddCertificateInformationFromDSS( PDFDoc doc, List<PdfVerificationResult> results )
    {
      // If the catalog has no DSS entry, the results are left unchanged.
      var dss = doc.GetRoot().FindObj( "DSS" );
      if ( dss != null )
      {
        List<X509Certificate2> dssCertificates = new List<X509Certificate2>();
        var certsArray = dss.FindObj( "Certs" );
        if ( certsArray != null && certsArray.IsArray() )
        {
          for ( int i = 0; i < certsArray.Size(); i++ )
          {
            byte[] crt = PdfUtilities.DecodeStreamToBytes( certsArray.GetAt( i ) );
            // Every entry of the Certs array is decoded and parsed up front, so each result below
            // searches the same set of candidates.
            dssCertificates.Add( CertificateHelper.ParseCertificate( crt, null, X509KeyStorageFlags.EphemeralKeySet ) );
          }
        }

        // Results whose ValidatedCertificate is null are skipped.
        foreach ( var r in results )
        {
          if (r.SigningCertificateInformation.ValidatedCertificate != null)
          {
            X509Certificate2 rootCert = new CertificateHelper(r.SigningCertificateInformation.ValidatedCertificate)
                  .FindRootCertificate(dssCertificates);

            // Climbs the chain: each certificate found becomes the start of the next search, and
            // the loop stops once FindRootCertificate returns null. Certificates already in
            // RootCertificateChain are not added twice.
            while (rootCert != null)
            {
              if ( !r.SigningCertificateInformation.RootCertificateChain.Contains( rootCert ) )
              {
                r.SigningCertificateInformation.RootCertificateChain.Add( rootCert );
              }

              rootCert = new CertificateHelper(rootCert).FindRootCertificate(dssCertificates);
            }
          }
        }
      }
    }
    #endregion

    #region Public Methods

    /// <summary>
    ///   Add extension of the PadesDocument
    /// </summary>
    /// <param name="pdfDocument">The pdf document.</param>
    /// <param name="extensionLevel">Extension Level.</param>
    public static void AddExtensionForPades( PDFDoc pdfDocument, int extensionLevel )
    {
      // Writes the Extensions/ISO_ entry of the catalog with BaseVersion 1.7 and the given
      // ExtensionLevel; AddDSSDictionary calls this with 8.
      var devDict = pdfDocument.GetRoot().PutDict( "Extensions" ).PutDict( "ISO_" );
      devDict.PutName( "BaseVersion", "1.7" );
      devDict.PutNumber( "ExtensionLevel", extensionLevel );
    }

    /// <summary>
    /// Returns the array stored under objName. When the key is missing it first creates an empty
    /// indirect array there, so callers always append to one array per key.
    /// </summary>
    private Obj GetArrayObj( Obj docArrayRoot, string objName )
    {
      Obj docArray = docArrayRoot.FindObj( objName );
      if ( docArray == null )
      {
        docArray = mDoc.CreateIndirectArray();
        docArrayRoot.Put( objName, docArray );
      }
      return docArray;
    }

    /// <summary>
    ///   Adds Document Security Store (DSS) dictionary with specified
    ///   certificates, crls and ocsp responses to the document
    /// </summary>
    /// <param name="certificates">List of certificates which should be added. Can be null.</param>
    /// <param name="crls">List of crls which should be added. Can be null</param>
    /// <param name="ocspResponses">List of ocsp responses which should be added. Can be null.</param>
    public void AddDSSDictionary( List<X509Certificate2> certificates, List<byte[]> crls, List<byte[]> ocspResponses )
    {
      // Snapshot of the store taken before anything is written. It is null when the document has
      // no DSS yet, and then every passed entry is appended. The snapshot is not refreshed, so
      // only entries present before this call are skipped.
      var cmsData = GetDssDictionary();
      var Root = mDoc.GetRoot();
      var dss = Root.FindObj( "DSS" );
      if ( dss == null )
      {
        dss = mDoc.CreateIndirectDict();
        Root.Put( "DSS", dss );
      }

      AddExtensionForPades( mDoc, 8 );
      dss.PutName( "Type", "DSS" );

      if ( certificates != null )
      {
        Obj certStreams = GetArrayObj( dss, "Certs" );
        foreach ( var cert in certificates )
        {
          // A certificate counts as already present when the snapshot's Certificates list Contains
          // it.
          if ( cmsData == null || !cmsData.Certificates.Contains( cert ) )
            certStreams.PushBack( mDoc.CreateIndirectStream( cert.RawData ) );
        }
      }

      if ( crls != null )
      {
        Obj crlStreams = GetArrayObj( dss, "CRLs" );
        foreach ( var crl in crls )
        {
          // CRLs are compared byte for byte with the stored ones; new ones are parsed and written
          // in their re-encoded form.
          if ( cmsData == null ||
              !cmsData.Crls.Any( c => CollectionHelpers.BytesEqual( c, crl ) ) )
            crlStreams.PushBack(
              mDoc.CreateIndirectStream(
                CertificateRevocationChecker
                  .ParseCrl( crl )
                  .GetEncoded () ) );
        }
      }

      if ( ocspResponses != null )
      {
        Obj ocspStreams = GetArrayObj( dss, "OCSPs" );
        foreach ( var ocspResponse in ocspResponses )
        {
          // OCSP responses are compared byte for byte and stored unchanged.
          if ( cmsData == null ||
              !cmsData.OcspResponses.Any( c => CollectionHelpers.BytesEqual( c, ocspResponse ) ) )
            ocspStreams.PushBack( mDoc.CreateIndirectStream( ocspResponse ) );
        }
      }
    }

    /// <summary>
    ///   Reads the DSS dictionary from the document.
    /// </summary>
    /// <returns></returns>
    public LongTermValidationInformation GetDssDictionary()
    {
      // Created before the DSS check but returned only when a DSS exists; otherwise the method
      // returns null, and AddDSSDictionary relies on that.
      LongTermValidationInformation cmsData = new LongTermValidationInformation();
      var root = mDoc.GetRoot();
      var dss = root.FindObj( "DSS" );
      if ( dss == null )
        return null;

      // Each certificate stream is loaded with an empty password and EphemeralKeySet.
      ByteArrayAction addCert = s => cmsData.Certificates.Add( new X509Certificate2( s, string.Empty,
        X509KeyStorageFlags.EphemeralKeySet ) );
      ByteArrayAction addCrl = s => cmsData.Crls.Add( s );
      ByteArrayAction addOcspResponse = s => cmsData.OcspResponses.Add( s );

      ReadDssArray( dss, "Certs", addCert );
      ReadDssArray( dss, "CRLs", addCrl );
      ReadDssArray( dss, "OCSPs", addOcspResponse );

      return cmsData;
    }
    #endregion
    #region Private Methods
    /// <summary>
    /// Missing keys and non-array values are ignored; each element is decoded to bytes and handed
    /// to action in array order.
    /// </summary>
    private void ReadDssArray( Obj dss, string arrayName, ByteArrayAction action )
    {
      var certsArray = dss.FindObj( arrayName );
      if ( certsArray != null )
      {
        if ( certsArray.IsArray() )
        {
          var count = certsArray.Size();
          for ( int i = 0; i < count; i++ )
          {
            byte[] crt = PdfUtilities.DecodeStreamToBytes( certsArray.GetAt( i ) );
            action( crt );
          }
        }
      }
    }

    #endregion

  }
}

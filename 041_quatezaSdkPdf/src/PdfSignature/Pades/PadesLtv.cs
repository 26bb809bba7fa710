/*
 * Reads and writes the document security store (DSS) in a PDF catalog, which holds certificates,
 * CRLs and OCSP responses for long-term validation. An instance wraps one PDFDoc. AddDSSDictionary
 * first reads the current store through GetDssDictionary so it can skip items already present. It
 * then creates the DSS dictionary and its arrays where needed, sets the ADBE extension entry and
 * appends each new item as an indirect stream. The static AddCertificateInformationFromDSS works
 * on verification results, extending each validated signing certificate's root chain with
 * certificates taken from the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using pdftron.PDF;
using pdftron.SDF;
using quateza.Sdk.Certificate;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfVerification;
using quateza.Sdk.Signing.Certificates;
using quateza.Sdk.Signing.Common.Verification;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;

namespace quateza.Sdk.Pdf.PdfSignature.Pades
{
    public class PadesLtv
    {
        private readonly PDFDoc _pdfDoc;

        public PadesLtv(PDFDoc pdfDoc)
        {
            _pdfDoc = pdfDoc;
        }

        /// <summary>
        /// Does nothing when the catalog has no DSS entry, and a missing or non-array Certs entry
        /// leaves the candidate list empty. For each result that has a validated certificate, it
        /// calls FindRootCertificate on the last certificate found, adds the result to
        /// RootCertificateChain, and repeats until the call returns null. Results without a
        /// validated certificate are left unchanged.
        /// </summary>
        public static void AddCertificateInformationFromDSS(PDFDoc doc, List<PdfVerificationResult> results)
        {
            var docCatalog = doc.GetRoot();

            var dss = docCatalog.FindObj("DSS");
            if (dss == null)
            {
                return;
            }

            var rootCerts = new List<X509Certificate2>();
            var certsInDss = dss.FindObj("Certs");
            if (certsInDss != null)
            {
                if (certsInDss.IsArray())
                {
                    for (var i = 0; i < certsInDss.Size(); i++)
                    {
                        var item = certsInDss.GetAt(i);
                        var rawData = PdfNetUtils.GetDecodedStream(item);
                        rootCerts.Add(CertificateHelper.ParseCertificate(rawData, null, X509KeyStorageFlags.DefaultKeySet));
                    }
                }
            }

            foreach (var verificationResult in results)
            {
                if (verificationResult.SigningCertificateInformation.ValidatedCertificate == null)
                {
                    continue;
                }
                var cert = verificationResult.SigningCertificateInformation.ValidatedCertificate;

                var rootCert = new CertificateHelper(cert).FindRootCertificate(rootCerts);
                while (rootCert != null)
                {
                    // Skips certificates already in the chain, so repeated calls or a chain
                    // reached twice add no duplicates.
                    if (!verificationResult.SigningCertificateInformation.RootCertificateChain.Contains(rootCert))
                    {
                        verificationResult.SigningCertificateInformation.RootCertificateChain.Add(rootCert);
                    }

                    rootCert = new CertificateHelper(rootCert).FindRootCertificate(rootCerts);
                }
            }
        }

        /// <summary>
        /// Writes the catalog entries shown below, with BaseVersion fixed at 1.7 and ExtensionLevel
        /// taken from the argument.
        /// </summary>
        public static void AddExtensionForPades(PDFDoc pdfDocument, int extensionLevel)
        {
            /*
             * <<
             *   /Extensions <<
             *     /ADBE <<
             *       /BaseVersion /1.7
             *       /ExtensionLevel 8
             *     >>
             *   >>
             * >>
             */
            var adbe = pdfDocument.GetRoot().PutDict("Extensions").PutDict("ADBE");
            adbe.PutName("BaseVersion", "1.7");
            adbe.PutNumber("ExtensionLevel", (double)extensionLevel);
        }

        /// <summary>
        /// Returns the entry stored under the given name. If there is none, it creates an empty
        /// indirect array and stores it first. An existing entry is returned as it is, even if it
        /// is not an array.
        /// </summary>
        private Obj GetOrCreateDssObject(Obj dictionary, string name)
        {
            var obj = dictionary.FindObj(name);
            if (obj == null)
            {
                obj = _pdfDoc.CreateIndirectArray();
                dictionary.Put(name, obj);
            }
            return obj;
        }

        public void AddDSSDictionary(List<X509Certificate2> certificates, List<byte[]> crls, List<byte[]> ocspResponses)
        {
            Obj dss;
            // Reads the store before anything is written, so new items can be compared with what
            // the document already holds. The value is null when there is no DSS yet, and then
            // every item passed in is added.
            var existingDssInformation = GetDssDictionary();


            var docCatalog = _pdfDoc.GetRoot();
            dss = docCatalog.FindObj("DSS");
            if (dss == null)
            {
                dss = _pdfDoc.CreateIndirectDict();
                docCatalog.Put("DSS", dss);
            }

            // ReSharper disable once CommentTypo
            //AdbeExtension level 8 comes from Pdf-Ref-1.7, chapter 8.6.3, "Signature Extensions"
            AddExtensionForPades(_pdfDoc, 8);

            // Add DSS-Type under dss-dictionary
            // According to Pdf-Ref-1.7, section 8.6.3, this entry must be present inside the DSS-Dictionary
            dss.PutName("Type", "DSS");

            if (certificates != null)
            {
                var certArray = GetOrCreateDssObject(dss, "Certs");
                foreach (var certificate in certificates)
                {
                    // List.Contains relies on X509Certificate2 equality, which compares issuer and
                    // serial number rather than the whole encoding.
                    if (existingDssInformation == null || !existingDssInformation.Certificates.Contains(certificate))
                    {
                        certArray.PushBack(_pdfDoc.CreateIndirectStream(certificate.RawData));
                    }
                }
            }

            if (crls != null)
            {
                var crlsArray = GetOrCreateDssObject(dss, "CRLs");
                foreach (var crl in crls)
                {
                    // Compares CRLs byte for byte with what is already stored. The bytes actually
                    // written are the input after ParseCrl and GetEncoded.
                    if (existingDssInformation == null || !existingDssInformation.Crls.Any(m => Funcs.ByteArrayCompare(m, crl)))
                    {
                        crlsArray.PushBack(_pdfDoc.CreateIndirectStream(CertificateRevocationChecker.ParseCrl(crl).GetEncoded()));
                    }
                }
            }

            if (ocspResponses != null)
            {
                var ocspArray = GetOrCreateDssObject(dss, "OCSPs");
                foreach (var response in ocspResponses)
                {
                    // OCSP responses are compared byte for byte and stored unchanged.
                    if (existingDssInformation == null || !existingDssInformation.OcspResponses.Any(m => Funcs.ByteArrayCompare(m, response)))
                    {
                        ocspArray.PushBack(_pdfDoc.CreateIndirectStream(response));
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the catalog has no DSS. Otherwise it returns lists filled from the
        /// Certs, CRLs and OCSPs arrays, and any of these that is missing or not an array gives an
        /// empty list.
        /// </summary>
        public LongTermValidationInformation GetDssDictionary()
        {
            var docCatalog = _pdfDoc.GetRoot();

            var dssInformation = new LongTermValidationInformation();

            var dss = docCatalog.FindObj("DSS");
            if (dss == null)
            {
                return null;
            }

            // Shared reader for the three arrays. It decodes each element's stream with
            // PdfNetUtils.GetDecodedStream and hands the bytes to the callback in array order.
            void ReadDssEntries(Obj dictionary, string key, Action<byte[]> action)
            {
                var certsInDss = dictionary.FindObj(key);
                if (certsInDss != null)
                {
                    if (certsInDss.IsArray())
                    {
                        var arrayLength = certsInDss.Size();
                        for (var i = 0; i < arrayLength; i++)
                        {
                            var item = certsInDss.GetAt(i);
                            var decodedCert = PdfNetUtils.GetDecodedStream(item);
                            action(decodedCert);
                        }
                    }
                }
            }

            ReadDssEntries(dss, "Certs", item =>
            {
                // Builds each certificate from the decoded raw bytes with the X509Certificate2
                // constructor.
                dssInformation.Certificates.Add(new X509Certificate2(item));
            });

            ReadDssEntries(dss, "CRLs", item =>
            {
                dssInformation.Crls.Add(item);
            });

            ReadDssEntries(dss, "OCSPs", item =>
            {
                dssInformation.OcspResponses.Add(item);
            });

            return dssInformation;
        }
    }
}

/*
 * Groups the options passed to PrepareSignature and SignWithCertificateFromCertStore: signature
 * details, an existing field name, a location, compliance switches, timestamp settings and a lock.
 */
using System;

namespace quateza.Sdk.Pdf.PdfSignature;

public class SignaturePreparationConfiguration
{
    public SignatureInformation SignatureInformation { get; set; }

    public string ExistingSignatureFieldName { get; set; }

    public SignatureLocation SignatureLocation { get; set; }

    public Boolean PdfACompliantSignature { get; set; }

    public Boolean PadesPart4CompliantSignature { get; set; }

    public Sdk.Signing.Common.Timestamping.SignatureTimestampConfiguration SignatureTimestampConfiguration { get; set; }

    public PdfSignatureLock PdfSignatureLock { get; set; }
}

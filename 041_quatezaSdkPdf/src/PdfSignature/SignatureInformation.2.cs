/*
 * Carries the per-signature details a caller supplies: descriptive text such as reason and
 * location, an optional time, an appearance image, custom key/value fields and extra containers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace quateza.Sdk.Pdf.PdfSignature;

public class SignatureInformation
{
    public PdfSignatureXmlContainer EncryptedBiometricSignatureContainer { get; set; }

    public string BankIdResponseXml { get; set; }

    public string Reason { get; set; }

    public string Location { get; set; }

    public string ContactInformation { get; set; }

    /// <summary>
    /// Nullable, so an unset time stays distinct from a given one.
    /// </summary>
    public DateTime? LocalTimeInUtc { get; set; }

    public Bitmap SignatureAppearanceImage { get; set; }

    public List<KeyValuePair<string, string>> CustomFields { get; set; }

    public string BatchId { get; set; }
}

/*
 * Carries the result of preparing a signature over the whole document's hash, together with the
 * digest algorithm, and rebuilds it from .NET serialization data.
 */
using System;
using System.Runtime.Serialization;

namespace quateza.Sdk.Pdf.PdfSignature;

/// <summary>
/// Result describing the prepared signature for only the hash of the complete to signing document
/// </summary>
[Serializable]
public class SignaturePreparationResultDocumentHash : SignatureSerializationData
{
    public SignaturePreparationResultDocumentHash(SerializationInfo info, StreamingContext context) : base(
        info, context)
    {
        // Walking the entries instead of calling GetValue means a missing key leaves the property
        // at its default rather than throwing, and names it does not know, including base entries,
        // are skipped.
        foreach (SerializationEntry infoEntry in info)
        {
            switch (infoEntry.Name)
            {
                case "DocumentHash":
                    var documentHash = (Byte[])infoEntry.Value;
                    // A null value leaves DocumentHash as it already was.
                    if (documentHash != null) DocumentHash = documentHash;
                    break;
                case "HashAlgorithm":
                    HashAlgorithm = (Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms)infoEntry.Value;
                    break;
            }
        }
    }

    /// <summary>
    /// The used Hash algorithm
    /// </summary>
    public Sdk.Crypto.Utilities.Digests.Digest.DigestAlgorithms HashAlgorithm { get; set; }

    protected override void AddObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("HashAlgorithm", HashAlgorithm);
    }
}

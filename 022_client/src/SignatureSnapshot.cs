using System.Xml;
using quateza.Sdk.Biometric.Signature.Devices;

/// <summary>
/// The biometric data of one captured signature, as the signature data container's XML. A device
/// that captures no biometric data, or a capture that gave no signature (index below 0), leaves
/// the document null.
/// </summary>
internal sealed class SignatureSnapshot
{
    private XmlDocument xmlDocument;

    /// <summary>
    /// Takes the signature at the index FinishSigning returned from the device.
    /// </summary>
    public static SignatureSnapshot Capture(DeviceControlBase device, int signatureIndex)
    {
        SignatureSnapshot snapshot = new SignatureSnapshot();
        if (device != null && device.CapturesBiometricData && signatureIndex >= 0)
        {
            var container = device.GetSignature(signatureIndex);
            if (container != null)
            {
                snapshot.SetXmlDocument(container.ToXmlDocument());
            }
        }
        return snapshot;
    }

    public XmlDocument GetXmlDocument()
    {
        return xmlDocument;
    }

    public void SetXmlDocument(XmlDocument document)
    {
        xmlDocument = document;
    }
}

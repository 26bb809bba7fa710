using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Linq;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace TeldaBex.SignatureHandlers.WacomPad
{
    /// <summary>
    /// Signs a workstep on the Wacom pad: the server gives the hash of the document, the signature
    /// captured on the pad is bound to it and sent back with its image.
    /// </summary>
    public class WacomPadHandler
    {
        private readonly string workstepId;
        private readonly string url;
        private readonly string eSigUrl;

        public WacomPadHandler(string workstepId, string url, string eSigUrl)
        {
            this.workstepId = workstepId;
            this.url = url;
            this.eSigUrl = eSigUrl;
        }

        /// <summary>
        /// The document hash comes from the eSignature server when one is given, else from the
        /// workstep's server; the signature goes to the workstep's server.
        /// </summary>
        public void Sign()
        {
            if (!WacomDriver.Connect(false))
            {
                throw new TeldaBexException(16, "Device not connected!");
            }
            WacomDriver.SetLicense(url);

            byte[] documentHash = SspConnection.Base64(SspConnection.Call(eSigUrl ?? url, client => client.RetrieveDocumentHashForDocumentBinding_v2(workstepId,
                new XElement("hashConfig", new XElement("hashAlgorithm", "Sha256")).ToString(), SspConnection.TransactionInformation)), "documentHash");

            WacomDriver.ClearSignatures();
            WacomDriver.NoTimeoutsWithClickableAreasAndBackgroundImage(HashBinding.FromHash(documentHash, Digest.DigestAlgorithms.Sha256, 0, 0));
            if (!WacomDriver.AnySignatures)
            {
                throw new TeldaBexException(1, "Signing cancelled!");
            }

            string image;
            using (Bitmap bitmap = WacomDriver.GetSignatureImage(0, new Size(400, 200)))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                image = Convert.ToBase64String(stream.ToArray());
            }
            string signature = new XElement("signature", new XElement("image", image), new XElement("sigData", WacomDriver.GetSignatureXml(0))).ToString();
            SspConnection.Call(url, client => client.SignWorkstepDocument_v2(workstepId, signature, SspConnection.TransactionInformation));
        }
    }
}

namespace quateza.Sdk.Licensing.Components
{
    /// <summary>
    /// Defines the components a class can be licensed for...
    /// </summary>
    public enum LicensedComponent
    {
        /// <summary>
        /// Order sets the numeric value of each component, so append new ones at the end.
        /// </summary>
        ClientSdk,
        DeviceSdk,

        // Names the callers use for what the client SDK licence covers (PDF handling and output).
        standard = ClientSdk,
        Sdk = ClientSdk,
        Pdf = ClientSdk,
        PdfConversion = ClientSdk,
        PAdES = ClientSdk,
        Bitmap = ClientSdk,
        SignaturePad = ClientSdk,

        // Names the callers use for what the device SDK licence covers (pads, capture, biometric data).
        extended = DeviceSdk,
        Signature = DeviceSdk,
        SdkBiometricSignature = DeviceSdk,
        AcBiometric = DeviceSdk,
        Biometric = DeviceSdk,
        Biometrics = DeviceSdk,
        SignatureDevices = DeviceSdk,
        SignatureCapture = DeviceSdk,
        SignPad = DeviceSdk,
        SigningModule = DeviceSdk,
        SigningSdk = DeviceSdk,
        Significant = DeviceSdk,
        SignatureProcessComponent = DeviceSdk,
        SignatureRenderingGenerateSignatureImage = DeviceSdk,
        MobileLightSigning = DeviceSdk,
        AdbAccessoryFunctionality = DeviceSdk,
        ImageProcessing = DeviceSdk
    }
}

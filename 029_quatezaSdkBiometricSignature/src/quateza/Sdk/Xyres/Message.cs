namespace quateza.Sdk.Xyres
{
    /// <summary>
    /// Stands in for the missing message resource: it has no texts of its own and gives back each
    /// resource name, so Message.BiometricSignatureNoSignature reads "BiometricSignatureNoSignature".
    /// </summary>
    internal static class Message
    {
        public static string BiometricCommonSignaturePackageInvalidDeviceInformation { get { return "BiometricCommonSignaturePackageInvalidDeviceInformation"; } }
        public static string BiometricSignatureComplexityCheckSigDataNull { get { return "BiometricSignatureComplexityCheckSigDataNull"; } }
        public static string BiometricSignatureComplexityCheckSigPacketsNull { get { return "BiometricSignatureComplexityCheckSigPacketsNull"; } }
        public static string BiometricSignatureNoSignature { get { return "BiometricSignatureNoSignature"; } }
        public static string BiometricSignatureRawBase64SignatureDataIsNull { get { return "BiometricSignatureRawBase64SignatureDataIsNull"; } }
        public static string BiometricSignatureRawInvalidSignatureData { get { return "BiometricSignatureRawInvalidSignatureData"; } }
        public static string BiometricSignatureRawNoDeviceInfo { get { return "BiometricSignatureRawNoDeviceInfo"; } }
        public static string BiometricSignatureRawNoSignatureData { get { return "BiometricSignatureRawNoSignatureData"; } }
        public static string BiometricSignatureRawNoSignaturePackets { get { return "BiometricSignatureRawNoSignaturePackets"; } }
        public static string BiometricSignatureRawNotAGoodSignature { get { return "BiometricSignatureRawNotAGoodSignature"; } }
        public static string BiometricSignatureRawSignatureMustContainAtLeastOnePacket { get { return "BiometricSignatureRawSignatureMustContainAtLeastOnePacket"; } }
        public static string BiometricSignatureRawUnknownPackMethod { get { return "BiometricSignatureRawUnknownPackMethod"; } }
        public static string BiometricSignatureRawWrongRootElement { get { return "BiometricSignatureRawWrongRootElement"; } }
        public static string BiometricSignatureTimestampIsBelowZero { get { return "BiometricSignatureTimestampIsBelowZero"; } }
        public static string BiometricSignatureTimestampIsExceedingIntMax { get { return "BiometricSignatureTimestampIsExceedingIntMax"; } }
    }
}

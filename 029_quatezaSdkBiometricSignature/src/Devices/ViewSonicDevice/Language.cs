namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    /// <summary>
    /// Stands in for the missing message resource of the ViewSonic driver: it has no texts of its own
    /// and gives back each resource name, so Language.KeyIdSignatureDevicesViewsonicConnectionfailed reads
    /// "KeyIdSignatureDevicesViewsonicConnectionfailed".
    /// </summary>
    internal static class Language
    {
        public static string KeyIdSignatureDevicesErrorExceptionInsidecallbackEx { get { return "KeyIdSignatureDevicesErrorExceptionInsidecallbackEx"; } }
        public static string KeyIdSignatureDevicesViewsonicClosecoredrvconnectionfailed { get { return "KeyIdSignatureDevicesViewsonicClosecoredrvconnectionfailed"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectionclosecoredrvStart { get { return "KeyIdSignatureDevicesViewsonicConnectionclosecoredrvStart"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectionclosecoredrvSuccess { get { return "KeyIdSignatureDevicesViewsonicConnectionclosecoredrvSuccess"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectionclosedeviceEnd { get { return "KeyIdSignatureDevicesViewsonicConnectionclosedeviceEnd"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectionclosedeviceStart { get { return "KeyIdSignatureDevicesViewsonicConnectionclosedeviceStart"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectioncoredrvStart { get { return "KeyIdSignatureDevicesViewsonicConnectioncoredrvStart"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectioncoredrvSuccess { get { return "KeyIdSignatureDevicesViewsonicConnectioncoredrvSuccess"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectionfailed { get { return "KeyIdSignatureDevicesViewsonicConnectionfailed"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectionmapclickableareaStart { get { return "KeyIdSignatureDevicesViewsonicConnectionmapclickableareaStart"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectionmapclickableareaSuccess { get { return "KeyIdSignatureDevicesViewsonicConnectionmapclickableareaSuccess"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectionopenEnd { get { return "KeyIdSignatureDevicesViewsonicConnectionopenEnd"; } }
        public static string KeyIdSignatureDevicesViewsonicConnectionopenStart { get { return "KeyIdSignatureDevicesViewsonicConnectionopenStart"; } }
        public static string KeyIdSignatureDevicesViewsonicDdividStub { get { return "KeyIdSignatureDevicesViewsonicDdividStub"; } }
        public static string KeyIdSignatureDevicesViewsonicDisabletimecounterrorEx { get { return "KeyIdSignatureDevicesViewsonicDisabletimecounterrorEx"; } }
        public static string KeyIdSignatureDevicesViewsonicDoperformshowinformationStart { get { return "KeyIdSignatureDevicesViewsonicDoperformshowinformationStart"; } }
        public static string KeyIdSignatureDevicesViewsonicDoperformshowinformationSuccess { get { return "KeyIdSignatureDevicesViewsonicDoperformshowinformationSuccess"; } }
        public static string KeyIdSignatureDevicesViewsonicDoperformstartsigninginitializedeviceStart { get { return "KeyIdSignatureDevicesViewsonicDoperformstartsigninginitializedeviceStart"; } }
        public static string KeyIdSignatureDevicesViewsonicDoperformstartsigninginitializedeviceSuccess { get { return "KeyIdSignatureDevicesViewsonicDoperformstartsigninginitializedeviceSuccess"; } }
        public static string KeyIdSignatureDevicesViewsonicDoperformstartwaitingforconfirmationStart { get { return "KeyIdSignatureDevicesViewsonicDoperformstartwaitingforconfirmationStart"; } }
        public static string KeyIdSignatureDevicesViewsonicDoperformstartwaitingforconfirmationSuccess { get { return "KeyIdSignatureDevicesViewsonicDoperformstartwaitingforconfirmationSuccess"; } }
        public static string KeyIdSignatureDevicesViewsonicDoperformstopsigningEndcaptureerrorEx { get { return "KeyIdSignatureDevicesViewsonicDoperformstopsigningEndcaptureerrorEx"; } }
        public static string KeyIdSignatureDevicesViewsonicDoperformstopsigningStart { get { return "KeyIdSignatureDevicesViewsonicDoperformstopsigningStart"; } }
        public static string KeyIdSignatureDevicesViewsonicDoperformstopsigningSuccess { get { return "KeyIdSignatureDevicesViewsonicDoperformstopsigningSuccess"; } }
        public static string KeyIdSignatureDevicesViewsonicEnabletimecounterrorEx { get { return "KeyIdSignatureDevicesViewsonicEnabletimecounterrorEx"; } }
        public static string KeyIdSignatureDevicesViewsonicFinalizesignatureStart { get { return "KeyIdSignatureDevicesViewsonicFinalizesignatureStart"; } }
        public static string KeyIdSignatureDevicesViewsonicFinalizesignatureSuccess { get { return "KeyIdSignatureDevicesViewsonicFinalizesignatureSuccess"; } }
        public static string KeyIdSignatureDevicesViewsonicGetcapsfailed { get { return "KeyIdSignatureDevicesViewsonicGetcapsfailed"; } }
        public static string KeyIdSignatureDevicesViewsonicGetcoredrvfailed { get { return "KeyIdSignatureDevicesViewsonicGetcoredrvfailed"; } }
        public static string KeyIdSignatureDevicesViewsonicNativecallbackErrorEx { get { return "KeyIdSignatureDevicesViewsonicNativecallbackErrorEx"; } }
        public static string KeyIdSignatureDevicesViewsonicNotsupporteddevicevalue { get { return "KeyIdSignatureDevicesViewsonicNotsupporteddevicevalue"; } }
        public static string KeyIdSignatureDevicesViewsonicSigningcancelEnd { get { return "KeyIdSignatureDevicesViewsonicSigningcancelEnd"; } }
        public static string KeyIdSignatureDevicesViewsonicSigningcancelStart { get { return "KeyIdSignatureDevicesViewsonicSigningcancelStart"; } }
        public static string KeyIdSignatureDevicesViewsonicSigningresetEnd { get { return "KeyIdSignatureDevicesViewsonicSigningresetEnd"; } }
        public static string KeyIdSignatureDevicesViewsonicSigningresetStart { get { return "KeyIdSignatureDevicesViewsonicSigningresetStart"; } }
        public static string KeyIdSignatureImageHeightIsLargerThanSupportedSignatureDeviceHeight { get { return "KeyIdSignatureImageHeightIsLargerThanSupportedSignatureDeviceHeight"; } }
        public static string KeyIdSignatureImageHeightLessThanOrEqualToZero { get { return "KeyIdSignatureImageHeightLessThanOrEqualToZero"; } }
        public static string KeyIdSignatureImageWidthIsLargerThanSupportedSignatureDeviceWidth { get { return "KeyIdSignatureImageWidthIsLargerThanSupportedSignatureDeviceWidth"; } }
        public static string KeyIdSignatureImageWidthLessThanOrEqualToZero { get { return "KeyIdSignatureImageWidthLessThanOrEqualToZero"; } }
    }
}

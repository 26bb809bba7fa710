namespace quateza.Sdk
{
    using quateza.Sdk.Utilities.Log;

    /// <summary>
    /// This class provides functionality to access and
    /// store configuration parameters.<para />
    /// </summary>
    public static class SdkConfiguration
    {
        /// <summary>
        /// Defines if OAEP padding algorithm is to use for encryption/decryption of biometric signatures. (Default: false/OAEP off)
        /// <para />Default: OAEP off<para />
        /// </summary>
        public static bool BiometricEncryptionUseOaepPadding = false;
    }
}

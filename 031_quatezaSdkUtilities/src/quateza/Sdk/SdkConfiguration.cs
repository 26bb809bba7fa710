namespace quateza.Sdk
{
  /// <summary>
  /// allows basic configuration of some aspects of the sdk
  /// </summary>
  public static class SdkConfiguration
  {
    /// <summary>
    /// Encrypt biometric data with OAEP padding (This enforces a change to the hash.
    /// Do not switch this option between versions that and have biometric data in use.
    /// </summary>
    public static bool BiometricEncryptionUseOaepPadding = false;
  }
}

namespace quateza.Sdk.Biometric.Signature.Devices
{
    /// <summary>
    /// The vendor libraries that are loaded at runtime from a custom location.
    /// </summary>
    public enum DynamicDeviceLibraryType
    {
        Axiom,
        Centerm,
        EnSign10,
        EnSign11,
        Signotec,
        Topaz
    }
}

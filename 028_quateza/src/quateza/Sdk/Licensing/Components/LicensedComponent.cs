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
        DeviceSdk
    }
}

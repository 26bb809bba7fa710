using quateza.Sdk.Licensing.Components;

/// <summary>
/// Licence guard of the device SDK. It knows no custom challenge/response pair, so every pair is
/// checked as a short-form licence key.
/// </summary>
internal sealed class DeviceSdkLicenseHandler : LicenseBase
{
    public DeviceSdkLicenseHandler(object licenseLockObject)
        : base(nameof(LicensedComponent.DeviceSdk), (byte)LicensedComponent.DeviceSdk, licenseLockObject)
    {
    }

    protected internal override string GetChallengeHash()
    {
        return string.Empty;
    }

    protected internal override string GetResponseHash()
    {
        return string.Empty;
    }
}

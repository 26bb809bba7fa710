/// <summary>
/// Registers the client SDK component with LicenseBase under its name and byte code, and supplies
/// the challenge and response hash strings from ResourceStringLoader by fixed ids.
/// </summary>
internal sealed class DefaultStringSet : LicenseBase
{
    public DefaultStringSet(object licenseLockObject)
        : base(nameof(quateza.Sdk.Licensing.Components.LicensedComponent.ClientSdk), (byte)quateza.Sdk.Licensing.Components.LicensedComponent.ClientSdk, licenseLockObject)
    {
    }

    protected internal override string GetChallengeHash()
    {
        return ResourceStringLoader.GetString(1916038434);
    }
    protected internal override string GetResponseHash()
    {
        return ResourceStringLoader.GetString(1916038624);
    }
}

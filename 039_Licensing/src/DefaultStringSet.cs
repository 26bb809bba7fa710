internal sealed class DefaultStringSet : LicenseBase
{
    protected internal override string GetChallengeHash()
    {
        return ResourceStringLoader.GetString(1916038434);
    }
    protected internal override string GetResponseHash()
    {
        return ResourceStringLoader.GetString(1916038624);
    }
}

using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;

/// <summary>
/// BioServer settings of this client: the profile id its users are enrolled under (global config
/// setting BioUserProfileId).
/// </summary>
internal sealed class BioServerData
{
    private static readonly BioServerData instance = new BioServerData();

    public static BioServerData GetInstance()
    {
        return instance;
    }

    public string GetBioUserProfileId()
    {
        AppConfigFile config = AppConfiguration.GlobalConfig;
        return new ConfigNode(config.GetRootSection(), "BioUserProfileId", config.Xml).Value;
    }
}

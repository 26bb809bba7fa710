// The values of these constants are not in the source; each holds its own member name as a
// visible placeholder.

static class SIGNificantClient
{
    public const string DEFAULT_CONFIG_NAME = "DEFAULT_CONFIG_NAME";
}

static class SIGNificantConfigConstants
{
    public const string ACTIVATE_TABLET = "ACTIVATE_TABLET";
    public const string NODE_PATH_SYSTEM_DEVICE_DETECTION = "NODE_PATH_SYSTEM_DEVICE_DETECTION";
    public const string NODE_PATH_VERSION = "NODE_PATH_VERSION";
}

/*
 * Names the next step: calling the plugin's prepare, sign or status method, signing by default, or
 * canceling, numbered from one.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types.Enums
{
    public enum NextAction
    {
        CallPluginPrepare = 1,
        CallPluginSign = 2,
        CallPluginGetAuthenticationStatus = 3,
        SignWithDefault = 4,
        Cancel = 5
    }
}

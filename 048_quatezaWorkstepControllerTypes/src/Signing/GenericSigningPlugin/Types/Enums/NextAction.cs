/*
 * Next steps, explicitly numbered 1 to 5, so the default zero names none of them.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Enums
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

/*
 * Int codes for packet kinds: nothing, a timeout or a clickable area.
 */
namespace quateza.Sdk.Biometric.Signature.Types
{
	public enum SignaturePacketType : int
	{
		Nothing = 0,

		Timeout = 1,

		ClickableArea = 2
	}
}

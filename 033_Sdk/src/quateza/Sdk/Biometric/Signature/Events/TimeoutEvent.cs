/*
 * Handler type for a timeout; it receives only the sender and no time.
 */
namespace quateza.Sdk.Biometric.Signature.Events
{
	public delegate void TimeoutEvent(object sender);
}

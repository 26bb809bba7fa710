/*
 * Handler type for connection notices; it receives only the sender.
 */
namespace quateza.Sdk.Biometric.Signature.Events
{
	public delegate void ConnectionEvent(object sender);
}

/*
 * Handler type for the start of a signature; it receives only the sender.
 */
namespace quateza.Sdk.Biometric.Signature.Events
{
	public delegate void SignatureStartedEvent(object sender);
}

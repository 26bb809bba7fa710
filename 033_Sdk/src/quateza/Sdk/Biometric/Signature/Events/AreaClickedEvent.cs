/*
 * Handler type that receives the sender and the ClickableArea that was clicked.
 */
using quateza.Sdk.Biometric.Signature.Types;

namespace quateza.Sdk.Biometric.Signature.Events
{
	public delegate void AreaClickedEvent(object sender, ClickableArea clickableArea);
}

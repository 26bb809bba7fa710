/*
 * Handler type that receives the sender and the Exception from device communication.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Events
{
	public delegate void DeviceCommunicationErrorEvent(object sender, Exception exception);
}

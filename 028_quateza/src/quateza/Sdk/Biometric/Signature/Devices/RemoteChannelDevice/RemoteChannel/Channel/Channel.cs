/*
 * Declares two callback signatures with no sender argument: one carries an Exception, the other a
 * Message.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel
{
    using System;
    using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

    /// <summary>
    /// Handlers get only the exception object.
    /// </summary>
    public delegate void OnWorkerThreadEndedWithExceptionEventHandler(Exception exception);

    /// <summary>
    /// Handlers get the Message itself rather than an EventArgs wrapper.
    /// </summary>
    public delegate void ReceivedEventMessageFromClientEventHandler(Message message);
}

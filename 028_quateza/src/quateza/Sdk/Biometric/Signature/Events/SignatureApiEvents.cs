using System;
using quateza.Sdk.Biometric.Signature.Types;

namespace quateza.Sdk.Biometric.Signature.Events
{
    /// <summary>
    /// The signature started event is called if the user has created his first point in the signature.
    /// This event is only thrown within the data exchange phase.
    /// After this event it is possible to get the signatures current image.
    /// </summary>
    public delegate void SignatureStartedEvent(object sender);

    /// <summary>
    /// Throws after the signature process needs an connection to the tablet.
    /// If this event is thrown the signature must not ended by calling the <see cref="ZoomableApi.ZoomableCore4.SigZoomableCore.SignatureSignApi.EndSign"/>
    /// </summary>
    public delegate void ConnectionEvent(object sender);

    /// <summary>
    /// Handles the case that a timeout has occured during signing
    /// </summary>
    public delegate void TimeoutEvent(object sender);

    /// <summary>
    /// Handles the case that one of the clicable areas has been pressed.
    /// </summary>
    /// <param name="sender">the sender of the quateza.Sdk.Biometric.Signature.Events.AreaClickedEvent</param>
    /// <param name="clickableArea">the id of the area in which was pressed within the field signature</param>
    public delegate void AreaClickedEvent(object sender, ClickableArea clickableArea);

    /// <summary>
    /// Called when an we cannot communicate with underlaying device.
    /// </summary>
    /// <param name="sender">the object that threw that event.</param>
    /// <param name="exception">the exception indicating what's wrong.</param>
    public delegate void DeviceCommunicationErrorEvent(object sender, Exception exception);
}

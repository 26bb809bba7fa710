/*
 * Contract for a signing device implementation: connection lifecycle events, device properties,
 * and operations that show information, capture a signature or wait for a confirmation, optionally
 * with timeouts. Timeout events fire when the user does not interact, when signing finishes by
 * time, or when signing is aborted by time. Captured signatures live in a SignatureCache that
 * callers can read, replace or clear.
 */
using System.Drawing;

using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.Extensions;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    /// <summary>
    /// How an expected image size is to be matched: exactly, as an upper bound or as a lower bound.
    /// </summary>
    public enum ExpectedImageSizeSpec
    {
        Exactly,
        MaxSize,
        MinSize
    }

    public interface IDeviceImplementation : ISignatureCache
    {
        /// <summary>
        /// Opening and closing a connection each raise a Before event and an After event.
        /// </summary>
        event ConnectionEvent AfterConnectionClose;
        event ConnectionEvent AfterConnectionOpen;
        event ConnectionEvent BeforeConnectionClose;
        event ConnectionEvent BeforeConnectionOpen;
        event DeviceCommunicationErrorEvent DeviceCommunicationError;
        event TimeoutEvent NoUserInteractionTimeoutReached;
        event SignatureStartedEvent SignatureStarted;
        event TimeoutEvent SignatureFinishedTimeoutReached;
        event TimeoutEvent SigningAbortedTimeoutReached;

        string FriendlyName { get; }
        ClockwiseRotation AbsoluteClockwiseRotation { get; set; }
        bool IsScreenDevice { get; }
        IConnectionSettings ConnectionSettings { get; set; }
        string MonitorFriendlyName { get; }
        string UniqueDeviceTypeIdentifier { get; }
        Size ExpectedImageSize { get; }
        int FinishSigning();
        void PerformReset();
        void PerformCancel();
        DeviceInformation PerformGetDeviceInformation();

        void PerformShowInformation( Image informationImage );

        void PerformStartSigning( Image signingBackgroundImage,
                                  ClickableArea[] clickableAreasOnImage,
                                  IBinding binding );

        /// <summary>
        /// Timeouts are in milliseconds; this overload adds the no-interaction and
        /// signature-finished limits, and the next overload adds an abort limit.
        /// </summary>
        void PerformStartSigningUsingTimeouts( Image signingBackgroundImage,
                                               ClickableArea[] clickableAreasOnImage,
                                               uint noUserInteractionTimeoutInMilliseconds,
                                               uint signatureFinishedTimeoutInMilliseconds,
                                               IBinding binding );

        void PerformStartSigningUsingTimeouts( Image signingBackgroundImage,
                                               ClickableArea[] clickableAreasOnImage,
                                               uint noUserInteractionTimeoutInMilliseconds,
                                               uint signatureFinishedTimeoutInMilliseconds,
                                               uint signatureAbortTimeoutInMilliseconds,
                                               IBinding binding );

        void PerformStartWaitingForConfirmation( Image confirmationImage,
                                                 ClickableArea[] clickableAreasOnImage );

        void PerformStartWaitingForConfirmationUsingTimeout( Image confirmationImage,
                                                             ClickableArea[] clickableAreasOnImage,
                                                             uint noUserInteractionTimeoutInMilliseconds );
        States State { get; }
        void StopSigning();

        /// <summary>
        /// Get returns the captured signatures as a cache, Set replaces the current cache and Clear
        /// empties it.
        /// </summary>
        SignatureCache GetCapturedSignatures();
        void SetCapturedSignatures(SignatureCache signatureCache);
        void ClearCapturedSignatures();
    }
}

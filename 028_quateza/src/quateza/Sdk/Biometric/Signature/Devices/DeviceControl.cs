/*
 * Makes the device control a thin front for an IDeviceImplementation: nearly every property and
 * every Perform, render and signature-cache member forwards straight to the object stored by
 * SetImplementation. SetImplementation must therefore run first. Before it runs, only State and
 * MonitorFriendlyName cope with a missing implementation, and the other members dereference it
 * directly. The control itself keeps only realtime drawing state, which the start, cancel and
 * reset paths clear or prepare around the forwarded call. Events raised by the implementation come
 * back through the handlers that SetImplementation subscribes.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Tablets;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Logging;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Utilities.Enumerations;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    public abstract partial class DeviceControl : DeviceControlBase
    {
        /// <summary>
        /// Null until SetImplementation is called; derived classes can set it only through that
        /// method, because the backing field is private.
        /// </summary>
        public IDeviceImplementation DeviceImplementation
        {
            get { return _implementation; }
        }

        public override string UniqueDeviceTypeIdentifier
        {
            // Throws NullReferenceException if read before an implementation is set, as do the
            // other unguarded members.
            get { return DeviceImplementation.UniqueDeviceTypeIdentifier; }
        }

        public override bool IsScreenDevice
        {
            get { return DeviceImplementation.IsScreenDevice; }
        }

        public override string FriendlyName
        {
            get { return DeviceImplementation.FriendlyName; }
        }

        public override string MonitorFriendlyName
        {
            get
            {
                // Reading the property once into a local means the null test and the member access
                // use the same object.
                var dp = DeviceImplementation;
                return dp != null ? dp.MonitorFriendlyName : null;
            }
        }

        public override ClockwiseRotation AbsoluteClockwiseRotation
        {
            get { return DeviceImplementation.AbsoluteClockwiseRotation; }
            // The setter writes through to the implementation; this control keeps no copy of the
            // rotation.
            set { DeviceImplementation.AbsoluteClockwiseRotation = value; }
        }

        public override IConnectionSettings ConnectionSettings
        {
            get { return DeviceImplementation.ConnectionSettings; }
            // The connection settings are likewise stored only in the implementation.
            set { DeviceImplementation.ConnectionSettings = value; }
        }

        public override Size ExpectedImageSize
        {
            get { return DeviceImplementation.ExpectedImageSize; }
        }

        public override States State
        {
            // Unlike most members, State answers Idle instead of throwing when no implementation
            // has been set yet.
            get { return DeviceImplementation == null ? States.Idle : DeviceImplementation.State; }
        }

        private IDeviceImplementation _implementation;

        public override int FinishSigning()
        {
            return DeviceImplementation.FinishSigning();
        }

        public override void PerformCancel()
        {
            // The implementation cancels first and the locally drawn realtime image is cleared
            // afterwards, so the control no longer shows strokes from the cancelled session.
            DeviceImplementation.PerformCancel();
            ClearRealtimeSignatureImage();
        }

        public override void StopSigning()
        {
            // StopSigning, unlike cancel and reset, leaves the realtime image as it is.
            DeviceImplementation.StopSigning();
        }

        public override DeviceInformation PerformGetDeviceInformation()
        {
            return DeviceImplementation.PerformGetDeviceInformation();
        }

        public override void PerformReset()
        {
            // Same order as PerformCancel: reset the device, then clear the local realtime image.
            DeviceImplementation.PerformReset();
            ClearRealtimeSignatureImage();
        }

        public override void PerformShowInformation(Image informationImage)
        {
            DeviceImplementation.PerformShowInformation(informationImage);
        }

        public override void PerformStartSigning(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, IBinding binding)
        {
            // Local rendering state is cleared and the renderer set up before the implementation
            // is told to start, rather than after it.
            ClearRealtimeSignatureImage();
            InitializeSignatureRenderer();
            DeviceImplementation.PerformStartSigning(signingBackgroundImage, clickableAreasOnImage, binding);
        }

        public override void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding)
        {
            // Forwards to the six-argument overload with 0 as the abort timeout; the
            // implementation decides how 0 is treated.
            PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, 0, binding);
        }

        public override void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, uint signatureAbortTimeoutInMilliseconds, IBinding binding)
        {
            // Same preparation as PerformStartSigning, so both start paths begin from an empty
            // realtime image.
            ClearRealtimeSignatureImage();
            InitializeSignatureRenderer();
            DeviceImplementation.PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, signatureAbortTimeoutInMilliseconds, binding);
        }

        public override void PerformStartWaitingForConfirmation(Image confirmationImage, ClickableArea[] clickableAreasOnImage)
        {
            // Waiting for confirmation leaves the realtime image untouched, unlike the start
            // paths.
            DeviceImplementation.PerformStartWaitingForConfirmation(confirmationImage, clickableAreasOnImage);
        }

        public override void PerformStartWaitingForConfirmationUsingTimeout(Image confirmationImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds)
        {
            DeviceImplementation.PerformStartWaitingForConfirmationUsingTimeout(confirmationImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds);
        }

        public override Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor)
        {
            // The render methods pass every argument through unchanged; the implementation
            // interprets the index, size, brush width, pressure mode and colours.
            return DeviceImplementation.RenderCapturedSignatureOnly(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
        }

        public override Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor)
        {
            return DeviceImplementation.RenderCapturedSignatureAsDrawnOnTheTablet(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
        }

        public override System.Drawing.Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex, Bitmap backgroundImageToDrawTo, System.Drawing.Rectangle areaInPixelsOnBackgroundImageToDrawTo, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor)
        {
            // The background bitmap and target rectangle are handed on as given; this class does
            // no bounds checking.
            return DeviceImplementation.RenderCapturedSignatureOnBackgroundImage(signatureIndex, backgroundImageToDrawTo, areaInPixelsOnBackgroundImageToDrawTo, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor);
        }

        public override SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex)
        {
            return DeviceImplementation.GetRealSizeInformationOfSignature(signatureIndex);
        }

        public override void ClearCapturedSignatures()
        {
            // Only the implementation's captured signatures are cleared; the local realtime image
            // is kept.
            DeviceImplementation.ClearCapturedSignatures();
        }

        public override ISignatureDataContainer GetSignature(int signatureIndex)
        {
            return DeviceImplementation.GetSignature(signatureIndex);
        }

        public override bool IsSignatureComplexEnough(int signatureIndex, int level)
        {
            // The level is passed on as given; the implementation decides what counts as complex
            // enough.
            return DeviceImplementation.IsSignatureComplexEnough(signatureIndex, level);
        }

        public override Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area)
        {
            return DeviceImplementation.GetMaximumRectangleInAreaWithCorrectAspectRatio(signatureIndex, area);
        }

        public override int GetCapturedSignaturesCount()
        {
            return DeviceImplementation.GetCapturedSignaturesCount();
        }


        public override SignatureCache GetCapturedSignatures()
        {
            // Together with SetCapturedSignatures, this lets a caller take the implementation's
            // signature cache and later hand it back, with this class changing neither.
            return DeviceImplementation.GetCapturedSignatures();
        }

        public override void SetCapturedSignatures(SignatureCache signatureCache)
        {
            DeviceImplementation.SetCapturedSignatures(signatureCache);
        }

        public override int GetSignatureDurationInMilliseconds(int signatureIndex)
        {
            return DeviceImplementation.GetSignatureDurationInMilliseconds(signatureIndex);
        }

        public override int GetSignaturePacketsLength(int signatureIndex)
        {
            return DeviceImplementation.GetSignaturePacketsLength(signatureIndex);
        }

        protected void SetImplementation(IDeviceImplementation implementation)
        {
            // The field is assigned before subscribing, so passing null stores null and then
            // throws NullReferenceException on the first event line below.
            _implementation = implementation;

            // The three timeout events are relayed to this control's matching On handlers.
            _implementation.NoUserInteractionTimeoutReached += new quateza.Sdk.Biometric.Signature.Events.TimeoutEvent(OnNoUserInteractionTimeoutReached);
            _implementation.SignatureFinishedTimeoutReached += new quateza.Sdk.Biometric.Signature.Events.TimeoutEvent(OnSignatureFinishedTimeoutReached);
            _implementation.SigningAbortedTimeoutReached += new quateza.Sdk.Biometric.Signature.Events.TimeoutEvent(OnSigningAbortedTimeoutReached);
            // Communication errors and the four connection open and close notifications are
            // relayed the same way.
            _implementation.DeviceCommunicationError += new quateza.Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent(OnDeviceCommunicationError);
            _implementation.BeforeConnectionOpen += new quateza.Sdk.Biometric.Signature.Events.ConnectionEvent(OnBeforeConnectionOpen);
            _implementation.AfterConnectionOpen += new quateza.Sdk.Biometric.Signature.Events.ConnectionEvent(OnAfterConnectionOpen);
            _implementation.BeforeConnectionClose += new quateza.Sdk.Biometric.Signature.Events.ConnectionEvent(OnBeforeConnectionClose);
            _implementation.AfterConnectionClose += new quateza.Sdk.Biometric.Signature.Events.ConnectionEvent(OnAfterConnectionClose);

            // SignatureStarted is subscribed last; in total, nine implementation events feed this
            // control's handlers.
            _implementation.SignatureStarted += new quateza.Sdk.Biometric.Signature.Events.SignatureStartedEvent(OnSignatureStarted);
        }
    }
}

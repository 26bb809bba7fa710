/*
 * Wraps an IDeviceImplementation that a subclass supplies through SetImplementation, and forwards
 * nearly every device member to it: state, connection settings, signing, confirmation, rendering
 * and access to captured signatures. SetImplementation also attaches the inherited event handlers
 * to the implementation's timeout, communication-error, connection and signature-start events, so
 * the device's notifications reach callers of this class. The class adds its own steps around a
 * few calls: starting a signing session clears the real-time signature image and initializes the
 * signature renderer before delegating, and cancel and reset clear that image after delegating.
 * Most members use the implementation without a null check, so SetImplementation has to run before
 * they are used; only MonitorFriendlyName and State handle a missing implementation.
 */
using System;
using System.Drawing;

using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Platform.Screen;
using quateza.Sdk.Biometric.Signature.Types.Rendering;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.ImageProcessing.Image;
using quateza.Sdk.Utilities.Enumerations;

namespace quateza.Sdk.Biometric.Signature.Devices
{
  /// <summary>
  /// Abstract class to control a biometric signature device. The child classes are implementing real devices
  /// which are not necessarily a pad.
  /// </summary>
  public abstract class DeviceControl : DeviceControlBase
  {
    #region f i e l d s
    /// <summary>
    /// Assigned only in SetImplementation and null until then; every forwarding member below reads
    /// this same instance, either directly or through the DeviceImplementation property.
    /// </summary>
    IDeviceImplementation _deviceImplementation;

    #endregion

    public IDeviceImplementation DeviceImplementation { get { return _deviceImplementation; } }
    /// <summary>
    /// Unlike MonitorFriendlyName and State, this and the other forwarding members have no null
    /// check, so they need an implementation to have been set first.
    /// </summary>
    public override String UniqueDeviceTypeIdentifier { get { return _deviceImplementation.UniqueDeviceTypeIdentifier; } }
    public override bool IsScreenDevice { get { return _deviceImplementation.IsScreenDevice; } }
    public override String FriendlyName { get { return _deviceImplementation.FriendlyName; } }
    public override String MonitorFriendlyName
    {
      get
      {
        // Returns null instead of reading through a missing implementation, so a monitor name can
        // be asked for before SetImplementation has run.
        if (_deviceImplementation != null)
          return _deviceImplementation.MonitorFriendlyName;
        else
          return null;
      }
    }
    /// <summary>
    /// Both the getter and the setter go straight to the implementation; this class keeps no copy
    /// of the rotation, so a change is visible at once to anyone holding DeviceImplementation.
    /// </summary>
    public override ClockwiseRotation AbsoluteClockwiseRotation { get { return _deviceImplementation.AbsoluteClockwiseRotation; } set { _deviceImplementation.AbsoluteClockwiseRotation = value; } }
    public override IConnectionSettings ConnectionSettings { get { return _deviceImplementation.ConnectionSettings; } set { _deviceImplementation.ConnectionSettings = value; } }
    public override Size ExpectedImageSize { get { return _deviceImplementation.ExpectedImageSize; } }
    public override States State
    {
      get
      {
        // Reports Idle while no implementation is attached, so state checks work before
        // SetImplementation has run.
        if (_deviceImplementation == null)
          return States.Idle;

        return _deviceImplementation.State;
      }
    }

    public override int FinishSigning()
    {
      return DeviceImplementation.FinishSigning();
    }

    /// <summary>
    /// The implementation cancels first, and only then is the locally held real-time signature
    /// image cleared.
    /// </summary>
    public override void PerformCancel()
    {
      DeviceImplementation.PerformCancel();
      ClearRealtimeSignatureImage();
    }

    public override void StopSigning()
    {
      DeviceImplementation.StopSigning();
    }

    public override DeviceInformation PerformGetDeviceInformation()
    {
      return _deviceImplementation.PerformGetDeviceInformation();
    }

    public override void PerformReset()
    {
      // Same order as PerformCancel: the device resets first, then the real-time image is cleared.
      DeviceImplementation.PerformReset();
      ClearRealtimeSignatureImage();
    }

    public override void PerformShowInformation(Image informationImage)
    {
      DeviceImplementation.PerformShowInformation(informationImage);
    }

    /// <summary>
    /// The previous real-time image is discarded and the renderer is set up before the
    /// implementation starts the session, and not afterwards.
    /// </summary>
    public override void PerformStartSigning(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, IBinding binding)
    {
      ClearRealtimeSignatureImage();
      InitializeSignatureRenderer();

      DeviceImplementation.PerformStartSigning(signingBackgroundImage, clickableAreasOnImage, binding);
    }

    public override void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding)
    {
      // Calls the six-argument overload with an abort timeout of 0, so the clear and initialize
      // steps live in one place and run once per start.
      PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, 0, binding);
    }

    public override void PerformStartSigningUsingTimeouts(Image signingBackgroundImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, uint signatureAbortTimeoutInMilliseconds, IBinding binding)
    {
      // Same preparation as PerformStartSigning, done before the timeouts are handed to the
      // implementation.
      ClearRealtimeSignatureImage();
      InitializeSignatureRenderer();

      DeviceImplementation.PerformStartSigningUsingTimeouts(signingBackgroundImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, signatureAbortTimeoutInMilliseconds, binding);
    }

    /// <summary>
    /// Confirmation requests are forwarded as they are; unlike signing, the real-time image and the
    /// renderer are left untouched.
    /// </summary>
    public override void PerformStartWaitingForConfirmation(Image confirmationImage, ClickableArea[] clickableAreasOnImage)
    {
      DeviceImplementation.PerformStartWaitingForConfirmation(confirmationImage, clickableAreasOnImage);
    }

    public override void PerformStartWaitingForConfirmationUsingTimeout(Image confirmationImage, ClickableArea[] clickableAreasOnImage, uint noUserInteractionTimeoutInMilliseconds)
    {
      DeviceImplementation.PerformStartWaitingForConfirmationUsingTimeout(confirmationImage, clickableAreasOnImage, noUserInteractionTimeoutInMilliseconds);
    }

    /// <summary>
    /// Rendering is done entirely by the implementation; signatureIndex selects one of the
    /// signatures counted by GetCapturedSignaturesCount.
    /// </summary>
    public override Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor)
    {
      return DeviceImplementation.RenderCapturedSignatureOnly(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
    }

    public override Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor)
    {
      return DeviceImplementation.RenderCapturedSignatureAsDrawnOnTheTablet(signatureIndex, sizeInPixels, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, backgroundColor);
    }
    public override Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex, Bitmap backgroundImageToDrawTo, Rectangle areaInPixelsOnBackgroundImageToDrawTo, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor)
    {
      return DeviceImplementation.RenderCapturedSignatureOnBackgroundImage(signatureIndex, backgroundImageToDrawTo, areaInPixelsOnBackgroundImageToDrawTo, absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor);
    }

    public override SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex)
    {
      return DeviceImplementation.GetRealSizeInformationOfSignature(signatureIndex);
    }


    /// <summary>
    /// Only the implementation's captured signatures are cleared; the real-time image is not
    /// touched here, unlike in cancel and reset.
    /// </summary>
    public override void ClearCapturedSignatures()
    {
      DeviceImplementation.ClearCapturedSignatures();
    }

    public override ISignatureDataContainer GetSignature(int signatureIndex)
    {
      return DeviceImplementation.GetSignature(signatureIndex);
    }

    public override bool IsSignatureComplexEnough(int signatureIndex, int level)
    {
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

    /// <summary>
    /// The cache from this method and the one passed to SetCapturedSignatures go through to the
    /// implementation unchanged, so captured signatures can be read from one device and set on
    /// another.
    /// </summary>
    public override SignatureCache GetCapturedSignatures()
    {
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

    /// <summary>
    /// Stores the implementation and attaches the inherited On... handlers to its nine events, so
    /// its timeouts, communication errors, connection open and close, and signature start are
    /// raised through this class. A null argument fails at the first subscription with a
    /// NullReferenceException, after the field has already been set to null.
    /// </summary>
    protected void SetImplementation(IDeviceImplementation implementation)
    {
      _deviceImplementation = implementation;
      _deviceImplementation.NoUserInteractionTimeoutReached += OnNoUserInteractionTimeoutReached;
      _deviceImplementation.SignatureFinishedTimeoutReached += OnSignatureFinishedTimeoutReached;
      _deviceImplementation.SigningAbortedTimeoutReached += OnSigningAbortedTimeoutReached;
      _deviceImplementation.DeviceCommunicationError += OnDeviceCommunicationError;
      _deviceImplementation.BeforeConnectionOpen += OnBeforeConnectionOpen;
      _deviceImplementation.AfterConnectionOpen += OnAfterConnectionOpen;
      _deviceImplementation.BeforeConnectionClose += OnBeforeConnectionClose;
      _deviceImplementation.AfterConnectionClose += OnAfterConnectionClose;
      _deviceImplementation.SignatureStarted += OnSignatureStarted;
    }
  }
}

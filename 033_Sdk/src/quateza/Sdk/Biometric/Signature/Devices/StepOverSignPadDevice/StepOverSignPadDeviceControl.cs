using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
    /// <summary>
    /// Generic base class for all step-over signature pad devices
    /// </summary>
    /// <remarks>
    /// Usually you will not need to use this base class directly, 
    /// but will be using one of the specialized devices instead
    /// </remarks>
    public abstract class StepOverSignPadDeviceControl : DeviceControl, IDeviceImplementationStepOverExtension
    {
        /// <summary>
        /// The event is fired if a page button is clicked
        /// </summary>
        public event StepOverPageButtonClickedEventHandler StepOverPageButtonClicked;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="capturesBiometricData">True if this instance should capture biometric data</param>
        protected StepOverSignPadDeviceControl(bool capturesBiometricData)
            : base(capturesBiometricData)
        {
        }

        /// <summary>
        /// Sets a pre-configured device implementation for this device
        /// </summary>
        /// <remarks>
        /// Typically this is called by the constructor of a derived class for that specific device
        /// </remarks>
        protected void SetStepOverImplementation(DeviceImplementation deviceImplementation)
        {
            // The implementation is registered with the base DeviceControl first, so that
            // DeviceImplementation returns it. Every step-over member below casts that property
            // back to StepOverSignPadDeviceImplementation.
            this.SetImplementation(deviceImplementation);

            // The cast throws an InvalidCastException for any other implementation type. Derived
            // classes must therefore always pass a StepOverSignPadDeviceImplementation.
            StepOverSignPadDeviceImplementation sopdi = (StepOverSignPadDeviceImplementation)deviceImplementation;
            // The implementation's event is relayed with this control as the sender instead of the
            // implementation, so subscribers only ever see the public control. The handler is
            // never detached, so the implementation keeps a reference to this control for as long
            // as it lives.
            sopdi.StepOverPageButtonClicked += (sender, button, pageNumber) =>
            {
                // The null check skips the relay when nobody has subscribed. The field is read
                // twice, so a subscriber that leaves between the check and the call could make the
                // invocation see null.
                if (this.StepOverPageButtonClicked != null)
                    this.StepOverPageButtonClicked(this, button, pageNumber);
            };
        }

        /// <summary>
        /// Sets the signature mode to "default free signing where the sign/confirm dialog shows no preview image"
        /// </summary>
        /// <remarks>
        /// You need to call this before:
        ///   quateza.Sdk.Biometric.Signature.DeviceOperations.DeviceControl.SignBegin
        /// for that.
        /// Calling this unsets the other step-over signature modes again.
        /// </remarks>
        public void StepOverSetNextSignatureDefaultMode()
        { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverSetNextSignatureDefaultMode(); }

        /// <summary>
        /// Sets the signature mode to "signing a single page of a document that was previously read, the image of that page is not send to the device" (i.e. loaded beforehand using the StepOverViewDocPage* commands)
        /// </summary>
        /// <remarks>
        /// You need to call this before:
        ///   quateza.Sdk.Biometric.Signature.DeviceOperations.DeviceControl.SignBegin
        /// for that.
        /// Calling this unsets the other step-over signature modes again.
        /// </remarks>
        public void StepOverSetNextSignatureDocMode(Bitmap docPage, Rectangle docPageSignAreaInPixelsUpperLeft, string text)
        { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverSetNextSignatureDocMode(docPage, docPageSignAreaInPixelsUpperLeft, text); }


        /// <summary>
        /// Shows an image of a document's page on the device's display
        /// </summary>
        /// <param name="docPage">An image of the page. For a list of valid image sizes see DocViewImageSize</param>
        /// <param name="pageNumber">The current page number to display</param>
        /// <param name="totalPageNumber">The total number of pages of the document</param>
        /// <param name="enableZoomInButton">True to display a Zoom In button on the device. If this is true you must implement the PageButtonClick eventhandler to receive the event.</param>
        /// <param name="enableZoomOutButton">True to display a Zoom Out button on the device. If this is true you must implement the PageButtonClick eventhandler to receive the event.</param>
        /// <param name="enablePageButtons">True to display Prev/Next page buttons on the device. If this is true you must implement the PageButtonClick eventhandler to receive the event.</param>
        /// <param name="enableStartSigningButton">True to display a Start Sign button on the device</param>
        public void StepOverViewDocPage(Image docPage, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
        { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverViewDocPage(docPage, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton); }

        /// <summary>       
        /// Returns the recommended size for doc view image transfer of a page if it is to be sent to the device via StepOverViewDocPage or StepOverViewDocPageBegin.
        /// </summary>
        /// <remarks>
        /// For best results the images to send should be in this size, otherwise further image processing is done when sending the image to the pad.
        /// </remarks>
        public Size StepOverDocViewImageSize
        { get { return ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverDocViewImageSize; } }

        /// <summary>
        ///  Call this to start loading a doc view image that was pre-converted to the device's RLE format.
        /// </summary>
        /// <remarks>
        /// You should follow this up with a call to StepOverViewDocPageLoadChunk. Once all chunks are loaded you should make a call to StepOverViewDocPageEnd.
        /// </remarks>    
        public void StepOverViewDocPageBegin(int rleDataLength, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
        { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverViewDocPageBegin(rleDataLength, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton); }

        /// <summary>
        ///  Call this after StepOverViewDocPageBegin to load data that was pre-converted to the device's RLE format.
        /// </summary>
        public void StepOverViewDocPageLoadChunk(int offset, byte[] data)
        { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverViewDocPageLoadChunk(offset, data); }

        /// <summary>
        ///  Call this to end loading a doc view image that was pre-converted to the device's RLE format.
        ///  You should call this method only after all chunks have been sent via StepOverViewDocPageLoadChunk.
        /// </summary>
        public void StepOverViewDocPageEnd()
        { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverViewDocPageEnd(); }

        /// <summary>
        ///  Allows to change if the rotate button is visible in the status bar
        /// </summary>
        public bool StepOverDisplayRotateButton
        { 
            // The getter reads the value back from the implementation and keeps no copy here. A
            // change made through the implementation is therefore visible here.
            get { return ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverDisplayRotateButton; } 
            // The setter forwards straight to the implementation, so when the status bar updates
            // depends entirely on that implementation.
            set { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverDisplayRotateButton = value; } 
        }

        /// <summary>
        ///  Allows to change if the sandwatch/hourglass is visible in the status bar
        /// </summary>
        public bool StepOverDisplaySandwatch
        { 
            // Like the rotate button, the hourglass state lives only in the implementation. This
            // property stores no state of its own.
            get { return ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverDisplaySandwatch; }
            // The value is passed through unchanged, with no check against the current mode of the
            // device.
            set { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverDisplaySandwatch = value; }
        }
 
        /// <summary>
        /// Returns the last button that was pressed in the sign-confirmation-dialog
        /// </summary>
        public UserClicked StepOverLastSignConfirmDialogResult 
        { get { return ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverLastSignConfirmDialogResult; } }

        /// <summary>
        /// Sets whether the device is in signing or doc view mode
        /// </summary>
        /// <param name="idleDevice">True if the device does neither signing nor doc viewing, false either signing or doc viewing</param>
        public void StepOverViewDocPageListenEnd(bool idleDevice)
        { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverViewDocPageListenEnd(idleDevice); }

        /// <summary>
        /// Returns an object that holds information about the device (e.g. serial number). 
        /// </summary>
        /// <remarks>
        /// Unlike the documentation for this command in the classical API the size of the screen is not valid.
        /// The size of the device's screen is also acquired and can be found within the result.
        /// </remarks>
        /// <returns>
        /// Information obtained about the device
        /// </returns>
        public DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize()
        { return ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverPerformGetDeviceInformationWithFullScreenSize(); }

        /// <summary>
        /// Signs a (SHA512) hash
        /// </summary>
        /// <param name="hash">Hash to be signed</param>
        /// <param name="signedHash">Signed hash</param>
        /// <param name="timeoutInSeconds">Time in seconds before action times out (0 = blocking=wait indefinitely).</param>
        /// <returns>The user's choice of what to do next: reject, retry or confirm the signature</returns>
        public UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds)
        { return ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverSignHash(hash, out signedHash, timeoutInSeconds); }

        /// <summary>
        /// Allows to show or hide the sign-confirmation-dialog
        /// </summary>
        /// <param name="show">True to show the sign-confirmation-dialog, False to hide</param>
        /// <param name="timeoutInSeconds">Time in seconds before timeout (0 = never times out)</param>
        public void StepOverConfigureSignConfirmDialog(bool show, int timeoutInSeconds)
        { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverConfigureSignConfirmDialog(show, timeoutInSeconds); }

        /// <summary>
        /// The flag is forwarded as is to the implementation. True selects a 180 degree rotation,
        /// and false is passed the same way, with no separate reset call.
        /// </summary>
        public void StepOverSetRotation(bool rotate180)
        { ((StepOverSignPadDeviceImplementation)this.DeviceImplementation).StepOverSetRotation(rotate180); }
    }
}

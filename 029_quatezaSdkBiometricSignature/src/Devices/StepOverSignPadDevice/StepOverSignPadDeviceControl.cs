using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
    /// <summary>
    /// This class defines the interface of any signature capture device that provides a step over signing workflow.
    /// </summary>
    public abstract class StepOverSignPadDeviceControl  : DeviceControl, IDeviceImplementationStepOverExtension
    {
        /// <summary>
        /// Must be given a StepOverSignPadDeviceImplementation: the cast below throws
        /// InvalidCastException for any other implementation, and every member of this class
        /// repeats that cast on DeviceImplementation.
        /// </summary>
        protected void SetStepOverImplementation(DeviceImplementation deviceImplementation)
        {
            // Registers the implementation before the button event is wired, so
            // DeviceImplementation is already set when the first page button press can be
            // forwarded.
            SetImplementation(deviceImplementation);
            ((StepOverSignPadDeviceImplementation)deviceImplementation).StepOverPageButtonClicked += delegate (object sender, StepOverButtons buttonClicked, int pageNumber)
            {
                // Copying the delegate to a local first means a handler removed on another thread
                // between the null check and the call cannot cause a NullReferenceException.
                var eventHandler = StepOverPageButtonClicked;
                if (eventHandler != null)
                {
                    // The press is re-raised with this control as the sender rather than the
                    // implementation, so subscribers never see the implementation object.
                    eventHandler(this, buttonClicked, pageNumber);
                }
            };
        }

        /// <summary>
        /// This event is fired when a click an any page button is receiveded from the device.
        /// </summary>
        public event StepOverPageButtonClickedEventHandler StepOverPageButtonClicked;

        /// <summary>
        /// This method sets the device in the default signtaure mode with the
        /// default signing parameters at the next signature.
        /// The device stops signing mode and starts the next signing instruction via StepOverViewDocPage (image/rle) or StartTimeoutListen.
        /// </summary>
        public void StepOverSetNextSignatureDefaultMode()
        {
            ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverSetNextSignatureDefaultMode();
        }

        /// <summary>
        /// This setting sets a image in the device screen as the document page the
        /// signer awaited to sign (similar to a printout in pen and ink signature).
        /// It also declares a place in that page in which the signature is added.
        /// This mode shows the caption text on the line where the signature is captured.
        /// The second parameter is the address in pixels of the upper left point of
        /// the signature area. Future versions of the device driver will have scrolling
        /// options for the document page. You are at most safe by assuming that the device
        /// is able to show the full document page and by placing there the whole 
        /// application document size.
        /// The device stops signing mode and starts the next signing instruction via StepOverViewDocPage (image/rle) or StartTimeoutListen.
        /// </summary>
        public void StepOverSetNextSignatureDocMode(Bitmap docPage, Rectangle docPageSignAreaInPixelsUpperLeft, string text)
        {
            ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverSetNextSignatureDocMode(docPage, docPageSignAreaInPixelsUpperLeft, text);
        }

        /// <summary>
        /// This command adds the docPage image into the device as a new page.
        /// If pageNumber is less tahn or equal zero, a new page is added after the current page.
        /// If pageNumber is not less tahn or equal zero, a new page is inserted at the specified position.
        /// By default an add operation, the current page, after add, is the newly added page.
        /// If a page is added/inserted before the current position, the current page is increased by one.
        /// </summary>
        public void StepOverViewDocPage(Image docPage, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
        {
            ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverViewDocPage(docPage, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton);
        }

        /// <summary>
        /// This parameter defines the maximum area the workflow page button states, the titles
        /// may occupy in the document view images transfered to the device.
        /// StepOverDocViewImageSize.Width is the maximum width of the document view image.
        /// StepOverDocViewImageSize.Height is the maximum height of the document view image.
        /// The actual size of the document view image may be smaller than this size, so that
        /// a smaller amount of data is used.
        /// This information is given by the implementation.
        /// </summary>
        public Size StepOverDocViewImageSize
        {
            // Read from the implementation on every access; nothing is cached here, so the value
            // follows whatever the implementation reports at that moment.
            get
            {
                return ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverDocViewImageSize;
            }
        }

        /// <summary>
        /// This command tarts the add page procedure for the device.
        /// The parameter length defines the data length of the rle entire document
        /// containing the workflow page buttons, the titles and the document view which are added.
        /// This command resets any running datatransfer function.
        /// For more information see StepOverViewDocPage.
        /// </summary>
        public void StepOverViewDocPageBegin(int rleDataLength, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
        {
            ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverViewDocPageBegin(rleDataLength, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton);
        }

        /// <summary>
        /// This command has parameter offset define the offset of the following data array.
        /// The data is appended to the current available data in the device.
        /// Only adjacent chunks can be appended, this is the the offset is to matchin the
        /// first free offset of the set image to the device.
        /// </summary>
        public void StepOverViewDocPageLoadChunk(int offset, byte[] data)
        {
            ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverViewDocPageLoadChunk(offset, data);
        }


        /// <summary>
        /// This commands terminates the image load and finishes the add operation for the
        /// image/rle document page.
        /// For more information see StepOverViewDocPage.
        /// </summary>
        public void StepOverViewDocPageEnd()
        {
            ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverViewDocPageEnd();
        }

        /// <summary>
        /// This parameter operates the visibility of the rotate button.
        /// True means the rotate button is shown, false hides it.
        /// </summary>
        public bool StepOverDisplayRotateButton
        {
            // Both accessors go straight to the implementation; this control keeps no copy of the
            // setting.
            get
            {
                return ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverDisplayRotateButton;
            }
            set
            {
                ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverDisplayRotateButton = value;
            }
        }

        /// <summary>
        /// This parameter operates the visibility of the sandwatch. For devices that support automatic and fast display updates, the sandwatch
        /// indicates that the user should wait for display updates to occur. For devices without these capacities, the sandwatch indicates that the
        /// user should wait for the display to build up in the device. The parameter is sensed at the next document page transfer.
        /// </summary>
        public bool StepOverDisplaySandwatch
        {
            // Both accessors go straight to the implementation; per the summary, a new value only
            // takes effect with the next page transfer.
            get
            {
                return ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverDisplaySandwatch;
            }
            set
            {
                ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverDisplaySandwatch = value;
            }
        }

        /// <summary>
        /// This command is obsoleted. Instead, use StepOverSignHash with timeoutInSeconds -1.
        /// </summary>
        public UserClicked StepOverLastSignConfirmDialogResult
        {
            // Read-only pass-through of the result the implementation keeps from its last
            // confirmation dialog.
            get
            {
                return ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverLastSignConfirmDialogResult;
            }
        }

        /// <summary>
        /// This command makes the device to listen for sign events, button clicks.
        /// If the parameter idleDevice is true, this means no active screen refresh is scheduled.
        /// If the parameter idleDevice is false, this means more device updates are yet to come.
        /// The device driver may use this parameter to overlay a sand watch icon
        /// persistently at certain spots of the produced document images.
        /// Than this parameter is false, the sand watch indicates the user that the
        /// document page should be still.
        /// </summary>
        /// <remarks>
        /// This method always starts the infinite listen process.
        /// </remarks>
        public void StepOverViewDocPageListenEnd(bool idleDevice)
        {
            ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverViewDocPageListenEnd(idleDevice);
        }


        /// <summary>
        /// Returns the device information the implementation builds for the full screen size; no
        /// state is kept here.
        /// </summary>
        public DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize()
        {
            return ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverPerformGetDeviceInformationWithFullScreenSize();
        }

        /// <summary>
        /// This command signs a hash.
        /// </summary>
        public UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds)
        {
            // signedHash is always assigned when this returns normally, because an out parameter
            // must be set by the call it is passed to.
            return ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverSignHash(hash, out signedHash, timeoutInSeconds);
        }

        /// <summary>
        /// This command configures the sign document dialog.
        /// It is called on value change of the SignDocumentOptions button properties:
        /// - SignDocumentOptions.SignAndContinue.Show
        /// - SignDocumentOptions.SignAndContinue.TimeoutInMilliseconds
        /// </summary>
        public void StepOverConfigureSignConfirmDialog(bool show, int timeoutInSeconds)
        {
            ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverConfigureSignConfirmDialog(show, timeoutInSeconds);
        }

        /// <summary>
        /// This command configures the device rotation.
        /// The rotation is set to true if the device control property RotateScreen has value RotateScreenTypes.Rotate180.
        /// </summary>
        public void StepOverSetRotation(bool rotate180)
        {
            ((StepOverSignPadDeviceImplementation)DeviceImplementation).StepOverSetRotation(rotate180);
        }
    }
}

/*
 * Drives a signature device remotely by handing all device work to a
 * RemoteChannelDeviceImplementation bound to the shared CitrixRemoteChannel instance. The
 * constructor builds that object and relays its two events to this control's own events. Only
 * after that wiring does it register the object with the base class. The remote-channel and
 * step-over extension members forward unchanged to the same object. Setting BackgroundImage also
 * pushes the image to the client over the channel, and that path needs protocol version 2 or
 * higher.
 */
using System.Drawing;
using CitrixChannel = quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel.CitrixRemoteChannel;

namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice
{
    public class CitrixChannelDeviceControl : DeviceControl, IDeviceImplementationRemoteChannelExtension, quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.IDeviceImplementationStepOverExtension
    {
        /// <summary>
        /// Created once in the constructor and never replaced; every extension member and both
        /// relayed events go through this one object.
        /// </summary>
        readonly private RemoteChannelDeviceImplementation rdi;

        public CitrixChannelDeviceControl() : base(true)
        {
            rdi = new RemoteChannelDeviceImplementation(this, RemoteChannel.Channel.CitrixRemoteChannel.INSTANCE);

            // The handler copies the event into a local before the null check, so a subscriber
            // removed between the check and the call cannot cause a NullReferenceException. With
            // no subscribers the tag is dropped.
            rdi.ClientEventTriggered +=
                delegate (string eventTag)
                {
                    ClientEventTriggeredEventHandler h = this.ClientEventTriggered;

                    if (h != null)
                    {
                        h(eventTag);
                    }
                };

            rdi.StepOverPageButtonClicked += this.rdi_StepOverPageButtonClicked;

            // The implementation is handed to the base only after both event relays are attached,
            // so events raised once the base starts using it already reach this control.
            base.SetImplementation(rdi);
        }

        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                // The base value is stored before the version check, so on a client below protocol
                // 2 the local image has already changed when CheckProtocolVersion throws
                // RemoteChannelProtocolException.
                base.BackgroundImage = value;

                // The lock is on this control, not on the channel's LockObject. It serializes the
                // check and send only against other BackgroundImage sets on the same control.
                lock (this)
                {
                    // CitrixChannel.INSTANCE is a static singleton, so every
                    // CitrixChannelDeviceControl sends over the same channel and sees the same
                    // negotiated protocol version.
                    CitrixChannel.INSTANCE.CheckProtocolVersion(2);

                    RemoteChannelCommands3.SendImage(CitrixChannel.INSTANCE, value);
                }
            }
        }

        public void SetInformationImageIdentifierToUseBeforePerformShowInformation(string informationImageIdentifier)
        {
            this.rdi.SetInformationImageIdentifierToUseBeforePerformShowInformation(informationImageIdentifier);
        }

        /// <summary>
        /// Raised with the unchanged tag whenever rdi raises its own ClientEventTriggered.
        /// </summary>
        public event ClientEventTriggeredEventHandler ClientEventTriggered;

        #region IDeviceImplementationRemoteChannelExtension Member

        public void SetClientConfiguration(string clientConfigurationXml)
        {
            this.rdi.SetClientConfiguration(clientConfigurationXml);
        }

        public void SetClientEncryptionCertificate()
        {
            this.rdi.SetClientEncryptionCertificate();
        }

        public bool IsDeviceConnected()
        {
            return this.rdi.IsDeviceConnected();
        }

        public void CloseClientSignatureForm()
        {
            this.rdi.CloseClientSignatureForm();
        }

        public System.Drawing.Rectangle[] GetScreenRectangles()
        {
            return this.rdi.GetScreenRectangles();
        }

        #endregion

        #region IDeviceImplementationStepOverExtension Member

        public System.Drawing.Size StepOverDocViewImageSize
        {
            get { return this.rdi.StepOverDocViewImageSize; }
        }

        public bool StepOverDisplaySandwatch
        {
            get
            {
                return this.rdi.StepOverDisplaySandwatch;
            }
            set
            {
                this.rdi.StepOverDisplaySandwatch = value;
            }
        }

        public bool StepOverDisplayRotateButton
        {
            get
            {
                return this.rdi.StepOverDisplayRotateButton;
            }
            set
            {
                this.rdi.StepOverDisplayRotateButton = value;
            }
        }

        public Devices.StepOverSignPadDevice.Types.UserClicked StepOverLastSignConfirmDialogResult
        {
            get { return this.rdi.StepOverLastSignConfirmDialogResult; }
        }

        /// <summary>
        /// Raised only from rdi_StepOverPageButtonClicked, which relays rdi's event.
        /// </summary>
        public event quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverPageButtonClickedEventHandler StepOverPageButtonClicked;

        public void StepOverSetNextSignatureDefaultMode()
        {
            this.rdi.StepOverSetNextSignatureDefaultMode();
        }

        public void StepOverSetNextSignatureDocMode(System.Drawing.Bitmap docPage, System.Drawing.Rectangle docPageSignAreaInPixelsUpperLeft, string text)
        {
            this.rdi.StepOverSetNextSignatureDocMode(docPage, docPageSignAreaInPixelsUpperLeft, text);
        }

        public void StepOverConfigureSignConfirmDialog(bool show, int timeoutInSeconds)
        {
            this.rdi.StepOverConfigureSignConfirmDialog(show, timeoutInSeconds);
        }

        public void StepOverViewDocPage(System.Drawing.Image docPage, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
        {
            this.rdi.StepOverViewDocPage(docPage, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton);
        }

        /// <summary>
        /// Begin, LoadChunk and End are forwarded independently. Any required order or offset
        /// checking between them happens in rdi, not in this class.
        /// </summary>
        public void StepOverViewDocPageBegin(int rleDataLength, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
        {
            this.rdi.StepOverViewDocPageBegin(rleDataLength, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton);
        }

        public void StepOverViewDocPageLoadChunk(int offset, byte[] data)
        {
            this.rdi.StepOverViewDocPageLoadChunk(offset, data);
        }

        public void StepOverViewDocPageEnd()
        {
            this.rdi.StepOverViewDocPageEnd();
        }

        public void StepOverViewDocPageListenEnd(bool idleDevice)
        {
            this.rdi.StepOverViewDocPageListenEnd(idleDevice);
        }

        public quateza.Sdk.Biometric.Signature.Types.Device.DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize()
        {
            return this.rdi.StepOverPerformGetDeviceInformationWithFullScreenSize();
        }

        /// <summary>
        /// signedHash is whatever rdi assigns; this method adds no handling of the timeout or the
        /// result.
        /// </summary>
        public Devices.StepOverSignPadDevice.Types.UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds)
        {
            return this.rdi.StepOverSignHash(hash, out signedHash, timeoutInSeconds);
        }

        public void StepOverSetRotation(bool rotate180)
        {
            this.rdi.StepOverSetRotation(rotate180);
        }

        /// <summary>
        /// The sender passed on is the one rdi supplied, not this control. Subscribers that compare
        /// sender with this control will not match.
        /// </summary>
        private void rdi_StepOverPageButtonClicked(object sender, Devices.StepOverSignPadDevice.Types.StepOverButtons button, int pageNumber)
        {
            quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.StepOverPageButtonClickedEventHandler h = this.StepOverPageButtonClicked;

            if(h!= null)
            {
                h(sender, button, pageNumber);
            }
        }

        #endregion
    }
}

using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;

namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice
{
    /// <summary>
    /// Device control that forwards every signing, document view and screen query call to one
    /// RemoteChannelDeviceImplementation bound to the shared
    /// VmWareHorizonVdpRdpVcBridgeChannel.INSTANCE, so all instances of this control talk over the
    /// same channel object.
    /// </summary>
    public class VmWareHorizonVdpRdpVcBridgeChannelDeviceControl :
        DeviceControl,
        IDeviceImplementationRemoteChannelExtension,
        StepOverSignPadDevice.IDeviceImplementationStepOverExtension
    {
        private readonly RemoteChannelDeviceImplementation deviceImplementation;
        private ClientEventTriggeredEventHandler mClientEventTriggered;
        private StepOverPageButtonClickedEventHandler mStepOverPageButtonClicked;

        public VmWareHorizonVdpRdpVcBridgeChannelDeviceControl()
            : base(true)
        {
            // The implementation must exist before SetImplementation is called and before its
            // events are subscribed, because both handlers below are attached to this instance.
            this.deviceImplementation =
                new RemoteChannelDeviceImplementation(this, VmWareHorizonVdpRdpVcBridgeChannel.INSTANCE);

            // The lambda reads the backing field at raise time, so subscribers added later through
            // ClientEventTriggered are still reached; with no subscribers the event is dropped
            // silently.
            this.deviceImplementation.ClientEventTriggered +=
                (anyMessageFrom) =>
                {
                    if (this.mClientEventTriggered != null)
                    {
                        this.mClientEventTriggered(anyMessageFrom);
                    }
                };

            // Routed through handleStepOverPageButtonClicked so callers subscribe to this control
            // rather than to the inner implementation.
            this.deviceImplementation.StepOverPageButtonClicked +=
                new StepOverPageButtonClickedEventHandler(this.handleStepOverPageButtonClicked);

            // Hands the implementation to the base DeviceControl; calls not overridden here go
            // through it.
            this.SetImplementation(this.deviceImplementation);
        }

        /// <summary>
        /// Sets the background image which will be displayed by the <see cref="IDeviceControl" />. This image
        /// can be changed at any time. Specially before starting the capturing the default image for the document
        /// will be set which can be overwritten. In case of changing the image the client will re-draw the document
        /// page area with the new image.
        /// </summary>
        public override System.Drawing.Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;

                // Locking on this serialises image sends from concurrent setters so two images are
                // not interleaved on the channel; other code locking the same instance will
                // contend with it.
                lock (this)
                {
                    // The image command is only sent after the client is checked for protocol
                    // version 2, so older clients are not sent a command they cannot handle.
                    VmWareHorizonVdpRdpVcBridgeChannel.INSTANCE.CheckProtocolVersion(2);
                    // The base image is stored before the send, so it stays set even if the
                    // version check or the send throws.
                    global::RemoteChannelCommands3.SendImage(VmWareHorizonVdpRdpVcBridgeChannel.INSTANCE, value);
                }
            }
        }

        /// <summary>
        /// Processes the before performed ShowInformation and ensures that the given information image will be drew
        /// inside the document page area. This is useful where information will be shown before the StepOverSign
        /// method is called on the RemoteChannelDevice resulting in showing the information image inside the document
        /// page area.
        /// </summary>
        /// <param name="informationImageIdentifier">The identifier of the image which has been determined by ShowInformation before.
        /// This method will only have an effect if the identifier equals the identifier of the information image already
        /// sent to the client. Otherwise the identifier won't be processed.</param>
        public new void SetInformationImageIdentifierToUseBeforePerformShowInformation(
            string informationImageIdentifier)
        {
            this.deviceImplementation.
                SetInformationImageIdentifierToUseBeforePerformShowInformation(informationImageIdentifier);
        }

        #region Implementation of IDeviceImplementationRemoteChannelExtension

        /// <summary>
        /// Captures the client event triggered event which is thrown by the remote channel extension when
        /// it receives a client event message.
        /// </summary>
        public new event ClientEventTriggeredEventHandler ClientEventTriggered
        {
            // Lock-free add: the combined delegate is only stored if the field still holds the
            // value read at the start of the pass; if another thread changed it, the loop retries
            // with the new value so no subscriber is lost.
            add
            {
                ClientEventTriggeredEventHandler initial;
                ClientEventTriggeredEventHandler original;

                do
                {
                    initial = this.mClientEventTriggered;

                    // Combining with a null initial value gives just the new handler, so the first
                    // subscription needs no special case.
                    var modified = (ClientEventTriggeredEventHandler)Delegate.Combine(initial, value);

                    original = System.Threading.Interlocked.CompareExchange(
                      ref this.mClientEventTriggered,
                      modified,
                      initial);

                }
                while (original != initial);
            }
            // Mirror of add; removing a handler that was never added leaves the list unchanged,
            // and removing the last one sets the field to null.
            remove
            {
                ClientEventTriggeredEventHandler initial;
                ClientEventTriggeredEventHandler original;

                do
                {
                    initial = this.mClientEventTriggered;

                    var modified = (ClientEventTriggeredEventHandler)Delegate.Remove(initial, value);

                    original = System.Threading.Interlocked.CompareExchange(
                      ref this.mClientEventTriggered,
                      modified,
                      initial);

                }
                while (original != initial);
            }
        }

        /// <summary>
        /// Will pass the configuration settings for the client. At the moment the
        /// client configuration which is getting sent consists of priority ordered
        /// framebuffer encodings.
        /// </summary>
        /// <param name="clientConfigurationXml">The configuration settings as xml string.</param>
        public new void SetClientConfiguration(string clientConfigurationXml)
        {
            this.deviceImplementation.
                SetClientConfiguration(clientConfigurationXml);
        }

        /// <summary>
        /// Sets the servers client encryption certificate to the client. This certificate will then be used by
        /// the client in establishes a secure channel for transmitting any data, which should be confidential,
        /// back to the server.
        /// </summary>
        public new void SetClientEncryptionCertificate()
        {
            this.deviceImplementation.SetClientEncryptionCertificate();
        }

        /// <summary>
        /// Is the client currently connected.
        /// </summary>
        /// <returns>True if the client is connected.</returns>
        public new bool IsDeviceConnected()
        {
            return this.deviceImplementation.IsDeviceConnected();
        }

        /// <summary>
        /// Closes the client signature form which is displayed by the client.
        ///
        /// <note type="caution">
        ///   Be sure to only call this method after a proper amount of time to guarantee that
        ///   the client was able to fully initialize itself.
        ///   Closing the client signature form to early (i.e. when the client is not
        ///   fully loaded yet) could result in undefined client behavior.
        /// </note>
        /// </summary>
        public new void CloseClientSignatureForm()
        {
            this.deviceImplementation.CloseClientSignatureForm();
        }

        /// <summary>
        /// Returns information about the physical display area, the client screen has, or spans across
        /// if the screen contains multiple (possibly distinct) displays. These areas will be reported relative
        /// to the global client error box.
        /// </summary>
        /// <returns>
        /// If the SignatureForm is shown on the client screen, a rectangle array containing the amount
        /// of screens in the client and their actual display rectangle in returned.
        /// The screens are returned in the same order the operating system has returned them for the client process.
        /// If the SignatureForm is not show, null is returned.
        /// </returns>
        public new System.Drawing.Rectangle[] GetScreenRectangles()
        {
            return this.deviceImplementation.GetScreenRectangles();
        }

        #endregion

        #region Implementation of quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.IDeviceImplementationStepOverExtension

        /// <summary>
        /// The StepOver members below pass straight through to the implementation; their behaviour
        /// and validation belong there.
        /// </summary>
        public System.Drawing.Size StepOverDocViewImageSize
        {
            get
            {
                return this.deviceImplementation.StepOverDocViewImageSize;
            }
        }

        public bool StepOverDisplaySandwatch
        {
            get
            {
                return this.deviceImplementation.StepOverDisplaySandwatch;
            }
            set
            {
                this.deviceImplementation.StepOverDisplaySandwatch = value;
            }
        }

        public bool StepOverDisplayRotateButton
        {
            get
            {
                return this.deviceImplementation.StepOverDisplayRotateButton;
            }
            set
            {
                this.deviceImplementation.StepOverDisplayRotateButton = value;
            }

        }

        public UserClicked StepOverLastSignConfirmDialogResult
        {
            get
            {
                return this.deviceImplementation.StepOverLastSignConfirmDialogResult;
            }
        }

        /// <summary>
        /// Occurs when a StepOver Sign Pad button is clicked
        /// </summary>
        public event StepOverPageButtonClickedEventHandler StepOverPageButtonClicked
        {
            // Same compare-exchange retry as ClientEventTriggered, so subscribing from several
            // threads cannot drop a handler.
            add
            {
                StepOverPageButtonClickedEventHandler initial;
                StepOverPageButtonClickedEventHandler original;

                do
                {
                    initial = this.mStepOverPageButtonClicked;

                    StepOverPageButtonClickedEventHandler modified = (StepOverPageButtonClickedEventHandler)Delegate.Combine(initial, value);

                    original = System.Threading.Interlocked.CompareExchange(
                      ref this.mStepOverPageButtonClicked,
                      modified,
                      initial);

                }
                while (original != initial);
            }
            remove
            {
                StepOverPageButtonClickedEventHandler initial;
                StepOverPageButtonClickedEventHandler original;

                do
                {
                    initial = this.mStepOverPageButtonClicked;

                    StepOverPageButtonClickedEventHandler modified = (StepOverPageButtonClickedEventHandler)Delegate.Remove(initial, value);

                    original = System.Threading.Interlocked.CompareExchange(
                      ref this.mStepOverPageButtonClicked,
                      modified,
                      initial);

                }
                while (original != initial);
            }
        }

        public void StepOverSetNextSignatureDefaultMode()
        {
            this.deviceImplementation.StepOverSetNextSignatureDefaultMode();
        }

        public void StepOverSetNextSignatureDocMode(Bitmap docPage, Rectangle docPageSignAreaInPixelsUpperLeft, string text)
        {
            this.deviceImplementation.StepOverSetNextSignatureDocMode(docPage, docPageSignAreaInPixelsUpperLeft, text);
        }

        public void StepOverConfigureSignConfirmDialog(bool show, int timeoutInSeconds)
        {
            this.deviceImplementation.StepOverConfigureSignConfirmDialog(show, timeoutInSeconds);
        }

        public void StepOverViewDocPage(Image docPage, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
        {
            this.deviceImplementation.StepOverViewDocPage(docPage, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton);
        }

        public void StepOverViewDocPageBegin(int rleDataLength, int pageNumber, int totalPageNumber, bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
        {
            this.deviceImplementation.StepOverViewDocPageBegin(rleDataLength, pageNumber, totalPageNumber, enableZoomInButton, enableZoomOutButton, enablePageButtons, enableStartSigningButton);
        }

        public void StepOverViewDocPageLoadChunk(int offset, byte[] data)
        {
            this.deviceImplementation.StepOverViewDocPageLoadChunk(offset, data);
        }

        public void StepOverViewDocPageEnd()
        {
            this.deviceImplementation.StepOverViewDocPageEnd();
        }

        public void StepOverViewDocPageListenEnd(bool idleDevice)
        {
            this.deviceImplementation.StepOverViewDocPageListenEnd(idleDevice);
        }

        public quateza.Sdk.Biometric.Signature.Types.Device.DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize()
        {
            return this.deviceImplementation.StepOverPerformGetDeviceInformationWithFullScreenSize();
        }

        /// <summary>
        /// signedHash is filled by the implementation; its value when the user does not confirm
        /// depends on that implementation.
        /// </summary>
        public UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds)
        {
            return this.deviceImplementation.StepOverSignHash(hash, out signedHash, timeoutInSeconds);
        }

        public void StepOverSetRotation(bool rotate180)
        {
            this.deviceImplementation.StepOverSetRotation(rotate180);
        }

        /// <summary>
        /// The field is read twice, so a handler removed on another thread in between may still be
        /// called or may leave a null; a copy into a local would keep the check and the call
        /// consistent.
        /// </summary>
        private void handleStepOverPageButtonClicked(object sender, StepOverButtons buttonClicked, int pageNumber)
        {
            if (this.mStepOverPageButtonClicked != null)
            {
                this.mStepOverPageButtonClicked(sender, buttonClicked, pageNumber);
            }
        }

        #endregion
    }
}

/*
 * Supports signing devices that deliver pen packets through callbacks, ending a signature with a
 * one-shot timer once the pen has stayed lifted for the signature-finished timeout. Starting a
 * session disarms the timer and stores the timeout the device hook settled on. Each packet batch
 * then re-arms the timer on pressure or disarms it on a clicked area. When the timer fires, the
 * connection closes and the timeout event is raised.
 */
using System.Drawing;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    public abstract class DeviceImplementationEventDriven : DeviceImplementation
    {
        protected abstract void DoPerformStartSigningInitializeDevice(
            Image signingBackgroundImage,
            ref uint noUserInteractionTimeoutInMilliseconds,
            ref uint signatureFinishedTimeoutInMilliseconds,
            IBinding binding, DeviceInformation deviceInformation);
        protected abstract void DoConnectionCloseDevice();

        /// <summary>
        /// Idle until ResetSigFinishTimer arms it, and each arm is one-shot because the period is
        /// always Timeout.Infinite.
        /// </summary>
        private readonly Timer m_SigFinishTimer;

        protected DeviceImplementationEventDriven(DeviceControl deviceControl, Size expectedImageSize, bool cancelOnIdle, ExpectedImageSizeSpec expectedImageSizeSpec)
            : base(deviceControl, expectedImageSize, cancelOnIdle, expectedImageSizeSpec)
        {
            m_SigFinishTimer = new Timer(m_SigFinishTimer_SignatureFinishedTimeoutReached);
        }

        /// <summary>
        /// Closes under the instance lock but raises the event only after releasing it, so handlers
        /// do not run while holding the lock.
        /// </summary>
        private void m_SigFinishTimer_SignatureFinishedTimeoutReached(object e)
        {
            lock (this)
            {
                RefreshDeviceControl(true);
                this.ConnectionClose();
            }
            OnSignatureFinishedTimeoutReached();
        }

        protected override void DoConnectionClose()
        {
            m_SigFinishTimer.Change(Timeout.Infinite, Timeout.Infinite);
            DoConnectionCloseDevice();
        }

        /// <summary>
        /// Disarming first keeps a firing left over from an earlier session from closing this one.
        /// The timeout is stored after the hook because the hook may change it by ref.
        /// </summary>
        protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            m_SigFinishTimer.Change(Timeout.Infinite, Timeout.Infinite);
            DoPerformStartSigningInitializeDevice(signingBackgroundImage, ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds, binding, deviceInformation);
            _signatureFinishedTimeoutInMilliseconds = signatureFinishedTimeoutInMilliseconds;
        }

        /// <summary>
        /// With a zero timeout the timer is never armed, so signing never ends by inactivity.
        /// </summary>
        protected void ResetSigFinishTimer()
        {
            if (_signatureFinishedTimeoutInMilliseconds > 0)
            {
                m_SigFinishTimer.Change(Timeout.Infinite, Timeout.Infinite);
                m_SigFinishTimer.Change(_signatureFinishedTimeoutInMilliseconds, Timeout.Infinite);
            }
        }

        /// <summary>
        /// A clicked area disarms the timer. Otherwise only a batch containing a pressure packet
        /// restarts it, so with 2000 ms the timer fires 2000 ms after the last pressed packet,
        /// however many hover packets follow.
        /// </summary>
        protected bool AddSignaturePacketsEventDriven(System.Collections.Generic.IEnumerable<RawSignaturePacket> signaturePackets, out ClickableArea clickedArea)
        {
            bool ret = AddSignaturePackets(signaturePackets, out clickedArea);

            if (ret == false)
            {
                foreach (RawSignaturePacket packet in signaturePackets)
                {
                    if (packet.Pressure > 0)
                    {
                        ResetSigFinishTimer();
                        break;
                    }
                }
            }
            else
            {
                m_SigFinishTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            return ret;
        }
    }
}

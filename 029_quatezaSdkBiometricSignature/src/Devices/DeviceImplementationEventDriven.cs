/*
 * Enforces the signature-finished timeout for devices that push pen packets through callbacks
 * instead of being polled, using a one-shot System.Threading.Timer. Starting a session stops the
 * timer, lets the subclass initialize the device (which may change the timeouts through ref), and
 * then stores the final timeout. Each batch passed to AddSignaturePacketsEventDriven rearms the
 * timer if it has pressure, or stops it if a clickable area was hit. When the timer fires, the
 * connection is closed under the instance lock and the finished-timeout event is raised; closing
 * stops the timer before the subclass closes the device.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Devices
{
	public abstract class DeviceImplementationEventDriven : DeviceImplementation
	{
		/// <summary>
		/// Built with the single-argument constructor, so it has no due time and does not fire
		/// until ResetSigFinishTimer arms it.
		/// </summary>
		private readonly Timer _sigFinishTimer;

		protected abstract void DoPerformStartSigningInitializeDevice(
			Image signingBackgroundImage,
			ref uint noUserInteractionTimeoutInMilliseconds,
			ref uint signatureFinishedTimeoutInMilliseconds,
			IBinding binding,
			DeviceInformation deviceInformation);

		protected abstract void DoConnectionCloseDevice();

		protected DeviceImplementationEventDriven(DeviceControl deviceControl, Size expectedImageSize, bool cancelOnIdle, ExpectedImageSizeSpec expectedImageSizeSpec = default(ExpectedImageSizeSpec))
			: base(deviceControl, expectedImageSize, cancelOnIdle, expectedImageSizeSpec)
		{
			_sigFinishTimer = new Timer(SignatureFinishTimerHandler);
		}

		/// <summary>
		/// Runs on a thread-pool thread. Closing is done under lock(this) so it serializes with
		/// other code locking this instance, and the event is raised after the lock is released.
		/// </summary>
		private void SignatureFinishTimerHandler(object state)
		{
			lock (this)
			{
				RefreshDeviceControl(true);
				ConnectionClose();
			}

			OnSignatureFinishedTimeoutReached();
		}

		protected override void DoConnectionClose()
		{
			// Change(-1, -1) disables the timer so it cannot fire and close the connection a
			// second time after the device is closed.
			_sigFinishTimer.Change(-1, -1);
			DoConnectionCloseDevice();
		}

		protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
		{
			// Stopping the timer first keeps a timer still pending from an earlier session from
			// closing the new one.
			_sigFinishTimer.Change(-1, -1);

			DoPerformStartSigningInitializeDevice(signingBackgroundImage, ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds, binding, deviceInformation);

			// Stored after the subclass call because the subclass may have replaced the value
			// through the ref parameter.
			_signatureFinishedTimeoutInMilliseconds = signatureFinishedTimeoutInMilliseconds;
		}

		protected void ResetSigFinishTimer()
		{
			// A timeout of 0 turns the feature off. Otherwise the timer is rearmed as one-shot:
			// with 3000, it fires 3 s after the last pressured batch unless another batch rearms
			// it first.
			if (_signatureFinishedTimeoutInMilliseconds > 0)
			{
				_sigFinishTimer.Change(-1, -1);
				_sigFinishTimer.Change((long)_signatureFinishedTimeoutInMilliseconds, -1L);
			}
		}

		protected bool AddSignaturePacketsEventDriven(IEnumerable<RawSignaturePacket> signaturePackets, out ClickableArea clickedArea)
		{
			bool clickableAreaDetected = this.AddSignaturePackets(signaturePackets, out clickedArea);

			// Only timeout when packets are added after the first pressure has been detected
			if (!clickableAreaDetected)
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
				// After a clickable area is hit, the finished timeout must not fire, so the timer
				// is stopped.
				_sigFinishTimer.Change(-1, -1);
			}

			return clickableAreaDetected;
		}
	}
}

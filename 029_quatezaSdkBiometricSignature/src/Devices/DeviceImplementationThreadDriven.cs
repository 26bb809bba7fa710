/*
 * Drives devices that must be polled: a WorkerThread repeatedly runs DeviceThreadLoop, which reads
 * packets from the subclass, passes them to AddSignaturePackets and decides whether the loop
 * should end. The signature-finished timeout is tracked with timestamps rather than a timer: the
 * time of the last pressured batch is kept, and Timeout is reported once no pressure has come for
 * longer than the configured value and the subclass allows it. When the loop ends itself, the
 * connection is closed and then either the clicked area's event or the finished-timeout event is
 * raised. Errors close the connection and report a communication error. Close, cancel and
 * stop-signing each stop the thread before the device-specific step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Devices
{
	public abstract class DeviceImplementationThreadDriven : DeviceImplementation
	{
		/// <summary>
		/// Throttling settings: after this many loop runs the thread sleeps for
		/// _performThreadSleepWaitTime ms. A value of 0 or less in either field turns throttling
		/// off.
		/// </summary>
		private readonly int _performThreadSleepAfterRuns;
		private readonly int _performThreadSleepWaitTime;
		private readonly WorkerThread _deviceThread;

		private ClickableArea _clickableArea;
		private bool _timedOut;
		private int _performThreadSleepCurrentRuns;
		/// <summary>
		/// -1 means no pressured packet has been seen in this session; otherwise it is the
		/// millisecond time of the latest batch that had pressure.
		/// </summary>
		private long _firstSigFinishTimerTick;
		private ThreadPriority _threadPriority = UsedThreadPriority;
		/// <summary>
		/// Set before the thread starts, so that DoInitializeDeviceInThreadStart runs once, on the
		/// worker thread, in the first loop pass.
		/// </summary>
		private bool _doInitializeDeviceCalled;

		protected abstract ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice();

		protected abstract void DoPerformStartSigningInitializeDeviceBeforeThreadStart(
			Image signingBackgroundImage,
			uint noUserInteractionTimeoutInMilliseconds,
			uint signatureFinishedTimeoutInMilliseconds,
			IBinding binding,
			DeviceInformation deviceInformation);

		protected abstract void DoPerformStartSigningInitializeDeviceAfterThreadStart(
			Image signingBackgroundImage,
			uint noUserInteractionTimeoutInMilliseconds,
			uint signatureFinishedTimeoutInMilliseconds,
			IBinding binding,
			DeviceInformation deviceInformation);

		protected abstract void DoInitializeDeviceInThreadStart();
		protected abstract void DoPerformStartWaitingForConfirmationDevice(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds);

		protected abstract void DoConnectionCloseDevice();
		protected abstract void DoPerformCancelDevice();
		protected abstract void DoPerformStopSigningDevice();

		protected abstract bool CanRaiseSigFinish();

		protected DeviceImplementationThreadDriven(DeviceControl deviceControl, Size expectedImageSize, bool cancelOnIdle, int performThreadSleepAfterRuns, int performThreadSleepWaitTime, ExpectedImageSizeSpec expectedImageSizeSpec = default(ExpectedImageSizeSpec))
			: base(deviceControl, expectedImageSize, cancelOnIdle, expectedImageSizeSpec)
		{
			_performThreadSleepAfterRuns = performThreadSleepAfterRuns;
			_performThreadSleepWaitTime = performThreadSleepWaitTime;

			_deviceThread = new WorkerThread
			{
				LoopMethod = DeviceThreadLoop,
				BeforeThreadStart = DeviceThreadBeforeThreadStart,
				AfterCancelFromInside = DeviceThreadAfterThreadStop,
				AfterCancelFromError = DeviceThreadAfterCancelFromError
			};
		}

		/// <summary>
		/// Worked out once per process: Highest is used only when there is more than one CPU core.
		/// </summary>
		private static readonly ThreadPriority UsedThreadPriority = SystemInfo.GetNumberOfCpuCores() <= 1 ? ThreadPriority.Normal : ThreadPriority.Highest;

		private void DeviceThreadLoop(out bool cancel)
		{
			if (_doInitializeDeviceCalled)
			{
				DoInitializeDeviceInThreadStart();
				_doInitializeDeviceCalled = false;
			}

			_performThreadSleepCurrentRuns++;

			ICollection<RawSignaturePacket> packets = GetSignaturePacketsFromDevice();
			// The clicked area is stored in a field because DeviceThreadAfterThreadStop reads it
			// after the loop ends.
			SignaturePacketType packetType = EvaluateSignaturePackets(packets, out _clickableArea);

			// A timeout or a click ends the loop. Only this final pass refreshes the control with
			// true.
			if (packetType == SignaturePacketType.Timeout || packetType == SignaturePacketType.ClickableArea)
			{
				cancel = true;
				_timedOut = packetType == SignaturePacketType.Timeout;

				RefreshDeviceControl(true);
			}
			else
			{
				RefreshDeviceControl(false);
				cancel = false;
			}

			// Example: with afterRuns 10 and waitTime 5, every tenth pass sleeps 5 ms and the
			// counter restarts. A pass that ends the loop never sleeps.
			if (!cancel && _performThreadSleepAfterRuns > 0 && _performThreadSleepCurrentRuns >= _performThreadSleepAfterRuns && _performThreadSleepWaitTime > 0)
			{
				_performThreadSleepCurrentRuns = 0;
				Thread.Sleep(_performThreadSleepWaitTime);
			}

			if (cancel)
			{
				TraceMethod(nameof(DeviceThreadLoop), "OUT");
			}
		}

		private void DeviceThreadBeforeThreadStart()
		{
			// Per-session state is reset before each start so that a click or timeout from an
			// earlier session is not acted on again.
			_clickableArea = null;
			_timedOut = false;
			_performThreadSleepCurrentRuns = 0;

			_doInitializeDeviceCalled = true;
		}

		private void DeviceThreadAfterThreadStop()
		{
			TraceMethod(nameof(DeviceThreadAfterThreadStop), "IN");

			try
			{
				lock (this)
				{
					ConnectionClose();
				}

				// Only one outcome is handled, and a clicked area takes priority over a timeout.
				if (_clickableArea != null)
				{
					try
					{
						_clickableArea.OnClickedEvent();
					}
					catch (Exception ex)
					{
						// An exception from the click handler is logged and swallowed, so the OUT
						// trace is still written.
						SdkLogging.Log(String.Format("An error occurred executing the OnClickedEvent of a DeviceArea (Type: {0}): {1}", this.GetType().FullName, ex), null);
					}
				}
				// handle timeout
				else if (_timedOut)
				{
					OnSignatureFinishedTimeoutReached();
				}

				TraceMethod(nameof(DeviceThreadAfterThreadStop), "OUT");
			}
			catch (Exception ex)
			{
				// The exception is traced and then rethrown with its original stack.
				TraceMethod(nameof(DeviceThreadAfterThreadStop), ex.ToString());
				throw;
			}
		}

		private void DeviceThreadAfterCancelFromError(Exception ex)
		{
			lock (this)
			{
				ConnectionClose();
			}

			// A null exception means there is nothing to report beyond closing.
			if (ex != null)
			{
				OnDeviceCommunicationError(ex);
			}
		}


		protected override void DoConnectionClose()
		{
			// The worker thread is stopped before the device-specific close so the loop is no
			// longer polling while the device shuts down.
			_deviceThread.Stop(1000);
			DoConnectionCloseDevice();
		}

		protected override void DoPerformCancel()
		{
			_deviceThread.Stop(1000);
			DoPerformCancelDevice();
		}

		protected override void DoPerformStopSigning()
		{
			_deviceThread.Stop(1000);
			DoPerformStopSigningDevice();
		}

		protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
		{
			// Stored before the thread starts because EvaluateSignaturePackets reads it from the
			// loop.
			_signatureFinishedTimeoutInMilliseconds = signatureFinishedTimeoutInMilliseconds;

			// Starting at -1 means the timeout cannot trigger until the first pressured batch of
			// this session.
			_firstSigFinishTimerTick = -1;
			DoPerformStartSigningInitializeDeviceBeforeThreadStart(signingBackgroundImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, binding, deviceInformation);
			_deviceThread.Start(_threadPriority, true);

			// This runs after the thread has started, so polling is already active while the
			// subclass finishes initializing.
			DoPerformStartSigningInitializeDeviceAfterThreadStart(signingBackgroundImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, binding, deviceInformation);
		}

		protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
		{
			DoPerformStartWaitingForConfirmationDevice(confirmationImage, noUserInteractionTimeoutInMilliseconds);
			// Confirmation always uses Highest priority, unlike signing, which uses the
			// core-dependent _threadPriority.
			_deviceThread.Start(ThreadPriority.Highest, true);
		}

		/// <summary>
		/// Returns ClickableArea if AddSignaturePackets reports a hit, Timeout if the pressure-free
		/// period has run out, and Nothing otherwise. Throws on a null collection.
		/// </summary>
		private SignaturePacketType EvaluateSignaturePackets(ICollection<RawSignaturePacket> signaturePackets, out ClickableArea clickedArea)
		{
			if (signaturePackets == null)
			{
				throw new ArgumentNullException("signaturePackets");
			}

			bool clickableAreaDetected = AddSignaturePackets(signaturePackets, out clickedArea);

			// Only timeout when packets are added after the first pressure has been detected
			if (!clickableAreaDetected)
			{
				bool pressureFound = false;
				foreach (RawSignaturePacket packet in signaturePackets)
				{
					if (packet.Pressure > 0)
					{
						pressureFound = true;
						break;
					}
				}

				if (_signatureFinishedTimeoutInMilliseconds > 0)
				{
					// Converts DateTime ticks to milliseconds so they can be compared with the
					// timeout.
					long nowTicks = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

					if (pressureFound)
					{
						// Each pressured batch restarts the pressure-free window.
						_firstSigFinishTimerTick = nowTicks;
					}
					else if (_firstSigFinishTimerTick >= 0 && nowTicks - _firstSigFinishTimerTick > _signatureFinishedTimeoutInMilliseconds && CanRaiseSigFinish())
					{
						// Example: timeout 2000 and last pressure at 10000 ms. A batch with no
						// pressure at 12001 gives 2001 > 2000, so Timeout is returned if
						// CanRaiseSigFinish agrees; at 12000 it does not. Resetting to -1 prevents
						// a repeat until pressure comes back.
						_firstSigFinishTimerTick = -1;
						TraceMethod(nameof(EvaluateSignaturePackets), "return SignaturePacketType.Timeout");
						return SignaturePacketType.Timeout;
					}
				}
			}

			return clickableAreaDetected ? SignaturePacketType.ClickableArea : SignaturePacketType.Nothing;
		}
	}
}

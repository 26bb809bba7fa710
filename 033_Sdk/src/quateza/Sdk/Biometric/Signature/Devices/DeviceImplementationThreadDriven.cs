/*
 * Supports signing devices that must be polled, using a worker thread that repeatedly reads packet
 * batches from the device, adds them and decides whether to stop. With no callback to report
 * inactivity, the loop tracks when it last saw a packet with pressure and reports a timeout once
 * the pen has stayed lifted longer than the signature-finished timeout. Starting a session runs
 * one device hook, starts the worker and then runs a second hook, and the first loop pass
 * initializes the device on the worker thread. When the loop stops itself, the connection closes
 * and either the clicked area's event or the timeout event is raised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices;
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
        /// The worker sleeps m_PerformThreadSleepWaitTime every m_PerformThreadSleepAfterRuns
        /// passes, and a value of zero or below in either one turns the sleep off.
        /// </summary>
        private readonly int m_PerformThreadSleepAfterRuns;
        private readonly int m_PerformThreadSleepWaitTime;
        private readonly WorkerThread m_WorkerThread;
        /// <summary>
        /// Written on each loop pass and read by the cancel handler to choose which event to raise,
        /// with the clicked area checked before the timeout flag.
        /// </summary>
        private ClickableArea m_ClickableArea;
        private bool m_TimeoutReached;
        private int m_PerformThreadSleepCounter;
        /// <summary>
        /// Milliseconds of the most recent pressed packet, or Timeout.Infinite (-1) when none has
        /// been seen since signing started or since the last timeout.
        /// </summary>
        private long m_MillisecondsTimeStampOfLastSignaturePacketWithPressure;
        private ThreadPriority _performThreadPriority;
        /// <summary>
        /// Set before each thread start so that the first loop pass runs device initialization on
        /// the worker thread.
        /// </summary>
        private bool m_InitThread;

        protected abstract ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice();
        protected abstract void DoPerformStartSigningInitializeDeviceBeforeThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation);
        protected abstract void DoPerformStartSigningInitializeDeviceAfterThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation);
        protected abstract void DoInitializeDeviceInThreadStart();
        protected abstract void DoPerformStartWaitingForConfirmationDevice(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds);
        protected abstract void DoConnectionCloseDevice();
        protected abstract void DoPerformCancelDevice();
        protected abstract void DoPerformStopSigningDevice();
        protected abstract bool CanRaiseSigFinish();

        protected DeviceImplementationThreadDriven(DeviceControl deviceControl, Size expectedImageSize, bool cancelOnIdle, int performThreadSleepAfterRuns, int performThreadSleepWaitTime, ExpectedImageSizeSpec expectedImageSizeSpec)
            : base(deviceControl, expectedImageSize, cancelOnIdle, expectedImageSizeSpec)
        {
            _performThreadPriority = s_CustomPerformThreadPriority;

            m_PerformThreadSleepAfterRuns = performThreadSleepAfterRuns;
            m_PerformThreadSleepWaitTime = performThreadSleepWaitTime;

            m_WorkerThread = new WorkerThread()
            {
                LoopMethod = m_VirtualLoop,
                BeforeThreadStart = m_VirtualBeforeThreadStart,
                AfterCancelFromInside = m_VirtualAfterCancelFromInside,
                AfterCancelFromError = e =>
                {
                    lock (this)
                    {
                        ConnectionClose();
                    }
                    if (e != null)
                    {
                        OnDeviceCommunicationError(e);
                    }
                }
            };
        }
        /// <summary>
        /// Highest when more than one CPU core is reported, Normal otherwise. It is used for
        /// signing, while confirmation always starts at Highest.
        /// </summary>
        private static readonly ThreadPriority s_CustomPerformThreadPriority = SystemInfo.GetNumberOfCpuCores() > 1 ? ThreadPriority.Highest : ThreadPriority.Normal;

        private void m_VirtualLoop(out bool cancelDevice)
        {
            if (m_InitThread)
            {
                DoInitializeDeviceInThreadStart();
                m_InitThread = false;
            }

            ++m_PerformThreadSleepCounter;
            ICollection<RawSignaturePacket> signaturePackets = GetSignaturePacketsFromDevice();
            // Timeout and ClickableArea end the loop and refresh with true. Any other result
            // refreshes with false and polling continues.
            SignaturePacketType status = PreProcessSignaturePackets(signaturePackets, out m_ClickableArea);

            if (status == SignaturePacketType.Timeout || status == SignaturePacketType.ClickableArea)
            {
                cancelDevice = true;
                m_TimeoutReached = (status == SignaturePacketType.Timeout);
                RefreshDeviceControl(true);
            }
            else
            {
                RefreshDeviceControl(false);
                cancelDevice = false;
            }

            // Example: with 5 runs and 10 ms, every fifth pass that keeps polling sleeps 10 ms and
            // resets the counter, while a pass that cancels skips the sleep.
            if(!cancelDevice && m_PerformThreadSleepAfterRuns > 0 && m_PerformThreadSleepCounter >= m_PerformThreadSleepAfterRuns)
            {
                if (m_PerformThreadSleepWaitTime > 0)
                {
                    m_PerformThreadSleepCounter = 0;
                    Thread.Sleep(m_PerformThreadSleepWaitTime);
                }
            }

            if(cancelDevice)
                TraceMethod("Call", "InSide the thread :)");
        }

        /// <summary>
        /// Clears the results of the previous run so that a new run does not act on an old click or
        /// timeout.
        /// </summary>
        private void m_VirtualBeforeThreadStart()
        {
            m_ClickableArea = null;
            m_TimeoutReached = false;
            m_PerformThreadSleepCounter = 0;
            m_InitThread = true;
        }

        /// <summary>
        /// Closes the connection under the lock, then raises the clicked area's event, logging any
        /// exception it throws, or, when no area was clicked, the timeout event. Other exceptions
        /// are traced and rethrown.
        /// </summary>
        private void m_VirtualAfterCancelFromInside()
        {
            TraceMethod("Call", "Thread ended normally");
            try
            {
                lock (this)
                {
                    ConnectionClose();
                }
                if (m_ClickableArea != null)
                {
                    try
                    {
                        m_ClickableArea.OnClickedEvent();
                    }
                    catch (Exception e)
                    {
                        SdkLogging.Log(string.Format("{0}: ClickableArea.OnClickedEvent raised an exception: {1}", GetType().FullName, e), null);
                    }
                }
                else if (m_TimeoutReached)
                {
                    OnSignatureFinishedTimeoutReached();
                }
                TraceMethod("Call", "Thread ended normally");
            }
            catch(Exception e)
            {
                TraceMethod("Call", e.ToString());
                throw;
            }
        }

        /// <summary>
        /// The worker is stopped before the device hook so the loop no longer polls the device
        /// being closed. Cancel and stop follow the same order.
        /// </summary>
        protected override void DoConnectionClose()
        {
            m_WorkerThread.Stop(1000);
            DoConnectionCloseDevice();
        }

        protected override void DoPerformCancel()
        {
            m_WorkerThread.Stop(1000);
            DoPerformCancelDevice();
        }

        protected override void DoPerformStopSigning()
        {
            m_WorkerThread.Stop(1000);
            DoPerformStopSigningDevice();
        }

        protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            // Storing the timeout and clearing the pressure stamp before the worker starts means
            // the first loop pass already uses this session's values.
            _signatureFinishedTimeoutInMilliseconds = signatureFinishedTimeoutInMilliseconds;
            m_MillisecondsTimeStampOfLastSignaturePacketWithPressure = Timeout.Infinite;

            DoPerformStartSigningInitializeDeviceBeforeThreadStart(
                signingBackgroundImage, noUserInteractionTimeoutInMilliseconds,
                signatureFinishedTimeoutInMilliseconds,
                binding, deviceInformation);

            // The second hook runs while polling is already under way.
            m_WorkerThread.Start(_performThreadPriority, true);

            DoPerformStartSigningInitializeDeviceAfterThreadStart(
                signingBackgroundImage, noUserInteractionTimeoutInMilliseconds,
                signatureFinishedTimeoutInMilliseconds,
                binding, deviceInformation);
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
        {
            DoPerformStartWaitingForConfirmationDevice(confirmationImage, noUserInteractionTimeoutInMilliseconds);

            // Confirmation runs the same loop, always started at Highest priority.
            m_WorkerThread.Start(ThreadPriority.Highest, true);
        }

        /// <summary>
        /// Returns ClickableArea when AddSignaturePackets reports a click, Timeout when the pen has
        /// stayed lifted too long, and Nothing otherwise. A null collection throws.
        /// </summary>
        private SignaturePacketType PreProcessSignaturePackets(ICollection<RawSignaturePacket> rawSignaturePackets, out ClickableArea clickedArea)
        {
            if (rawSignaturePackets == null)
                throw new ArgumentNullException("rawSignaturePackets");

            bool areaClicked = AddSignaturePackets(rawSignaturePackets, out clickedArea);
            if (!areaClicked)
            {
                //Timeout handling. In the event based version the binding to the OS keeps track of this,
                //here we are using a thread based version so we need to do our own logic to mark timeouts.

                bool hasPressureData = false;
                foreach (RawSignaturePacket packet in rawSignaturePackets)
                {
                    if (packet.Pressure > 0)
                    {
                        hasPressureData = true;
                        break;
                    }
                }

                // With a zero timeout this tracking is skipped, so Timeout is never returned.
                if (_signatureFinishedTimeoutInMilliseconds > 0)
                {
                    long tick = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                    // Example: with a timeout of 3000 and the last pressed packet at 10000 ms, a
                    // hover batch at 13001 ms gives 3001 > 3000 and returns Timeout, while a batch
                    // at 13000 does not. Clearing the stamp prevents repeats until pressure is
                    // seen again, the -1 stamp blocks a timeout before the first press, and
                    // CanRaiseSigFinish can hold it back.
                    if (hasPressureData)
                    {
                        m_MillisecondsTimeStampOfLastSignaturePacketWithPressure = tick;
                    }
                    else if (m_MillisecondsTimeStampOfLastSignaturePacketWithPressure >= 0 && tick - m_MillisecondsTimeStampOfLastSignaturePacketWithPressure > _signatureFinishedTimeoutInMilliseconds && CanRaiseSigFinish())
                    {
                        m_MillisecondsTimeStampOfLastSignaturePacketWithPressure = Timeout.Infinite;
                        TraceMethod("Call", "Timeout");
                        return SignaturePacketType.Timeout;
                    }
                }
            }
            return areaClicked ? SignaturePacketType.ClickableArea : SignaturePacketType.Nothing;
        }
    }

}

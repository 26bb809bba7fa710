/*
 * Two abstract bases turn signing-device input into signature packets and decide when a signature
 * is finished. The event-driven base expects a subclass to push packets through
 * AddSignaturePacketsEventDriven. There, a one-shot timer is restarted by each batch with pressure
 * and stopped on a true result from AddSignaturePackets; when it fires, it closes the connection
 * and raises the timeout. The thread-driven base instead polls GetSignaturePacketsFromDevice in a
 * WorkerThread loop and measures the same timeout itself in wall-clock milliseconds. In both,
 * _signatureFinishedTimeoutInMilliseconds is stored when signing starts, and a value of 0 turns
 * the timeout off.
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
    /// <summary>
    /// Packets are pushed in by the subclass from its device events; this class never pulls them.
    /// </summary>
    public abstract class DeviceImplementationEventDriven : DeviceImplementation
    {
        /// <summary>
        /// System.Threading.Timer used as a one-shot: Change(-1, -1) disarms it and Change(ms, -1)
        /// fires it once after ms milliseconds. It is created with only a callback, so it stays
        /// idle until ResetSigFinishTimer arms it.
        /// </summary>
        private readonly Timer _sigFinishTimer;

        protected DeviceImplementationEventDriven(DeviceControl deviceControl, Size expectedImageSize, bool cancelOnIdle, ExpectedImageSizeSpec expectedImageSizeSpec = default(ExpectedImageSizeSpec)) : base(deviceControl, expectedImageSize, cancelOnIdle, expectedImageSizeSpec)
        {
            _sigFinishTimer = new Timer(SigFinishTimerCallbackMethod);
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timer fires. The last refresh and the connection
        /// close happen under the instance lock. The timeout event is raised after the lock is
        /// released, so its handlers do not run while holding it.
        /// </summary>
        private void SigFinishTimerCallbackMethod(object state)
        {
            lock (this)
            {
                RefreshDeviceControl(true);
                ConnectionClose();
            }
            OnSignatureFinishedTimeoutReached();
        }

        /// <summary>
        /// Disarms the timer before the device-specific close, so the countdown is not left running
        /// for a closed device.
        /// </summary>
        protected override void DoConnectionClose()
        {
            _sigFinishTimer.Change(-1, -1);
            DoConnectionCloseDevice();
        }

        /// <summary>
        /// The timer is disarmed first, so a countdown left from an earlier session cannot end this
        /// one. The subclass may change the timeouts through the ref parameters, and the possibly
        /// adjusted finish timeout is the one stored for ResetSigFinishTimer. The timer is not
        /// armed here; the first batch with pressure arms it.
        /// </summary>
        protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            _sigFinishTimer.Change(-1, -1);
            DoPerformStartSigningInitializeDevice(signingBackgroundImage, ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds, binding, deviceInformation);
            _signatureFinishedTimeoutInMilliseconds = signatureFinishedTimeoutInMilliseconds;
        }

        protected abstract void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage,
           ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds,
           IBinding binding, DeviceInformation deviceInformation);

        protected abstract void DoConnectionCloseDevice();

        /// <summary>
        /// Restarts the one-shot countdown from now. Example: with a 2000 ms timeout and pressure
        /// batches at 5000 and 5400 ms, the timer fires near 7400 ms unless more pressure arrives.
        /// With a timeout of 0, the timer is left as it is.
        /// </summary>
        protected void ResetSigFinishTimer()
        {
            if (_signatureFinishedTimeoutInMilliseconds > 0)
            {
                _sigFinishTimer.Change(-1, -1);
                _sigFinishTimer.Change((long)_signatureFinishedTimeoutInMilliseconds, -1);
            }
        }

        /// <summary>
        /// A true result from AddSignaturePackets stops the countdown; the thread-driven base
        /// treats that result as a clickable-area hit. Otherwise only a batch holding at least one
        /// packet with pressure restarts the countdown. Pen-up or hover batches leave it running,
        /// so the timeout counts from the last pen contact.
        /// </summary>
        protected bool AddSignaturePacketsEventDriven(IEnumerable<RawSignaturePacket> signaturePackets, out ClickableArea clickedArea)
        {
            bool added = AddSignaturePackets(signaturePackets, out clickedArea);
            if (!added)
            {
                foreach (RawSignaturePacket rawSignaturePacket in signaturePackets)
                {
                    if (rawSignaturePacket.Pressure > 0)
                    {
                        ResetSigFinishTimer();
                        break;
                    }
                }
            }
            else
            {
                _sigFinishTimer.Change(-1, -1);
            }
            return added;
        }
    }

    /// <summary>
    /// Packets are pulled by polling the device on a WorkerThread rather than pushed by events.
    /// </summary>
    public abstract class DeviceImplementationThreadDriven : DeviceImplementation
    {

        /// <summary>
        /// PerformThreadRun pauses for _performThreadSleepWaitTime ms after every
        /// _performThreadSleepAfterRuns loop runs; a value of 0 or less in either field turns the
        /// pause off.
        /// </summary>
        private readonly int _performThreadSleepAfterRuns;
        private readonly int _performThreadSleepWaitTime;
        private readonly WorkerThread _workerThread;

        /// <summary>
        /// _clickedArea and _timerFinished carry the reason the loop ended from PerformThreadRun to
        /// PerformThreadCancel, where a clicked area takes precedence.
        /// </summary>
        private ClickableArea _clickedArea;
        private bool _timerFinished;
        private int _runSinceLastSleep;
        /// <summary>
        /// Wall-clock milliseconds of the last polled packet with pressure, or -1 while no
        /// countdown is running.
        /// </summary>
        private long _lastTicksWithValidPacket;
        private ThreadPriority _threadPriority;
        /// <summary>
        /// Set by PerformThreadBeforeThreadStart, so that device initialization runs once, on the
        /// worker thread, in the first loop run.
        /// </summary>
        private bool _initializeDevice;

        protected DeviceImplementationThreadDriven(DeviceControl deviceControl, Size expectedImageSize, bool cancelOnIdle, int performThreadSleepAfterRuns, int performThreadSleepWaitTime, ExpectedImageSizeSpec expectedImageSizeSpec) : base(deviceControl, expectedImageSize, cancelOnIdle, expectedImageSizeSpec)
        {
            _threadPriority = DefaultThreadPriority;
            _performThreadSleepAfterRuns = performThreadSleepAfterRuns;
            _performThreadSleepWaitTime = performThreadSleepWaitTime;
            // PerformThreadRun is the loop body and PerformThreadBeforeThreadStart resets
            // per-session state. The two cancel handlers close the connection and raise the
            // matching event.
            _workerThread = new WorkerThread
            {
                LoopMethod = PerformThreadRun,
                BeforeThreadStart = PerformThreadBeforeThreadStart,
                AfterCancelFromInside = PerformThreadCancel,
                AfterCancelFromError = PerformThreadCommunicationError
            };
        }
        /// <summary>
        /// Highest priority on multi-core machines and Normal on a single core. Being static, it is
        /// computed once and is already set when the constructor copies it.
        /// </summary>
        private static readonly ThreadPriority DefaultThreadPriority = SystemInfo.GetNumberOfCpuCores() > 1 ? ThreadPriority.Highest : ThreadPriority.Normal;

        /// <summary>
        /// One poll of the device. Setting end to true, which happens only for a timeout or a
        /// clickable-area hit, stops the loop; every other result keeps polling.
        /// </summary>
        private void PerformThreadRun(out bool end)
        {
            if (_initializeDevice)
            {
                DoInitializeDeviceInThreadStart();
                _initializeDevice = false;
            }

            //a few devices requires a sleep (time in milliseconds) after x-runs
            _runSinceLastSleep++;

            // Must not return null, because CheckRawSignaturePackets throws ArgumentNullException
            // for it; return an empty collection when the device has nothing.
            ICollection<RawSignaturePacket> result = GetSignaturePacketsFromDevice();

            SignaturePacketType packetType = CheckRawSignaturePackets(result, out this._clickedArea);

            if (packetType == SignaturePacketType.Timeout || packetType == SignaturePacketType.ClickableArea)
            {
                end = true;
                this._timerFinished = packetType == SignaturePacketType.Timeout;

                //make sure the last image is displayed
                RefreshDeviceControl(true);
            }
            else
            {
                RefreshDeviceControl(false);
                end = false;
            }

            // Example: with 10 runs and 5 ms, the tenth run sleeps 5 ms and resets the counter to
            // 0, so the device is polled at most ten times between pauses. A run that ends the
            // loop skips the pause.
            if (!end && _performThreadSleepAfterRuns > 0 && _runSinceLastSleep >= _performThreadSleepAfterRuns && _performThreadSleepWaitTime > 0)
            {
                _runSinceLastSleep = 0;
                Thread.Sleep(_performThreadSleepWaitTime);
            }

            if (end)
                TraceMethod("PerformThread", "Stop - device has to be stopped internally");
        }

        protected abstract ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice();

        /// <summary>
        /// Runs before each thread start. Every signing or confirmation session therefore begins
        /// with no end reason, a zero run count and a pending device initialization.
        /// </summary>
        private void PerformThreadBeforeThreadStart()
        {
            _clickedArea = null;
            _timerFinished = false;
            _runSinceLastSleep = 0;
            _initializeDevice = true;
        }

        /// <summary>
        /// Runs after the loop ends itself. The connection is closed under the instance lock before
        /// any callback, so handlers see a closed device. Exceptions from the clicked-area
        /// callbacks are logged and dropped; any other exception is traced and rethrown.
        /// </summary>
        private void PerformThreadCancel()
        {
            TraceMethod("PerformThreadCancel", "start");
            try
            {
                lock (this)
                {
                    ConnectionClose();
                }
                if (_clickedArea != null)
                {
                    try
                    {
                        _clickedArea.OnClickedEvent();
                    }
                    catch (Exception ex)
                    {
                        SdkLogging.Log(string.Format("{0}: Calling ClickableArea.OnClicked callbacks throws unhandled exception: {1}", GetType().FullName, ex), null);
                    }
                }
                else if (_timerFinished)
                {
                    OnSignatureFinishedTimeoutReached();
                }
                TraceMethod("PerformThreadCancel", "end");
            }
            catch (Exception ex)
            {
                TraceMethod("PerformThreadCancel", ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Error path of the worker thread: it closes the connection the same way and reports the
        /// error only when an exception object is given.
        /// </summary>
        private void PerformThreadCommunicationError(Exception ex)
        {
            lock (this)
            {
                ConnectionClose();
            }
            if (ex != null)
                OnDeviceCommunicationError(ex);
        }

        /// <summary>
        /// Setting _lastTicksWithValidPacket to -1 keeps a timeout from firing before the first
        /// pressure packet of this session. The subclass hooks get the timeouts by value, so unlike
        /// in the event-driven base they cannot change them. The order is fixed: device setup, then
        /// thread start, then the after-start hook.
        /// </summary>
        protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            _signatureFinishedTimeoutInMilliseconds = signatureFinishedTimeoutInMilliseconds;
            _lastTicksWithValidPacket = -1;
            DoPerformStartSigningInitializeDeviceBeforeThreadStart(signingBackgroundImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, binding, deviceInformation);
            _workerThread.Start(_threadPriority, true);
            DoPerformStartSigningInitializeDeviceAfterThreadStart(signingBackgroundImage, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, binding, deviceInformation);
        }

        protected abstract void DoPerformStartSigningInitializeDeviceBeforeThreadStart(Image signingBackgroundImage,
            uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding,
            DeviceInformation deviceInformation);

        protected abstract void DoPerformStartSigningInitializeDeviceAfterThreadStart(Image signingBackgroundImage,
            uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding,
            DeviceInformation deviceInformation);

        /// <summary>
        /// Called on the worker thread at the start of the first loop run after each start.
        /// </summary>
        protected abstract void DoInitializeDeviceInThreadStart();

        /// <summary>
        /// Prepares the device first, then starts polling at Highest priority whatever the core
        /// count.
        /// </summary>
        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
        {
            DoPerformStartWaitingForConfirmationDevice(confirmationImage, noUserInteractionTimeoutInMilliseconds);
            _workerThread.Start(ThreadPriority.Highest, true);
        }

        protected abstract void DoPerformStartWaitingForConfirmationDevice(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds);

        /// <summary>
        /// This override and the cancel and stop overrides below all stop the worker with
        /// Stop(1000) before their device-specific step.
        /// </summary>
        protected override void DoConnectionClose()
        {
            _workerThread.Stop(1000);
            DoConnectionCloseDevice();
        }

        protected abstract void DoConnectionCloseDevice();

        protected override void DoPerformCancel()
        {
            _workerThread.Stop(1000);
            DoPerformCancelDevice();
        }

        protected abstract void DoPerformCancelDevice();

        protected override void DoPerformStopSigning()
        {
            _workerThread.Stop(1000);
            DoPerformStopSigningDevice();
        }

        protected abstract void DoPerformStopSigningDevice();

        /// <summary>
        /// Turns a polled batch into a result. A true result from AddSignaturePackets yields
        /// ClickableArea. Otherwise the timeout is measured in milliseconds, as DateTime.Now.Ticks
        /// / 10000, because ticks are 100 ns.
        /// </summary>
        private SignaturePacketType CheckRawSignaturePackets(ICollection<RawSignaturePacket> packets, out ClickableArea clickedArea)
        {
            if (packets == null)
                throw new ArgumentNullException("packets");

            bool added = AddSignaturePackets(packets, out clickedArea);
            if (!added)
            {
                bool pressurePresent = false;
                foreach (RawSignaturePacket packet in packets)
                {
                    //timer should not run while there are no packets with pressure
                    if (packet.Pressure > 0)
                    {
                        pressurePresent = true;
                        break;
                    }
                }

                if (_signatureFinishedTimeoutInMilliseconds > 0)
                {
                    // Example: timeout 1500 ms and last pressure at 10000 ms. A pressure-free poll
                    // at 11500 gives exactly 1500, not over the limit, so the result is Nothing. A
                    // poll at 11600 gives 1600 and, if CanRaiseSigFinish allows it, Timeout.
                    long ticksNow = DateTime.Now.Ticks / 10000;
                    //packets with pressure present, so ticks with valid packets are "now"
                    if (pressurePresent)
                    {
                        _lastTicksWithValidPacket = ticksNow;
                    }
                        //no packets with valid pressure, so check if timer has passed
                    else if (_lastTicksWithValidPacket >= 0 &&
                             ticksNow - _lastTicksWithValidPacket > _signatureFinishedTimeoutInMilliseconds &&
                             CanRaiseSigFinish())
                    {
                        // -> finished, reset _lastTicksWithValidPacket to stop next run, but return a Timeout result
                        _lastTicksWithValidPacket = -1;
                        TraceMethod("CheckRawSignaturePackets", "Ctrl -> Timeout");
                        return SignaturePacketType.Timeout;
                    }
                }
            }

            // Also reached when the timeout is off or not yet due; a false result from
            // AddSignaturePackets then means Nothing.
            if (added)
            {
                return SignaturePacketType.ClickableArea;
            }

            return SignaturePacketType.Nothing;
        }

        /// <summary>
        /// Lets the subclass hold back the timeout. When it returns false,
        /// _lastTicksWithValidPacket is kept, so the check repeats on later polls.
        /// </summary>
        protected abstract bool CanRaiseSigFinish();
    }

}

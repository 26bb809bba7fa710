/*
 * Polls the primary Bluetooth radio on a background worker thread every 250 ms and raises
 * stateChanged only when the on/off state differs from the last value seen. Listeners are added
 * and removed with lock-free compare-exchange loops. Start and Stop serialize on syncRoot, and
 * Start replaces any running worker.
 */
using System;
using System.Diagnostics;
using InTheHand.Net.Bluetooth;
using log4net;
using quateza.Sdk.Utilities;

internal static class RadioStateMonitor
{
	public delegate void StateChangedHandler(bool isRadioOn);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static StateChangedHandler stateChanged;

	private static readonly object syncRoot = new object();

	private static readonly ILog Log = LogManager.GetLogger(StringResolver.GetString(-378141025));

	private static WorkerThread worker;

	private static bool lastRadioOn;

	public static void AddStateListener(StateChangedHandler handler)
	{
		StateChangedHandler current = stateChanged;
		StateChangedHandler previous;
		// If another thread changes stateChanged between the read and CompareExchange, the
		// returned delegate differs from previous. The loop then retries on the new value, so
		// concurrent subscriptions are not lost.
		do
		{
			previous = current;
			StateChangedHandler value = (StateChangedHandler)Delegate.Combine(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref stateChanged, value, previous);
		}
		while (current != previous);
	}

	public static void RemoveStateListener(StateChangedHandler handler)
	{
		StateChangedHandler current = stateChanged;
		StateChangedHandler previous;
		do
		{
			previous = current;
			StateChangedHandler value = (StateChangedHandler)Delegate.Remove(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref stateChanged, value, previous);
		}
		while (current != previous);
	}

	public static bool IsRadioOn()
	{
		try
		{
			BluetoothRadio primaryRadio = BluetoothRadio.PrimaryRadio;
			if (primaryRadio == null)
			{
				Log.Debug((object)StringResolver.GetString(-378141022));
				return false;
			}
			Log.DebugFormat(StringResolver.GetString(-378142389), primaryRadio.HardwareStatus);
			// Only Running counts as on; a missing radio or any exception yields false.
			return primaryRadio.HardwareStatus == HardwareStatus.Running;
		}
		catch (Exception ex)
		{
			Log.Debug((object)StringResolver.GetString(-378142381), ex);
			return false;
		}
	}

	public static void Start()
	{
		lock (syncRoot)
		{
			Stop();
			worker = new WorkerThread();
			WorkerThread workerThread = worker;
			workerThread.BeforeThreadStart = (WorkerThread.WorkerThreadMethod)Delegate.Combine(workerThread.BeforeThreadStart, (WorkerThread.WorkerThreadMethod)delegate
			{
				// Seeding the baseline before the loop keeps the initial state from being reported
				// as a change.
				lastRadioOn = IsRadioOn();
			});
			WorkerThread workerThread2 = worker;
			workerThread2.LoopMethod = (WorkerThread.WorkerThreadCancelMethod)Delegate.Combine(workerThread2.LoopMethod, (WorkerThread.WorkerThreadCancelMethod)delegate(out bool cancel)
			{
				cancel = false;
				try
				{
					System.Threading.Thread.Sleep(250);
					bool radioOn = IsRadioOn();
					try
					{
						if (lastRadioOn != radioOn && stateChanged != null)
						{
							stateChanged(radioOn);
						}
					}
					finally
					{
						// Updating in finally means a throwing listener does not make the same
						// change fire again on the next poll. The exception is logged below, and
						// polling continues because cancel stays false.
						lastRadioOn = radioOn;
					}
				}
				catch (Exception e)
				{
					Log.Error((object)StringResolver.GetString(-378141044), e);
				}
			});
			worker.Start(System.Threading.ThreadPriority.Normal, isBackgroundThread: true, StringResolver.GetString(-378141025));
		}
	}

	public static void Stop()
	{
		lock (syncRoot)
		{
			try
			{
				if (worker != null)
				{
					worker.Stop(10000);
				}
			}
			finally
			{
				// The reference is cleared even if Stop throws.
				worker = null;
			}
		}
	}
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using quateza.Sdk.Utilities.Properties;

namespace quateza.Sdk.Utilities
{
	/// <summary>
	/// Runs LoopMethod repeatedly on a dedicated thread until the loop asks to cancel, Stop is
	/// called, or the loop throws.
	/// </summary>
	public class WorkerThread : IDisposable
	{
		public delegate void WorkerThreadCancelMethod(out bool cancel);
		public delegate void WorkerThreadError(Exception ex);
		public delegate void WorkerThreadMethod();

		// no need for lock, because these members are not canged while the thread is running (where a lock would make sense)
		public WorkerThreadError AfterCancelFromError;
		public WorkerThreadMethod AfterCancelFromInside;
		public WorkerThreadMethod BeforeThreadStart;
		public WorkerThreadCancelMethod LoopMethod;

		private bool m_cancelRequestedFromOutside;
		private volatile Thread m_instance;
		private int m_myID = -1;
		private volatile bool m_started;

		#region IDisposable implementation

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			try
			{
				// Dispose waits at most 2500 ms and swallows the timeout, so the worker may still
				// be running after Dispose returns.
				Stop(2500);
			}
			catch
			{
			}
			finally
			{
				m_instance = null;
			}
		}

		#endregion IDisposable implementation

		public bool Working()
		{
			// Calling this from the worker thread itself throws, because Stop waits for the thread
			// to clear m_instance and would never return.
			if (Thread.CurrentThread.ManagedThreadId == m_myID && m_instance != null)
			{
				throw new ApplicationException(Resources.SR_Exception_CheckIfWorking);
			}

			lock (this)
			{
				return m_instance != null;
			}
		}

		public bool IsCancelFromOutsideRequested()
		{
			lock (this)
			{
				return m_cancelRequestedFromOutside;
			}
		}

		public void Start(ThreadPriority priority, bool isBackgroundThread)
		{
			Start(priority, isBackgroundThread, null);
		}

		[SuppressMessage("ReSharper", "ConvertToUsingDeclaration")]
		public void Start(ThreadPriority priority, bool isBackgroundThread, string threadName)
		{
			lock (this)
			{
				// Working takes the same lock again, which is allowed because Monitor locks are
				// re-entrant on the owning thread.
				if (Working())
				{
					throw new ApplicationException(Resources.SR_Exception_AlreadyWorking);
				}

				m_started = false;
				// create thread
				m_instance = new Thread(DoWork)
				{
					IsBackground = isBackgroundThread,
					Priority = priority,
					Name = string.IsNullOrEmpty(threadName) ? "WorkerThread " + DateTime.Now.ToString(CultureInfo.InvariantCulture) : threadName
				};

				#region Start thread

				// start thread
				try
				{
					// init object
					m_cancelRequestedFromOutside = false;

					// execute and wait for BeforeThreadStart finished
					// blocking
					if (BeforeThreadStart != null)
					{
						// BeforeThreadStart runs on the caller's thread before the worker starts,
						// and its exception is wrapped and rethrown.
						try
						{
							BeforeThreadStart.Invoke();
						}
						catch (Exception ex)
						{
							// wrap exception
							throw new ApplicationException(Resources.SR_Exception_StartBeforeThread, ex);
						}
					}

					// start thread
					// non blocking
					m_instance.Start();

					// wait for thread to be started
					int currentTimeOuted = 0;
					// Waits up to about 5000 ms in 10 ms steps for DoWork to set m_started; after
					// that it returns without further signal.
					while (!m_started)
					{
						if (currentTimeOuted > 5000)
						{
							// Start thread timeout
							break;
						}

						Thread.Sleep(10);
						currentTimeOuted += 10;
					}
				}
				catch
				{
					// On any failure the instance is cleared so a later Start does not see a
					// half-started worker.
					m_started = false;
					m_instance = null;
					throw;
				}

				#endregion Start thread
			}
		}

		public void Stop(int stopTimeoutInMilliseconds)
		{
			lock (this)
			{
				if (!Working())
				{
					return;
				}

				// The loop only sees this flag after its current LoopMethod call returns; a long
				// call delays the stop.
				m_cancelRequestedFromOutside = true;

				int currentVersuch = 0;
				// Stop releases the lock while it sleeps between checks, so locked calls from the
				// worker are not blocked until it finishes.
				while (Working())
				{
					// check for timeout
					if ((stopTimeoutInMilliseconds > 0) && currentVersuch > stopTimeoutInMilliseconds)
					{
						throw new TimeoutException(Resources.SR_Exception_AbortNotPossible);
					}

					// wait some times
					Monitor.Wait(this, 10);
					currentVersuch += 10;
				}
			}
		}

		[SuppressMessage("ReSharper", "ConvertToUsingDeclaration")]
		private void DoWork()
		{
			/*
			 * NOTE: there is no need for a lock because
			 * this method is our thread
			 * the observing methods use the thread object
			 * and just need these members to signal the thread to stop
			 */

			bool cancelFromOutside = false;
			bool cancelFromInside = false;

			// save thread id
			m_myID = m_instance.ManagedThreadId;

			// signal started
			m_started = true;

			// work to do...
			try
			{
				while (true)
				{
					cancelFromInside = false;

					// if work must be done...
					if (LoopMethod != null)
					{
						LoopMethod(out cancelFromInside);
					}

					// request cancel to do work -> raise event
					if (cancelFromInside || m_cancelRequestedFromOutside)
					{
						// Clearing m_instance is what makes Working return false and releases a
						// waiting Stop.
						m_instance = null;
						// Despite its name, this flag ends the loop for either kind of cancel.
						cancelFromOutside = true;
					}

					// raise event
					if (cancelFromInside)
					{
						// Runs after m_instance is cleared, so a Stop caller may already have
						// returned when this handler runs.
						AfterCancelFromInside?.Invoke();
					}

					// cancel request -> stop while loop
					if (cancelFromOutside)
					{
						break;
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception from LoopMethod or AfterCancelFromInside ends the thread and is
				// reported here, not rethrown.
				m_instance = null;
				AfterCancelFromError?.Invoke(ex);
			}
		}
	}
}

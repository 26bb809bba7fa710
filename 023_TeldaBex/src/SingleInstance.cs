/*
 * Keeps one instance running per session through a named mutex in the Local namespace. Start
 * creates the mutex and waits 10 ms to own it, and an abandoned mutex counts as acquired. Stop
 * releases it, and KillOthers ends other processes with the same name, reporting failures as
 * TeldaBexException codes 22 and 23.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Threading;

namespace TeldaBex
{
    public static class SingleInstance
    {
        /// <summary>
        /// Replaced on every Start call, so Stop releases whichever mutex was created last.
        /// </summary>
        private static Mutex mutex;

        public static bool Start()
        {
            string mutexId = string.Format("Local\\{0}", "TeldaBexMutex");

            mutex = new Mutex(false, mutexId);

            try
            {
                // Returns false when another process still holds the mutex after the 10 ms
                // timeout.
                return mutex.WaitOne(10);
            }
            catch (AbandonedMutexException)
            {
                // The previous owner exited without releasing the mutex, and ownership passes to
                // this thread.
                return true;
            }
        }
        
        public static void Stop()
        {
            mutex.ReleaseMutex();
        }

        public static void KillOthers()
        {
            var processes = new List<Process>();
            try
            {
                processes.AddRange(Process.GetProcessesByName("TeldaBex"));
            }
            catch (Exception ex)
            {
                throw new TeldaBexException(22, "Unable to get other instances!", ex);
            }

            Process current = Process.GetCurrentProcess();
            // The current process is excluded. The first process that cannot be killed throws, and
            // the remaining processes are left running.
            processes.Where(x => x.Id != current.Id).ToList().ForEach(process =>
            {
                try
                {
                    process.Kill();
                }
                catch (Exception ex)
                {
                    throw new TeldaBexException(23, $"Unable to terminate process '{process.Id}'", ex);
                }
            });
        }
    }
}

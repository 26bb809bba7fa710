/*
 * Runs a delegate up to a given number of attempts. After each failure it logs a warning and
 * sleeps a random, slightly shortened delay. On the final failure the exception is rethrown.
 * ActionWithRetry wraps an Action as a function returning null, so both paths share one loop.
 */
using System;
using System.Threading;
using Quatevio.Ssp.Common.Log;
using quatevio.Sdk.Log4Net;

namespace Quatevio.Ssp.Common
{
    public class Retry
    {
        private readonly IQuatevioLog _log;

        public Retry(IQuatevioLog log)
        {
            _log = log;
        }

        public void ActionWithRetry(
            Action action,
            MutableQuatevioLogMessage logMessage,
            int tries = 5, 
            int delay = 250)
        {
            FunctionWithRetry(() =>
            {
                action();
                return null as object;
            }, logMessage, tries, delay);
        }

        public T FunctionWithRetry<T>(
            Func<T> function,
            MutableQuatevioLogMessage logMessage,
            int tries = 5,
            int delay = 250)
        {
            T ret;

            while (true)
            {
                // The count drops before each attempt. tries=5 allows five attempts, and tries of
                // 1 or less allows exactly one.
                tries--;
                try
                {
                    ret = function();
                    break;
                }
                catch (Exception ex)
                {
                    // The upper bound is exclusive. With delay 250 the wait is 150 to 249 ms; a
                    // delay of 1 or less always gives 1 ms.
                    var ms = new Random().Next(Math.Max(1, delay - 100), Math.Max(1, delay));
                    if (logMessage != null)
                    {
                        // The caller's message is changed in place, so DelayInMs and TriesLeft
                        // stay on it after the call.
                        logMessage.Properties.AddOrUpdate(CommonLogKeys.DelayInMs, ms.ToString());
                        logMessage.Properties.AddOrUpdate(CommonLogKeys.TriesLeft, tries.ToString());
                    }
                    _log?.Warn(logMessage, ex);
                    // A bare throw rethrows the last exception with its original stack trace.
                    if (tries <= 0)
                        throw;

                    Thread.Sleep(ms);
                }
            }

            return ret;
        }
    }
}

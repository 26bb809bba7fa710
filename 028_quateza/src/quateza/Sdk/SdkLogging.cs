using System;
using System.Diagnostics;
using evrodex.sigplus.handwritten.utils;

namespace quateza.Sdk
{
    /// <summary>
    /// Provides entry point for SDK logging
    /// </summary>
    public static class SdkLogging
    {
        /// <summary>
        /// Event handler type to use for the LogEvent event
        /// </summary>
        /// <param name="message">Message about the problem scenario</param>
        /// <param name="exception">The exception that was encountered (optional)</param>
        public delegate void LogEventHandler(string message, Exception exception);

        /// <summary>
        /// Method to trigger a log message from SDK components
        /// </summary>
        /// <param name="message">Message about the problem scenario</param>
        /// <param name="exception">The exception that was encountered (optional)</param>
        public static void Log(string message, Exception exception = null)
        {
            // Every message goes to Trace, even if nobody is subscribed to LogEvent.
            Trace.WriteLine(string.Format(Messages.SDKLogging_Log, message, exception));
            // Subscribers run on the logging thread, which may be the channel monitor thread; an
            // exception from a subscriber reaches that caller.
            LogEvent?.Invoke(message, exception);
        }

        /// <summary>
        /// Raised if SDK components logged a message
        /// </summary>
        public static event LogEventHandler LogEvent;
    }
}

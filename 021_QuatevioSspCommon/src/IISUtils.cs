using System;
using System.Web.Hosting;
using quatevio.Sdk.Log4Net;
using Quatevio.Ssp.Common.Log;

namespace Quatevio.Ssp.Common
{
    /// <summary>
    /// Contains helper methods for everything IIS related.
    /// </summary>
    public class IISUtils
    {
        /// <summary>
        /// Shuts the local IIS instance down.
        ///
        /// Logs all exceptions.
        /// </summary>
        /// <param name="log">Logger interface.</param>
        public static void ShutdownWebApplication(IQuatevioLog log)
        {
            log.Warn(QuatevioSspCommonLogMessage.RequestingWebApplicationShutDown);

            try
            {
                // This only requests shutdown; the application stops asynchronously after the call
                // returns.
                HostingEnvironment.InitiateShutdown();

                log.Warn(QuatevioSspCommonLogMessage.RequestedWebApplicationShutDown);
            }
            catch (Exception e)
            {
                log.Error(QuatevioSspCommonLogMessage.FailedToShutDownWebApplication, e);
            }
        }
    }
}

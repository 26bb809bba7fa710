using System.Collections.Generic;
using Quatevio.Ssp.Common.Log;

namespace quateza.WorkstepController.Types.Infrastructure
{
    public static class LoggingMetaInformationExtensions
    {
        /// <summary>
        ///     Registers all log properties specified in this information object.
        /// </summary>
        /// <param name="information">The logging information that should be registered.</param>
        public static void RegisterLogProperties(this LoggingMetaInformation information)
        {
            // Registers one log property for each entry, keeping the key and value as given.
            foreach (KeyValuePair<string, string> entry in information.Entries)
            {
                LogHelper.CreateLogProperties(entry.Key, entry.Value);
            }
        }
    }
}

using System;
using log4net;
using log4net.Core;

namespace Quatevio.Ssp.Common.Log
{
    /// <summary>
    /// Placed in log4net global properties, it is evaluated when an event is rendered or fixed, so
    /// it reports the value for the logical call context that is logging.
    /// </summary>
    public class HttpContextValueProvider : IFixingRequired
    {
        private readonly string _identifier;

        public HttpContextValueProvider(string identifier)
        {
            _identifier = identifier;
        }

        public override string ToString()
        {
            try
            {
                // Non-string values are ignored and come out as an empty string.
                if (LogicalThreadContext.Properties[_identifier] is string valueString)
                {
                    return valueString;
                }
            }
            catch (Exception)
            {
                // Property not supported by current context
            }

            // An empty string is still written, whereas a null would suppress the property.
            return string.Empty; // Must not be null, otherwise it is not logged at all
        }

        /// <summary>
        /// When log4net fixes an event for deferred or buffered appenders it stores the string, not
        /// this provider, so the value does not move to a later context.
        /// </summary>
        public object GetFixedObject()
        {
            return ToString();
        }
    }
}

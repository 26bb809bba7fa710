/*
 * Supplies a log value that is read from the current WCF instance context under a fixed item key.
 * It returns an empty string when there is no context, no item, a non-string item or any
 * exception. log4net calls GetFixedObject when it captures an event, so the value is read at
 * logging time.
 */
using System;
using log4net.Core;

namespace Quatevio.Ssp.Common.Log
{
    public class WcfContextValueProvider : IFixingRequired
    {
        private readonly string _identifier;

        public WcfContextValueProvider(string identifier)
        {
            _identifier = identifier;
        }

        public override string ToString()
        {
            try
            {
                // WcfInstanceContext.Current can build a new, empty context, which makes the
                // lookup yield null. Any exception from Items or the cast is swallowed, so logging
                // never fails here.
                var identifier = WcfInstanceContext.Current?.Items[_identifier] as string;
                if (identifier != null)
                    return identifier;
            }
            catch (Exception) { }

            return string.Empty;
        }

        public object GetFixedObject()
        {
            return ToString();
        }
    }
}

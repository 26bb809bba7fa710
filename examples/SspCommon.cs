using System;
using Quatevio.Ssp.Common;
using Quatevio.Ssp.Common.Log;
using quatevio.Sdk.Log4Net;

namespace Examples
{
    // Quatevio.Ssp.Common: `SspCommon [failures]` (default 2) runs a function that fails that many times through
    // Retry; each failed attempt is logged with its delay and the tries left, then the result is printed.
    public static class SspCommon
    {
        public static int Run(string[] args)
        {
            log4net.Config.BasicConfigurator.Configure();
            int failures = args.Length > 0 ? int.Parse(args[0]) : 2, calls = 0;
            int result = new Retry(QuatevioLogCollector.Create("Retry")).FunctionWithRetry(
                () => ++calls <= failures ? throw new TimeoutException("attempt " + calls + " timed out") : calls, MutableCommonLogMessage.MethodFailed("Flaky"));
            Console.WriteLine("succeeded on attempt " + result);
            return 0;
        }
    }
}

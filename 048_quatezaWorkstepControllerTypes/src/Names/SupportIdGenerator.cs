// A class this assembly's callers use but that is not in the repository, written from the callers.
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// every other value is its member name (an unknown root name: the class name).
using System;

namespace quateza.WorkstepController.Types
{
    internal static class SupportIdGenerator
    {
        public static string GenerateSupportId()
        {
            return Guid.NewGuid().ToString();
        }
    }
}

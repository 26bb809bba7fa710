// A class this assembly's callers use but that is not in the repository, written from the callers.
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// every other value is its member name (an unknown root name: the class name).

namespace quateza.WorkstepController.Types.Auditing
{
    internal static class Constants
    {
        /// <summary>
        /// Appended to the generation date; the reader removes exactly these four characters.
        /// </summary>
        public const string TIME_STAMP_UTC_ZUFFIX = " UTC";
    }
}

namespace Quatevio.Ssp.Common.Utilities
{
    /// <summary>
    /// Stands in for the XML merge helpers that are not in this repository; only the operation type
    /// that CommonExceptionLogMessage names is declared, its members are unknown.
    /// </summary>
    public static class XmlUtils
    {
        public class XmlMerger
        {
            public enum Operation
            {
            }
        }
    }
}

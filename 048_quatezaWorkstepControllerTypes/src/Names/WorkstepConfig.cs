// A class this assembly's callers use but that is not in the repository, written from the callers.
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// every other value is its member name (an unknown root name: the class name).

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// The names written by the v3 generic-signing ValidationResult.
    /// </summary>
    internal static class WorkstepConfig
    {
        public const string C_XmlName_ValidationResult = "ValidationResult";
        public const string C_XmlName_ValidationStatus = "Status";
        public const string C_XmlName_ValidationErrorInfo = "ErrorInfo";
    }
}

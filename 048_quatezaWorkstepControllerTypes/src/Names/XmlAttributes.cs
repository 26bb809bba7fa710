// A class this assembly's callers use but that is not in the repository, written from the callers.
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// every other value is its member name (an unknown root name: the class name).
using quateza.WorkstepController.Types.FormFilling;

namespace quateza.WorkstepController.Types
{
    internal static class XmlAttributes
    {
        public const string Id = "id";
        public const string GeneratedId = FormsElement.XmlGeneratedId;
        public const string DocRefNumber = "docRefNumber";
        public const string IgnoreException = "IgnoreException";
    }
}

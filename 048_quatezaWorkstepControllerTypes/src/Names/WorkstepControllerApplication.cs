// A class this assembly's callers use but that is not in the repository, written from the callers.
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// every other value is its member name (an unknown root name: the class name).

namespace quateza.WorkstepController.Types
{
    // Names and values the callers in this assembly take from classes that are not part of it.
    // A name that is also written as a plain string or an XmlRoot constant beside its caller
    // takes that name; every other value is its member name (root names: the class name).

    internal static class WorkstepControllerApplication
    {
        public const string NAME = "NAME";
        public const string NAME_XSP = "NAME_XSP";
        public const string NAME_XSP4 = "NAME_XSP4";
    }
}

// Names this class uses but does not declare (they stood in a part of the class that is missing).
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// an Xml-prefixed name otherwise drops the prefix and takes the letter case of the class's other
// Xml names; every other name is its member name, and an unknown root name is the class name.

namespace quateza.WorkstepController.Types
{
    public partial class Signature
    {
        public const string NAMESPACE_RequestId = "NAMESPACE_RequestId";
        public const string NAMESPACE_PositionX = "NAMESPACE_PositionX";
        public const string NAMESPACE_PositionY = "NAMESPACE_PositionY";
        public const string NAMESPACE_PositionWidth = "NAMESPACE_PositionWidth";
        public const string NAMESPACE_PositionHeight = "NAMESPACE_PositionHeight";
        public const string NAMESPACE_PositionReferenceCorner = "NAMESPACE_PositionReferenceCorner";
        public const string NAMESPACE_SigHashAlgorithm = "NAMESPACE_SigHashAlgorithm";
        public const string NAMESPACE_REASON = quateza.xmlns.NAMESPACE_REASON;
        public const string NAMESPACE_LOCATION = quateza.xmlns.NAMESPACE_LOCATION;
        public const string NAMESPACE_CONTACTINFO = quateza.xmlns.NAMESPACE_CONTACTINFO;
        public const string NAMESPACE_LocalTimeInUtc = quateza.xmlns.NAMESPACE_LocalTimeInUtc;
    }
}

// Names this class uses but does not declare (they stood in a part of the class that is missing).
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// an Xml-prefixed name otherwise drops the prefix and takes the letter case of the class's other
// Xml names; every other name is its member name, and an unknown root name is the class name.

namespace quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods.Parameters
{
    public partial class AuthenticationMethodWithCertificateInformation
    {
        public const string AT_HASH_ALGORITHM = "AT_HASH_ALGORITHM";
        public const string EL_SIGNATURE = "EL_SIGNATURE";
    }
}

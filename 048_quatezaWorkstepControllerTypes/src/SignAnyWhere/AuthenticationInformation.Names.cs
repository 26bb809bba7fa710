// Names this class uses but does not declare (they stood in a part of the class that is missing).
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// an Xml-prefixed name otherwise drops the prefix and takes the letter case of the class's other
// Xml names; every other name is its member name, and an unknown root name is the class name.

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public partial class AuthenticationInformation
    {
        protected const string EL_USER_INFORMATION = UserInformation.XmlRoot;
    }
}

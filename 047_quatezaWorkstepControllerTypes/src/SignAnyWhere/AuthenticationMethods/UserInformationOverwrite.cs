using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods
{
    /// <summary>
    /// This overwrite method can be used to specify that specifc fields in 'userInformation' within the node 'receiverInformation' should be overwritten before authentication is performed.
    /// These fields will then be used for the authentication.
    /// </summary>
    public class UserInformationOverwrite : AuthenticationOverwrite
    {
        /// <summary>
        /// XML node name
        /// </summary>
        public const string XmlRoot = "UserInformationOverwrite";

        /// <summary>
        /// Root node of this element.
        /// </summary>
        public override string RootNode => XmlRoot;

        public UserInformationOverwrite()
        {

        }

        /// <summary>
        /// FieldId and Location come from the base constructor; this type adds no attributes.
        /// </summary>
        public UserInformationOverwrite(XElement root) : base(root)
        {
          
        }

        protected override void AppendAdditionalComments(XmlWriter writer)
        {
            writer.WriteComment("UserInformationOverwrite defines that 'userInformation' within the node 'receiverInformation' should be overwritten by this overwrite.");
        }

        protected override void AppendAdditionalAttributes(XmlWriter writer)
        {

        }

        /// <summary>
        /// Returns null for a null root or a different element name.
        /// </summary>
        public static UserInformationOverwrite FromXElement(XElement root)
        {
            if (root == null || root.Name.LocalName != XmlRoot)
            {
                return null;
            }
            return new UserInformationOverwrite(root);
        }
    }

}

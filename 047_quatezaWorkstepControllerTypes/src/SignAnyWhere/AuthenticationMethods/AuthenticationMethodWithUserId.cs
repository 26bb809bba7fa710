/*
 * Implements the UserId provider authentication method, which carries a list of allowed user ids
 * and needs no preparation step. Its user ids are written only for manager or creator output and
 * are read back from UserId child elements.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithUserId : AuthenticationMethod
    {
        private const string XmlUserId = "UserId";

        /// <summary>
        /// Starts with an empty array so that UserIds.Length can be read when writing.
        /// </summary>
        public AuthenticationMethodWithUserId() : this(new string[0])
        {
        }

        public AuthenticationMethodWithUserId(string[] userids) : base(Providers.UserId)
        {
            UserIds = userids;
        }

        public override bool NeedsToPrepare => false;
        public override bool CanRequestPrepareAuthenticationInformation => false;
        public string[] UserIds { get; protected set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Authentication method");
                writer.WriteComment("Attribute 'provider': Defines the provider for the authentication");
            }

            writer.WriteStartElement(XmlRoot);
            AppendInnerElementsToDocument(writer, outputDefinition);

            // For any other output role, or when the list is empty, no UserId elements are
            // written, so reading that output gives an empty array.
            if (outputDefinition.IsManagerOrCreator && UserIds.Length > 0)
            {
                if (outputDefinition.AddXmlComments)
                    writer.WriteComment("The list of userids that are allowed to access the document");

                foreach (var userId in UserIds)
                    WorkstepConfigurationParser.WriteElement(writer, XmlUserId, userId);
            }

            writer.WriteEndElement();
        }

        public static new AuthenticationMethodWithUserId FromXElement(XElement root)
        {
            if (root == null)
                return null;
            //user information
            var userIds = root.Elements(XmlUserId).Select(xElement => xElement.Value).ToArray();
            // The base FromXElement fills the shared settings into the prepared instance; the as
            // cast gives null if the base returns some other type.
            var retval = FromXElement(root, new AuthenticationMethodWithUserId(userIds));
            return retval as AuthenticationMethodWithUserId;
        }
    }
}

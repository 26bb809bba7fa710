/*
 * Holds a user's information together with an access-token expiry time and converts them to and
 * from an XML element. The expiry is stored as an attribute and the user information as a child
 * element, with FromXElement as the read path and AppendToDocument as the write path.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public partial class AuthenticationInformation : ConfigElement
    {
        public const string XmlRoot = "AuthenticationInformation";

        protected const string XmlAttrExpiryDateOfAccessToken = "expiryDateOfAccessToken";

        private UserInformation userInformation;
        private DateTime expiryDateOfAccessToken;

        public AuthenticationInformation()
        {
        }

        public UserInformation UserInformation
        {
            get => userInformation;
            set => userInformation = value;
        }

        public DateTime ExpiryDateOfAccessToken
        {
            get => expiryDateOfAccessToken;
            set => expiryDateOfAccessToken = value;
        }

        /// <summary>
        /// Compared with DateTime.UtcNow, so the stored expiry is treated as UTC; an unset expiry,
        /// DateTime.MinValue, always counts as expired.
        /// </summary>
        public bool IsExpired => ExpiryDateOfAccessToken < DateTime.UtcNow;


        public static AuthenticationInformation FromXElement(XElement root)
        {
            // A null root gives null rather than an empty instance.
            if (root == null)
                return null;

            return new AuthenticationInformation()
            {
                UserInformation = Types.SignAnywhere.UserInformation.FromXElement(root.Element(EL_USER_INFORMATION)),
                ExpiryDateOfAccessToken = XmlUtils.GetAttributeDateTimeValue(root, XmlAttrExpiryDateOfAccessToken)
            };
        }

        protected void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The expiry attribute is written before the child element because XmlWriter requires
            // attributes before any content; a null user information writes no child.
            XmlUtils.WriteDateTimeAttribute(writer, XmlAttrExpiryDateOfAccessToken, ExpiryDateOfAccessToken);
            userInformation?.AppendToDocument(writer, outputDefinition);
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);
            AppendInnerElementsToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }
    }
}

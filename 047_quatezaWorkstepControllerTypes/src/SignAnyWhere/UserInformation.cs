/*
 * UserInformation holds a first name, last name and e-mail, written as three child elements of
 * userInformation and read back with the same element names. Sender and receiver information both
 * nest it, and HasData reports whether any of the three fields carries text.
 */
using System.Xml.Linq;
using System.Xml;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public class UserInformation : ConfigElement
    {
        public const string XmlRoot = "userInformation";

        private const string XmlFirstName = "firstName";
        private const string XmlLastName = "lastName";
        private const string XmlEmail = "eMail";

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EMail { get; set; }

        /// <summary>
        /// The three fields are always written in the order firstName, lastName, eMail, and the
        /// reader looks each one up by name, so the order does not matter for reading.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);
            WorkstepConfigurationParser.WriteElement(writer, XmlFirstName, FirstName);
            WorkstepConfigurationParser.WriteElement(writer, XmlLastName, LastName);
            WorkstepConfigurationParser.WriteElement(writer, XmlEmail, EMail);

            writer.WriteEndElement();
        }

        public static UserInformation FromXElement(XElement root)
        {
            if (root is null)
            {
                return null;
            }

            var result = new UserInformation()
            {
                FirstName = WorkstepConfigurationParser.GetValue(root, XmlFirstName),
                LastName = WorkstepConfigurationParser.GetValue(root, XmlLastName),
                EMail = WorkstepConfigurationParser.GetValue(root, XmlEmail)
            };

            return result;
        }

        /// <summary>
        /// True when at least one field has non-whitespace text, e.g. only EMail set gives true,
        /// while all three null or "  " give false.
        /// </summary>
        public bool HasData()
        {
            return !string.IsNullOrWhiteSpace(FirstName) || !string.IsNullOrWhiteSpace(LastName) || !string.IsNullOrWhiteSpace(EMail);
        }
    }
}

/*
 * SenderInformation wraps one UserInformation inside a senderInformation element. AppendToDocument
 * and FromXElement are counterparts that delegate the name and e-mail fields to UserInformation,
 * and AsList turns those fields into labelled pairs for display.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public class SenderInformation : ConfigElement
    {
        public const string XmlRoot = "senderInformation";

        public UserInformation UserInformation { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information about the sender of the document");
            }
            writer.WriteStartElement(XmlRoot);
            // The nested userInformation element is written between this element's start and end
            // tags, the same place FromXElement looks for it.
            UserInformation.AppendToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }

        public static SenderInformation FromXElement(XElement root)
        {
            if (root is null)
            {
                return null;
            }

            var result = new SenderInformation()
            {
                UserInformation = UserInformation.FromXElement(root.Element("userInformation"))
            };

            return result;
        }

        /// <summary>
        /// The labels here end in a colon and a space ("Name: "), and the name value joins first
        /// and last name with one space.
        /// </summary>
        public IList<KeyValuePair<string, string>> AsList()
        {
            List<KeyValuePair<string, string>> infoItems = new List<KeyValuePair<string, string>>
            {
                { new KeyValuePair<string, string>( "Name: ", $"{UserInformation.FirstName} {UserInformation.LastName}" )},
                { new KeyValuePair<string, string>( "EMail: ", $"{UserInformation.EMail}") }
            };
            return infoItems;
        }
    }
}

/*
 * Holds the configured authentication methods and maps them to and from an AuthenticationMethods
 * element. Writing emits the wrapper and lets each method write itself in list order. Reading
 * hands every child element to AuthenticationMethod.FromXElement and keeps the non-null results.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodCollection : ConfigElement
    {
        public const string XmlRoot = "AuthenticationMethods";

        public AuthenticationMethodCollection()
        {
            AvailableMethods = new List<AuthenticationMethod>();
        }
        /// <summary>
        /// Must not be null when AppendToDocument runs, since the list is enumerated without a
        /// check.
        /// </summary>
        public List<AuthenticationMethod> AvailableMethods { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Lists all configured authentication methods that can be used for this workstep.");
            }

            writer.WriteStartElement(XmlRoot);
            foreach (var authenticationMethod in AvailableMethods)
            {
                authenticationMethod.AppendToDocument(writer, outputDefinition);
            }
            writer.WriteEndElement();
        }

        public static AuthenticationMethodCollection FromXElement(XElement root)
        {
            var collection = new AuthenticationMethodCollection()
            {
                AvailableMethods = new List<AuthenticationMethod>()
            };
            // A null element, or one with another local name, yields an empty collection instead
            // of an error; the name check ignores the namespace.
            if (root == null || !root.Name.LocalName.Equals(XmlRoot))
            {
                return collection;
            }

            foreach (var node in root.Elements())
            {
                var authenticationMethodWithPin = AuthenticationMethod.FromXElement(node);
                // Children with an unknown or unparseable provider come back as null and are
                // skipped, so one bad entry does not stop the rest from loading.
                if (authenticationMethodWithPin != null)
                {
                    collection.AvailableMethods.Add(authenticationMethodWithPin);
                }
            }
            return collection;
        }
    }
}

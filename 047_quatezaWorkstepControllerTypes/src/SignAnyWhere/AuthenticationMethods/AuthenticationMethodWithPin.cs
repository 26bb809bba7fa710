/*
 * Represents a PIN authentication method whose PIN is written to XML only for manager or creator
 * output and is read back from a pin element.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithPin : AuthenticationMethod
    {
        private const string XmlPin = "pin";

        public AuthenticationMethodWithPin()
        {
        }

        public AuthenticationMethodWithPin(string pin) : base(Providers.Pin)
        {
            this.Pin = pin;
        }

        /// <summary>
        /// Settable only from this class or derived ones, so other code supplies the PIN through
        /// the constructor.
        /// </summary>
        public string Pin { get; protected set; }
        public override bool NeedsToPrepare => false;
        public override bool CanRequestPrepareAuthenticationInformation => false;

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Authentication method");
                writer.WriteComment("Attribute 'provider': Defines the provider for the authentication");
            }

            writer.WriteStartElement(XmlRoot);

            AppendInnerElementsToDocument(writer, outputDefinition);

            // A blank PIN writes no element, and other audiences never receive one; reading such
            // output back yields an empty PIN.
            if (outputDefinition.IsManagerOrCreator && !string.IsNullOrWhiteSpace(this.Pin))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Defines the PIN that the user is required to enter for authentication.");
                }

                WorkstepConfigurationParser.WriteElement(writer, XmlPin, this.Pin);
            }

            writer.WriteEndElement();
        }

        public static AuthenticationMethodWithPin FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            // The pin value is read before construction because Pin has no public setter, and a
            // missing element gives an empty string.
            var obj = new AuthenticationMethodWithPin(WorkstepConfigurationParser.GetValue(root, XmlPin, string.Empty));
            return FromXElement(root, obj) as AuthenticationMethodWithPin;
        }
    }
}

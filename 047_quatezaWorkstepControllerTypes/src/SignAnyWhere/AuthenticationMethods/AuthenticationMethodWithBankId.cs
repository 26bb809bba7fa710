/*
 * BankId authentication method, which always needs a prepare step and adds personalNumber,
 * allowAnyPersonalNumber, endUserIp and, in manager output, orderRef to the common XML. Before
 * writing, AppendToDocument adds a prepare key for each required value still missing, and the base
 * writer then lists those keys in the full form. Reading fills the BankId fields from child
 * elements, then passes the instance to the base reader for the shared ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithBankId : AuthenticationMethod
    {
        private const string XmlPersonalNumber = "personalNumber";
        private const string XmlAllowAnyPersonalNumber = "allowAnyPersonalNumber";
        public const string XmlEndUserIp = "endUserIp";
        private const string XmlOrderRef = "orderRef";

        public AuthenticationMethodWithBankId() : base(Providers.BankId)
        {
        }

        public string PersonalNumber { get; set; }
        /// <summary>
        /// When true, a blank PersonalNumber does not add personalNumber to the prepare keys.
        /// </summary>
        public bool AllowAnyPersonalNumber { get; set; }
        public string EndUserIp { get; set; }
        /// <summary>
        /// Written only in manager output and only when non-blank; a missing element reads back as
        /// an empty string.
        /// </summary>
        public string OrderRef { get; set; }

        /// <summary>
        /// Always true, so IsPrepareValid depends on PrepareValidToUtc and the full form lists
        /// necessaryPrepareData.
        /// </summary>
        public override bool NeedsToPrepare => true;
        public override bool CanRequestPrepareAuthenticationInformation => false;
        /// <summary>
        /// The same list is returned on each access, so the Add calls in AppendToDocument are kept
        /// for later code.
        /// </summary>
        public override List<string> NecessaryPrepareData { get; } = new List<string>() { XmlEndUserIp };

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // These checks add missing required items to the prepare data list used by the
            // base writer.
            if (string.IsNullOrWhiteSpace(PersonalNumber) &&
                !AllowAnyPersonalNumber &&
                !NecessaryPrepareData.Contains(XmlPersonalNumber))
            {
                // Example: with PersonalNumber empty and AllowAnyPersonalNumber false, the keys
                // become endUserIp and personalNumber. The Contains checks keep repeated writes
                // from listing a key twice.
                NecessaryPrepareData.Add(XmlPersonalNumber);
            }
            if (string.IsNullOrWhiteSpace(EndUserIp) &&
                !NecessaryPrepareData.Contains(XmlEndUserIp))
            {
                NecessaryPrepareData.Add(XmlEndUserIp);
            }
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Authentication method");
                writer.WriteComment("Attribute 'provider': Defines the provider for the authentication");
            }
            writer.WriteStartElement(XmlRoot);
            // The inner elements come first, so the provider and enabled attributes precede the
            // BankId children.
            AppendInnerElementsToDocument(writer, outputDefinition);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The personal number for the BankId service");
            }
            // personalNumber and endUserIp are written in both output forms, without any check for
            // blank values.
            writer.WriteElement(XmlPersonalNumber, PersonalNumber);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines whether or not (predefined) personal number might be changed or if 'trBiPersonalNumber' field might be left empty at all (QR code for scanning will be shown in client)");
            }
            writer.WriteElement(XmlAllowAnyPersonalNumber, AllowAnyPersonalNumber);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The EndUser Ip address");
            }
            writer.WriteElement(XmlEndUserIp, EndUserIp);

            // orderRef stays out of the full form; in manager output it is written only when set.
            if (outputDefinition.IsManager && !string.IsNullOrWhiteSpace(OrderRef))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The orderRef which will be used to finish authentication");
                }
                writer.WriteElement(XmlOrderRef, OrderRef);
            }
            writer.WriteEndElement();
        }

        public static AuthenticationMethodWithBankId FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            // Missing text elements become empty strings. The BankId fields are set before the
            // base reader runs, and that reader changes none of them.
            var authenticationMethodWithBankId = new AuthenticationMethodWithBankId()
            {
                PersonalNumber = root.GetValue(XmlPersonalNumber, string.Empty),
                AllowAnyPersonalNumber = root.GetBoolValue(XmlAllowAnyPersonalNumber),
                EndUserIp = root.GetValue(XmlEndUserIp, string.Empty),
                OrderRef = root.GetValue(XmlOrderRef, string.Empty)
            };

            // The base reader returns this same instance, so the as cast does not give null here.
            return FromXElement(root, authenticationMethodWithBankId) as AuthenticationMethodWithBankId;
        }
    }
}

/*
 * Represents an SMS authentication method whose code must be prepared before use. The phone number
 * is fixed at construction, so FromXElement reads it first and passes it to the constructor. For
 * manager output, AppendToDocument writes the code, its generation time, the phone number and the
 * transaction ID as attributes. For manager or creator output it writes the phone number and
 * trConfId as elements. FromXElement reads these back along with any listed prepare-data keys, and
 * InvalidateToken clears the code state again.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithSms : AuthenticationMethod
    {
        protected const string XmlAttrCode = "code";
        protected const string XmlAttrCodeGenerationTime = "codeGenerationTime";
        protected const string XmlTransactionId = "transactionId";
        private const string XmlParamTrConfId = "trConfId";
        public const string PrepareSendTransactionCodeConfigurationXmlRoot = "PrepareSendTransactionCodeConfiguration";

        public AuthenticationMethodWithSms() : this(string.Empty) { }

        /// <summary>
        /// The parameterless constructor delegates here with an empty phone number.
        /// </summary>
        public AuthenticationMethodWithSms(string phoneNumber) : base(Providers.Sms) => this.PhoneNumber = phoneNumber;

        public override bool NeedsToPrepare => true;

        public override bool CanRequestPrepareAuthenticationInformation => false;

        public string TrConfId { get; set; }

        /// <summary>
        /// Get-only, so it can be set only through a constructor.
        /// </summary>
        public string PhoneNumber { get; }

        public string Code { get; set; }

        public string CodeGenerationTime { get; set; }

        public string TransactionId { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Writing changes state here: a blank phone number adds the key PhoneNumber to the
            // prepare data. The Contains check keeps repeated writes from adding that key twice.
            if (string.IsNullOrWhiteSpace(PhoneNumber) && !NecessaryPrepareData.Contains(nameof(PhoneNumber))) { NecessaryPrepareData.Add(nameof(PhoneNumber)); }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Authentication method");
                writer.WriteComment("Attribute 'provider': Defines the provider for the authentication");
                writer.WriteComment("Attribute 'code': Defines the code that the user needs to enter to authenticate");
                writer.WriteComment("Attribute 'codeGenerationTime': Defines the time when the code was generated");
                writer.WriteComment("Attribute 'transactionId': Defines the id of the transaction when the code was generated");
            }

            writer.WriteStartElement(XmlRoot);
            // Only manager output carries the code, generation time, phone number and transaction
            // ID as attributes on the root element.
            if (outputDefinition.IsManager)
            {
                writer.WriteAttributeString(XmlAttrCode, this.Code);
                writer.WriteAttributeString(XmlAttrCodeGenerationTime, this.CodeGenerationTime);
                writer.WriteAttributeString("phonenumber", this.PhoneNumber);
                writer.WriteAttributeString(XmlTransactionId, this.TransactionId);
            }

            AppendInnerElementsToDocument(writer, outputDefinition);

            // Blank values produce no element, so reading the output back gives empty strings for
            // them.
            if (outputDefinition.IsManagerOrCreator)
            {
                if (!string.IsNullOrWhiteSpace(PhoneNumber))
                {
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("Phone number to be used for SMS authentication");
                    }

                    WorkstepConfigurationParser.WriteElement(writer, "phonenumber", this.PhoneNumber);
                }

                if (!string.IsNullOrWhiteSpace(TrConfId))
                {
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("ID to reference a PrepareSendTransactionCodeConfiguration");
                    }

                    WorkstepConfigurationParser.WriteElement(writer, XmlParamTrConfId, TrConfId);
                }
            }

            writer.WriteEndElement();
        }

        public static AuthenticationMethodWithSms FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            // Every missing attribute or element defaults to an empty string.
            var obj = new AuthenticationMethodWithSms(WorkstepConfigurationParser.GetValue(root, "phonenumber", string.Empty))
                      {
                          Code = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrCode, string.Empty),
                          CodeGenerationTime = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrCodeGenerationTime, string.Empty),
                          TransactionId = WorkstepConfigurationParser.GetAttributeValue(root, XmlTransactionId, string.Empty),
                          TrConfId = WorkstepConfigurationParser.GetValue(root, XmlParamTrConfId, "")
                      };
            
            // Keys listed under the prepare-data node are added to the instance's list before the
            // base overload runs. A key repeated in the XML is added again.
            var necessaryPrepareDataNode = root.Element(XmlNecessaryPrepareData);
            if (necessaryPrepareDataNode != null)
            {
                foreach (var keyNode in necessaryPrepareDataNode.Elements(XmlNecessaryPrepareDataKey))
                {
                    obj.NecessaryPrepareData.Add(keyNode.Value);
                }
            }

            // If the base overload returns an object of another type, the as cast turns it into
            // null.
            return FromXElement(root, obj) as AuthenticationMethodWithSms;
        }

        /// <summary>
        /// Clears the code and transaction ID and sets PrepareValidToUtc to null. The phone number,
        /// CodeGenerationTime and TrConfId are kept.
        /// </summary>
        public override void InvalidateToken()
        {
            Code = string.Empty;
            TransactionId = string.Empty;
            PrepareValidToUtc = null;
        }
    }
}

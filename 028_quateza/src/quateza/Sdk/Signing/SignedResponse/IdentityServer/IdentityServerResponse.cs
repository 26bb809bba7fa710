using System;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Types.Binding;

namespace quateza.Sdk.Signing.SignedResponse.IdentityServer
{
    /// <summary>
    /// The identity server response contains all the information that the client that
    /// interacts with an Identity Server needs. Especially if the client sends an Verify
    /// request to the Identity Server this structure is returned by the response
    /// method <see cref="Client.IdentityServer.IdentityServerToken.ServerResponse"/>
    /// </summary>
    public class IdentityServerResponse : quateza.Sdk.Signing.SignedResponse.ISignedResponseContent
    {
        /// <summary>
        /// The root xml node of the XML structure
        /// </summary>
        public const string XmlRootNode = "IdentityServerResponse";

        private string serverName;
        private string serverVersion;
        private DateTime timeInUtc;
        private string transactionId;
        private string moduleId;
        private string sentMessage;
        private string transmitterInformation;
        private string receiverInformation;
        private quateza.Sdk.Biometric.Signature.Types.Binding.IBinding binding;
        private string generatedToken;
        private string verifiedToken;
        private string identityId;
        private string identityFirstName;
        private string identityLastName;
        private string identityMiddleName;
        private string identitySuffix;
        private string identityTitle;
        private XmlElement additionalInfo;

        /// <summary>
        /// Name of the server that created the signed response block.
        /// </summary>
        public string ServerName { 
            get
            {
                return serverName;
            } 
            set
            {
                serverName = value;
            } 
        }

        /// <summary>
        /// Version of the server that created the signed response block.
        /// </summary>
        public string ServerVersion
        {
            get
            {
                return serverVersion;
            }
            set
            {
                serverVersion = value;
            }
        }

        /// <summary>
        /// Time of the server in UTC at the time the signed response has been created.
        /// </summary>
        public DateTime TimeInUtc
        {
            get
            {
                return timeInUtc;
            }
            set
            {
                timeInUtc = value;
            }
        }

        /// <summary>
        /// TransactionId of the process that created the response structure.
        /// </summary>
        public string TransactionId
        {
            get
            {
                return transactionId;
            }
            set
            {
                transactionId = value;
            }
        }

        /// <summary>
        /// ModuleId of the process that created the response structure.
        /// </summary>
        public string ModuleId
        {
            get
            {
                return moduleId;
            }
            set
            {
                moduleId = value;
            }
        }

        /// <summary>
        /// This parameter should contain a text message that contains additional 
        /// instructions on what to do with the response. 
        /// E.g. somone (like a doctor) signed an agreement on the bottom of a form, 
        /// this parameter should contain the text or a hash of the text he agreed
        /// to.    
        /// </summary>
        public string SentMessage
        {
            get
            {
                return sentMessage;
            }
            set
            {
                sentMessage = value;
            }
        }

        /// <summary>
        /// This field should contain additional information about the receiver of
        /// the signature block.
        /// E.g. an insurance company, that will later verify the answer block.
        /// </summary>
        public string ReceiverInformation
        {
            get
            {
                return receiverInformation;
            }
            set
            {
                receiverInformation = value;
            }
        }

        /// <summary>
        /// This field should contain information about the transmitter of the signature
        /// block.
        /// E.g. a doctor, who sends a signature block back to an insurance company.
        /// </summary>
        public string TransmitterInformation
        {
            get
            {
                return transmitterInformation;
            }
            set
            {
                transmitterInformation = value;
            }
        }

        /// <summary>
        /// Contains the chart control, in use, control configuration and the embedded data. Is null if embedded data was not configured.
        /// </summary>
        public quateza.Sdk.Biometric.Signature.Types.Binding.IBinding Binding
        {
            get
            {
                return binding;
            }
            set
            {
                binding = value;
            }
        }
        
        /// <summary>
        /// This generated token that was returned by a LoginIdentifyOrGenerateToken 
        /// or a LoginIdentifyOrGenerateTokenEx method and must be send via SMS to the user.
        /// </summary>
        public string GeneratedToken
        {
            get
            {
                return generatedToken;
            }
            set
            {
                generatedToken = value;
            }
        }

        /// <summary>
        /// If a token has been send to the identity server and this token has been successfully
        /// verified this field will contain the original token.
        /// </summary>
        public string VerifiedToken
        {
            get
            {
                return verifiedToken;
            }
            set
            {
                verifiedToken = value;
            }
        }
        
        /// <summary>
        /// Contains the matched ID, in case we performed an identification
        /// </summary>
        public string IdentityId
        {
            get
            {
                return identityId;
            }
            set
            {
                identityId = value;
            }
        }

        /// <summary>
        /// Contains the matched user first name, in case we performed an identification
        /// </summary>
        public string IdentityFirstName
        {
            get
            {
                return identityFirstName;
            }
            set
            {
                identityFirstName = value;
            }
        }

        /// <summary>
        /// Contains the matched user last name, in case we performed an identification
        /// </summary>
        public string IdentityLastName
        {
            get
            {
                return identityLastName;
            }
            set
            {
                identityLastName = value;
            }
        }

        /// <summary>
        /// Contains the matched user middle name, in case we performed an identification
        /// </summary>
        public string IdentityMiddleName
        {
            get
            {
                return identityMiddleName;
            }
            set
            {
                identityMiddleName = value;
            }
        }

        /// <summary>
        /// Contains the matched user suffix, in case we performed an identification
        /// </summary>
        public string IdentitySuffix
        {
            get
            {
                return identitySuffix;
            }
            set
            {
                identitySuffix = value;
            }
        }

        /// <summary>
        /// Contains the matched user title, in case we performed an identification
        /// </summary>
        public string IdentityTitle
        {
            get
            {
                return identityTitle;
            }
            set
            {
                identityTitle = value;
            }
        }

        /// <summary>
        /// The AdditionalInfo element should be used to transmit additional information for 
        /// security critical application parts protected and transmitted by the SignedXml
        /// structure.
        /// </summary>
        public XmlElement AdditionalInfo
        {
            get
            {
                return additionalInfo;
            }
            set
            {
                additionalInfo = value;
            }
        }
        
        /// <summary>
        /// Serializes the XML response in to an XmlDocument
        /// </summary>
        /// <returns>The serialized XML document</returns>
        public XmlDocument ToXml()
        {
            // PreserveWhitespace keeps text nodes exactly as they are. This matters when the
            // document is later covered by a signature over its content.
            XmlDocument doc = new XmlDocument() { PreserveWhitespace = true };
            XmlElement signedResponseElement = (XmlElement)doc.AppendChild(doc.CreateElement("IdentityServerResponse"));
            
            // Add the basic properties
            AddElementInner(signedResponseElement, "ServerName", ServerName);
            AddElementInner(signedResponseElement, "ServerVersion", ServerVersion);
            // The time is written in UTC form with a trailing Z, and LoadFromXml reads it back in
            // the same mode.
            AddElementInner(signedResponseElement, "TimeInUtc", XmlConvert.ToString(TimeInUtc, XmlDateTimeSerializationMode.Utc));
            AddElementInner(signedResponseElement, "TransactionId", TransactionId);
            AddElementInner(signedResponseElement, "ModuleId", ModuleId);
            AddElementInner(signedResponseElement, "SentMessage", SentMessage);
            AddElementInner(signedResponseElement, "ReceiverInformation", ReceiverInformation);
            AddElementInner(signedResponseElement, "TransmitterInformation", TransmitterInformation);


            if (this.Binding != null)
            {
                // Binding is nested under a wrapper "Binding" element. If the binding produces a
                // document with no root, no wrapper is written at all.
                XmlDocument bindingDoc = this.Binding.ToXmlDocument();

                if (bindingDoc.DocumentElement != null)
                {
                    XmlElement bindingNode = (XmlElement)signedResponseElement.AppendChild(doc.CreateElement("Binding"));
                    bindingNode.AppendChild(doc.ImportNode(bindingDoc.DocumentElement, true));
                }
            }

            // Elements are written in a fixed order: basic fields, then Binding, then tokens and
            // identity, then AdditionalInfo. Reading uses lookup by tag name, so only the written
            // form depends on this order.
            AddElementInner(signedResponseElement, "GeneratedToken", GeneratedToken);
            AddElementInner(signedResponseElement, "VerifiedToken", VerifiedToken);
            AddElementInner(signedResponseElement, "IdentityId", IdentityId);
            AddElementInner(signedResponseElement, "IdentityFirstName", IdentityFirstName);
            AddElementInner(signedResponseElement, "IdentityLastName", IdentityLastName);
            AddElementInner(signedResponseElement, "IdentityMiddleName", IdentityMiddleName);
            AddElementInner(signedResponseElement, "IdentitySuffix", IdentitySuffix);
            AddElementInner(signedResponseElement, "IdentityTitle", IdentityTitle);

          
            // AdditionalInfo is copied into this document with ImportNode, which leaves the
            // caller's element unchanged.
            if (AdditionalInfo != null)
            {
                XmlElement additionalInfoElement = (XmlElement)signedResponseElement.AppendChild(doc.CreateElement("AdditionalInfo"));       
                additionalInfoElement.AppendChild(doc.ImportNode(AdditionalInfo, true));
            }

            return doc;
        }


        /// <summary>
        /// Loads a configured IdentityServeResponse via an XmlDocument
        /// </summary>
        /// <param name="xml">XmlDocument to load instance from</param>
        public void LoadFromXml(XmlDocument xml)
        {
            // A null document and a document with no root element are both rejected before any
            // field is read.
            if (xml == null || xml.DocumentElement == null)
            {
                throw new ArgumentException("The supplied XmlDocument is empty.");
            }

            XmlElement signedResponseElement = xml.DocumentElement;

            // The root name is compared exactly and case-sensitively against
            // "IdentityServerResponse".
            if (!signedResponseElement.Name.Equals("IdentityServerResponse"))
            {
                throw new ArgumentException("The supplied XmlDocument is not an instance of IdentityServerResponse, but contains a xml data that is a instance of " + signedResponseElement.Name);
            }

            // A missing element gives null, while an element written from a null property gives
            // "". So a null value does not survive a round trip unchanged.
            ServerName = GetElementInnerText(signedResponseElement, "ServerName");
            ServerVersion = GetElementInnerText(signedResponseElement, "ServerVersion");
            // TimeInUtc is required. A missing element passes null to XmlConvert.ToDateTime, which
            // throws.
            TimeInUtc = XmlConvert.ToDateTime(GetElementInnerText(signedResponseElement, "TimeInUtc"), XmlDateTimeSerializationMode.Utc);
            TransactionId = GetElementInnerText(signedResponseElement, "TransactionId");
            ModuleId = GetElementInnerText(signedResponseElement, "ModuleId");
            SentMessage = GetElementInnerText(signedResponseElement, "SentMessage");
            ReceiverInformation = GetElementInnerText(signedResponseElement, "ReceiverInformation");
            TransmitterInformation = GetElementInnerText(signedResponseElement, "TransmitterInformation");

  
            // GetElement searches all descendants, so a "Binding" nested inside another element
            // can be found if no direct child comes first in document order.
            XmlElement xmlBindingElement = GetElement(signedResponseElement, "Binding");
            if (xmlBindingElement != null)
            {
                if (xmlBindingElement.FirstChild != null)
                {
                    // Only the first child of the wrapper is parsed. If that child is whitespace
                    // or a comment, it is passed on as-is.
                    this.Binding = BindingParser.LoadFromXml(xmlBindingElement.FirstChild);
                }
            }

            GeneratedToken = GetElementInnerText(signedResponseElement, "GeneratedToken");
            VerifiedToken = GetElementInnerText(signedResponseElement, "VerifiedToken");
            IdentityId = GetElementInnerText(signedResponseElement, "IdentityId");
            IdentityFirstName = GetElementInnerText(signedResponseElement, "IdentityFirstName");
            IdentityLastName = GetElementInnerText(signedResponseElement, "IdentityLastName");
            IdentityMiddleName = GetElementInnerText(signedResponseElement, "IdentityMiddleName");
            IdentitySuffix = GetElementInnerText(signedResponseElement, "IdentitySuffix");
            IdentityTitle = GetElementInnerText(signedResponseElement, "IdentityTitle");




            // AdditionalInfo keeps the first child of the wrapper, which still belongs to the
            // source document, with no copy made. A first child that is not an element makes this
            // cast throw.
            XmlElement xmlAdditionalInfo = GetElement(signedResponseElement, "AdditionalInfo");
            if (xmlAdditionalInfo != null)
            {
                AdditionalInfo = (XmlElement)xmlAdditionalInfo.FirstChild;
            }
        }
 
        /// <summary>
        /// A null innerText becomes an empty element rather than a missing one, so every basic
        /// field is always present in the output.
        /// </summary>
        private void AddElementInner(XmlElement parent, string tagName, string innerText)
        {
            if (parent.OwnerDocument == null)
            {
                throw new ApplicationException("Parent element has not parent document. Can not add new element to parent.");
            }

            XmlElement childElement = parent.OwnerDocument.CreateElement(tagName);

            if (innerText == null)
            {
                childElement.InnerText = string.Empty;
            }
            else
            {
                childElement.InnerText = innerText;
            }

            parent.AppendChild(childElement);
        }

        /// <summary>
        /// The first match in document order among all descendants is returned, or null if there is
        /// none.
        /// </summary>
        private XmlElement GetElement(XmlElement parent, string elementName)
        {
            XmlNodeList xmlNodeList = parent.GetElementsByTagName(elementName);

            if (xmlNodeList.Count > 0)
            {
                return (XmlElement)xmlNodeList[0];
            }

            return null;
        }

        /// <summary>
        /// null means the element is absent, while "" means it is present but empty.
        /// </summary>
        private string GetElementInnerText(XmlElement parent, string elementName)
        {
            XmlElement xmlElement = GetElement(parent, elementName);

            if (xmlElement == null)
            {
                return null;
            }

            return xmlElement.InnerText;
        }
    }

}

/*
 * ReceiverInformation models the receiverInformation element: user details, a raw
 * holder-information node, server-side and general parameter dictionaries, certificate and plugin
 * data dictionaries, generic signing plugin entries, a disclaimer flag and data providers.
 * FromXElement fills these from XML and AppendToDocument writes them back, with OutputDefinition
 * deciding by role which sections appear. Reading and writing both run the expiry cleanup, which
 * deletes certificate and one-time-password keys from the two parameter dictionaries once the
 * stored certificate expiry has passed, so writing can change the object itself. The remaining
 * helpers flatten parts of the data into key/value lists for the push plugin, for display and for
 * logging.
 */
using quatevio.Plugin.GenericSigning.Types.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    public class ReceiverInformation : ConfigElement
    {
        public const string XmlRoot = "receiverInformation";
        public const string XmlSwissComCertificateData = "swissComCertificateData";
        public const string XmlATrustCertificateData = "aTrustCertificateData";
        public const string XmlTransactionCodePushPluginData = "transactionCodePushPluginData";
        private const string XmlServerSideAdditionalParameters = "serverParameters";

        public const string XmlShowQuatevioDisposableDisclaimer = "showQuatevioDisposableDisclaimer";
        
        public const string XmlBankIdPluginData = "bankIdPluginData";

        public const string XmlDataProviders = "dataProviders";

        public UserInformation UserInformation { get; set; }

        /// <summary>
        /// Written only for manager output, under serverParameters, as param elements keyed by
        /// their name attribute.
        /// </summary>
        public Dictionary<string, string> ServerSideAdditionalParameters { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AdditionalParameters { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> SwissComCertificateData { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> ATrustCertificateData { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> TransactionCodePushPluginData { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> BankIdPluginData { get; set; } = new Dictionary<string, string>();

        public List<GenericSigningPluginData> GenericSigningPluginDataList { get; set; } = new List<GenericSigningPluginData>();

        /// <summary>
        /// Kept as the raw element and written back unchanged with WriteTo, only when the output is
        /// for a manager or creator.
        /// </summary>
        public XElement HolderInformationNode { get; set; }

        /// <summary>
        /// Unlike the dictionaries, this stays null unless a dataProviders element was read, so
        /// callers check for null first.
        /// </summary>
        public List<DataProvider> DataProviders { get; set; }

        public bool ShowQuatevioDisposableDisclaimer { get; set; }

        /// <summary>
        /// Writes name and value in the form param with a name attribute and the value as text,
        /// which is the shape FromXElement reads back through the "…/param" XPath selections.
        /// </summary>
        private void AppendParamValue(XmlWriter writer, string name, string value)
        {
            writer.WriteStartElement("param");
            writer.WriteAttributeString("name", name);
            writer.WriteString(value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Lists each non-blank FirstName, LastName and EMail first, then every
        /// TransactionCodePushPluginData entry. Because the result is a list, a push data key such
        /// as "FirstName" appears next to the user's first name rather than replacing it.
        /// </summary>
        public List<KeyValuePair<string, string>> GetAdditionInformationForPushPlugin()
        {
            var result = new List<KeyValuePair<string, string>>();
            if (UserInformation != null)
            {
                if (!string.IsNullOrWhiteSpace(UserInformation.FirstName))
                {
                    result.Add(new KeyValuePair<string, string>("FirstName", UserInformation.FirstName));
                }

                if (!string.IsNullOrWhiteSpace(UserInformation.LastName))
                {
                    result.Add(new KeyValuePair<string, string>("LastName", UserInformation.LastName));
                }

                if (!string.IsNullOrWhiteSpace(UserInformation.EMail))
                {
                    result.Add(new KeyValuePair<string, string>("EMail", UserInformation.EMail));
                }
            }

            if (TransactionCodePushPluginData != null)
            {
                result.AddRange(TransactionCodePushPluginData);
            }

            return result;
        }

        /// <summary>
        /// Acts only when additionalInformation has the expiry key. The value is parsed with
        /// XmlConvert in UTC mode, and an unparseable value throws FormatException. An expiry
        /// earlier than the current UTC time clears both dictionaries; an expiry equal to or later
        /// than now leaves them unchanged.
        /// </summary>
        public static void CleanupDictionariesForExpiryDate(Dictionary<string, string> serverSideDictionary, Dictionary<string, string> additionalInformation)
        {
            if (additionalInformation.ContainsKey("trRsDcNamCertificateExpiryDate"))
            {
                DateTime expiryDate = XmlConvert.ToDateTime(additionalInformation["trRsDcNamCertificateExpiryDate"], XmlDateTimeSerializationMode.Utc);
                if (expiryDate < DateTime.UtcNow)
                {
                    CleanupDictionariesAfterReceiverInfoUpdate(serverSideDictionary, additionalInformation);
                }
            }
        }

        /// <summary>
        /// Dictionary.Remove does nothing for absent keys, so repeated calls are harmless. Because
        /// the expiry key is removed as well, later expiry checks find nothing to act on.
        /// </summary>
        public static void CleanupDictionariesAfterReceiverInfoUpdate(Dictionary<string, string> serverSideDictionary, Dictionary<string, string> additionalInformation)
        {
            serverSideDictionary.Remove("trRsDcNamOtp");
            serverSideDictionary.Remove("password");
            serverSideDictionary.Remove("trRsDcNamRequestId");
            serverSideDictionary.Remove("trRsNamRemoteDeviceId");
            serverSideDictionary.Remove("trRsDcNamOtpId");

            additionalInformation.Remove("trRsDcNamCertificateExpiryDate");
            additionalInformation.Remove("trRsNamRemoteDeviceId");
            additionalInformation.Remove("trRsDcNamOtpId");
            additionalInformation.Remove("trRsDcNamIsIssued");
            additionalInformation.Remove("CertificateThumbPrint");
            additionalInformation.Remove("Base64EncodedCertificate");
        }

        /// <summary>
        /// Runs the static expiry check on this instance's own two dictionaries.
        /// </summary>
        public void CleanupDictionariesForExpiryDate()
        {
            CleanupDictionariesForExpiryDate(ServerSideAdditionalParameters, AdditionalParameters);
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information about the recipient of the document");
            }

            writer.WriteStartElement(XmlRoot);

            // User details come first inside the element; a null UserInformation is simply left
            // out.
            UserInformation?.AppendToDocument(writer, outputDefinition);

            if (outputDefinition.IsManagerOrCreator)
            {
                HolderInformationNode?.WriteTo(writer);
            }

            // Runs before anything from the dictionaries is written, so expired credential entries
            // are left out of the output and also removed from this object for good.
            CleanupDictionariesForExpiryDate(ServerSideAdditionalParameters, AdditionalParameters);

            // Server-only parameters go out only for manager output and only when at least one
            // exists.
            if (outputDefinition.IsManager && ServerSideAdditionalParameters.Count > 0)
            {
                writer.WriteStartElement(XmlServerSideAdditionalParameters);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("ServerSideAdditionalParameters are only used server side, can be used as input on workstep creation");
                }

                foreach (var entry in ServerSideAdditionalParameters)
                {
                    AppendParamValue(writer, entry.Key, entry.Value);
                }

                writer.WriteEndElement();
            }

            // Certificate data and push plugin data are written only for manager or creator
            // output.
            if (outputDefinition.IsManagerOrCreator)
            {
                if (SwissComCertificateData.Any())
                {
                    writer.WriteStartElement(XmlSwissComCertificateData);
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("SwissComCertificateData required for requesting OnDemandCertificates via the SwissCom AIS Service");
                    }

                    foreach (var entry in SwissComCertificateData)
                    {
                        // Keys are used as element names, which matches the reader's use of
                        // Name.LocalName, so keys must be valid XML names.
                        writer.WriteElementString(entry.Key, entry.Value);
                    }
                    writer.WriteEndElement();
                }

                if (ATrustCertificateData.Any())
                {
                    writer.WriteStartElement(XmlATrustCertificateData);
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("Used to prefill the phone number for A-Trust Handysignatur");
                    }

                    foreach (var entry in ATrustCertificateData)
                    {
                        writer.WriteElementString(entry.Key, entry.Value);
                    }
                    writer.WriteEndElement();
                }

                // Unlike the certificate sections, push plugin data is written as param elements
                // and read back by the name attribute of each child.
                if (TransactionCodePushPluginData.Count > 0)
                {
                    writer.WriteStartElement(XmlTransactionCodePushPluginData);
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("TransactionCodePushPluginData are sent as additional information to TransactionCodePushPlugin's method 'Push'");
                    }
                    foreach (var entry in TransactionCodePushPluginData)
                    {
                        AppendParamValue(writer, entry.Key, entry.Value);
                    }

                    writer.WriteEndElement();
                }
            }

            // BankId data is written for every role whenever there is any.
            if (BankIdPluginData.Any())
            {
                writer.WriteStartElement(XmlBankIdPluginData);
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Information sent to BankId for BankId signature");
                }

                foreach (var entry in BankIdPluginData)
                {
                    writer.WriteElementString(entry.Key, entry.Value);
                }
                writer.WriteEndElement();
            }

            // Each plugin entry writes its own element directly under receiverInformation, in list
            // order, with no role check.
            foreach(var genericSigningPluginData in GenericSigningPluginDataList)
            {
                genericSigningPluginData.AppendToDocument(writer, outputDefinition);
            }

            // General parameters are written for every role when any exist.
            if (AdditionalParameters.Count > 0)
            {
                writer.WriteStartElement("parameters");
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("parameters can be used as input on workstep creation");
                }
                foreach (var entry in AdditionalParameters)
                {
                    AppendParamValue(writer, entry.Key, entry.Value);
                }
                writer.WriteEndElement();
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines, if the disclaimer for Quatevio disposable certificates should be shown.");
            }
            // The flag is always written, even when false, so the output states it explicitly.
            WorkstepConfigurationParser.WriteElement(writer, XmlShowQuatevioDisposableDisclaimer, ShowQuatevioDisposableDisclaimer);

            // The dataProviders wrapper is left out when the list is null or empty.
            if (DataProviders != null && DataProviders.Any())
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Defines one or more dataProvider for receiverInformation");
                }
                writer.WriteStartElement(XmlDataProviders);
                foreach (var dataProvider in DataProviders)
                {
                    dataProvider.AppendToDocument(writer, outputDefinition);
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// A null root gives null. Every other section is optional, and missing ones leave their
        /// dictionary or list empty.
        /// </summary>
        public static ReceiverInformation FromXElement(XElement root)
        {
            if (root is null)
            {
                return null;
            }

            var result = new ReceiverInformation
            {
                UserInformation = UserInformation.FromXElement(root.Element("userInformation")),
                HolderInformationNode = root.Element("trRsDcNamHolderInformation")
            };

            // Each param child of serverParameters becomes an entry keyed by its name attribute;
            // Dictionary.Add throws when two params share a name.
            var serverSideParameters = root.XPathSelectElements("serverParameters/param");
            foreach (var serverSideParameter in serverSideParameters)
            {
                result.ServerSideAdditionalParameters.Add(WorkstepConfigurationParser.GetAttributeValue(serverSideParameter, "name"), serverSideParameter.Value);
            }

            var additionalParameters = root.XPathSelectElements("parameters/param");
            foreach (var serverSideParameter in additionalParameters)
            {
                result.AdditionalParameters.Add(WorkstepConfigurationParser.GetAttributeValue(serverSideParameter, "name"), serverSideParameter.Value);
            }

            var swissComCertificateDataElement = root.Element(XmlSwissComCertificateData);
            if (swissComCertificateDataElement != null)
            {
                foreach (var dataFieldElements in swissComCertificateDataElement.Elements())
                {
                    result.SwissComCertificateData.Add(dataFieldElements.Name.LocalName, dataFieldElements.Value);
                }
            }

            var aTrustCertificateData = root.Element(XmlATrustCertificateData);
            if (aTrustCertificateData != null)
            {
                foreach (var dataFieldElements in aTrustCertificateData.Elements())
                {
                    result.ATrustCertificateData.Add(dataFieldElements.Name.LocalName, dataFieldElements.Value);
                }
            }

            var bankIdPluginDataElement = root.Element(XmlBankIdPluginData);
            if (bankIdPluginDataElement != null)
            {
                foreach (var dataFieldElements in bankIdPluginDataElement.Elements())
                {
                    result.BankIdPluginData.Add(dataFieldElements.Name.LocalName, dataFieldElements.Value);
                }
            }

            var transactionCodePushPluginData = root.Element(XmlTransactionCodePushPluginData);
            if (transactionCodePushPluginData != null)
            {
                foreach (var dataFieldElements in transactionCodePushPluginData.Elements())
                {
                    // The key comes from each child's name attribute, whatever the child element
                    // is called, which mirrors the param elements AppendToDocument writes.
                    result.TransactionCodePushPluginData.Add(WorkstepConfigurationParser.GetAttributeValue(dataFieldElements, "name"), dataFieldElements.Value);
                }
            }

            // Every genericSigningPluginData element directly under the root is read, in document
            // order.
            var xmlGenericSigningPluginData = root.Elements(GenericSigningPluginData.XmlRoot);
            foreach (var element in xmlGenericSigningPluginData)
            {
                result.GenericSigningPluginDataList.Add(GenericSigningPluginData.FromXElement(element));
            }
            // Runs only after both parameter dictionaries are filled, so an expired certificate's
            // credential data is dropped as soon as the XML is loaded.
            CleanupDictionariesForExpiryDate(result.ServerSideAdditionalParameters, result.AdditionalParameters);

            // false is passed as the default for when the element is missing.
            result.ShowQuatevioDisposableDisclaimer = WorkstepConfigurationParser.GetBoolValue(root.Element(XmlShowQuatevioDisposableDisclaimer), false);

            var dataProvidersElement = root.Element(XmlDataProviders);
            if (dataProvidersElement != null)
            {
                // Each dataProvider child is parsed in turn, and an exception from any one of them
                // ends the whole read.
                result.DataProviders =
                    dataProvidersElement.Elements("dataProvider").Select(DataProvider.FromXElement).ToList();
            }

            return result;
        }

        /// <summary>
        /// The name entry joins the two names with a space, e.g. FirstName "Ann" and LastName null
        /// give "Ann ". The labels end in a colon with no space, unlike SenderInformation's labels.
        /// </summary>
        public IList<KeyValuePair<string, string>> AsList()
        {
            List<KeyValuePair<string, string>> infoItems = new List<KeyValuePair<string, string>>
            {
                { new KeyValuePair<string, string>( "Name:", $"{UserInformation.FirstName} {UserInformation.LastName}" )},
                { new KeyValuePair<string, string>( "EMail:", $"{UserInformation.EMail}") }
            };
            return infoItems;
        }

        /// <summary>
        /// The result has the form "Receiver {names - email} {holder}". With neither part set it is
        /// "Receiver" followed by two spaces. HolderInformationNode.Value joins the text of all
        /// descendant nodes.
        /// </summary>
        public string ToLogInfo()
        {
            var eMail = "";
            var holderInformation = "";
            if (UserInformation != null)
            {
                eMail = $"{UserInformation?.FirstName} {UserInformation?.LastName} - {UserInformation?.EMail}";
            }
            if (HolderInformationNode != null)
            {
                holderInformation = $" with HolderInformation ={HolderInformationNode.Value}";
            }

            return $"Receiver {eMail} {holderInformation}";
        }

        /// <summary>
        /// Takes the first entry whose PluginId equals the argument by case-sensitive string.Equals
        /// and returns null when there is none. The returned dictionary is the stored one, so
        /// changes to it change this object.
        /// </summary>
        public Dictionary<string, string> GetSenderDataFields(string genericSigningPluginId)
        {
            var genericSigningPluginData = GenericSigningPluginDataList?.FirstOrDefault(g => g.PluginId.Equals(genericSigningPluginId));
            return genericSigningPluginData?.SenderDataFields;
        }
    }
}

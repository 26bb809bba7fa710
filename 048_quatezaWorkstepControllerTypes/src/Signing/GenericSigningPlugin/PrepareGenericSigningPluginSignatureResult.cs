/*
 * Converts the result of preparing a generic signing plugin signature between an XElement tree and
 * XmlWriter output. FromXElement looks up child elements by the property names, builds nested
 * SignerDataField objects and a string array of checkbox labels, and returns a new instance.
 * AppendToDocument writes those properties back in a fixed order and adds XML comments only when
 * outputDefinition.AddXmlComments is set. Several elements are written only under conditions, so a
 * write-then-parse round trip can change values: for example, a LanguageCode set while ConsentText
 * is blank is not written and parses back as string.Empty.
 */
namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Quatevio.Plugin.GenericSigning.Types.Common;
    using quatevio.Utility;
    using DataFields = quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields;
    using Enums = quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Enums;
    
    /// <summary>
    /// Represents the result of the configuration operation.
    /// </summary>
    public class PrepareGenericSigningPluginSignatureResult : ConfigElement
    {
        /// <summary>
        /// XML root element
        /// </summary>
        public const string XmlRoot = "PrepareGenericSigningPluginSignatureResult";

        /// <summary>
        /// URL where the user must be redirected to. May be null.
        /// </summary>
        public string RedirectUrl { get; set; }
        
        /// <summary>
        /// The client authentication session id
        /// </summary>
        public string TransactionId { get; set; }
        
        /// <summary>
        /// Next action
        /// </summary>
        public Enums.NextAction NextAction { get; set; }

        /// <summary>
        /// All the DataFields required for the signing process
        /// </summary>
        public List<DataFields.SignerDataField> DataFields { get; set; }
        
        /// <summary>
        /// The label of the button that starts the signing process
        /// </summary>
        public string LocalizedPrimaryButtonText { get; set; }
        
        /// <summary>
        /// The title of the signing process
        /// </summary>
        public string LocalizedTitle { get; set; }
        
        /// <summary>
        /// The subtitle of the signing process
        /// </summary>
        public string LocalizedSubtitle { get; set; }
        
        /// <summary>
        /// The label that is iinserted in a dialog that is shown during the signing process
        /// </summary>
        public string LocalizedWaitingForSuccessAuthenticationMessage { get; set; }
        
        /// <summary>
        /// Authentication expiration timestamp
        /// </summary>
        public DateTime? TransactionExpiration { get; set; }
        
        /// <summary>
        /// Signature result image
        /// </summary>
        public string SignatureImage { get; set; }
        
        /// <summary>
        /// Identification polling interval in seconds
        /// </summary>
        public string ClientPollingIntervalInSeconds { get; set; }

        /// <summary>
        /// The text that the signer must consent to before signing
        /// </summary>
        public string ConsentText { get; set; }

        /// <summary>
        /// The title for the acceptance checkboxes
        /// </summary>
        public string AcceptanceCheckBoxesTitle { get; set; }

        /// <summary>
        /// The labels of the acceptance checkboxes
        /// </summary>
        public string[] AcceptanceCheckBoxLabels { get; set; }

        /// <summary>
        /// The language code that is used for localization
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// Parses an <see cref="PrepareGenericSigningPluginSignatureResult"/> from an <see cref="XElement"/> that
        /// is usually read from an configuration XML file.
        /// </summary>
        /// <param name="root">The root configuration node that must have an local name
        /// equals to "<see cref="XmlRoot"/>"</param>
        /// <returns></returns>
        public static PrepareGenericSigningPluginSignatureResult FromXElement(XElement root)
        {
            // A null root yields null rather than an exception, so callers must check the result.
            if (root == null)
            {
                return null;
            }

            // Only the local name is compared, so a root in any XML namespace is accepted as long
            // as its local name matches XmlRoot.
            if (!root.Name.LocalName.Equals(XmlRoot))
            {
                return null;
            }

            // The TryParse result is ignored: when the text is null or names no enum member,
            // nextAction keeps default(NextAction), the member with value 0. Numeric text such as
            // "7" also parses, even if no member has that value.
            Enum.TryParse<Enums.NextAction>(XmlUtils.GetValue(root, nameof(NextAction), false), out var nextAction);

            // The list is created before the check, so DataFields is never null after parsing;
            // with no DataFields element it is just empty.
            var dataFields = new List<DataFields.SignerDataField>();
            var dataFieldsElement = root.Element(nameof(DataFields));
            if (dataFieldsElement != null
                && dataFieldsElement.HasElements)
            {
                // Only children named SignerDataField.XmlRoot are read, and any other child
                // element inside DataFields is ignored.
                var dataFieldsXElements = dataFieldsElement.Elements(Types.DataFields.SignerDataField.XmlRoot);
                // Each matching child is handed to the SignerDataField constructor, which does its
                // own parsing.
                dataFields.AddRange(dataFieldsXElements.Select(p => new DataFields.SignerDataField(p)));
            }
            
            // Stays null when the element is absent, which matches AppendToDocument skipping the
            // element for a null TransactionExpiration.
            DateTime? expirationDate = null;
            var expirationDateElement = root.Element(nameof(TransactionExpiration));
            if (expirationDateElement != null)
            {
                // Called with root and the child name, not with the child element found above;
                // that element only decides whether to read at all.
                expirationDate = XmlUtils.GetDateTimeValue(root, nameof(TransactionExpiration));
            }

            // The null-conditional operator keeps a missing AcceptanceCheckBoxLabels element from
            // throwing; acceptanceCheckBoxes is then null and the list stays empty.
            var acceptanceCheckBoxesLabelsElement = root.Element(nameof(AcceptanceCheckBoxLabels));
            var acceptanceCheckBoxes = acceptanceCheckBoxesLabelsElement?.Elements(nameof(CustomStringValue));
            var acceptanceCheckBoxLabels = new List<string>();
            if (acceptanceCheckBoxes != null)
            {
                // Only children named CustomStringValue are taken, in document order. Each one's
                // Value is its concatenated text, so an empty element gives an empty string, not a
                // skipped entry.
                acceptanceCheckBoxLabels.AddRange(acceptanceCheckBoxes.Select(p => p.Value));
            }

            // All string properties except the ones parsed above are read with string.Empty as the
            // default passed to XmlUtils.GetValue.
            var instance = new PrepareGenericSigningPluginSignatureResult()
            {
                RedirectUrl = XmlUtils.GetValue(root, nameof(RedirectUrl), string.Empty),
                TransactionId = XmlUtils.GetValue(root, nameof(TransactionId), string.Empty),
                NextAction = nextAction,
                DataFields = dataFields,
                LocalizedPrimaryButtonText = XmlUtils.GetValue(root, nameof(LocalizedPrimaryButtonText), string.Empty),
                LocalizedTitle = XmlUtils.GetValue(root, nameof(LocalizedTitle), string.Empty),
                LocalizedSubtitle = XmlUtils.GetValue(root, nameof(LocalizedSubtitle), string.Empty),
                LocalizedWaitingForSuccessAuthenticationMessage = XmlUtils.GetValue(root, nameof(LocalizedWaitingForSuccessAuthenticationMessage), string.Empty),
                TransactionExpiration = expirationDate,
                SignatureImage = XmlUtils.GetValue(root, nameof(SignatureImage), string.Empty),
                ClientPollingIntervalInSeconds = XmlUtils.GetValue(root, nameof(ClientPollingIntervalInSeconds), string.Empty),
                ConsentText = XmlUtils.GetValue(root, nameof(ConsentText), string.Empty),
                LanguageCode = XmlUtils.GetValue(root, nameof(LanguageCode), string.Empty),
                AcceptanceCheckBoxesTitle = XmlUtils.GetValue(root, nameof(AcceptanceCheckBoxesTitle), string.Empty),
                AcceptanceCheckBoxLabels = acceptanceCheckBoxLabels.ToArray()
            };
            
            return instance;
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Everything written below is nested inside this element until the matching
            // WriteEndElement at the end.
            writer.WriteStartElement(XmlRoot);

            // RedirectUrl is left out when null, empty or whitespace. FromXElement then supplies
            // string.Empty, so a null RedirectUrl comes back as an empty string.
            if (!string.IsNullOrWhiteSpace(RedirectUrl))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("URL where the user must be redirected to to finish the signing process.");
                }

                XmlUtils.WriteElement(writer, nameof(RedirectUrl), RedirectUrl);
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The transaction id of a previously started transaction.");
            }

            // Unlike RedirectUrl, TransactionId is written without any check on its value.
            XmlUtils.WriteElement(writer, nameof(TransactionId), TransactionId);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Indicates the following actions");
            }

            // The enum is written by member name, which is one of the forms TryParse reads back.
            // For a value with no defined member, Enum.GetName returns null.
            XmlUtils.WriteElement(writer, nameof(NextAction), Enum.GetName(typeof(Enums.NextAction), NextAction));

            // A null or empty list writes no DataFields wrapper. Either way the parser then
            // produces an empty list, so null does not survive a round trip.
            if (DataFields?.Count > 0)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("All the DataFields required for the signing process");
                }

                writer.WriteStartElement(nameof(DataFields));
                foreach (var dataField in DataFields)
                {
                    // Each field serializes itself through AppendToXmlWriter, which gets no
                    // outputDefinition, so no comment setting applies inside the fields.
                    dataField.AppendToXmlWriter(writer);
                }

                writer.WriteEndElement();
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The label of the button that starts the signing process");
            }

            XmlUtils.WriteElement(writer, nameof(LocalizedPrimaryButtonText), LocalizedPrimaryButtonText);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The title of the signing process");
            }

            XmlUtils.WriteElement(writer, nameof(LocalizedTitle), LocalizedTitle);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The subtitle of the signing process");
            }

            XmlUtils.WriteElement(writer, nameof(LocalizedSubtitle), LocalizedSubtitle);

            // The waiting message is written only when it has non-whitespace text, as with
            // RedirectUrl.
            if (!string.IsNullOrWhiteSpace(LocalizedWaitingForSuccessAuthenticationMessage))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The label that is iinserted in a dialog that is shown during the signing process");
                }

                XmlUtils.WriteElement(writer, nameof(LocalizedWaitingForSuccessAuthenticationMessage), LocalizedWaitingForSuccessAuthenticationMessage);
            }

            // With no value the element is skipped, and FromXElement leaves TransactionExpiration
            // null because it finds no element.
            if (TransactionExpiration != null)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Authentication expiration timestamp");
                }

                // .Value passes the DateTime itself; the text format comes from
                // XmlUtils.WriteElement and must be one that XmlUtils.GetDateTimeValue can read
                // back.
                XmlUtils.WriteElement(writer, nameof(TransactionExpiration), TransactionExpiration.Value);
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Signature result image");
            }

            // SignatureImage and ClientPollingIntervalInSeconds are always written as strings; the
            // polling interval is not checked to be numeric in either direction.
            XmlUtils.WriteElement(writer, nameof(SignatureImage), SignatureImage);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Identification polling interval in seconds");
            }

            XmlUtils.WriteElement(writer, nameof(ClientPollingIntervalInSeconds), ClientPollingIntervalInSeconds);

            // ConsentText gates LanguageCode, AcceptanceCheckBoxesTitle and the checkbox labels
            // too. With blank consent text none of them are written, even when they hold values.
            if (!string.IsNullOrWhiteSpace(ConsentText))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The text that the signer must consent to before signing");
                }

                XmlUtils.WriteElement(writer, nameof(ConsentText), ConsentText);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The language code that is used for localization");
                }

                // The language code is written with no blank check, so once consent text is
                // present an empty LanguageCode still produces an element.
                XmlUtils.WriteElement(writer, nameof(LanguageCode), LanguageCode);

                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("The title for the acceptance checkboxes");
                }

                XmlUtils.WriteElement(writer, nameof(AcceptanceCheckBoxesTitle), AcceptanceCheckBoxesTitle);

                // The labels wrapper is written only for a non-null array with at least one entry.
                // A null array then parses back as an empty array.
                if (AcceptanceCheckBoxLabels?.Length > 0)
                {
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("The labels of the acceptance checkboxes");
                    }

                    writer.WriteStartElement(nameof(AcceptanceCheckBoxLabels));

                    foreach (var checkboxLabel in AcceptanceCheckBoxLabels)
                    {
                        // Each label becomes a CustomStringValue child, the element name
                        // FromXElement reads, so label order is kept on the way back.
                        XmlUtils.WriteElement(writer, nameof(CustomStringValue), checkboxLabel);
                    }

                    writer.WriteEndElement();
                }
            }
            
            // Closes the XmlRoot element opened at the start of the method; each WriteStartElement
            // above has already been closed.
            writer.WriteEndElement();
        }
    }
}

namespace quatevio.Plugin.GenericSigning.Types.v1.Types.DataFields
{
    using System.Xml;

    /// <summary>
    /// SenderDataFields which are retrieved from other components
    /// </summary>
    public enum PredefinedSenderDataField
    {
        /// <summary>
        /// Recipient Email
        /// </summary>
        RecipientEmail = 1,

        /// <summary>
        /// Recipient First Name
        /// </summary>
        RecipientFirstName = 2,

        /// <summary>
        /// Recipient Last Name
        /// </summary>
        RecipientLastName = 3
    }

    internal static class PredefinedSenderDataFieldExtension
    {
        public static void AppendToXmlWriter(this PredefinedSenderDataField predefinedSenderDataField, XmlWriter writer)
        {
            writer.WriteStartElement("PredefinedSenderDataField");
            // The name is written lowercase, such as "recipientfirstname", which is why the reader
            // parses it case-insensitively.
            writer.WriteAttributeString("type", predefinedSenderDataField.ToString().ToLowerInvariant());
            writer.WriteEndElement();
        }
    }
}

namespace quatevio.Plugin.GenericSigning.Types.v1.Types
{
    using quatevio.Plugin.GenericSigning.Types.Common;
    using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Information about an Error
    /// </summary>
    public class ErrorInfo : XmlElement
    {
        /// <summary>
        /// String which depends on the plugin / service called
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Reference to TransactionData Field
        /// </summary>
        public string DataFieldKey { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ErrorInfo()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="root">Xml Element</param>
        public ErrorInfo(XElement root)
        {
            // A null element leaves all three properties null rather than empty, so callers must
            // handle both states.
            if (root == null)
            {
                return;
            }

            // A missing child element yields an empty string, so a partially filled error element
            // still loads without throwing.
            ErrorCode = XmlUtils.GetValue(root, "ErrorCode", "");
            ErrorMessage = XmlUtils.GetValue(root, "ErrorMessage", "");
            DataFieldKey = XmlUtils.GetValue(root, "DataFieldKey", "");
        }

        /// <inheritdoc />
        public override void AppendToXmlWriter(XmlWriter writer)
        {
            // The element and child names must match the names read in the XElement constructor,
            // or a written error cannot be read back.
            writer.WriteStartElement("ErrorInfo");

            XmlUtils.WriteElement(writer, "ErrorCode", ErrorCode);
            XmlUtils.WriteElement(writer, "ErrorMessage", ErrorMessage);
            XmlUtils.WriteElement(writer, "DataFieldKey", DataFieldKey);

            writer.WriteEndElement();
        }
    }
}

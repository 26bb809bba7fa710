/*
 * Carries an error code, a message and the key of the data field the error concerns, each read
 * from and written as a child element of ErrorInfo.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;

namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types
{
    public class ErrorInfo : quatevio.Plugin.GenericSigning.Types.Common.XmlElement
    {
        public ErrorInfo() { }

        public ErrorInfo(XElement root)
        {
            if (root == null)
            {
                return;
            }

            // string.Empty is passed as the fallback for each value. The parameterless constructor
            // and a null root leave all three properties null instead.
            ErrorCode = XmlUtils.GetValue(root, "ErrorCode", string.Empty);
            ErrorMessage = XmlUtils.GetValue(root, "ErrorMessage", string.Empty);
            DataFieldKey = XmlUtils.GetValue(root, "DataFieldKey", string.Empty);
        }

        public string ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public string DataFieldKey { get; set; }

        public override void AppendToXmlWriter(XmlWriter writer)
        {
            writer.WriteStartElement("ErrorInfo");
            XmlUtils.WriteElement(writer, "ErrorCode", ErrorCode);
            XmlUtils.WriteElement(writer, "ErrorMessage", ErrorMessage);
            XmlUtils.WriteElement(writer, "DataFieldKey", DataFieldKey);
            writer.WriteEndElement();
        }
    }
}

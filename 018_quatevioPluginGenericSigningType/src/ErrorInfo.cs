/*
 * Carries an error code, a message and a data field key, read from and written to ErrorCode,
 * ErrorMessage and DataFieldKey children of an ErrorInfo element. Missing children are read with
 * an empty-string fallback, and all three children are written every time, so a parsed object
 * round-trips even when its values are empty.
 */
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using XmlElement = quatevio.Plugin.GenericSigning.Types.Common.XmlElement;

namespace quatevio.Plugin.GenericSigning.Types.v3.Types
{
    public class ErrorInfo : XmlElement
    {
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string DataFieldKey { get; set; }


        public ErrorInfo()
        {
        }

        public ErrorInfo(XElement root)
        {
            if (root == null)
            {
                return;
            }

            ErrorCode = XmlUtils.GetValue(root, "ErrorCode", "");
            ErrorMessage = XmlUtils.GetValue(root, "ErrorMessage", "");
            DataFieldKey = XmlUtils.GetValue(root, "DataFieldKey", "");
        }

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

/*
 * Holds an id and a UTC expiry time for a payload, and converts them to and from XML attributes on
 * a single element. FromXmlString and FromXElement are the entry points: blank text or a null
 * element yields null. Any exception raised while building the object from the element is rethrown
 * as a WorkstepConfigurationException, with the original as its inner exception.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Comment;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
    public class PayloadInformation : ConfigElement
    {
        #region Constants

        public const string XmlRoot = "payloadInformation";

        #endregion

        #region Constructors

        public PayloadInformation()
        {
        }

        protected PayloadInformation(XElement root) : this()
        {
            Id = root.GetAttributeValue(Generic.XmlAttributeId);
            // XmlConvert in Utc mode converts a time written with an offset to UTC, so
            // ExpirationDateTimeUtc ends up holding UTC.
            ExpirationDateTimeUtc = XmlConvert.ToDateTime(root.GetAttributeValue(PayLoadConfiguration.Xml.ExpirationDateTimeUtc), XmlDateTimeSerializationMode.Utc);
        }

        #endregion

        #region Properties

        public string Id { get; set; }
        public DateTime ExpirationDateTimeUtc { get; set; }

        #endregion

        #region Overrides

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(PayLoadConfiguration.Xml.Root);

            writer.WriteAttributeString(Generic.XmlAttributeId, Id);
            // Utc mode writes the value in UTC form, so reading it back through the constructor
            // gives the same instant.
            writer.WriteAttributeString(PayLoadConfiguration.Xml.ExpirationDateTimeUtc, XmlConvert.ToString(ExpirationDateTimeUtc, XmlDateTimeSerializationMode.Utc));

            writer.WriteEndElement();
        }

        #endregion

        #region Static methods

        public static PayloadInformation FromXmlString(string configuration)
        {
            // XElement.Parse runs before FromXElement and outside its try block, so malformed text
            // surfaces as an XmlException rather than a WorkstepConfigurationException.
            return string.IsNullOrWhiteSpace(configuration)
                ? null
                : FromXElement(XElement.Parse(configuration));
        }

        public static PayloadInformation FromXElement(XElement xElement)
        {
            if (xElement == null)
            {
                return null;
            }

            try
            {
                return new PayloadInformation(xElement);
            }
            catch (Exception exception)
            {
                throw new WorkstepConfigurationException(WscTypesExceptionLogMessage.InvalidConfigurationProvided("PayloadInformation"), exception);
            }
        }

        #endregion
    }
}

/*
 * Holds a generic parameter list plus an optional expiry time in UTC, under a
 * SendTransactionCodeInformation element. DateTime.MaxValue stands for no expiry throughout. The
 * public constructor starts with it, the XML constructor falls back to it when the
 * expirationDateTimeUtc attribute is missing, and AppendToDocument writes the attribute only when
 * the value is earlier. So an instance without an expiry writes no attribute and reads back with
 * MaxValue again. FromXElement is the way to read one and gives null for a null element.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Quatevio.Ssp.Common.Log;
using Quatevio.Ssp.Common.QuatevioException;

namespace quateza.WorkstepController.Types
{
    public class SendTransactionCodeInformation : AbstractGenericParameterList
    {
        public const string XmlRoot = "SendTransactionCodeInformation";

        public SendTransactionCodeInformation()
        {
            // MaxValue means no expiry; AppendToDocument omits the attribute for this value.
            ExpirationDateTimeUtc = DateTime.MaxValue;
        }

        private SendTransactionCodeInformation(XElement root)
            : base(root)
        {
            // A missing attribute gives the same MaxValue as the public constructor, so both ways
            // of creating an instance agree on what no expiry means.
            ExpirationDateTimeUtc = XmlUtils.GetAttributeDateTimeValue(root, "expirationDateTimeUtc", DateTime.MaxValue);
        }

        public DateTime ExpirationDateTimeUtc { get; set; }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (writer == null)
            {
                throw new QuatevioArgumentNullException(nameof(writer), CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(writer)));
            }

            writer.WriteStartElement("SendTransactionCodeInformation");
            // Only a real expiry is written; the value MaxValue is left out.
            if (ExpirationDateTimeUtc < DateTime.MaxValue)
            {
                // Must come before the base call below, because XmlWriter accepts attributes only
                // before the element's child content.
                XmlUtils.WriteDateTimeAttribute(writer, "expirationDateTimeUtc", ExpirationDateTimeUtc);
            }

            base.AppendToDocument(writer, outputDefinition);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates a new <see cref="SendTransactionCodeInformation"/> from the xml element.
        /// </summary>
        /// <param name="root">The xml element.</param>
        /// <returns>The created <see cref="SendTransactionCodeInformation"/>.</returns>
        public static SendTransactionCodeInformation FromXElement(XElement root)
        {
            return root == null
                ? default
                : new SendTransactionCodeInformation(root);
        }
    }
}

/*
 * Extends a generic parameter list with an optional UTC expiration time and converts both to and
 * from an XmlRoot element. DateTime.MaxValue means no expiration: the attribute is written only
 * for earlier times, and a missing attribute reads back as MaxValue, so an unset expiry survives a
 * round trip.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Quatevio.Ssp.Common.QuatevioException;
using Quatevio.Ssp.Common.Log;


namespace quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods
{
    public class PrepareAuthenticationInformation : AbstractGenericParameterList
    {
        public const string XmlRoot = "PrepareAuthenticationInformation";
        private DateTime expirationDateTimeUtc;

        public PrepareAuthenticationInformation()
        {
            ExpirationDateTimeUtc = DateTime.MaxValue;
        }

        /// <summary>
        /// The base constructor reads the generic parameters from the same root before the expiry
        /// attribute is read.
        /// </summary>
        private PrepareAuthenticationInformation(XElement root) : base(root)
        {
            ExpirationDateTimeUtc = XmlUtils.GetAttributeDateTimeValue(root, "expirationDateTimeUtc",
                DateTime.MaxValue);
        }

        public DateTime ExpirationDateTimeUtc
        {
            get => expirationDateTimeUtc;
            set => expirationDateTimeUtc = value;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // Unlike several sibling elements, a null writer here throws instead of being ignored.
            if (writer == null)
            {
                throw new QuatevioArgumentNullException(nameof(writer),
                    CommonExceptionLogMessage.ArgumentMustNotBeNullOrEmpty(nameof(writer)));
            }

            writer.WriteStartElement(XmlRoot);

            if (ExpirationDateTimeUtc < DateTime.MaxValue)
            {
                XmlUtils.WriteDateTimeAttribute(writer, "expirationDateTimeUtc", ExpirationDateTimeUtc);
            }

            // The base parameters are written after the attribute because attributes must precede
            // child content in an XmlWriter.
            base.AppendToDocument(writer, outputDefinition);

            writer.WriteEndElement();
        }

        public static PrepareAuthenticationInformation FromXElement(XElement root)
        {
            if (root != null)
                return new PrepareAuthenticationInformation(root);
            return null;
        }
    }
}

namespace quateza.WorkstepController.Types.Signing.ExternalSigningProcess
{
    using System;
    using System.Xml;
    using System.Xml.Linq;
    using quatevio.Utility;

    /// <summary>
    /// Represents the result of the configuration operation.
    /// </summary>
    public class StartExternalSigningProcessResult : ConfigElement
    {
        /// <summary>
        /// Both the parser and the writer look for this exact local name, so renaming it breaks
        /// round trips with XML already written.
        /// </summary>
        public const string XmlRoot = "StartExternalSigningProcessResult";
        
        public string RedirectUrl { get; set; }
        
        public string RequestId { get; set; }

        /// <summary>
        /// Parses an <see cref="StartExternalSigningProcessResult"/> from an <see cref="XElement"/> that
        /// is usually read from an configuration XML file.
        /// </summary>
        /// <param name="root">The root configuration node that must have an local name
        /// equals to "<see cref="XmlRoot"/>"</param>
        /// <returns></returns>
        public static StartExternalSigningProcessResult FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            // The match is on the local name only, so a namespace on the root element does not
            // stop the parse.
            if (!root.Name.LocalName.Equals(XmlRoot))
            {
                return null;
            }

            // Missing child elements give empty defaults rather than failing, so a result is
            // always built once the root name matches.
            var instance = new StartExternalSigningProcessResult()
            {
                RedirectUrl = XmlUtils.GetValue(root, "RedirectUrl", string.Empty),
                RequestId = XmlUtils.GetValue(root, "RequestId", false)
            };
            return instance;
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);

            // A blank or whitespace-only RedirectUrl writes no element at all, and a later parse
            // then reads it back as an empty string.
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
                writer.WriteComment("The request id of the just started signing process.");
            }

            // RequestId is always written, even when it is null or empty.
            XmlUtils.WriteElement(writer, nameof(RequestId), RequestId);

            writer.WriteEndElement();
        }
    }
}

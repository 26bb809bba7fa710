using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Server clock snapshot: time zone name plus UTC and local times.
    /// </summary>
    public class ServerTime : ConfigElement
    {
        public const string XmlRoot = "ServerTime";

        /// <summary>
        /// Name of the time zone.
        /// </summary>
        public string TimeZoneStandardName { get; set; }

        /// <summary>
        /// Server time in UTC.
        /// </summary>
        public DateTime ServerTimeInUtc { get; set; }

        /// <summary>
        /// Server time in its time zone.
        /// </summary>
        public DateTime ServerTimeLocal { get; set; }

        /// <summary>
        /// Creates a server time element from a xml representation.
        /// </summary>
        /// <param name="root">The xml element.</param>
        /// <returns>Created server time element.</returns>
        public static ServerTime FromXElement(XElement root)
        {
            // Returns null for a null element so callers can leave ServerTime unset.
            if (root != null)
            {
                var element = new ServerTime();
                element.TimeZoneStandardName = XmlUtils.GetValue(root, "TimeZoneStandardName", false);
                // Both times are read as written; no conversion between UTC and local is done
                // here.
                element.ServerTimeInUtc = XmlUtils.GetDateTimeValue(root, "ServerTimeInUtc");
                element.ServerTimeLocal = XmlUtils.GetDateTimeValue(root, "ServerTimeLocal");

                return element;
            }

            return null;
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement("ServerTime");
            this.WriteElement(writer, outputDefinition.AddXmlComments, "TimeZoneStandardName", TimeZoneStandardName, "Human readable name of the time zone");
            this.WriteElement(writer, outputDefinition.AddXmlComments, "ServerTimeInUtc", ServerTimeInUtc, "Server time in UTC");
            this.WriteElement(writer, outputDefinition.AddXmlComments, "ServerTimeLocal", ServerTimeLocal, "Server time in local time zone");

            writer.WriteEndElement();
        }
    }
}

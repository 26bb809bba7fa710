/*
 * Holds a mobile device's latitude, longitude, accuracy and timestamp. Writing stores them as
 * attributes of a "geoLocation" element, and reading parses the same attributes back. Both
 * directions use XmlConvert, so numbers and times are culture-invariant and the two directions use
 * the same text formats.
 */
namespace quateza.WorkstepController.Types
{
    using System;
	using System.Xml;
	using System.Xml.Linq;

	/// <summary>
	/// Class for geographical location of mobile devices.
	/// </summary>
    public class GeoLocation : ConfigElement, IEquatable<GeoLocation>
    {
        #region Const

        public new const String XmlRoot = "geoLocation";

        #endregion

        #region Constructor

        public GeoLocation()
        {
        }

        #endregion


        /// <summary>
        /// Longitude (y-axis)
        /// </summary>
        public double Longitude { get; set; }


        /// <summary>
        /// Latitude (x-axis)
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Accuracy of latitude/longitude values in meters
        /// </summary>
        public String Accuracy { get; set; }

        /// <summary>
        /// GeoLocation timestamp in UTC format
        /// </summary>
        public DateTime TimeStamp { get; set; }

        #region Document Manipulation

        /// <summary>
        /// Only latitude and longitude are compared, so two locations with different accuracy or
        /// timestamp still count as equal. double.Equals treats two NaN values as equal.
        /// </summary>
        public bool Equals(GeoLocation other)
        {
            if (other != null)
            {
                if (other.Latitude.Equals(this.Latitude))
                {
                    return other.Longitude.Equals(this.Longitude);
                }
                return false;
            }

            return false;
        }

        public static GeoLocation FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }
            // An empty or absent timestamp becomes default(DateTime), which is DateTime.MinValue.
            var timeStamp = XmlUtils.GetAttributeValue(root, "timeStamp", String.Empty);
            return new GeoLocation
                      {
                          Latitude = XmlConvert.ToDouble(XmlUtils.GetAttributeValue(root, "latitude")),
                          Longitude = XmlConvert.ToDouble(XmlUtils.GetAttributeValue(root, "longitude")),
                          Accuracy = XmlUtils.GetAttributeValue(root, "accuracy", String.Empty),
                          TimeStamp = String.IsNullOrEmpty(timeStamp) ? default(DateTime) : XmlConvert.ToDateTime(timeStamp, XmlDateTimeSerializationMode.Utc),
                      };
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("This element defines the GeoLocation of the mobile device");
            }

            writer.WriteStartElement(GeoLocation.XmlRoot);

            writer.WriteAttributeString("latitude", XmlConvert.ToString(this.Latitude));
            writer.WriteAttributeString("longitude", XmlConvert.ToString(this.Longitude));
            // If Accuracy is null, XmlWriter writes the attribute with an empty value.
            writer.WriteAttributeString("accuracy", this.Accuracy);
            // Local times are converted to UTC before writing. An unset timestamp is written as
            // MinValue and then read back as that same value.
            writer.WriteAttributeString("timeStamp", XmlConvert.ToString(this.TimeStamp, XmlDateTimeSerializationMode.Utc));

            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Gets this object as an xmlstring
        /// </summary>
        /// <returns>This object as an xml-fomatted string. Can not be null.</returns>
        public override String ToString()
        {
            // Serializes with a fresh default OutputDefinition, so the XML comment settings come
            // from that default.
            return ToXml(new OutputDefinition());
        }
    }
}

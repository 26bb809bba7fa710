/*
 * Holds three lists of permitted certificate values and converts them to and from an XML element
 * whose children each carry one list as a ';'-joined string. AppendToDocument writes the element
 * and FromXElement reads it back. The two private helpers do the joining and splitting for both
 * directions.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
    public class CertificateFilter : ConfigElement
    {
        public const String XmlRoot = "CertificateFilter";
        private const String XmlThumbPrint = "PermittedCertificateThumbprints";
        private const String XmlRootThumbPrint = "PermittedRootCertificateThumbprints";
        private const String XmlKeyUsage = "PermittedKeyUsages";

        public string[] KeyUsages { get; set; }

        public string[] ThumbPrints { get; set; }

        public string[] RootThumbPrints { get; set; }

        #region private methods

        /// <summary>
        /// Splits on ';' and drops empty pieces, so "A1;;B2;" gives ["A1","B2"] and an empty string
        /// gives an empty array. arrayString must not be null, since Split is called on it
        /// directly.
        /// </summary>
        private static string[] StringToArray(string arrayString)
        {
            return arrayString.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A null array is written as an empty string, which reads back as an empty array rather
        /// than null. Entries must not contain ';', or they come back as several entries.
        /// </summary>
        private static string ArrayToString(string[] array)
        {
            if (array == null)
            {
                return string.Empty;
            }

            return string.Join(";", array);
        }

        #endregion

        #region public methods (ConfigElement overrides)

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("list of allowed certificate thumbprints, separated by ';'");
            }
            // Each list is written as a child element, with its optional comment just before it.
            // All three children are always written, even when a list is null.
            WorkstepConfigurationParser.WriteElement(writer, XmlThumbPrint, ArrayToString(ThumbPrints));

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("list of allowed root certificate thumbprints, separated by ';'");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlRootThumbPrint, ArrayToString(RootThumbPrints));

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("list of allowed certificate key usages, separated by ';'");
            }
            WorkstepConfigurationParser.WriteElement(writer, XmlKeyUsage, ArrayToString(KeyUsages));

            writer.WriteEndElement();
        }

        public static CertificateFilter FromXElement(XElement root)
        {
            if (root == null)
                return null;

            var newCertificateFilter = new CertificateFilter()
            {
                KeyUsages = StringToArray(WorkstepConfigurationParser.GetValue(root, XmlKeyUsage, string.Empty)),
                RootThumbPrints = StringToArray(WorkstepConfigurationParser.GetValue(root, XmlRootThumbPrint, string.Empty)),
                ThumbPrints = StringToArray(WorkstepConfigurationParser.GetValue(root, XmlThumbPrint, string.Empty))
            };

            return newCertificateFilter;
        }

        #endregion
    }
}

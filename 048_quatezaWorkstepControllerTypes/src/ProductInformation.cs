using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.Log;
using Quatevio.Ssp.Common.QuatevioException;
using Quatevio.Ssp.Common.Log;
using Quatevio.Sdk.Log4Net;
using quateza.Sdk.Logging;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Additional information about the workstep process using a workstep
    /// </summary>
    public partial class ProductInformation : ConfigElement
    {
        public const string XmlRoot = "ProductInformation";

        #region constructors
        public ProductInformation() { }

        /// <summary>
        /// Missing string attributes become empty strings; a missing demo flag becomes false, never
        /// null.
        /// </summary>
        public ProductInformation(XElement root)
        {
            if (root != null)
            {
                Name = XmlUtils.GetAttributeValue(root, XmlName, string.Empty);
                ShortName = XmlUtils.GetAttributeValue(root, XmlShortName, string.Empty);
                Version = XmlUtils.GetAttributeValue(root, XmlVersion, string.Empty);
                GitHash = XmlUtils.GetAttributeValue(root, XmlGitHash, string.Empty);

                IsDemoLicense = XmlUtils.GetAttributeBoolValue(root, XmlIsDemoLicense, false);
            }
        }
        #endregion

        /// <summary>
        /// The name of the product.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The short name of the product.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// The version number of product.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Git hash of client using the workstep controller
        /// </summary>
        public string GitHash { get; set; }

        /// <summary>
        /// defines whether your current license is a demo license
        /// </summary>
        public bool? IsDemoLicense { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);

            // The string attributes are written even when null; IsDemoLicense is left out only
            // when it has no value.
            writer.WriteAttributeString(XmlName, Name);
            writer.WriteAttributeString(XmlShortName, ShortName);
            writer.WriteAttributeString(XmlVersion, Version);
            writer.WriteAttributeString(XmlGitHash, GitHash);

            if (IsDemoLicense != null)
            {
                XmlUtils.WriteAttribute(writer, XmlIsDemoLicense, IsDemoLicense.Value);
            }

            writer.WriteEndElement();
        }
    }
}

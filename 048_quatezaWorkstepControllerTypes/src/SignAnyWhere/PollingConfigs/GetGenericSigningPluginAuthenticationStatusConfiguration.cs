/*
 * Polling configuration carrying a viewer-origin flag and a map of data field values, plus the
 * transaction ID handled by the PollingConfig base. The XML constructor reads the flag and turns
 * each child of the data field element into a name-value pair. AppendToDocument writes the flag,
 * the map and then the base element, all inside the XML_ROOT element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;


namespace quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs
{
    public partial class GetGenericSigningPluginAuthenticationStatusConfiguration : PollingConfig
    {
        public GetGenericSigningPluginAuthenticationStatusConfiguration(XElement root) : base(root)
        {
            if (root != null)
            {
                // The base constructor has already read the transaction ID from the same root.
                IsCallFromSawViewer =
                    XmlUtils.GetBoolValue(root, quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs.GetGenericSigningPluginAuthenticationStatusConfiguration.EL_IS_CALL_FROM_VIEWER, false);
                var dataFieldValuesRoot = root.Element(quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs.GetGenericSigningPluginAuthenticationStatusConfiguration.EL_DATAFIELD_VALUES);
                // DataFieldValues stays null when the element is missing or has no children.
                if (dataFieldValuesRoot != null && dataFieldValuesRoot.HasElements)
                {
                    var data = dataFieldValuesRoot.Elements();
                    // Each child's local name becomes the key and its text the value; ToDictionary
                    // throws ArgumentException if two children share a local name.
                    DataFieldValues = data.ToDictionary(x => x.Name.LocalName, x => x.Value);
                }
            }
        }
        public GetGenericSigningPluginAuthenticationStatusConfiguration()
        {
        }

       
        public bool IsCallFromSawViewer { get; set; }
        public Dictionary<string, string> DataFieldValues { get; set; }

        public static GetGenericSigningPluginAuthenticationStatusConfiguration FromXElement(XElement root)
        {
            if (root != null)
                return new GetGenericSigningPluginAuthenticationStatusConfiguration(root);
            return null;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs.GetGenericSigningPluginAuthenticationStatusConfiguration.XML_ROOT);


            // outputDefinition must not be null; XML comments are emitted only when it asks for
            // them.
            if (outputDefinition.AddXmlComments)
                writer.WriteComment(
                    "Set to true, if this method is called during an authentication process, that was triggered from within SignAnyWhere");
            // The flag is written even when false, so a written document always contains it.
            XmlUtils.WriteElement(writer, quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs.GetGenericSigningPluginAuthenticationStatusConfiguration.EL_IS_CALL_FROM_VIEWER, IsCallFromSawViewer);

            if (outputDefinition.AddXmlComments)
                writer.WriteComment("Values of data fields, that should be used as placeholder values for the external data source or header fields. ");
            if (DataFieldValues?.Count > 0)
            {
                writer.WriteStartElement(quateza.WorkstepController.Types.SignAnyWhere.PollingConfigs.GetGenericSigningPluginAuthenticationStatusConfiguration.EL_DATAFIELD_VALUES);
                foreach (var dataFieldValue in DataFieldValues)
                {
                    // Each key becomes an element name, so keys must be valid XML names for the
                    // document to be written and read back.
                    writer.WriteElementString(dataFieldValue.Key, dataFieldValue.Value);
                }
                writer.WriteEndElement();
            }

            // The base transaction ID element goes last, still inside XML_ROOT.
            base.AppendToDocument(writer, outputDefinition);
            writer.WriteEndElement();
        }
    }
}

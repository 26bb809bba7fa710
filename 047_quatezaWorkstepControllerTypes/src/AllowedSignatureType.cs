using quatevio.WorkstepConfigurationTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
  /// <summary>
  /// Configuration element for storing information on an allowed signature type
  /// </summary>
  public class AllowedSignatureType : ConfigElement
  {
    /// <summary>
    /// The signature type (e.g. Web, Tablet, CloudConnector, etc.)
    /// </summary>
    public Sig.SigTypes SigType { get; set; }

    /// <summary>
    /// The custom signature type id if the type is not defined within the Workstep Controller
    /// </summary>
    public string SigTypeId { get; set; }

    /// <summary>
    /// Additional parameters for the signature type
    /// </summary>
    public List<KeyValuePair<string, string>> Parameters { get; set; }
    
    /// <summary>
    /// Flag if the signature type is preferred
    /// </summary>
    public bool IsPreferred { get; set; }

    /// <summary>
    /// Configuration for stamp-imprint if signing method is StampImprint
    /// </summary>
    public StampImprintConfiguration StampImprintConfiguration { get; set; }

    /// <summary>
    /// Default constructor
    /// </summary>
    public AllowedSignatureType()
    {
      this.Parameters = new List<KeyValuePair<string, string>>();
    }

    /// <summary>
    /// Constructor initializing all variables by parsing an XElement
    /// </summary>
    /// <param name="root"></param>
    public AllowedSignatureType(XElement root) : this()
    {
      // Enum.Parse throws when the type attribute is missing or unknown; matching is
      // case-insensitive.
      this.SigType = (Sig.SigTypes) Enum.Parse(typeof(Sig.SigTypes), WorkstepConfigurationParser.GetAttributeValue(root, "type"), true);
      this.SigTypeId = WorkstepConfigurationParser.GetAttributeValue(root, "id");

      var preferredStr = WorkstepConfigurationParser.GetAttributeValue(root, "preferred", null);
      if (!string.IsNullOrWhiteSpace(preferredStr))
      {
        // The value is lower-cased first because XmlConvert.ToBoolean only accepts "true",
        // "false", "1" and "0".
        this.IsPreferred = XmlConvert.ToBoolean(preferredStr.ToLowerInvariant());
      }
      
      var sigTypeParameterNodes = root.Elements();
      // Every child element except StampImprintConfiguration becomes a parameter keyed by its
      // local name. Nested content is flattened to its text.
      this.Parameters.AddRange(sigTypeParameterNodes.Where(n => !n.Name.LocalName.Equals("StampImprintConfiguration")).Select(sigTypeParameterNode => new KeyValuePair<string, string>(sigTypeParameterNode.Name.LocalName, sigTypeParameterNode.Value)));

      // Stampimprint configuration
      StampImprintConfiguration = StampImprintConfiguration.FromXElement(root.Element("StampImprintConfiguration"));
    }

    /// <summary>
    /// Write this element and its content to xml
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="outputDefinition"></param>
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      writer.WriteStartElement("sigType");
      writer.WriteAttributeString("id", this.SigTypeId);
      writer.WriteAttributeString("type", this.SigType.ToString());
      // preferred is always written, so a missing attribute on input comes back as
      // preferred="false".
      writer.WriteAttributeString("preferred", XmlConvert.ToString(this.IsPreferred));

      // Iterates over a copy of the list, so the original Parameters list is not enumerated while
      // elements are written.
      var tmpParams = this.Parameters.ToList();
      foreach (var parameter in tmpParams)
      {
        WorkstepConfigurationParser.WriteElement(writer, parameter.Key, parameter.Value);
      }

      this.StampImprintConfiguration?.AppendToDocument(writer, outputDefinition);

      writer.WriteEndElement();
    }

    /// <summary>
    /// Method to instantiate the object properly from an xml element
    /// </summary>
    /// <param name="root">element to read from</param>
    /// <returns>Parsed <see cref="AllowedSignatureType"/></returns>
    public static AllowedSignatureType FromXElement(XElement root)
    {
      if (root != null)
      {
        return new AllowedSignatureType(root);
      }

      return null;
    }
  }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using System.Xml.Linq;
using quatevio.WorkstepConfigurationTypes;

namespace quateza.WorkstepController.Types
{
  /// <summary>
  /// Base for elements that carry free key-value pairs under an AdditionalInformation node.
  /// </summary>
  public abstract class AbstractGenericParameterList : ConfigElement
  {
    /// <summary>
    /// Gets or sets a list of additional key-value-pair containers
    /// </summary>
    public List<KeyValuePair<string, string>> AdditionalInformation { get; set; }

    /// <summary>
    /// Default constructor
    /// </summary>
    protected AbstractGenericParameterList()
    {
      this.AdditionalInformation = new List<KeyValuePair<string, string>>();
    }

    /// <summary>
    /// Constructor, which parses an XElement node
    /// </summary>
    /// <param name="root">The element to parse from</param>
    protected AbstractGenericParameterList(XElement root)
    {
      // The list is created even when root is null or has no AdditionalInformation node, so
      // callers can add to it without a null check.
      this.AdditionalInformation = new List<KeyValuePair<string, string>>();

      // parse additional information
      var additionalInformationListNode = root?.Element("AdditionalInformation");
      if (additionalInformationListNode != null)
      {
        var informationList = additionalInformationListNode.Elements("Information");

        // Duplicate keys in the XML are all kept, in document order; only AddOrUpdateValue removes
        // duplicates.
        this.AdditionalInformation.AddRange(informationList
          .Select(informationNode => new { informationNode, key = WorkstepConfigurationParser.GetAttributeValue(informationNode, "key") })
          .Select(e => new { e, value = e.informationNode.Value })
          .Select(e => new KeyValuePair<string, string>(e.e.key, e.value)));
      }
    }

    /// <inheritdoc />
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      // An empty list writes nothing, so reading back yields an empty list as well.
      if (this.AdditionalInformation != null && this.AdditionalInformation.Count > 0)
      {
        writer.WriteStartElement("AdditionalInformation");

        foreach (KeyValuePair<string, string> information in this.AdditionalInformation)
        {
          writer.WriteStartElement("Information");
          writer.WriteAttributeString("key", information.Key);
          writer.WriteString(information.Value);
          writer.WriteEndElement();
        }

        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Adds or update a value
    /// </summary>
    /// <param name="key">Key to use</param>
    /// <param name="value">Value to set</param>
    public void AddOrUpdateValue(string key, string value)
    {
      // Null or empty keys are ignored, so entries with such keys can only come from parsing or
      // direct list access.
      if (this.AdditionalInformation != null && !string.IsNullOrEmpty(key))
      {
        // remove if exists in order to be able to update it
        this.AdditionalInformation.Remove(this.AdditionalInformation.FirstOrDefault(info => !string.IsNullOrEmpty(info.Key) && info.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase)));

        this.AdditionalInformation.Add(new KeyValuePair<string, string>(key, value));
      }
    }

    /// <summary>
    /// Tries to get a value from <see cref="AdditionalInformation"/>
    /// </summary>
    /// <param name="key">Key of which the value is requested</param>
    /// <returns></returns>
    public string TryGetValue(string key)
    {
      // Returns null when the key is missing, because the default pair's Value is null.
      return this.AdditionalInformation?.FirstOrDefault(info => !string.IsNullOrEmpty(info.Key) && info.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase)).Value;
    }
  }
}

using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quatevio.WorkstepConfigurationTypes;

namespace quateza.WorkstepController.Types
{
  /// <summary>
  /// Defines an allowed doctype for a form filling task
  /// </summary>
  public class AllowedDocType : ConfigElement
  {
    /// <summary>
    /// Name of the element
    /// </summary>
    public const string XmlRoot = "AllowedDocType";

    /// <summary>
    /// Name of the attribute Name
    /// </summary>
    private const string XmlAttrName = "name";

    /// <summary>
    /// Default constructor
    /// </summary>
    public AllowedDocType()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="root">Element to parse from</param>
    public AllowedDocType(XElement root) : this()
    {
      // Parse only fills the object in place, so this constructor and FromXElement build the same
      // object.
      Parse(this, root, false);
    }

    /// <summary>
    /// Name of the doctype
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// List of FillFormTasks
    /// </summary>
    public List<FormFilling.FillFormTask> FillFormTasks { get; set; }
    

    /// <summary>
    /// Parses the Element
    /// </summary>
    /// <param name="allowedDocType"></param>
    /// <param name="root"></param>
    /// <param name="addComments">Flag to specify if comments should be added</param>
    private static void Parse(AllowedDocType allowedDocType, XElement root, bool addComments = false)
    {
      // Leaves the object untouched when root is null.
      if (root != null && allowedDocType != null)
      {
        allowedDocType.Name = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrName);

        var fillFormElements = root.Elements("FillForm");
        foreach (var fillFormElement in fillFormElements)
        {
          var fillFormTask = FormFilling.FillFormTask.FromXElement(fillFormElement);
          if (fillFormTask != null)
          {
            // FillFormTasks stays null when no task parses, not an empty list; AppendToDocument
            // handles both.
            if (allowedDocType.FillFormTasks == null)
              allowedDocType.FillFormTasks = new List<FormFilling.FillFormTask>();

            allowedDocType.FillFormTasks.Add(fillFormTask);
          }
        }
      }
    }

    /// <summary>
    /// Method to instantiate the object properly from an xml element
    /// </summary>
    /// <param name="root">element to read from</param>
    /// <returns>parsed filltask</returns>
    public static AllowedDocType FromXElement(XElement root)
    {
      if (root != null)
      {
        var allowedDocType = new AllowedDocType();
        Parse(allowedDocType, root);

        return allowedDocType;
      }

      return null;
    }

    /// <summary>
    /// for writing out the element
    /// </summary>
    /// <param name="writer">writer to be used</param>
    /// <param name="outputDefinition"></param>
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      writer.WriteStartElement(XmlRoot);
      // WriteAttributeString omits the attribute when Name is null, so a nameless doctype can be
      // written and read back.
      writer.WriteAttributeString(XmlAttrName, this.Name);

      if (this.FillFormTasks != null)
      {
        foreach (FormFilling.FillFormTask it in this.FillFormTasks)
        {
          it.AppendToDocument(writer, outputDefinition);
        }
      }
      writer.WriteEndElement();
    }
  }
}

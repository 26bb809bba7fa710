using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quatevio.WorkstepConfigurationTypes;

namespace quateza.WorkstepController.Types
{
  /// <summary>
  /// Attachment task configuration containing
  /// </summary>
  public class AttachmentTask : ConfigElement
  {
    /// <summary>
    /// Const for element name
    /// </summary>
    public const string XmlRoot = "Attachment";

    /// <summary>
    /// Default constuctor
    /// </summary>
    public AttachmentTask()
    {
    }

    /// <summary>
    /// Constructor parsing xelement
    /// </summary>
    public AttachmentTask(XElement root): this()
    {
      Parse(this, root);
    }

    /// <summary>
    /// id of the task
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// list of allowed doctypes
    /// </summary>
    public List<AllowedDocType> AllowedDocTypes { get; set; }

    /// <summary>
    /// Parses an element
    /// </summary>
    /// <param name="attachmentTask"></param>
    /// <param name="root"></param>
    private static void Parse(AttachmentTask attachmentTask, XElement root)
    {
      if (root != null)
      {
        attachmentTask.Id = WorkstepConfigurationParser.GetAttributeValue(root, "id");

        var allowedDocTypeNodes = root.Elements("AllowedDocType");
        foreach (var child in allowedDocTypeNodes)
        {
          var allowedDocType = AllowedDocType.FromXElement(child);
          if (allowedDocType != null)
          {
            // AllowedDocTypes stays null if no doctype parses. Writing handles null as well as an
            // empty list.
            if (attachmentTask.AllowedDocTypes == null)
              attachmentTask.AllowedDocTypes = new List<AllowedDocType>();

            attachmentTask.AllowedDocTypes.Add(allowedDocType);
          }
        }
      }
    }

    /// <summary>
    /// Factory method
    /// </summary>
    public static AttachmentTask FromXElement(XElement root)
    {
      if (root != null)
      {
        var attachmentTask = new AttachmentTask();
        Parse(attachmentTask, root);

        return attachmentTask;
      }
      return null;
    }

    /// <inheritdoc />
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      if (outputDefinition.AddXmlComments)
        writer.WriteComment("Attachment task configuration");
      writer.WriteStartElement(XmlRoot);

      // The id attribute is left out when Id is null.
      writer.WriteAttributeString("id", this.Id);
      if (AllowedDocTypes != null)
      {
        foreach (var allowedDocType in this.AllowedDocTypes)
        {
          allowedDocType.AppendToDocument(writer, outputDefinition);
        }
      }
      writer.WriteEndElement();
    }
  }
}

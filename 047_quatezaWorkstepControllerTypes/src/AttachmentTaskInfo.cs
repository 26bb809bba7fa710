using System.Collections.Generic;
using System.Xml;
using quateza.WorkstepController.Types.FormFilling;
using System.Xml.Linq;
using quatevio.WorkstepConfigurationTypes;

namespace quateza.WorkstepController.Types
{
  /// <summary>
  /// List of attachment tasks
  /// </summary>
  public class AttachmentTaskInfo : ConfigElement
  {
    /// <summary>
    /// Const for element name
    /// </summary>
    public const string XmlRoot = "AttachmentTaskInfo";

    /// <summary>
    /// Default constuctor
    /// </summary>
    public AttachmentTaskInfo()
    {
    }

    /// <summary>
    /// Constructor parsing xelement
    /// </summary>
    public AttachmentTaskInfo(XElement root) : this()
    {
      Parse(this, root);
    }

    /// <summary>
    /// Tasks, named differently then others for xml serialization purposes, so don't change the name!
    /// </summary>
    public List<AttachmentTask> AttachmentTasks { get; set; }

    /// <summary>
    /// Parses all children elements
    /// </summary>
    private static void Parse(AttachmentTaskInfo attachmentTaskInfo, XElement root)
    {
      if (root != null)
      {
        // AttachmentTasks becomes an empty list as soon as a root is given, even when no
        // Attachment children exist. Without a root it stays null.
        if (attachmentTaskInfo.AttachmentTasks == null)
          attachmentTaskInfo.AttachmentTasks = new List<AttachmentTask>();

        // Only direct Attachment children are read, and other elements are ignored. A null result
        // from FromXElement cannot occur here, since each child is non-null.
        foreach (XElement child in root.Elements(AttachmentTask.XmlRoot))
        {
          var attachmentTask = AttachmentTask.FromXElement(child);
          if (attachmentTask != null)
            attachmentTaskInfo.AttachmentTasks.Add(attachmentTask);
        }
      }
    }

    /// <summary>
    /// Factory method
    /// </summary>
    public static AttachmentTaskInfo FromXElement(XElement root)
    {
      if (root != null)
      {
        var attachmentTaskInfo = new AttachmentTaskInfo();
        Parse(attachmentTaskInfo, root);

        return attachmentTaskInfo;
      }
      return null;
    }

    /// <inheritdoc />
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      if (outputDefinition.AddXmlComments)
        writer.WriteComment("Information about the attachment task");
      writer.WriteStartElement(XmlRoot);

      if (this.AttachmentTasks != null)
      {
        foreach (var attachmentTask in this.AttachmentTasks)
        {
          attachmentTask.AppendToDocument(writer, outputDefinition);
        }
      }

      writer.WriteEndElement();
    }
  }
}

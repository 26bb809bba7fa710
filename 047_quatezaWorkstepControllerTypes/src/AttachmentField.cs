using quatevio.WorkstepConfigurationTypes;
using System.Linq;
using System.Xml;
using quateza.WorkstepController.Types;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
  /// <summary>
  /// A FormField corresponding to the placement of attachments during the client process. Details will be transmitted to AdobePackage when this is fully integrated
  /// </summary>
  public class AttachmentField : PositionedElement
  {
    /// <summary>
    /// The name of the XML element
    /// </summary>
    public const string XmlRoot = "attachmentField";

    /// <summary>
    /// The name of the XML element for the IconName
    /// </summary>
    private const string XmlIconName = "iconName";

    /// <summary>
    /// The name of the XML element for the Appearance Image Document Id
    /// </summary>
    private const string XmlAppearanceImageDocumentId = "appearanceImageDocumentId";

    /// <summary>
    /// The name of the XML element for the Filename
    /// </summary>
    private const string XmlFilename = "filename";

    /// <summary>
    /// The name of the XML element for the IsRequired
    /// </summary>
    private const string XmlIsRequired = "isRequired";

    /// <summary>
    /// The name of the requested attachment-file
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// Tells if an attachment is required or not.
    /// </summary>
    public bool IsRequired { get; set; }

    /// <summary>
    /// Icon displayed by the pdf viewer. Currently supported: Graph, PushPin, Paperclip and Tag, default: Paperclip  Note: There is no designtime-icon integrated yet, so the viewer/user has to attach manually.
    /// </summary>
    public string IconName { get; set; }

    /// <summary>
    /// The docId of the image to be used as appearance rather then an icon (optional), if set IconName has no effect then
    /// </summary>
    public string AppearanceImageDocumentId { get; set; }

    /// <summary>
    /// Default constructor initializes the default icon name
    /// </summary>
    public AttachmentField()
    {
      IconName = "Paperclip";
    }

    /// <summary>
    /// Constructor parsing the object from an xml element
    /// </summary>
    /// <param name="root">element to parse from</param>
    public AttachmentField(XElement root) : base(root, false)
    {
      if (root != null)
      {
        // Without the element the icon is "Paperclip", the same default as the parameterless
        // constructor.
        IconName = WorkstepConfigurationParser.GetValue(root, XmlIconName, "Paperclip");
        AppearanceImageDocumentId = WorkstepConfigurationParser.GetValue(root, XmlAppearanceImageDocumentId, "");
        FileName = WorkstepConfigurationParser.GetValue(root, XmlFilename, "");
        // A missing isRequired makes the field required (true). The parameterless constructor
        // leaves it false, so the two ways of creating the field differ.
        IsRequired = WorkstepConfigurationParser.GetBoolValue(root, XmlIsRequired, true);
      }
    }

    /// <summary>
    /// Write this element and its content to xml
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="outputDefinition"></param>
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      if (outputDefinition.AddXmlComments)
        writer.WriteComment("Information about attachment fields in the document");

      writer.WriteStartElement(XmlRoot);

      // The base writes its own content inside this element, before the attachment-specific
      // children.
      base.AppendToDocument(writer, outputDefinition);

      WriteElement(writer, outputDefinition.AddXmlComments, XmlIconName, IconName,
        "Optional: The name of the adobe default icon to be displayed. Values that should be displayed by most viewers are: 'Graph', 'PushPin', 'Paperclip' and 'Tag'. Others may be implemented by the pdf viewer. Default value: 'Paperclip' if no iconName or appearance image is given.");
      WriteElement(writer, outputDefinition.AddXmlComments, XmlAppearanceImageDocumentId, AppearanceImageDocumentId,
        "Optional: The document id of the image used for the appearance. If set this appearance overwrites the icon.");
      WriteElement(writer, outputDefinition.AddXmlComments, XmlFilename, FileName,
        "A hint for the client to name the attachment, but the name has to be set by the client");
      WriteElement(writer, outputDefinition.AddXmlComments, XmlIsRequired, IsRequired,
        "Specifies if the attachment field is required");
      writer.WriteEndElement();
    }
  }
}

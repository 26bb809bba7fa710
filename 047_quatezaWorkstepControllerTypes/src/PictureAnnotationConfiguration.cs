using System;
using System.Xml;
using System.Xml.Linq;
using quatevio.WorkstepConfigurationTypes;

namespace quateza.WorkstepController.Types
{
  /// <summary>
  /// Defines the picture task(s) for freehand annotations
  /// </summary>
  public class PictureAnnotationConfiguration : PictureAnnotationConfigurationBase
  {
    /// <summary>
    /// The name of the xml root element
    /// </summary>
    public const string XmlRoot = "PictureAnnotationConfiguration";

    /// <summary>
    /// Xml element name to be used for the AddAsAttachment element
    /// </summary>
    private const string XmlAppendAsAttachment = "AddAsAttachment";

    /// <summary>
    /// Default constructor, initializes DocRefNumber to 1 and AddAsAttachment to false
    /// </summary>
    public PictureAnnotationConfiguration()
    {
      // DocRefNumber starts at 1, which matches the default used when the attribute is missing in
      // FromXElement.
      this.DocRefNumber = 1;
      this.AddAsAttachment = false;
    }

    /// <summary>
    /// ID to be used
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// The name of the attachment to be used when saving
    /// </summary>
    public string AttachmentName { get; set; }

    /// <summary>
    /// Position of the element
    /// </summary>
    public RectangleFloat Position { get; set; }

    /// <summary>
    /// DocRefNumber of the document this element is on
    /// </summary>
    public int DocRefNumber { get; set; }

    /// <summary>
    /// Pagenumber of the page this element is on
    /// </summary>
    public int PageNumber { get; set; }

    /// <summary>
    /// Specify the local time to be specified for the picture annotation rather than using the real time on the server
    /// </summary>
    public DateTime? LocalTimeInUtc { get; set; }

    /// <summary>
    /// Defines if the picture should be added as attachment to the document as well.
    /// </summary>
    public bool AddAsAttachment { get; set; }

    /// <inheritdoc />
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      if (outputDefinition.AddXmlComments)
      {
        writer.WriteComment("Defines a single picture annotation. This tag can be present more than once");
        writer.WriteComment("Attribute 'id': The id of the picture annotation. If a task for this picture annotation exists, the taskId has to be the same");
        writer.WriteComment("Attribute 'pageNumber': The page number this element is on");
        writer.WriteComment("Attribute 'DocRefNumber': The document reference number of the document where this annotation is referring to ");
      }
      writer.WriteStartElement(XmlRoot);
      // attributes
      writer.WriteAttributeString("ColorDepth", Enum.GetName(typeof(Enums.ColorDepths), ColorDepth));
      writer.WriteAttributeString("id", this.Id);
      writer.WriteAttributeString("pageNumber", XmlConvert.ToString(this.PageNumber));
      writer.WriteAttributeString("DocRefNumber", XmlConvert.ToString(this.DocRefNumber));


      // The inner elements come first, so the output order is resolution, ColorDepth, Name,
      // Position, AddAsAttachment, localTimeInUtc.
      AppendInnerElementsToDocument(writer, outputDefinition);
      WriteElement(writer, outputDefinition.AddXmlComments, "Name", this.AttachmentName, "Defines the name that is used for the attachment.");

      if (Position != null)
      {
        if (outputDefinition.AddXmlComments)
        {
          writer.WriteComment("Attribute: 'positionX' The elements lower left x coordinate relative to the upper left corner of the page in points");
          writer.WriteComment("Attribute: 'positionY' The elements lower left y coordinate relative to the upper left corner of the page in points");
          writer.WriteComment("Attribute: 'width' The elements width in points");
          writer.WriteComment("Attribute: 'height' The elements height in points");
        }

        writer.WriteStartElement("Position");
        // The attributes are written in reverse order of the RectangleFloat constructor arguments.
        // They are read back by name, so the order has no effect.
        writer.WriteAttributeString("height", XmlConvert.ToString(Position.Height));
        writer.WriteAttributeString("width", XmlConvert.ToString(Position.Width));
        writer.WriteAttributeString("positionY", XmlConvert.ToString(Position.Y));
        writer.WriteAttributeString("positionX", XmlConvert.ToString(Position.X));
        writer.WriteEndElement();

      }

      this.WriteElement(writer, outputDefinition.AddXmlComments, XmlAppendAsAttachment, this.AddAsAttachment, "Define if the picture should be added as attachment to the document as well.");
      // Written only when set. An unset value is left out, so reading back yields null again.
      if (this.LocalTimeInUtc != null)
      {
        this.WriteElement(writer, outputDefinition.AddXmlComments, "localTimeInUtc", LocalTimeInUtc.Value, "Optional tag localTimeInUtc: specify the time the annotation was created if not the local time of the server should be used. Format: yyyy-MM-ddTHH:mm:ss.ffffZ. This local time is only relevant if the picture is added as attachment as well.");
      }
      writer.WriteEndElement();
    }

    /// <summary>
    /// parses an element to a pictureannotation
    /// </summary>
    /// <param name="root">element to be read from</param>
    /// <returns>picture annotation</returns>
    public static PictureAnnotationConfiguration FromXElement(XElement root)
    {
      if (root != null)
      {
        // Only the ColorDepth element is read, not the attribute of the same name, and a missing
        // value falls back to Color16M.
        var colValue = WorkstepConfigurationParser.GetValue(root, "ColorDepth", "");
        Enums.ColorDepths colorDepth = Enums.ColorDepths.Color16M;
        if (!string.IsNullOrEmpty(colValue))
          colorDepth = (Enums.ColorDepths)WorkstepConfigurationParser.EnumParse(
            typeof(Enums.ColorDepths), colValue, true);
        var pictureAnnotation = new PictureAnnotationConfiguration
        {
          Id = WorkstepConfigurationParser.GetAttributeValue(root, "id", string.Empty),
          PageNumber = WorkstepConfigurationParser.GetAttributeIntValue(root, "pageNumber", 0),
          MinResolution = WorkstepConfigurationParser.GetIntValue(root, "MinResolution", -1),
          MaxResolution = WorkstepConfigurationParser.GetIntValue(root, "MaxResolution", -1),
          AttachmentName = WorkstepConfigurationParser.GetValue(root, "Name", string.Empty),
          DocRefNumber = WorkstepConfigurationParser.GetAttributeIntValue(root, "DocRefNumber", 1),
          ColorDepth = colorDepth,
        };

        var positionElement = root.Element("Position");
        if (positionElement != null)
        {
          // Each coordinate is read on its own. A missing attribute falls back to the parser's
          // default, and the Position is still created.
          pictureAnnotation.Position = new RectangleFloat(
            WorkstepConfigurationParser.GetAttributeFloatValue(positionElement, "positionX"),
            WorkstepConfigurationParser.GetAttributeFloatValue(positionElement, "positionY"),
            WorkstepConfigurationParser.GetAttributeFloatValue(positionElement, "width"),
            WorkstepConfigurationParser.GetAttributeFloatValue(positionElement, "height"));
        }

        pictureAnnotation.AddAsAttachment = WorkstepConfigurationParser.GetBoolValue(root, XmlAppendAsAttachment, false);

        var localTimeInUtc = WorkstepConfigurationParser.GetValue(root, "localTimeInUtc", null);
        if (!string.IsNullOrEmpty(localTimeInUtc))
        {
          // Utc mode converts the value to UTC. For example, "2020-01-01T10:00:00+02:00" becomes
          // 08:00 with Kind Utc.
          pictureAnnotation.LocalTimeInUtc = XmlConvert.ToDateTime(localTimeInUtc, XmlDateTimeSerializationMode.Utc);
        }


        return pictureAnnotation;
      }
      return null;
    }
  }
}

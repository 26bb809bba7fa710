using quatevio.WorkstepConfigurationTypes;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using quateza.WorkstepController.Types.FormFilling;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
  /// <summary>
  /// This is information to provide a task for draw a picture annotation
  /// </summary>
  public class PictureAnnotationTaskInfo : PictureAnnotationConfigurationBase
  {
    /// <summary>
    /// The name of the xml root
    /// </summary>
    public const string XmlRoot = "PictureAnnotationTaskInfo";

    /// <summary>
    /// Initializes all lists in the object
    /// </summary>
    public PictureAnnotationTaskInfo()
    {
      this.PictureAnnotationTasks = new List<PictureAnnotationConfiguration>();
      this.ColorDepth = Enums.ColorDepths.Color16M;
    }

    /// <summary>
    /// PictureAnnotationTasks, needs to be a list due to XmlSerialization
    /// </summary>
    public List<PictureAnnotationConfiguration> PictureAnnotationTasks { get; set; }

    /// <inheritdoc />
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      if (outputDefinition.AddXmlComments)
        writer.WriteComment("Picture annotation tasks configuration");

      writer.WriteStartElement(XmlRoot);
      // Shared defaults go before the task elements. FromXElement only reads direct children by
      // name, so the order does not affect parsing.
      AppendInnerElementsToDocument(writer, outputDefinition);


      // picture annotation configs
      if (this.PictureAnnotationTasks != null)
      {
        foreach (var pictureAnnotationTask in this.PictureAnnotationTasks)
        {
          pictureAnnotationTask.AppendToDocument(writer, outputDefinition);
        }
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Parses an element to a PictureAnnotationTaskInfo
    /// </summary>
    /// <param name="root">Element to parse from</param>
    /// <returns>Parsed element</returns>
    public static PictureAnnotationTaskInfo FromXElement(XElement root)
    {
      if (root != null)
      {
        var colValue = WorkstepConfigurationParser.GetValue(root, "ColorDepth", "");
        Enums.ColorDepths colorDepth = Enums.ColorDepths.Color16M;
        if (!string.IsNullOrEmpty(colValue))
          colorDepth = (Enums.ColorDepths)WorkstepConfigurationParser.EnumParse(
            typeof(Enums.ColorDepths), colValue, true);
        var pictureAnnotation = new PictureAnnotationTaskInfo
        {
          PictureAnnotationTasks = new List<PictureAnnotationConfiguration>(),
          MinResolution = WorkstepConfigurationParser.GetIntValue(root, "MinResolution", 0),
          MaxResolution = WorkstepConfigurationParser.GetIntValue(root, "MaxResolution", 0),
          ColorDepth = colorDepth,
        };
        foreach (var pictureAnnotationNode in root.Elements(PictureAnnotationConfiguration.XmlRoot))
        {
          // Elements() never yields null, so every child becomes a task. The check has no effect.
          if (pictureAnnotationNode != null)
            pictureAnnotation.PictureAnnotationTasks.Add(PictureAnnotationConfiguration.FromXElement(pictureAnnotationNode));
        }
        return pictureAnnotation;
      }
      return null;
    }
  }
}

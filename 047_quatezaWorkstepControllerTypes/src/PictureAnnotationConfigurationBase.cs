/*
 * Holds the picture annotation settings shared by derived configurations: minimum and maximum
 * resolution and colour depth. AppendToDocument wraps these in a defaults root element, while
 * derived types call AppendInnerElementsToDocument inside their own roots. FromXElement reads the
 * same three values back and uses -1 for a missing resolution, so a read followed by a write omits
 * it again.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using quatevio.WorkstepConfigurationTypes;

namespace quateza.WorkstepController.Types
{
  /// <summary>
  /// Defines the base for picture annotations
  /// </summary>
  public class PictureAnnotationConfigurationBase : ConfigElement
  {
    /// <summary>
    /// The name of the xml root element
    /// </summary>
    public const string XmlRoot = "PictureAnnotationConfigurationDefaults";

    /// <summary>
    /// Default constructor initializes ColorDepth with Default value
    /// </summary>
    public PictureAnnotationConfigurationBase()
    {
      this.ColorDepth = Enums.ColorDepths.Color16M;
    }

    /// <summary>
    /// A negative value marks the resolution as unset. A freshly constructed instance holds 0,
    /// which is written, unlike the -1 that FromXElement stores for a missing element.
    /// </summary>
    public int MinResolution { get; set; }

    public int MaxResolution { get; set; }

    public Enums.ColorDepths ColorDepth { get; set; }

    /// <inheritdoc />
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      if (outputDefinition.AddXmlComments)
        writer.WriteComment("Defines the defaults for picture annotations to be used for adhoc actions");
      writer.WriteStartElement(XmlRoot);

      AppendInnerElementsToDocument(writer, outputDefinition);

      writer.WriteEndElement();
    }

    /// <summary>
    /// Appends elements that are implemented in several pictureannotation configurations
    /// </summary>
    /// <param name="writer"></param>
    /// <param name="outputDefinition"></param>
    protected void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      // Zero counts as set, so 0 still emits MinResolution; only negative values such as -1 are
      // skipped.
      if (this.MinResolution >= 0)
      {
        if (outputDefinition.AddXmlComments) writer.WriteComment("Minimum resolution of the picture based on the target size");
        writer.WriteElementString("MinResolution", XmlConvert.ToString(this.MinResolution));
      }

      if (this.MaxResolution >= 0)
      {
        if (outputDefinition.AddXmlComments) writer.WriteComment("Maximum resolution of the picture based on the target size");
        writer.WriteElementString("MaxResolution", XmlConvert.ToString(this.MaxResolution));
      }

      // ColorDepth is always written, unlike the resolutions, as the enum member name that
      // FromXElement parses back.
      if (outputDefinition.AddXmlComments) writer.WriteComment("ColorDepth of the image, currently used values Color16M & Grayscale256");
      writer.WriteElementString("ColorDepth", Enum.GetName(typeof(Enums.ColorDepths), this.ColorDepth));
    }

    /// <summary>
    /// Parses an element to a PictureAnnotationConfigurationBase
    /// </summary>
    /// <param name="root">Element to parse from</param>
    /// <returns>Parsed element</returns>
    public static PictureAnnotationConfigurationBase FromXElement(XElement root)
    {
      if (root != null)
      {
        var colValue = WorkstepConfigurationParser.GetValue(root, "ColorDepth", "");
        // A missing or empty ColorDepth element keeps Color16M, matching the constructor default;
        // only a non-empty value goes through EnumParse.
        Enums.ColorDepths colorDepth = Enums.ColorDepths.Color16M;
        if (!string.IsNullOrEmpty(colValue))
          colorDepth = (Enums.ColorDepths)WorkstepConfigurationParser.EnumParse(
            typeof(Enums.ColorDepths), colValue, true);
        // Resolutions absent from the XML become -1, so AppendInnerElementsToDocument leaves them
        // out rather than writing 0.
        var pictureAnnotation = new PictureAnnotationConfigurationBase
        {
          MinResolution = WorkstepConfigurationParser.GetIntValue(root, "MinResolution", -1),
          MaxResolution = WorkstepConfigurationParser.GetIntValue(root, "MaxResolution", -1),
          ColorDepth = colorDepth,
        };

        return pictureAnnotation;
      }
      return null;
    }
  }
}

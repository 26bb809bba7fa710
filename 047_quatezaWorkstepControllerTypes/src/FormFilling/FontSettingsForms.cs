namespace quateza.WorkstepController.Types.FormFilling
{
	#region using

	using System.Xml;
	using System.Xml.Linq; 
	using System.Drawing;
	#endregion

	/// <summary>
	/// Font settings in forms elements, e. g. comboBox
	/// </summary>
	public class FontSettingsForms : FontSettings
	{
		#region fields

		private const string XmlFontFamily = "fontFamily";
    private const string XmlTextAlign = "textAlign";
    #endregion fields

    #region properties

    /// <summary>
    /// family name of the font
    /// </summary>
    public string FontFamily { get; set; }
    
    /// <value>
    /// The text align.
    /// </value>
    public Annotations.TypewriterAnnotationBase.Aligns Align { get; set; }

    #endregion properties

    #region constructors

    /// <summary>
    /// Default parameterless ctor
    /// </summary>
    public FontSettingsForms()
    {
    }

    /// <summary>
    /// Copy ctor
    /// </summary>
    /// <param name="other"></param>
    protected internal FontSettingsForms(FontSettingsForms other) : base(other)
    {
      if (other == null) return;

      this.FontFamily = other.FontFamily;
      this.Align = other.Align;
    }

    /// <summary>
    /// creates and parses the FontSettingsForms object
    /// </summary>
    /// <param name="rootElement"></param>
    public FontSettingsForms(XElement rootElement)
      : base(rootElement)
    {
      // A missing fontFamily becomes an empty string.
      this.FontFamily = WorkstepConfigurationParser.GetValue(rootElement, XmlFontFamily, "");
      // The text align value is read and parsed as an Aligns name, ignoring case.
      this.Align = (Annotations.TypewriterAnnotationBase.Aligns)WorkstepConfigurationParser.EnumParse(typeof(Annotations.TypewriterAnnotationBase.Aligns), WorkstepConfigurationParser.GetValue(rootElement, XmlTextAlign, false), true);
    }

    #endregion constructors

    /// <summary>
    /// appends these font settings to the passed registry document
    /// </summary>
    /// <param name="writer">Xml Writer used to AppendToDocument this document</param>
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      if (outputDefinition.AddXmlComments)
      {
        writer.WriteComment($"Font settings for predefined typewriter annotations. Font settings have to contain an id which can be referenced by the predefined typewriter annotation.");
        writer.WriteComment($"Attribute 'id': the id which can be referenced by the predefined typewriter annotation.");
      }
      // XmlRoot and AppendInnerElements come from FontSettings, so the base elements are written
      // before fontFamily and textAlign.
      writer.WriteStartElement(XmlRoot);
      AppendInnerElements(writer, outputDefinition);

      WriteElement(writer, outputDefinition.AddXmlComments, XmlFontFamily, this.FontFamily, "The font family name of the used font");
      WriteElement(writer,
                    outputDefinition.AddXmlComments,
                    XmlTextAlign,
                    System.Enum.GetName(typeof(Annotations.TypewriterAnnotationBase.Aligns), this.Align),
                    "The text align");

      writer.WriteEndElement();
    }
    /// <summary>
    /// Creates a new FontSettingsForms object.
    /// </summary>
    /// <param name="root">The XElement which contains the font settings definition.</param>
    /// <returns>New FontSettingsForms object or null.</returns>
    public static FontSettingsForms FromXElement(XElement root)
    {
      // A null element yields null; ComboBox relies on this when fontSettings is absent.
      return root == null ? null : new FontSettingsForms(root);
    }
  }
}

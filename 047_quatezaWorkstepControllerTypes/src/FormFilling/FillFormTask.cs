#region using

using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
#endregion

namespace quateza.WorkstepController.Types.FormFilling
{
  /// <summary>
  ///   Specifies a task which fills a form with data from a recognition document
  /// </summary>
  public class FillFormTask : ConfigElement
  {
    #region public enums and types


    /// <summary>
    /// Specifies the different form element types.
    /// </summary>
    public enum FormsElementType
    {
      /// <summary>
      /// The numeric values are fixed explicitly, and TextBox is the default when no type attribute
      /// is given.
      /// </summary>
      TextBox = 0,
      RadioButton = 1,
    }

    #endregion public enums and types

    #region public properties

    public string Key { get; set; }

    /// <summary>
    ///   Name of the element in the recognition result document.
    /// </summary>
    public string FormField { get; set; }

    /// <summary>
    ///   Name of the pdf form group in the pdf forms document.
    /// </summary>
    public string PdfFormsGroupId { get; set; }

    /// <summary>
    ///   Type of the form field element
    /// </summary>
    public FormsElementType Type { get; set; }

    #endregion public properties

    #region xml elements

    public const string XmlRoot = "FillForm";
    private const string XmlAttrKey = "key";
    private const string XmlAttrFormField = "formField";
    private const string XmlAttrPdfFormsGroupId = "pdfFormsGroupId";

    #endregion xml elements

    #region constructors

    /// <summary>
    /// Default parameterless ctor
    /// </summary>
    public FillFormTask()
    {
    }

    /// <summary>
    ///   Parses the FillForm task from the passed xml element.
    /// </summary>
    /// <param name="root"></param>
    public FillFormTask(XElement root)
    {
      Parse(this, root);
    }

    #endregion constructors

    #region parser

    private static void Parse(FillFormTask fillFormTask, XElement root)
    {
      if (root == null || fillFormTask == null)
        return;

      var xAttrKey = root.Attribute(XmlAttrKey);
      // A missing key attribute becomes an empty string, never null.
      fillFormTask.Key = xAttrKey == null ? string.Empty : xAttrKey.Value;

      fillFormTask.FormField = WorkstepConfigurationParser.GetAttributeValue(root, FillFormTask.XmlAttrFormField);
      fillFormTask.PdfFormsGroupId = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrPdfFormsGroupId);

      var xType = root.Attribute("type");
      if (xType != null)
      {
        fillFormTask.Type = (FormsElementType)WorkstepConfigurationParser.EnumParse(typeof(FormsElementType), xType.Value, true);
      }
      else
      {
        // Without a type attribute the task fills a text box.
        fillFormTask.Type = FormsElementType.TextBox;
      }
    }

    /// <summary>
    /// Returns the FillFormTask from an xml root element
    /// </summary>
    /// <param name="root">The xml element containing the form element definition.</param>
    /// <returns></returns>
    public static FillFormTask FromXElement(XElement root)
    {
      // Unlike the XElement ctor, the factory returns null for a null element instead of an empty
      // task.
      if (root == null)
      {
        return null;
      }
      var onlineResult = new FillFormTask();
      Parse(onlineResult, root);
      return onlineResult;
    }

    #endregion parser

    #region methods

    /// <summary>
    ///   Appends the xml element representing this task to the registry document.
    /// </summary>
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      if (outputDefinition.AddXmlComments) writer.WriteComment($"Define form fields should be set from the parsed image information");
      if (outputDefinition.AddXmlComments) writer.WriteComment($"Attribute '{XmlAttrKey}': ");
      if (outputDefinition.AddXmlComments) writer.WriteComment($"Attribute 'type': the forms type. Possible values: '{FormsElementType.TextBox}', '{FormsElementType.RadioButton}'");
      if (outputDefinition.AddXmlComments) writer.WriteComment($"Attribute '{XmlAttrFormField}': the field element to set");
      if (outputDefinition.AddXmlComments) writer.WriteComment($"Attribute '{XmlAttrPdfFormsGroupId}': the forms group to set");
      
      writer.WriteStartElement(XmlRoot);
      // Key and a TextBox type are left out of the output, which matches their defaults on
      // parsing.
      if (!String.IsNullOrEmpty(this.Key)) writer.WriteAttributeString(XmlAttrKey, this.Key);
      if (this.Type != FormsElementType.TextBox) writer.WriteAttributeString("type",this.Type.ToString());
      // formField and pdfFormsGroupId are always written as attributes, even when empty.
      writer.WriteAttributeString(XmlAttrFormField, this.FormField);
      writer.WriteAttributeString(XmlAttrPdfFormsGroupId, this.PdfFormsGroupId);
      
      writer.WriteEndElement();
    }
    #endregion methods
  }
}

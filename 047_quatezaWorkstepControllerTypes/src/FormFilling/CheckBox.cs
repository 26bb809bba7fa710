#region using

using System;
using System.Xml;
using System.Xml.Linq;

#endregion

namespace quateza.WorkstepController.Types.FormFilling
{
  /// <summary>
  /// CheckBox defintion
  /// </summary>
  public class CheckBox : FormsElement
  {
    #region public enums

    /// <summary>
    /// Evaluation policies how to handle a required CheckBox
    /// </summary>
    public enum RequiredEvalPolies
    {
      None,
      IsChecked
    }

    #endregion public enums

    #region xml elements

    /// <summary>
    /// xml root element
    /// </summary>
    public const string XmlRoot = "checkBox";

    /// <summary>
    /// Xml attribute: is checked
    /// </summary>
    public const string XmlIsChecked = "isChecked";
    /// <summary>
    /// Xml attribute: requred eval policy
    /// </summary>
    private const string XmlRequiredEvalPolicy = "requiredEvalPolicy";
    /// <summary>
    /// Xml attribute: export value
    /// </summary>
    public const string XmlExportValue = "exportValue";

    /// <summary>
    /// Is the checkbox checked or not.
    /// </summary>
    public bool? IsChecked { get; set; }

    /// <summary>
    /// Evaluation policy for evaluating a CheckBox when the IsRequired property is set to true
    /// </summary>
    public RequiredEvalPolies RequireEvalPolicy { get; set; }

    /// <summary>
    /// The field's export value.
    /// </summary>
    public string ExportValue { get; set; }

    /// <value>
    /// Type of the checkbox.
    /// </value>
    public string Type { get; } = "CheckBox";

    #endregion xml elements

    #region constructors

    /// <summary>
    /// Default parameterless ctor
    /// </summary>
    public CheckBox()
    {
    }

    /// <summary>
    /// Copy ctor
    /// </summary>
    /// <param name="other"></param>
    public CheckBox(CheckBox other)
      : base(other)
    {
      if (other == null) return;

      this.IsChecked = other.IsChecked;
      this.RequireEvalPolicy = other.RequireEvalPolicy;
      this.ExportValue = other.ExportValue;
    }

    #endregion constructors

    #region parser

    /// <summary>
    /// Parses an element found in the root element of the passed XML document.
    /// </summary>
    /// <param name="root"></param>
    private CheckBox(XElement root, bool allowUpdatingFromDocumentField)
      : base(root, allowUpdatingFromDocumentField)
    {
      // When updating from the document field is allowed, a missing isChecked stays null so the
      // PDF value can fill it; otherwise it defaults to false.
      this.IsChecked = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsChecked, allowUpdatingFromDocumentField ? null : (bool?)false, allowUpdatingFromDocumentField);
      this.RequireEvalPolicy = (RequiredEvalPolies)WorkstepConfigurationParser.EnumParse(typeof(RequiredEvalPolies), WorkstepConfigurationParser.GetValue(root, XmlRequiredEvalPolicy, RequiredEvalPolies.None.ToString()), true);
      this.ExportValue = WorkstepConfigurationParser.GetValue(root, XmlExportValue, true);

      // if the client want's to update this element with the value from the document
      if (allowUpdatingFromDocumentField && this.KeepExistingValue)
      {
        // Keeping the existing value clears the configured state and removes the child nodes from
        // the source XML, so the document value wins and the flag is not carried forward.
        this.IsChecked = null;
        this.RemoveChildNode(root, XmlIsChecked);
        KeepExistingValue = false;
        this.RemoveChildNode(root, XmlKeepExistingValue);
      }
    }

    /// <summary>
    /// An element counts as not set when any base field or IsChecked is still null, for example
    /// after KeepExistingValue cleared it.
    /// </summary>
    protected override bool CheckElementNotSet()
    {
      return base.CheckElementNotSet() || IsChecked == null;
    }

    #endregion parser

    #region methods

    public override bool IsValueSet()
    {
      // Any policy other than IsChecked treats the checkbox as set whether or not it is checked.
      if (RequireEvalPolicy != RequiredEvalPolies.IsChecked)
      {
        return true;
      }
      // Under the IsChecked policy a null IsChecked is a configuration error and throws instead of
      // counting as unchecked.
      return IsChecked ?? throw WorkstepConfigurationParser.Exceptions.ArgumentMustNotBeNullOrEmpty(nameof(IsChecked));
    }

    /// <summary>
    /// Duplicates must be check boxes with the same Id and the same checked state; two null states
    /// also match.
    /// </summary>
    public override bool IsValidDuplicate(FormsElement duplicate)
    {
      if (!(duplicate is CheckBox) || this.Id != duplicate.Id)
        return false;

      return this.IsChecked == ((CheckBox)duplicate).IsChecked;
    }

    /// <summary>
    /// Appends this element to the registry document
    /// </summary>
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      if (outputDefinition.AddXmlComments) writer.WriteComment("Information about a checkBox in this forms group");
      base.AppendComments(writer, outputDefinition.AddXmlComments);
      writer.WriteStartElement(XmlRoot);
      base.AppendToDocument(writer, outputDefinition);

      // Minified output omits isChecked and exportValue, but the required evaluation policy is
      // always written.
      if (!outputDefinition.EnableMinifiedFormsSerialization)
      {
        // A null IsChecked is not written, so reparsing leaves it open to the document value
        // again.
        if (this.IsChecked != null) WriteElement(writer, outputDefinition.AddXmlComments, XmlIsChecked, this.IsChecked.Value, "Is the checkbox checked or not. Possible Values: '1' checked, '0' unchecked");

        WriteElement(writer, outputDefinition.AddXmlComments, XmlExportValue, this.ExportValue, "The export value of the form field");
      }

      WriteElement(writer,
                   outputDefinition.AddXmlComments,
                   XmlRequiredEvalPolicy,
                   Enum.GetName(typeof(RequiredEvalPolies), this.RequireEvalPolicy),
                   "Defines how a required Checkbox should be evaluated. Possible values: 'None': no check is done; 'IsChecked': The checkbox has to be checked");

      writer.WriteEndElement(); // checkBox - Element
    }

    public static CheckBox FromXElement(XElement root, bool allowUpdatingFromDocumentField)
    {
      // A null element yields null instead of throwing.
      return root == null ? null : new CheckBox(root, allowUpdatingFromDocumentField);
    }

    #endregion methods
  }
}

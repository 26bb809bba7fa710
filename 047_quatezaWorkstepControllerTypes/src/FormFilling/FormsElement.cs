using System.Xml.XPath;

namespace quateza.WorkstepController.Types.FormFilling
{
  #region using

  using System;
  using System.Xml;
  using System.Linq;
  using System.Xml.Linq;
  using System.Collections.Generic;
  #endregion

  /// <summary>
  ///   Base class for all form elements which parses basic information shared between TextBox, RadioButton and the other.
  ///   form types.
  /// </summary>
  public abstract class FormsElement : PositionedElement
  {
    #region public enums and types

    /// <summary>
    ///   Supported types of synchronization targets
    /// </summary>
    public enum SynchronizationTargets
    {
      /// <summary>
      ///   The form field has to be synchronized in the document
      /// </summary>
      Document
    }

    /// <summary>
    /// Supported validator types
    /// </summary>
    public enum ValidatorTypes
    {
      /// <summary>
      /// regular expression
      /// </summary>
      RegEx
    }

    #endregion public enums and types

    #region xml elements

    public const string XmlIsRequired = "isRequired";
    public const string XmlIsReadonly = "isReadonly";
    public const string XmlIsHidden = "isHidden";
    public const string XmlCustomOrder = "customOrder";
    public const string XmlValidator = "validator";
    public const string XmlDescription = "description";
    /// <summary>
    ///   Xml attribute for synchronization target.
    /// </summary>
    private const string XmlSynchronizationTarget = "synchronizationTarget";

    public const string XmlKeepExistingValue = "KeepExistingValue";

    public const string XmlGeneratedId = "generatedId";

    #endregion xml elements

    #region methods

    /// <summary>
    ///   Checks, whether the element got a valid value set.
    /// </summary>
    /// <returns>True, if value is set. False if value is not set.</returns>
    public abstract bool IsValueSet();

    public abstract bool IsValidDuplicate(FormsElement duplicate);

    #endregion methods

    #region properties

    public bool? IsRequired { get; set; }


    /// <summary>
    ///   Yes: Form element has readonly attribut and is not editable. No: form element can be edited.
    /// </summary>
    public bool? IsReadonly { get; set; }

    public bool IsHidden { get; set; }

    /// <summary>
    ///   A custom order number in order to sort the form elements in a client applicatoin.
    /// </summary>
    public int CustomOrder { get; set; }

    /// <summary>
    /// Type of the validator of the form field.
    /// </summary>
    public ValidatorTypes ValidatorType { get; set; }

    /// <summary>
    /// Validators element of the form field.
    /// </summary>
    public string Validator { get; set; }

    /// <summary>
    /// Unique id for this forms element.
    /// </summary>
    public string GeneratedId { get; set; }


    public string Description { get; set; }

    /// <summary>
    ///   Specifies, whether this field should keep the existing value from the document or the value from the xml.
    /// </summary>
    public bool KeepExistingValue { get; set; }

    /// <summary>
    ///   Determines if this form field should be synchronized.
    /// </summary>
    public SynchronizationTargets? SynchronizationTarget { get; set; }

    #endregion properties

    #region constructors

    /// <summary>
    ///   Default ctor
    /// </summary>
    internal FormsElement()
    {
      // Every new element gets a fresh Guid as its GeneratedId.
      GenerateGeneratedId();
    }

    /// <summary>
    /// Copy ctor
    /// </summary>
    /// <param name="other"></param>
    protected FormsElement(FormsElement other) : base (other)
    {
      if (other == null) return;

      this.IsRequired = other.IsRequired;
      this.IsReadonly = other.IsReadonly;
      this.IsHidden = other.IsHidden;
      this.CustomOrder = other.CustomOrder;
      this.ValidatorType = other.ValidatorType;
      this.Validator = other.Validator;
      this.GeneratedId = other.GeneratedId;
      this.Description = other.Description;
      this.SynchronizationTarget = other.SynchronizationTarget;
      this.KeepExistingValue = other.KeepExistingValue;
    }

    protected void RemoveChildNode(XElement root, string elementName)
    {
      // Only a direct child with this name is removed, and only the first match; a missing node is
      // ignored.
      var descendantNode = root.XPathSelectElement("./" + elementName);
      descendantNode?.Remove();
    }

    #endregion constructors

    #region parser

    /// <summary>
    ///   Parses an element found in the root element of the passed XML document.
    /// </summary>
    /// <param name="root"></param>
    protected FormsElement(XElement root, bool allowUpdatingFromDocumentField) : base(root, allowUpdatingFromDocumentField)
    {
      if (root != null)
      {
        // KeepExistingValue is read first, and derived ctors check it after their own parsing.
        this.KeepExistingValue = WorkstepConfigurationParser.GetBoolValue(root, XmlKeepExistingValue, false);
        this.IsReadonly = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsReadonly, allowUpdatingFromDocumentField ? null : (bool?)false, allowUpdatingFromDocumentField);
        this.IsRequired = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsRequired, allowUpdatingFromDocumentField ? null : (bool?)false, allowUpdatingFromDocumentField);
        this.IsHidden = WorkstepConfigurationParser.GetBoolValue(root, XmlIsHidden, false);
        // A missing customOrder element gives -1.
        this.CustomOrder = WorkstepConfigurationParser.GetIntValue(root.Element(XmlCustomOrder), -1);
        var xValidationElement = root.Element(XmlValidator);
        if (xValidationElement != null)
        {
          this.ValidatorType = (ValidatorTypes)WorkstepConfigurationParser.EnumParse(typeof(ValidatorTypes), WorkstepConfigurationParser.GetAttributeValue(xValidationElement, "type"), true);
          this.Validator = xValidationElement.Value;
        }
        this.Description = WorkstepConfigurationParser.GetValue(root, XmlDescription, string.Empty);
        string xSynchronizationTarget;
        if (WorkstepConfigurationParser.TryGetAttributeValue(root, XmlSynchronizationTarget, out xSynchronizationTarget))
          this.SynchronizationTarget = (SynchronizationTargets)WorkstepConfigurationParser.EnumParse(typeof(SynchronizationTargets), xSynchronizationTarget, true);
        this.GeneratedId = WorkstepConfigurationParser.GetValue(root, XmlGeneratedId, "");
        // An empty or whitespace generatedId is replaced by a new Guid, so a parsed element always
        // has one.
        if (string.IsNullOrWhiteSpace(GeneratedId))
        {
          GenerateGeneratedId();
        }
      }
    }

    /// <summary>
    /// Generates a unique id for this forms element.
    /// </summary>
    public void GenerateGeneratedId()
    {
      GeneratedId = Guid.NewGuid().ToString();
    }

    #endregion parser

    protected override bool CheckElementNotSet()
    {
      // Any null nullable flag marks the element as not fully set, for example when the document
      // may still supply it.
      return base.CheckElementNotSet() || IsReadonly == null || IsRequired == null;
    }

    protected override void AppendComments(XmlWriter writer, bool addComments = false)
    {
      base.AppendComments(writer, addComments);

      if (addComments)
      {
        if (SynchronizationTarget != null) writer.WriteComment($"Attribute: '{XmlSynchronizationTarget}' The forms element has to be synchronized. If a document contains multiple form elements with the same id, all of them have to be set to the same value. Possible values: '{Enum.GetName(typeof(SynchronizationTargets), SynchronizationTargets.Document)}': The form field has to be synchronized in the whole document");
      }
    }

    /// <summary>
    /// Appends this element to the registry document
    /// </summary>
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      // The attribute is written before the base content, since XmlWriter accepts attributes only
      // before any child element or text.
      if (this.SynchronizationTarget != null) writer.WriteAttributeString(XmlSynchronizationTarget, Enum.GetName(typeof(SynchronizationTargets), this.SynchronizationTarget.Value));
      
      base.AppendToDocument(writer, outputDefinition);

      // generatedId is written for every output except the creator.
      if (!outputDefinition.IsCreator) WriteElement(writer, outputDefinition.AddXmlComments, XmlGeneratedId, GeneratedId, "Artificial ID in order to make field accessible when Id contains problematic characters");
      
      if (!outputDefinition.EnableMinifiedFormsSerialization)
      {
        if (this.IsReadonly != null) WriteElement(writer, outputDefinition.AddXmlComments, XmlIsReadonly, this.IsReadonly.Value, "Is form element read only. Possible Values: '1' value cannot be changed, '0' value can be changed");
        WriteElement(writer, outputDefinition.AddXmlComments, XmlIsHidden, IsHidden, "Is form element hidden. Possible values: '1' field is hidden, '0' field is visible");
        WriteElement(writer, outputDefinition.AddXmlComments, XmlKeepExistingValue, this.KeepExistingValue, "Possible values: '1' form value from PDF is used, '0' form value from XML is used");
      }

      // isRequired is written even when minified, so required checks still work on minified forms.
      if (this.IsRequired != null) WriteElement(writer, outputDefinition.AddXmlComments, XmlIsRequired, this.IsRequired.Value, "Is form element required. Possible values: '1' value has to be set by the client, '0' setting the value is optional");

      WriteElement(writer, outputDefinition.AddXmlComments, XmlCustomOrder, this.CustomOrder, "Increasing order number. Can be used for tabbing through the form elements.");

      if (!String.IsNullOrEmpty(this.Validator))
      {
        if (outputDefinition.AddXmlComments) writer.WriteComment($"A validation the values set have to pass. Possible type '{Enum.GetName(typeof(ValidatorTypes), ValidatorTypes.RegEx)}'");
        writer.WriteStartElement(XmlValidator);
        writer.WriteAttributeString("type", Enum.GetName(typeof(ValidatorTypes), this.ValidatorType));
        writer.WriteString(this.Validator);
        writer.WriteEndElement();
      }
      WriteElement(writer, outputDefinition.AddXmlComments, XmlDescription, this.Description, "Description to provide details about the element");
    }

    public static void MinifyFormsElementXml(XElement element)
    {

      var xmlname = element.Name.LocalName;

      // Only the five value-carrying field types are minified; signatureField and others stay as
      // they are.
      if (!xmlname.Equals(("textBox")) && !xmlname.Equals("radioButton") && !xmlname.Equals("checkBox") && !xmlname.Equals("listBox") && !xmlname.Equals("comboBox")) return;

      // Every child except DocRefNumber and generatedId is removed, and all comments under the
      // element are dropped.
      var elements = element.Elements().Where(property => !property.Name.LocalName.Equals("DocRefNumber") && !property.Name.LocalName.Equals("generatedId")).ToList();
      elements.ForEach(property => property.Remove());

      element.DescendantNodes().Where(x => x.NodeType == XmlNodeType.Comment).Remove();
    }
  

    /// <summary>
    /// A factory to create a form element out of an xml structure
    /// </summary>
    /// <param name="xElement"></param>
    /// <returns></returns>
    public static FormsElement FromXElementFactory(XElement xElement, bool allowUpdatingFromDocumentField = false)
      {
        // An unknown element name returns null, so callers must handle null.
        switch (xElement.Name.LocalName)
        {
        case "textBox":
          return TextBox.FromXElement(xElement, allowUpdatingFromDocumentField);
        case "listBox":
          return ListBox.FromXElement(xElement, allowUpdatingFromDocumentField);
        case "comboBox":
          return ComboBox.FromXElement(xElement, allowUpdatingFromDocumentField);
        case "radioButton":
          return RadioButton.FromXElement(xElement, allowUpdatingFromDocumentField);
        case "checkBox":
          return CheckBox.FromXElement(xElement, allowUpdatingFromDocumentField);
        case "signatureField":
          return SignatureField.FromXElement(xElement, allowUpdatingFromDocumentField);
        default:
          return null; // do not throw exceptions
      }
    
    }
  }
}

/*
 * Parses a combo box form element from XML, copies it, writes it back as XML and compares it with
 * a possible duplicate. FromXElement hands a non-null element to the protected constructor, which
 * lets the FormsElement base parse shared fields first and then reads isEditable, value, items and
 * fontSettings. When updating from the document field is allowed and KeepExistingValue is set, the
 * constructor drops the parsed values and removes their nodes from the passed XElement.
 * AppendToDocument opens the comboBox element, and AppendInnerElements writes the base content
 * followed by this element's own fields.
 */
#region using

using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
#endregion

namespace quateza.WorkstepController.Types.FormFilling
{
  /// <summary>
  ///   Specifies the definition of a form element which is a combobox.
  /// </summary>
  public class ComboBox : FormsElement
  {
    #region xml elements

    /// <summary>
    ///   Xml root element.
    /// </summary>
    public const string XmlRoot = "comboBox";

    /// <summary>
    /// Xml attribute: IsEditable
    /// </summary>
    public const string XmlIsEditable = "isEditable";

    #endregion xml elements
    #region properties

    /// <value>
    ///   Is the combobox editable or not
    /// </value>
    public bool? IsEditable { get; set; }

    /// <value>
    ///   List of items of the combobox
    /// </value>
    public List<ListBoxItem> Items { get; set; }

    /// <summary>
    /// The default value (which is also the selected item) of the combobox.
    /// </summary>
    public string Value { get; set; }

    /// <value>
    ///   Font settings of the combobox.
    /// </value>
    public FontSettingsForms FontSettings { get; set; }

    /// <value>
    /// Type of the combobox.
    /// </value>
    public string Type { get; } = "ComboBox";

    #endregion properties

    #region constructors

    /// <summary>
    /// Default parameterless ctor
    /// </summary>
    public ComboBox()
    {
      // Items starts as an empty list, so Count and Any in IsValidDuplicate work on a fresh
      // instance.
      this.Items = new List<ListBoxItem>();
    }

    /// <summary>
    /// Copy ctor
    /// </summary>
    /// <param name="other"></param>
    public ComboBox(ComboBox other)
      : base(other)
    {
      if (other == null) return;

      this.IsEditable = other.IsEditable;
      this.Value = other.Value;
      // Each item is copied through the ListBoxItem copy constructor. A null source list becomes
      // an empty list.
      this.Items = other.Items?.Select(item => new ListBoxItem(item)).ToList() ?? new List<ListBoxItem>();
      // A new FontSettingsForms is built even when the source has none; its copy constructor then
      // skips its own fields.
      this.FontSettings = new FontSettingsForms(other.FontSettings);
    }

    #endregion constructors

    protected ComboBox(XElement root, bool allowUpdatingFromDocumentField)
      : base(root, allowUpdatingFromDocumentField)
    {
      // When updating from the document is allowed, a missing isEditable stays null instead of
      // false, and CheckElementNotSet then reports the element as not set.
      this.IsEditable = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsEditable, allowUpdatingFromDocumentField ? null : (bool?)false, allowUpdatingFromDocumentField);
      // The same rule applies here: the default is null when updating is allowed and an empty
      // string otherwise.
      this.Value = WorkstepConfigurationParser.GetValue(root, "value", allowUpdatingFromDocumentField ? null : string.Empty);
      this.Items = new List<ListBoxItem>();

      var xItems = root.Element("items");
      if (xItems != null)
      {
        foreach (var xItem in xItems.Elements("item"))
        {
          if (xItem != null) this.Items.Add(ListBoxItem.FromXElement(xItem));
        }
      }

      // A missing fontSettings element leaves FontSettings null, which AppendInnerElements skips.
      this.FontSettings = FontSettingsForms.FromXElement(root.Element("fontSettings"));

      // if the client want's to update this element with the value from the document
      if (allowUpdatingFromDocumentField && this.KeepExistingValue)
      {
        // The parsed values and their child nodes are both removed, so the caller's XElement is
        // changed in place. KeepExistingValue is reset last, so its node is also gone.
        this.IsEditable = null;
        this.RemoveChildNode(root, XmlIsEditable);

        this.Items.Clear();
        this.RemoveChildNode(root, "items");

        this.Value = null;
        this.RemoveChildNode(root, "value");

        KeepExistingValue = false;
        this.RemoveChildNode(root, XmlKeepExistingValue);
      }
    }

    protected override bool CheckElementNotSet()
    {
      return base.CheckElementNotSet() || IsEditable == null;
    }

    protected void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
    {
      // The base content is written here, so callers must invoke this method between
      // WriteStartElement and WriteEndElement.
      base.AppendToDocument(writer, outputDefinition);

      // In minified mode, only the base part is written.
      if (!outputDefinition.EnableMinifiedFormsSerialization)
      {
        if (this.IsEditable != null)
        {
          if (outputDefinition.AddXmlComments) writer.WriteComment("Is the comboBox editable. Possible Values: '1' any text can be set, '0' only the values present in the comboBox can be used");
          WorkstepConfigurationParser.WriteElement(writer, XmlIsEditable, this.IsEditable.Value);
        }

        if (this.Value != null)
        {
          if (outputDefinition.AddXmlComments) writer.WriteComment("The value selected in the comboBox");
          WorkstepConfigurationParser.WriteElement(writer, "value", this.Value);
        }

        // An empty Items list still produces an empty items element.
        if (this.Items != null)
        {
          if (outputDefinition.AddXmlComments) writer.WriteComment("List of itmes in the comboBox");
          writer.WriteStartElement("items");
          foreach (var listBoxItem in this.Items)
          {
            listBoxItem.AppendToDocument(writer, outputDefinition);
          }
          writer.WriteEndElement();
        }

        if (this.FontSettings != null) this.FontSettings.AppendToDocument(writer, outputDefinition);
      }
    }

    #region methods

    public override bool IsValueSet()
    {
      // A value made only of whitespace counts as not set.
      return !String.IsNullOrWhiteSpace(this.Value);
    }

    public override bool IsValidDuplicate(FormsElement duplicate)
    {
      if (!(duplicate is ComboBox) || this.Id != duplicate.Id)
        return false;

      var duplicateCombo = (ComboBox)duplicate;
      if (this.Value != duplicateCombo.Value || this.Items.Count != duplicateCombo.Items.Count)
        return false;

      // Matching ignores order and multiplicity. With equal counts, this [A, A] and the other [A,
      // B] still pass, because each A finds a match on Value, Key and IsSelected.
      if (this.Items.Any(listBoxItem => duplicateCombo.Items.Count(item => item.Value == listBoxItem.Value && item.Key == listBoxItem.Key && item.IsSelected == listBoxItem.IsSelected) < 1))
        return false;

      return true;
    }

    /// <summary>
    ///   Appends this element to the registry document
    /// </summary>
    public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
    {
      if (outputDefinition.AddXmlComments) writer.WriteComment("Information about a comboBox in this forms group");
      base.AppendComments(writer, outputDefinition.AddXmlComments);
      writer.WriteStartElement(XmlRoot);
      AppendInnerElements(writer, outputDefinition);
      writer.WriteEndElement(); // comboBox - Element
    }

    /// <summary>
    /// A null root returns null instead of throwing.
    /// </summary>
    public static ComboBox FromXElement(XElement root, bool allowUpdatingFromDocumentField)
    {
      return root == null ? null : new ComboBox(root, allowUpdatingFromDocumentField);
    }

    #endregion methods
  }
}

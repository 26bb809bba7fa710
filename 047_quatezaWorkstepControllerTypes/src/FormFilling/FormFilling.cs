/*
 * Models the form-filling part of a workstep configuration: a validator for time input, and PDF
 * form elements (list boxes with their items, radio buttons, signature fields) collected into
 * groups under a pdfForms root. Each type reads itself from an XElement through a constructor or a
 * static FromXElement, and writes itself back with AppendToDocument on an XmlWriter. Writing can
 * add explanatory XML comments, and under minified serialization form elements leave out their
 * detail. PdfForms reaches its groups only through a LazyElement of PdfFormsImplementation, which
 * parses each pdfFormsGroup and hands every child element to FormsElement.FromXElementFactory.
 * With allowUpdatingFromDocumentField set, missing values stay null instead of taking defaults,
 * and a KeepExistingValue element clears its own values and calls RemoveChildNode on the matching
 * nodes of the source XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Globalization;

namespace quateza.WorkstepController.Types.FormFilling
{
    /// <summary>
    /// Checks time input against Format and an optional RangeFrom/RangeTo pair. A from bound later
    /// than the to bound marks a range that wraps around, such as 22:00 to 06:00.
    /// </summary>
    public class InputValidationTime : InputValidationBase
    {
        /// <summary>
        /// Parsed RangeFrom, or null when the attribute is empty. After the XML constructor, either
        /// both bounds are set or neither is.
        /// </summary>
        private readonly DateTime? _rangeFrom;
        private readonly DateTime? _rangeTo;
        /// <summary>
        /// Set when the from bound is later than the to bound. ValidateInput then accepts times at
        /// or after from and times at or before to, instead of the times between them.
        /// </summary>
        private readonly bool _rangeFromIsLater;

        
        public InputValidationTime()
        {
        }

        public InputValidationTime(XElement rootElement)
        {
            ParseAttributesFromXElement(rootElement, AttributeTypes.Optional, AttributeTypes.Required);

            // A 12-hour hour with no AM/PM designator is ambiguous, so the format is rejected. For
            // example "hh:mm" throws, while "hh:mm tt" and "HH:mm" pass.
            if (Format.Contains("h") && !Format.Contains("H") && !Format.Contains("tt"))
            {
                throw WorkstepConfigurationParser.Exceptions.TwelveHourTimeFormatMustIncludeAmPmDesignator();
            }

            // Bounds are parsed with the same Format and invariant culture as the input. Any parse
            // failure becomes a configuration exception that names the raw attribute text.
            if (!string.IsNullOrEmpty(RangeFromAsString))
            {
                try
                {
                    _rangeFrom = DateTime.ParseExact(RangeFromAsString, Format, CultureInfo.InvariantCulture);
                }
                catch
                {
                    throw WorkstepConfigurationParser.Exceptions.CouldNotParseRangeFromAttribute(RangeFromAsString);
                }
            }

            if (!string.IsNullOrEmpty(RangeToAsString))
            {
                try
                {
                    _rangeTo = DateTime.ParseExact(RangeToAsString, Format, CultureInfo.InvariantCulture);
                }
                catch
                {
                    throw WorkstepConfigurationParser.Exceptions.CouldNotParseRangeToAttribute(RangeToAsString);
                }
            }

            // Giving only one of the two bounds is a configuration error.
            if (_rangeTo.HasValue != _rangeFrom.HasValue)
            {
                throw WorkstepConfigurationParser.Exceptions.UsingTheRangeAttributeRequiresToUseCounterpart();
            }

            // Full DateTime values are compared here, while ValidateInput compares only TimeOfDay.
            if (_rangeTo.HasValue && _rangeFrom.HasValue && _rangeFrom.Value > _rangeTo.Value)
            {
                _rangeFromIsLater = true;
            }
        }

        /// <summary>
        /// Returns null for a null root, so an absent validation element yields no validator.
        /// </summary>
        public static InputValidationTime FromXElement(XElement root)
        {
            if (root != null)
            {
                return new InputValidationTime(root);
            }

            return null;
        }

        /// <summary>
        /// A null source leaves an instance with no attributes copied and no range.
        /// </summary>
        protected internal InputValidationTime(InputValidationTime other)
        {
            if (other != null)
            {
                CopyAttributes(other);
                _rangeFrom = other._rangeFrom;
                _rangeTo = other._rangeTo;
                _rangeFromIsLater = other._rangeFromIsLater;
            }
        }

        /// <summary>
        /// Delegates to the overload with AttributeTypes.Required.
        /// </summary>
        public override void CheckConfiguration(string value)
        {
            CheckConfiguration(value, AttributeTypes.Required);
        }

        public override void ValidateInput(string input)
        {
            // Null or empty input passes without any check. Only non-empty input must parse and
            // fit the range.
            if (string.IsNullOrEmpty(input))
            {
                return;
            }

            // The catch swallows every parse exception, so the flag carries the failure out and
            // the type-specific exception is thrown after the try block.
            bool couldParse = true;
            DateTime? parsedInput = null;
            try
            {
                parsedInput = DateTime.ParseExact(input, Format, CultureInfo.InvariantCulture);
            }
            catch
            {
                couldParse = false;
            }

            if (!couldParse)
            {
                throw WorkstepConfigurationParser.Exceptions.InputNotValidForType(input, Type.ToString());
            }

            // Only the time of day is compared, and the date part is ignored. With a plain range
            // of 08:00–17:00, an input of 07:30 throws here. With the wrapping range 22:00–06:00,
            // 03:00 is below from but not above to, so it passes, while 12:00 is above to and
            // throws here.
            if (_rangeFrom.HasValue && parsedInput.Value.TimeOfDay < _rangeFrom.Value.TimeOfDay)
            {
                if (!_rangeFromIsLater
                    || !_rangeTo.HasValue
                    || (parsedInput.Value.TimeOfDay > _rangeTo.Value.TimeOfDay))
                {
                    throw WorkstepConfigurationParser.Exceptions.InputDoesNotMatchRangeFromAttribute(input, RangeFromAsString);
                }
            }

            // With the range 08:00–17:00, 18:00 throws here. With the range 22:00–06:00, 23:00 is
            // above to, but the range wraps and 23:00 is not below 06:00, so it is accepted.
            if (_rangeTo.HasValue && parsedInput.Value.TimeOfDay > _rangeTo.Value.TimeOfDay)
            {
                if (!_rangeFromIsLater
                    || !_rangeFrom.HasValue
                    || (parsedInput.Value.TimeOfDay < _rangeTo.Value.TimeOfDay))
                {
                    throw WorkstepConfigurationParser.Exceptions.InputDoesNotMatchRangeToAttribute(input, RangeToAsString);
                }
            }
        }
    }

    /// <summary>
    /// A list box form element: its multi-select flag, its items and its font settings, on top of
    /// the common FormsElement data.
    /// </summary>
    public class ListBox : FormsElement
    {
        public const string XmlRoot = "listBox";
        public const string XmlIsMultiselect = "isMultiSelect";
        internal const string XmlItems = "items";

        /// <summary>
        /// Gets the element type.
        /// </summary>
        /// <value>The type.</value>
        public string Type { get; } = "ListBox";

        /// <summary>
        /// Initializes a new instance of the <see cref="ListBox"/> class.
        /// </summary>
        public ListBox()
        {
            Items = new List<ListBoxItem>();
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other"></param>
        public ListBox(ListBox other) : base(other)
        {
            if (other != null)
            {
                IsMultiselect = other.IsMultiselect;
                // Items are deep-copied one by one, so editing the copy's items leaves the source
                // untouched. A null item list in the source becomes an empty list.
                Items = other.Items?.Select(item => new ListBoxItem(item)).ToList() ?? new List<ListBoxItem>();
                FontSettings = new FontSettingsForms(other.FontSettings);
            }
        }

        protected ListBox(XElement root, bool allowUpdatingFromDocumentField) : base(root,
            allowUpdatingFromDocumentField)
        {
            // Without allowUpdatingFromDocumentField, a missing isMultiSelect becomes false. With
            // it, the value stays null, and CheckElementNotSet then reports the element as not
            // fully set.
            IsMultiselect = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsMultiselect,
                allowUpdatingFromDocumentField ? null : (bool?)false, allowUpdatingFromDocumentField);
            Items = new List<ListBoxItem>();
            var itemsElement = root.Element(XmlItems);
            if (itemsElement != null)
            {
                // Only direct "item" children of the "items" element are read, each through
                // ListBoxItem.FromXElement.
                foreach (var item in itemsElement.Elements("item"))
                {
                    if (item != null)
                    {
                        Items.Add(ListBoxItem.FromXElement(item));
                    }
                }
            }

            this.FontSettings = FontSettingsForms.FromXElement(root.Element("fontSettings"));

            // KeepExistingValue clears multi-select and items, both on this object and in the
            // caller's XElement, and resets the flag itself. Font settings are kept. The element
            // is then reported as not set because IsMultiselect is null.
            if (allowUpdatingFromDocumentField && this.KeepExistingValue)
            {
                this.IsMultiselect = null;
                this.RemoveChildNode(root, XmlIsMultiselect);

                this.Items.Clear();
                this.RemoveChildNode(root, XmlItems);

                this.KeepExistingValue = false;
                this.RemoveChildNode(root, XmlKeepExistingValue);
            }
        }

        /// <summary>
        /// True when the base reports unset data or the multi-select flag is unknown, as after
        /// KeepExistingValue clearing.
        /// </summary>
        protected override bool CheckElementNotSet()
        {
            return base.CheckElementNotSet()
                || !IsMultiselect.HasValue;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the list box has multi select enabled. Is Nullable type because this information could be pulled from an existing pdf form field.
        /// </summary>
        /// <value>
        /// <c>true</c> if allows multi select; otherwise, <c>false</c>.
        /// </value>
        public bool? IsMultiselect { get; set; }

        /// <summary>
        /// Gets or sets the list of items in the listbox.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public List<ListBoxItem> Items { get; set; }

        public FontSettingsForms FontSettings { get; set; }

        /// <summary>
        /// Runs inside the listBox element, so the base content lands first. Unless minified
        /// serialization is on, it then writes isMultiSelect (only when known), the items wrapper
        /// and the font settings, in that order.
        /// </summary>
        protected void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            base.AppendToDocument(writer, outputDefinition);

            if (!outputDefinition.EnableMinifiedFormsSerialization)
            {
                if (IsMultiselect.HasValue)
                {
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("Is the listBox multiselect. Possible Values: '1' more than one value can be selected, '0' only one value can be selected");
                    }
                    WorkstepConfigurationParser.WriteElement(writer, XmlIsMultiselect, IsMultiselect.Value);
                }

                // A non-null but empty list still writes an empty items element.
                if (Items != null)
                {
                    if (outputDefinition.AddXmlComments)
                    {
                        writer.WriteComment("List of itmes in the listBox");
                    }
                    writer.WriteStartElement(XmlItems);
                    foreach (var item in Items)
                    {
                        item.AppendToDocument(writer, outputDefinition);
                    }
                    writer.WriteEndElement(); // XmlItems;
                }

                if (FontSettings != null)
                {
                    FontSettings.AppendToDocument(writer, outputDefinition);
                }
            }

        }

        /// <summary>
        /// True once at least one item is selected. An empty item list gives false.
        /// </summary>
        public override bool IsValueSet()
        {
            return Items.Any(item => item.IsSelected);
        }

        /// <summary>
        /// A duplicate must be a ListBox with the same Id, the same multi-select value and the same
        /// item count, and every item here must have a counterpart there.
        /// </summary>
        public override bool IsValidDuplicate(FormsElement duplicate)
        {
            if (duplicate is not ListBox || Id != duplicate.Id)
            {
                return false;
            }
            var duplicateCombo = (ListBox)duplicate;
            if (IsMultiselect != duplicateCombo.IsMultiselect || Items.Count != duplicateCombo.Items.Count)
            {
                return false;
            }
            // Each item needs at least one item in the duplicate with the same Key, Value and
            // IsSelected, and order is ignored. Matching is not one-to-one: [A, A] against [A, B]
            // has equal counts and both A items find a match, so the result is true.
            if (Items.Any(listBoxItem => duplicateCombo.Items.Count(item => item.Value == listBoxItem.Value && item.Key == listBoxItem.Key && item.IsSelected == listBoxItem.IsSelected) < 1))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the optional comments, then a listBox element wrapping AppendInnerElements.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information about a listBox in this forms group");
            }

            AppendComments(writer, outputDefinition.AddXmlComments);

            writer.WriteStartElement(XmlRoot);
            AppendInnerElements(writer, outputDefinition);
            writer.WriteEndElement(); // ListBox
        }

        /// <summary>
        /// Returns null for a null root, otherwise parses with the given update flag.
        /// </summary>
        public static ListBox FromXElement(XElement root, bool allowUpdatingFromDocumentField)
        {
            if (root != null)
            {
                return new ListBox(root, allowUpdatingFromDocumentField);
            }

            return null;
        }

    }


    /// <summary>
    /// One selectable option of a list box, written as a single item element that carries all its
    /// data in attributes.
    /// </summary>
    public class ListBoxItem : ConfigElement
    {
        public const string XmlRoot = "item";
        private const string XmlAttrIsSelected = "isSelected";

        public string Key { get; set; }
        public string Value { get; set; }
        public bool IsSelected { get; set; }

        public ListBoxItem()
        {
        }

        internal ListBoxItem(ListBoxItem other)
        {
            if (other != null)
            {
                Key = other.Key;
                Value = other.Value;
                IsSelected = other.IsSelected;
            }
        }

        /// <summary>
        /// The four explanatory comments come before the element. The key and value attributes are
        /// written as they are, and isSelected is written as "1" or "0".
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("One possible item of the form element");
            }
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Attribute 'key' the key of the item. The key identifies the item and has to be used when filling the form");
            }
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Attribute 'value' the value of the item. The value has to be displayed on the client");
            }
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Attribute 'isSelected' is the checkbox selected or not. Possible Values: '1' selected, '0' not selected");
            }
            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString("key", Key);
            writer.WriteAttributeString("value", Value);
            writer.WriteAttributeString(XmlAttrIsSelected, IsSelected ? "1" : "0");
            writer.WriteEndElement(); // ListBoxItem
        }

        /// <summary>
        /// A missing isSelected attribute reads as false. Only a null root yields null.
        /// </summary>
        internal static ListBoxItem FromXElement(XElement root)
        {
            if (root != null)
            {
                var item = new ListBoxItem
                {
                    Key = WorkstepConfigurationParser.GetAttributeValue(root, "key"),
                    Value = WorkstepConfigurationParser.GetAttributeValue(root, "value"),
                    IsSelected = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttrIsSelected,false)
                };
                return item;
            }

            return null;
        }

    }


    /// <summary>
    /// Holds the parsed content of a pdfForms element, reached through PdfForms and its
    /// LazyElement.
    /// </summary>
    public class PdfFormsImplementation : LazyConfigElement
    {
        private const string XmlAttrIsEditingAllowed = "isEditingAllowed";
        private const string XmlAttrSetFormFieldsToReadOnlyAfterTask = "setFormFieldsToReadOnlyAfterTask";

        /// <summary>
        /// Editing is allowed by default only on this path. The XML constructor takes the value
        /// from the attribute.
        /// </summary>
        public PdfFormsImplementation()
        {
            IsEditingAllowed = true;
            FormsGroups = new List<PdfFormsGroup>();
        }

        public PdfFormsImplementation(XElement root)
            : this(root, false)
        {
        }

        /// <summary>
        /// With a null root, nothing is read, FormsGroups stays empty and IsEditingAllowed keeps
        /// the bool default false.
        /// </summary>
        public PdfFormsImplementation(XElement root, bool allowUpdatingFromDocumentField)
            : base(root)
        {
            FormsGroups = new List<PdfFormsGroup>();

            if (root != null)
            {
                FormsGroups = new List<PdfFormsGroup>();
                IsEditingAllowed = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttrIsEditingAllowed);
                // A missing attribute gives an empty string, which AppendToDocument leaves out.
                SetFormFieldsToReadOnlyAfterTask = WorkstepConfigurationParser.GetAttributeValue(root, XmlAttrSetFormFieldsToReadOnlyAfterTask, string.Empty);

                // Only pdfFormsGroup children are read, and other children are ignored. Groups
                // that parse to null are skipped.
                foreach (var formsGroup in root.Elements("pdfFormsGroup"))
                {
                    var parsed = PdfFormsGroup.FromXElement(formsGroup, allowUpdatingFromDocumentField);
                    if (parsed != null)
                    {
                        FormsGroups.Add(parsed);
                    }
                }
            }
        }

        public bool IsEditingAllowed { get; set; }

        public string SetFormFieldsToReadOnlyAfterTask { get; set; }

        public List<PdfFormsGroup> FormsGroups { get; set; }

        /// <summary>
        /// Writes a pdfForms element. isEditingAllowed is always written as "1" or "0", and
        /// setFormFieldsToReadOnlyAfterTask only when it is not blank. Each group follows in list
        /// order.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information about the pdf forms in the document");
                writer.WriteComment("Attribute 'isEditingAllowed': defines if this group can be edited. Possible values: '1' the group can be edited, '0' group cannot be edited");
                writer.WriteComment("Attribute 'setFormFieldsToReadOnlyAfterTask': set all form fields in the document to readonly right before this task is executed.");
            }
            writer.WriteStartElement("pdfForms");
            writer.WriteAttributeString(XmlAttrIsEditingAllowed, IsEditingAllowed ? "1" : "0");
            if (!string.IsNullOrWhiteSpace(SetFormFieldsToReadOnlyAfterTask))
            {
                writer.WriteAttributeString(XmlAttrSetFormFieldsToReadOnlyAfterTask, SetFormFieldsToReadOnlyAfterTask);
            }

            if (FormsGroups != null)
            {
                foreach (var formsGroup in FormsGroups)
                {
                    formsGroup.AppendToDocument(writer, outputDefinition);
                }
            }

            writer.WriteEndElement(); // pdfForms
        }

        /// <summary>
        /// Asks every form element in every group to generate its generated id again.
        /// </summary>
        public void RegenerateGeneratedIds()
        {
            foreach (var formsGroup in FormsGroups)
                formsGroup.FormsElements.ForEach(fe => fe.GenerateGeneratedId());
        }
    }

    /// <summary>
    /// Public face of the pdfForms element. Every property reads and writes through
    /// _lazyElement.Value, so all changes land on the one PdfFormsImplementation held by the lazy
    /// element.
    /// </summary>
    public class PdfForms : ConfigElement
    {
        public const string XmlRoot = "pdfForms";

        /// <summary>
        /// Assigned by FromXElement or by the parameterless constructor, and used by every member.
        /// </summary>
        LazyElement<PdfFormsImplementation> _lazyElement;

        public bool IsEditingAllowed
        {
            get
            {
                return _lazyElement.Value.IsEditingAllowed;
            }
            set
            {
                _lazyElement.Value.IsEditingAllowed = value;
            }
        }

        public string SetFormFieldsToReadOnlyAfterTask
        {
            get
            {
                return _lazyElement.Value.SetFormFieldsToReadOnlyAfterTask;
            }
            set
            {
                _lazyElement.Value.SetFormFieldsToReadOnlyAfterTask = value;
            }
        }

        public List<PdfFormsGroup> FormsGroups
        {
            get
            {
                return _lazyElement.Value.FormsGroups;
            }
            set
            {
                _lazyElement.Value.FormsGroups = value;
            }
        }
        public void RegenerateGeneratedIds()
        {
            _lazyElement.Value.RegenerateGeneratedIds();
        }

        /// <summary>
        /// Hands the root and the update flag to LazyElement, and does no parsing here.
        /// </summary>
        public static PdfForms FromXElement(XElement root, bool allowUpdatingFromDocumentField = false)
        {
            return new PdfForms
            {
                _lazyElement = new LazyElement<PdfFormsImplementation>(root, allowUpdatingFromDocumentField)
            };
        }

        /// <summary>
        /// Serialization is delegated to the lazy element itself, not to its Value.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            _lazyElement.AppendToDocument(writer, outputDefinition);
        }

        /// <summary>
        /// Starts from a LazyElement built without a root.
        /// </summary>
        public PdfForms()
        {
            _lazyElement = new LazyElement<PdfFormsImplementation>();
        }
    }


    /// <summary>
    /// A named group of form elements. Its id is written back so that filling requests can address
    /// the group.
    /// </summary>
    public class PdfFormsGroup : ConfigElement
    {
        public const string XmlRoot = "pdfFormsGroup";

        public PdfFormsGroup()
        {
            FormsElements = new List<FormsElement>();
        }

        public string Id { get; set; }

        public List<FormsElement> FormsElements { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information about a forms group in this workstep. Lists all the form elements which are part of this group");
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The id of this form group. This id has to be set when filling elements of this group");
            }
            
            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString("id", Id);

            if (FormsElements != null)
            {
                foreach (var f in FormsElements)
                {
                    f.AppendToDocument(writer, outputDefinition);
                }
            }

            writer.WriteEndElement(); // PdfFormsGroup
        }

        /// <summary>
        /// Reads the id, then passes every child element to the forms factory whatever its name,
        /// skipping null results. It then marks radio groups that have a checked member, and
        /// finally orders the elements.
        /// </summary>
        public static PdfFormsGroup FromXElement(XElement root, bool allowUpdatingFromDocumentField)
        {
            if (root != null)
            {
                var group = new PdfFormsGroup
                {
                    FormsElements = new List<FormsElement>(),
                    Id = WorkstepConfigurationParser.GetAttributeValue(root, "id")
                };
                foreach (var field in root.Elements())
                {
                    if (field == null) continue;

                    var parsed = FormsElement.FromXElementFactory(field, allowUpdatingFromDocumentField);
                    if (parsed != null)
                    {
                        group.FormsElements.Add(parsed);
                    }
                }

                if (group.FormsElements.Any(elem => elem is RadioButton))
                {
                    // Each checked radio button that has a group name marks every radio button
                    // with that name as value-set, including itself. For example, group "pay" with
                    // A checked and B, C unchecked gives all three IsValueSet true, while a group
                    // with nothing checked stays false. Checked buttons without a group name are
                    // not marked.
                    foreach (var radioButton in group.FormsElements.Where(elem =>
                                    elem is RadioButton &&
                                    ((RadioButton)elem).IsChecked != null &&
                                    ((RadioButton)elem).IsChecked.Value)
                    ) {
                        var radioGroupName = ((RadioButton)radioButton).GroupName;
                        if (!string.IsNullOrEmpty(radioGroupName))
                        {
                            var sameRadioGroupRadioButtons = group.FormsElements.Where(elem =>
                                elem is RadioButton &&
                                radioGroupName.Equals(((RadioButton)elem).GroupName));
                            foreach (var sameRadioGroupRB in sameRadioGroupRadioButtons)
                            {
                                (sameRadioGroupRB as RadioButton).SetIsValueSet(true);
                            }
                        }
                    }
                }

                // OrderBy is stable, so elements with equal CustomOrder keep their document order.
                // AppendToDocument writes them in this sorted order.
                group.FormsElements = group.FormsElements.OrderBy(elem => elem.CustomOrder).ToList();
                return group;
            }

            return null;
        }
    }

    /// <summary>
    /// A radio button form element. Its group name links it to other buttons in the same forms
    /// group.
    /// </summary>
    public class RadioButton : FormsElement
    {
        public const string XmlRoot = "radioButton";
        public const string XmlValue = "value";
        public const string XmlIsChecked = "isChecked";
        public const string XmlIsSelectUnison = "isSelectUnison";
        public const string XmlIsToggleToOff = "isToggleToOff";
        public const string XmlHasCheckBoxAppearance = "hasCheckBoxAppearance";
        public const string XmlGroupName = "groupName";

        /// <summary>
        /// Gets the element type.
        /// </summary>
        /// <value>The type.</value>
        public string Type { get; } = "RadioButton";

        public RadioButton()
        {
        }

        /// <summary>
        /// _isValueSet is not copied, so a copy reports no value until SetIsValueSet is called on
        /// it.
        /// </summary>
        public RadioButton(RadioButton other) : base(other)
        {
            if(other != null)
            {
                IsChecked = other.IsChecked;
                Value = other.Value;
                IsSelectUnison = other.IsSelectUnison;
                IsToggleToOff = other.IsToggleToOff;
                GroupName = other.GroupName;
                HasCheckBoxAppearance = other.HasCheckBoxAppearance;
            }
        }

        /// <summary>
        /// Changed only through SetIsValueSet, which PdfFormsGroup.FromXElement calls for each
        /// button whose group has a checked member.
        /// </summary>
        bool _isValueSet = false;

        private RadioButton(XElement root, bool allowUpdatingFromDocumentField) : base(root, allowUpdatingFromDocumentField)
        {
            // Without allowUpdatingFromDocumentField, missing flags read as false and missing
            // strings as empty. With it, they stay null.
            IsChecked = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsChecked,
                allowUpdatingFromDocumentField ? null : (bool?)false, allowUpdatingFromDocumentField);
            Value = WorkstepConfigurationParser.GetValue(root, XmlValue, allowUpdatingFromDocumentField ? null : string.Empty);
            IsSelectUnison = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsSelectUnison,
                allowUpdatingFromDocumentField ? null : (bool?)false, allowUpdatingFromDocumentField);
            IsToggleToOff = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlIsToggleToOff,
                allowUpdatingFromDocumentField ? null : (bool?)false, allowUpdatingFromDocumentField);
            HasCheckBoxAppearance = WorkstepConfigurationParser.GetNullableBoolValue(root, XmlHasCheckBoxAppearance,
                allowUpdatingFromDocumentField ? null : (bool?)false, allowUpdatingFromDocumentField);
            GroupName = WorkstepConfigurationParser.GetValue(root, XmlGroupName, allowUpdatingFromDocumentField ? null : string.Empty);

            // KeepExistingValue clears the checked state, the three behaviour flags and the value,
            // both here and in the caller's XElement, then resets the flag itself. GroupName is
            // kept.
            if (allowUpdatingFromDocumentField && this.KeepExistingValue)
            {
                this.IsChecked = null;
                this.RemoveChildNode(root, XmlIsChecked);

                this.IsSelectUnison = null;
                this.RemoveChildNode(root, XmlIsSelectUnison);

                this.IsToggleToOff = null;
                this.RemoveChildNode(root, XmlIsToggleToOff);

                this.HasCheckBoxAppearance = null;
                this.RemoveChildNode(root, XmlHasCheckBoxAppearance);
                
                this.Value = null;
                this.RemoveChildNode(root, XmlValue);

                this.KeepExistingValue = false;
                this.RemoveChildNode(root, XmlKeepExistingValue);
            }
        }

        /// <summary>
        /// Unset when the base reports unset data or when any of IsChecked, IsSelectUnison,
        /// IsToggleToOff or GroupName is null.
        /// </summary>
        protected override bool CheckElementNotSet()
        {
            return base.CheckElementNotSet()
                || !IsChecked.HasValue
                || !IsSelectUnison.HasValue
                || !IsToggleToOff.HasValue
                || GroupName == null;
        }


        /// <summary>
        /// Gets or sets a value indicating whether the radio button is checked. Is Nullable type because this information could be pulled from an existing pdf form field.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is checked; otherwise, <c>false</c>.
        /// </value>
        public bool? IsChecked { get; set; }

        /// <summary>
        /// Gets or sets the value of a radio button which also may use the title attribute.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all radio buttons with the same value in a document are selected or deselected on interaction.
        /// </summary>
        /// <value>
        /// <c>true</c> if radio buttons in a group with the same value are linked and changed together; otherwise, <c>false</c>.
        /// </value>
        public bool? IsSelectUnison { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can be set to 'off' by selecting it once it is on. 
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can be set to 'off' by selecting it once it is on; otherwise, <c>false</c>.
        /// </value>
        public bool? IsToggleToOff { get; set; }

        /// <summary>
        /// Gets or sets the group name, defining groups of radio buttons and ensuring only one radio button in the group is chosen
        /// </summary>
        /// <value>
        /// The group name.
        /// </value>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the radio button looks like a checkbox.
        /// </summary>
        public bool? HasCheckBoxAppearance { get; set; }

        public void SetIsValueSet(bool isSet)
        {
            _isValueSet = isSet;
        }

        /// <summary>
        /// Not derived from IsChecked: an unchecked button in a group with a checked member reports
        /// true.
        /// </summary>
        public override bool IsValueSet()
        {
            return _isValueSet;
        }

    /// <summary>
    /// A different type or Id is never valid. Buttons in different groups, or a button that is not
    /// select-unison, are always valid. A select-unison pair in the same group must also agree on
    /// IsSelectUnison and IsChecked, so the same Id that is checked in one place and unchecked in
    /// another is rejected.
    /// </summary>
    public override bool IsValidDuplicate(FormsElement duplicate)
        {
            if (duplicate is not RadioButton || Id != duplicate.Id)
            {
                return false;
            }
            var duplicateButton = (RadioButton)duplicate;
            if (!string.Equals(GroupName, duplicateButton.GroupName))
            {
                return true;
            }
            if (IsSelectUnison == null || !IsSelectUnison.Value)
            {
                return true;
            }
            return IsSelectUnison == duplicateButton.IsSelectUnison && IsChecked == duplicateButton.IsChecked;
        }

        /// <summary>
        /// Inside the radioButton element, the base content comes first. Unless minified
        /// serialization is on, each property then follows through WriteElementIfNotNull in a fixed
        /// order, ending with groupName.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information about a radioButtion in this forms group");
            }

            AppendComments(writer, outputDefinition.AddXmlComments);

            writer.WriteStartElement(XmlRoot);
            base.AppendToDocument(writer, outputDefinition);
            if (!outputDefinition.EnableMinifiedFormsSerialization)
            {
                WriteElementIfNotNull(writer, outputDefinition.AddXmlComments, XmlIsChecked, IsChecked,
                    "Is the radioButton checked or not. Possible Values: '1' checked, '0' unchecked");
                WriteElementIfNotNull(writer, outputDefinition.AddXmlComments, XmlValue, Value,
                    "The value of the radioButton");
                WriteElementIfNotNull(writer, outputDefinition.AddXmlComments, XmlIsSelectUnison, IsSelectUnison,
                    "Is the radioButton select unison or not. Possible Values: '1' all radioButtons in the group with the same value are selected/deselected if one of them is selected/deselected, '0' standard radioButton");
                WriteElementIfNotNull(writer, outputDefinition.AddXmlComments, XmlIsToggleToOff, IsToggleToOff,
                    "Can the radioButton be toggled to off. Possible Values: '1' the radioButton can be deselected, '0' radioButton can only be deselected if another radioButton in this group is selected");
                WriteElementIfNotNull(writer, outputDefinition.AddXmlComments, XmlHasCheckBoxAppearance,
                    HasCheckBoxAppearance,
                    "Is the radio button a checkbox that behaves like a radio button. Possible Values: '1' the radio button looks like a checkbox, '0' the radio button looks like a radio button");
                WriteElementIfNotNull(writer, outputDefinition.AddXmlComments, XmlGroupName, GroupName,
                    "The radioButton group name this radioButton is part of");
            }
            writer.WriteEndElement(); // RadioButton
        }

        /// <summary>
        /// Returns null for a null root, otherwise parses with the given update flag.
        /// </summary>
        public static RadioButton FromXElement(XElement root, bool allowUpdatingFromDocumentField)
        {
            if (root != null)
            {
                return new RadioButton(root, allowUpdatingFromDocumentField);
            }

            return null;
        }
    }

    /// <summary>
    /// A signature field form element with no data of its own beyond the FormsElement base.
    /// </summary>
    public class SignatureField : FormsElement
    {
        public const string XmlRoot = "signatureField";

        /// <summary>
        /// Gets the element type.
        /// </summary>
        /// <value>The type.</value>
        public string Type { get; } = "SignatureField";


        public SignatureField()
        {
        }

        public SignatureField(SignatureField other) : base(other)
        {
        }


        private SignatureField(XElement root, bool allowUpdatingFromDocumentField) : base(root, allowUpdatingFromDocumentField)
        {
        }

        /// <summary>
        /// A signature field never reports a filled value.
        /// </summary>
        public override bool IsValueSet()
        {
            return false;
        }

        /// <summary>
        /// Never counts as a valid duplicate, even for the same Id.
        /// </summary>
        public override bool IsValidDuplicate(FormsElement duplicate)
        {
            return false;
        }

        /// <summary>
        /// Writes the comments, then a signatureField element holding only the base content.
        /// </summary>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Information about a signatureField in this forms group. SignatureFields can only be used when creating a workstep.");
            }

            AppendComments(writer, outputDefinition.AddXmlComments);

            writer.WriteStartElement(XmlRoot);
            base.AppendToDocument(writer, outputDefinition);
            writer.WriteEndElement(); // SignatureField
        }

        /// <summary>
        /// Returns null for a null root, otherwise parses with the given update flag.
        /// </summary>
        public static SignatureField FromXElement(XElement root, bool allowUpdatingFromDocumentField)
        {
            if (root != null)
            {
                return new SignatureField(root, allowUpdatingFromDocumentField);
            }

            return null;
        }
    }
}

/*
 * Fills, clears, locks and restyles the interactive form fields of an already loaded PDFTron
 * PDFDoc. The constructor scans each page's annotations once and groups the valid fields by fully
 * qualified name, and every public method looks fields up in that map, so fields added to the
 * document later are not seen. Values pass from PdfFormFieldValue objects through
 * SetFormFieldValue to SetField overloads that refuse fields locked by a digital signature.
 * SetFormFields and SetFieldBackgroundAndBorderColor end by rebuilding all field appearances;
 * ClearFields and SetAllFieldsReadonly do not.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using quateza.Sdk.Pdf.Exceptions;
using pdftron.Common;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;

namespace quateza.Sdk.Pdf.PdfForms
{
    internal class PdfFormsFiller
    {
        /// <summary>
        /// Document edited in place: every change made here is written into this object. This class
        /// never disposes it.
        /// </summary>
        private readonly PDFDoc _originalPdfDoc;
        /// <summary>
        /// Maps a field name to its widgets in page order, then annotation order. Several widgets
        /// share one name, as in radio groups. The map is built once by the constructor and never
        /// rebuilt.
        /// </summary>
        private Dictionary<string, List<Field>> _formFields;

        /// <summary>
        /// The scan runs right away, so the document must already be loaded and its pages readable
        /// when the filler is created.
        /// </summary>
        public PdfFormsFiller(PDFDoc doc)
        {
            _originalPdfDoc = doc;
            ExtractFormFields();
        }

        /// <summary>
        /// Fill the fields from a list of form field values which contain field name and field content
        /// </summary>
        /// <param name="formFieldValues">List&lt;PdfFormFieldValue&gt;</param>
        /// <param name="ignoreExceptions">ignore exceptions on that method.</param>
        public void SetFormFields(List<PdfFormFieldValue> formFieldValues, bool ignoreExceptions)
        {
            // Values are applied in list order, so a later entry for the same key overwrites an
            // earlier one.
            foreach (var formFieldValue in formFieldValues)
            {
                try
                {
                    SetFormFieldValue(formFieldValue);
                }
                catch (Exception)
                {
                    // With ignoreExceptions true, a failing entry is skipped and the rest are
                    // still filled. Otherwise the first failure propagates and the appearance
                    // refresh below never runs.
                    if (!ignoreExceptions)
                        throw;
                }
            }

            // Appearances are rebuilt once for the whole batch, not once per field.
            _originalPdfDoc.RefreshFieldAppearances();
        }

        /// <summary>
        /// Routes one value by its FieldValueType. Radio groups and list boxes are handled here;
        /// every other type goes to SetQualifiedFormFieldValue. A radio or list box value whose
        /// runtime type does not match its FieldValueType fails the as-cast and is silently
        /// ignored.
        /// </summary>
        private void SetFormFieldValue(PdfFormFieldValue formFieldValue)
        {
            List<Field> qualifiedFormFields;

            // ExtractFormFields never creates an empty list, but this check also keeps the index 0
            // reads below in range.
            if (!_formFields.TryGetValue(formFieldValue.Key, out qualifiedFormFields) || (qualifiedFormFields.Count < 1))
                throw new PdfFormsFillingFieldNotFoundException("Failed to retrieve field '" + formFieldValue.Key + "'.");

            if (formFieldValue.FieldValueType == FieldValueTypes.RadioButton)
            {
                var radioButtonFormFieldValue = formFieldValue as PdfFormFieldValueRadioButton;

                if (radioButtonFormFieldValue != null)
                {
                    // No selected id switches the whole group off, one widget at a time.
                    if (string.IsNullOrEmpty(radioButtonFormFieldValue.SelectedRadioButtonId))
                    {
                        foreach (var field in qualifiedFormFields)
                        {
                            SetField(field, false);
                        }
                    }
                    else
                    {
                        // Re-collects the group's widgets through the document's field iterator.
                        // Only widgets that are valid annotations placed on a page are kept.
                        var newQualifiedFormFields = new List<Field>();
                        using (var fieldIterator = _originalPdfDoc.GetFieldIterator(radioButtonFormFieldValue.Key))
                        {
                            while (fieldIterator.HasNext())
                            {
                                try
                                {
                                    var currentField = fieldIterator.Current();
                                    // Only fields whose name equals the key are collected,
                                    // whatever else the iterator visits.
                                    if (currentField.GetName() == radioButtonFormFieldValue.Key)
                                        using (var annotObj = currentField.GetSDFObj())
                                        using (var annot = new Annot(annotObj))
                                        {
                                            if (!annot.IsValid() || (PdfNetUtils.FindPageForAnnot(_originalPdfDoc, annot) == null))
                                                continue;

                                            newQualifiedFormFields.Add(currentField);
                                        }
                                }
                                finally
                                {
                                    // Advancing in finally moves the iterator on even when the
                                    // continue above skips a widget or a call throws, so the loop
                                    // cannot stall on one field.
                                    fieldIterator.Next();
                                }
                            }
                        }

                        // The re-collected list replaces the page-scan list only when it has the
                        // same count, so the index below counts within a complete group either
                        // way.
                        if (newQualifiedFormFields.Count == qualifiedFormFields.Count)
                            qualifiedFormFields = newQualifiedFormFields;

                        // The widget index is the text after the last IndexDelimiter. For example,
                        // an id ending in the delimiter followed by 2 selects the third widget of
                        // the group.
                        var lastIndexOf = radioButtonFormFieldValue.SelectedRadioButtonId.LastIndexOf(PdfRadioButtonDataExport.IndexDelimiter, StringComparison.Ordinal);
                        int radioButtonFormFieldIndexToFill;
                        try
                        {
                            radioButtonFormFieldIndexToFill = int.Parse(radioButtonFormFieldValue.SelectedRadioButtonId.Substring(lastIndexOf + PdfRadioButtonDataExport.IndexDelimiter.Length));
                        }
                        catch (Exception)
                        {
                            // A missing or non-numeric suffix is reported as a missing field, not
                            // as a format error.
                            throw new PdfFormsFillingFieldNotFoundException("Failed to retrieve field '" + radioButtonFormFieldValue.SelectedRadioButtonId + "'.");
                        }

                        // An index at or beyond the group size, such as 3 in a group of three
                        // widgets, is also reported as a missing field.
                        if (qualifiedFormFields.Count <= radioButtonFormFieldIndexToFill)
                            throw new PdfFormsFillingFieldNotFoundException("Failed to retrieve field '" + formFieldValue.Key + "'.");

                        SetField(qualifiedFormFields[radioButtonFormFieldIndexToFill], true);
                    }
                }
            }
            else if (formFieldValue.FieldValueType == FieldValueTypes.ListBox)
            {
                // List boxes are written only through their first widget.
                var filled = qualifiedFormFields[0];
                var tmpListBox = formFieldValue as PdfFormFieldValueListBox;
                if (tmpListBox != null)
                {
                    // No selection writes an empty value and one item writes plain text. Two or
                    // more items are stored together as one array of text strings.
                    if ((tmpListBox.SelectedItems == null) || (tmpListBox.SelectedItems.Count < 1))
                        SetField(filled, (string)null);
                    else if (tmpListBox.SelectedItems.Count == 1)
                        SetField(filled, tmpListBox.SelectedItems[0]);
                    else
                    {
                        // The array is created as an indirect object of this document so the field
                        // can reference it.
                        using (var obj = _originalPdfDoc.CreateIndirectArray())
                        {
                            foreach (var selectedItem in tmpListBox.SelectedItems)
                            {
                                obj.PushBackText(selectedItem);
                            }

                            SetField(filled, obj);
                        }
                    }
                }
            }
            else
            {
                SetQualifiedFormFieldValue(formFieldValue, qualifiedFormFields);
            }
        }

        /// <summary>
        /// Clears the fields that represents the given keys.
        /// </summary>
        public void ClearFields(List<string> keys)
        {
            if ((keys == null) || (keys.Count < 1))
                return;

            // Delimited keys, such as per-widget radio ids, are cut to their group name and
            // deduplicated, so each group is cleared once.
            foreach (var formFieldName in RemovePartialness(keys))
            {
                List<Field> qualifiedFormFields;
                // Unknown names are skipped silently, whereas SetFieldBackgroundAndBorderColor
                // throws for them.
                if (!_formFields.TryGetValue(formFieldName, out qualifiedFormFields))
                    continue;

                foreach (var qualifiedFormField in qualifiedFormFields)
                {
                    var type = qualifiedFormField.GetType();

                    // Text fields are blanked with SetValue directly, without going through the
                    // SetField signature-lock check.
                    if (type == Field.Type.e_text)
                        qualifiedFormField.SetValue(string.Empty);
                    else if ((type == Field.Type.e_radio) || (type == Field.Type.e_check))
                        SetField(qualifiedFormField, false);
                    else if (type == Field.Type.e_choice)
                    {
                        // Combo boxes only get an empty value. List boxes also lose every entry of
                        // their options array, found on the object that
                        // FindComboOrListBoxParentObject returns.
                        if (qualifiedFormField.GetFlag(Field.Flag.e_combo))
                            qualifiedFormField.SetValue(string.Empty);
                        else
                        {
                            // Calling EraseAt(0) until Size is 0 empties the array in place while
                            // keeping the array object itself.
                            var combo = FindComboOrListBoxParentObject(qualifiedFormField).FindObj(PdfFormsValueTypes.OptionsType);
                            if (combo != null)
                                while (combo.Size() > 0)
                                    combo.EraseAt(0);
                            qualifiedFormField.SetValue(string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws PdfFormsFillingNotPermittedException for a field that a digital signature locks.
        /// The message reuses the wording of the not-found errors.
        /// </summary>
        private static void AssureNoDigitalSignatureLocked(Field fieldSdk)
        {
            if (fieldSdk.IsLockedByDigitalSignature())
                throw new PdfFormsFillingNotPermittedException("Failed to retrieve field '" + fieldSdk.GetName() + "'.");
        }

        private static void SetField(Field fieldSdk, string value)
        {
            // Comparing first means an unchanged value is never written, and a locked field that
            // already holds the requested value raises no error. A null request differs from any
            // non-null current value, so it is then stored as an empty string.
            if (string.Equals(fieldSdk.GetValueAsString(), value))
                return;

            AssureNoDigitalSignatureLocked(fieldSdk);

            fieldSdk.SetValue(value ?? string.Empty);
        }

        /// <summary>
        /// Follows the same skip-if-unchanged rule as the string overload, using the field's bool
        /// reading.
        /// </summary>
        private static void SetField(Field fieldSdk, bool value)
        {
            if (fieldSdk.GetValueAsBool() == value)
                return;

            AssureNoDigitalSignatureLocked(fieldSdk);

            fieldSdk.SetValue(value);
        }

        /// <summary>
        /// No equality check is made for an object value, so the lock check and the write always
        /// run.
        /// </summary>
        private static void SetField(Field fieldSdk, Obj value)
        {
            AssureNoDigitalSignatureLocked(fieldSdk);

            fieldSdk.SetValue(value);
        }

        /// <summary>
        /// Maps each key to its part before the first IndexDelimiter, so widget ids of one group
        /// collapse to the group name. Only these shortened names are deduplicated; an undelimited
        /// key is kept as often as it is passed. Example: two keys that both start with G followed
        /// by the delimiter yield a single G.
        /// </summary>
        private static List<string> RemovePartialness(List<string> formFields)
        {
            string currentFormField = null;
            var result = new List<string>();
            foreach (var partialFormField in formFields)
            {
                currentFormField = partialFormField;
                // IndexOf finds the first occurrence of the delimiter, whatever the variable is
                // called.
                var lastIndexOf = currentFormField.IndexOf(PdfRadioButtonDataExport.IndexDelimiter, StringComparison.Ordinal);
                if (lastIndexOf >= 0)
                {
                    var part = currentFormField.Substring(0, lastIndexOf);

                    if (result.Contains(part))
                        continue;

                    result.Add(part);
                }
                else
                {
                    result.Add(currentFormField);
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the read-only flag on text, check box, choice and radio fields; fields of other
        /// types keep their flags. Appearances are not refreshed here.
        /// </summary>
        public void SetAllFieldsReadonly()
        {
            foreach (var fields in _formFields.Values)
            {
                foreach (var field in fields)
                {
                    Field.Type type = field.GetType();
                    switch (type)
                    {
                        case Field.Type.e_text:
                        case Field.Type.e_check:
                        case Field.Type.e_choice:
                        case Field.Type.e_radio:
                            field.SetFlag(Field.Flag.e_read_only, true);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Restyles every widget of the named fields, then rebuilds appearances. Keys are first cut
        /// to group names. An unknown name throws at once, leaving earlier fields already restyled
        /// and the final refresh not run.
        /// </summary>
        public void SetFieldBackgroundAndBorderColor(
            List<string> fieldKeys,
            bool changeBackGround,
            Color backgroundColor,
            bool changeBorder,
            Color borderColor,
            double borderWidth,
            PdfAUtils.PdfAVersions pdfAInterpretationLevel
            )
        {
            // When nothing is to change, no lookup happens, so unknown keys do not throw.
            if (!changeBackGround && !changeBorder)
            {
                return;
            }

            Widget widget;
            string currentKey = default(string);
            Field currentField = default(Field);
            Field.Type currentFieldType;
            Obj currentFieldObj;
            Dictionary<string, string> checkBoxStateAndValues = null;
            foreach (var key in RemovePartialness(fieldKeys))
            {
                currentKey = key;
                List<Field> fields;
                if (!_formFields.TryGetValue(currentKey, out fields))
                    throw new PdfFormsFillingFieldNotFoundException("Failed to retrieve field '" + currentKey + "'.");

                foreach (var f in fields)
                {
                    currentField = f;

                    if (currentField == null)
                        continue;

                    // The Widget is built on the field's own SDF object, so the style calls below
                    // act on that object.
                    using (widget = new Widget(currentField.GetSDFObj()))
                    {
                        if (changeBackGround)
                        {
                            // The 3 passed with each colour is its component count, meaning an RGB
                            // colour.
                            using (var pdfFieldBackGroundColor = PdfNetUtils.ToColorPt(backgroundColor))
                                widget.SetBackgroundColor(pdfFieldBackGroundColor, 3);
                        }

                        if (changeBorder)
                        {
                            widget.SetBorderStyle(new Annot.BorderStyle(Annot.BorderStyle.Style.e_solid, borderWidth));
                            using (var pdfFieldBorderColor = PdfNetUtils.ToColorPt(borderColor))
                                widget.SetBorderColor(pdfFieldBorderColor, 3);
                        }

                        // The old appearance is removed so that the later refresh draws the new
                        // colours.
                        widget.RemoveAppearance();

                        // Reset for each widget so that on-states captured for one box are never
                        // reused for the next.
                        checkBoxStateAndValues = null;
                        currentFieldType = currentField.GetType();
                        currentFieldObj = currentField.GetSDFObj();
                        if (currentFieldType == Field.Type.e_choice)
                        {
                            currentFieldObj.Erase(PdfFormsValueTypes.CaptionType);
                        }
                        else if (currentFieldType == Field.Type.e_check)
                        {
                            // On-state names are captured before the entry named by CaptionType is
                            // erased. SetAppearanceStateParameters later renames the states back
                            // from this map.
                            checkBoxStateAndValues = PdfFormCheckBoxHelper.GetCheckBoxOnStates(currentField);
                            currentFieldObj.Erase(PdfFormsValueTypes.CaptionType);

                            // if you do not check it, the active state will be wrong for checkbox
                            if (currentFieldObj.FindObj(PdfFormsValueTypes.AppearanceStateValueType) == null)
                                currentFieldObj.PutName(PdfFormsValueTypes.AppearanceStateValueType, PdfFormsValueTypes.AppearanceStateValue_False);
                        }
                        else if (currentFieldType == Field.Type.e_radio)
                        {
                            checkBoxStateAndValues = PdfFormCheckBoxHelper.GetCheckBoxOnStates(currentField);
                            var caption = widget.GetStaticCaptionText();
                            // Radio widgets without a static caption get CheckBoxYes, so the
                            // rebuilt appearance has a caption to draw.
                            if (string.IsNullOrEmpty(caption))
                                caption = PdfFormsValueTypes.CheckBoxYes;

                            widget.SetStaticCaptionText(caption);
                            currentFieldObj.Erase(PdfFormsValueTypes.CaptionType);

                            // if you do not check it, the active state will be wrong for checkbox
                            if (currentFieldObj.FindObj(PdfFormsValueTypes.AppearanceStateValueType) == null)
                                currentFieldObj.PutName(PdfFormsValueTypes.AppearanceStateValueType, PdfFormsValueTypes.AppearanceStateValue_False);
                        }

                        // Empty text fields receive TextFieldPlaceholder as their value.
                        if (currentFieldType == Field.Type.e_text && string.IsNullOrEmpty(currentField.GetValueAsString()))
                            currentField.SetValue(PdfFormsValueTypes.TextFieldPlaceholder);


                        // Check and radio widgets get their appearance rebuilt and their states
                        // renamed here; other types rely on the document-wide refresh below.
                        if ((currentFieldType == Field.Type.e_check || currentFieldType == Field.Type.e_radio))
                            SetAppearanceStateParameters(pdfAInterpretationLevel, widget, checkBoxStateAndValues, currentField);
                    }
                }
            }

            // Runs once, after all widgets, and covers every field of the document.
            _originalPdfDoc.RefreshFieldAppearances();
        }

        /// <summary>
        /// Rebuilds one check or radio widget's appearance, restores its on-state names, and for
        /// PDF/A output trims the appearance entries. checkBoxStateAndValues must be the map
        /// captured before the entry was erased.
        /// </summary>
        private static void SetAppearanceStateParameters(
            PdfAUtils.PdfAVersions pdfAInterpretationLevel,
            Widget widget,
            Dictionary<string, string> checkBoxStateAndValues,
            Field currentField         
            )
        {
            // The rename then works on the appearance just rebuilt, so this order is needed.
            widget.RefreshAppearance();
            PdfFormCheckBoxHelper.RenameCheckBoxOnStates(checkBoxStateAndValues, currentField);
            // At any PDF/A level, the down and rollover entries are removed, leaving only the
            // normal appearance.
            if (pdfAInterpretationLevel != PdfAUtils.PdfAVersions.None)
            {
                var annotAppearanceDictionary = currentField.GetSDFObj().FindObj(PdfFormsValueTypes.CaptionType);
                if (annotAppearanceDictionary != null)
                {
                    annotAppearanceDictionary.Erase(PdfFormsValueTypes.DownAppearanceValueType);
                    annotAppearanceDictionary.Erase(PdfFormsValueTypes.RolloverAppearanceValueType);
                    // PDF/A-1 additionally collapses the normal appearance from a dictionary of
                    // states into the single stream for the current state.
                    if (pdfAInterpretationLevel == PdfAUtils.PdfAVersions.Version1)
                    {
                        var normalAppearanceValueType = annotAppearanceDictionary.FindObj(PdfFormsValueTypes.NormalAppearanceValueType);
                        if (normalAppearanceValueType != null)
                        {
                            if (normalAppearanceValueType.IsDict())
                            {
                                // The first key other than the off value is taken as the on-state
                                // name. It stays empty if every key equals the off value.
                                DictIterator keyIterator = normalAppearanceValueType.GetDictIterator();
                                var isActive = string.Empty;
                                while (keyIterator.HasNext())
                                {
                                    var name = keyIterator.Key().GetName();
                                    if (name != PdfFormsValueTypes.AppearanceStateValue_False)
                                    {
                                        isActive = name;
                                        break;
                                    }

                                    keyIterator.Next();
                                }

                                var value = currentField.GetValueAsString();
                                // The box counts as on when its value equals that on-state name or
                                // its bool reading is true.
                                bool isCheckBoxActive = (value == isActive) || currentField.GetValueAsBool();

                                // The indexer throws if the captured map has no entry under
                                // NormalAppearanceValueType.
                                var offStateName = checkBoxStateAndValues[PdfFormsValueTypes.NormalAppearanceValueType];
                                var onStateName = PdfFormsValueTypes.AppearanceStateValue_False;
                                // When the box is on, the off-valued entry is erased and the entry
                                // named in the map is kept. When it is off, the named entry is
                                // erased and the off-valued entry is kept. onStateName holds the
                                // entry to remove and offStateName the entry to keep.
                                if (!isCheckBoxActive)
                                {
                                    onStateName = offStateName;
                                    offStateName = PdfFormsValueTypes.AppearanceStateValue_False;
                                }

                                normalAppearanceValueType.Erase(onStateName);
                                var offState = normalAppearanceValueType.FindObj(offStateName);

                                // Erase then Put replaces the whole state dictionary under the
                                // normal entry with the one kept stream.
                                annotAppearanceDictionary.Erase(PdfFormsValueTypes.NormalAppearanceValueType);

                                annotAppearanceDictionary.Put(PdfFormsValueTypes.NormalAppearanceValueType, offState);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pages are read in order, and each page's annotations by index, so widgets sharing a name
        /// are listed in document order. A radio index counts in this order whenever the
        /// re-collected list is not used.
        /// </summary>
        private void ExtractFormFields()
        {
            _formFields = new Dictionary<string, List<Field>>();
            var pageIterator = _originalPdfDoc.GetPageIterator();
            while (pageIterator.HasNext())
            {
                var page = pageIterator.Current();

                var numAnnots = page.GetNumAnnots();
                for (var i = 0; i < numAnnots; i++)
                {
                    using (var annot = page.GetAnnot(i))
                        if (annot.IsValid())
                        {
                            // Only annotations whose Field wrapper reports IsValid are recorded.
                            var field = new Field(annot.GetSDFObj());

                            if (!field.IsValid())
                                continue;

                            List<Field> list;
                            // The first widget with a given name creates its list; later widgets
                            // append to it.
                            if (_formFields.TryGetValue(field.GetName(), out list))
                                list.Add(field);
                            else
                                _formFields[field.GetName()] = new List<Field> { field };
                        }
                }

                // The continue above belongs to the annotation loop, so the page iterator always
                // advances.
                pageIterator.Next();
            }
        }

        /// <summary>
        /// Writes string, combo box and bool values to the field's first widget; any other type
        /// does nothing. The value is cast by its FieldValueType, so a mismatched runtime type
        /// throws InvalidCastException.
        /// </summary>
        private void SetQualifiedFormFieldValue(PdfFormFieldValue formFieldValue, List<Field> qualifiedFormFields)
        {
            var filled = qualifiedFormFields[0];

            if (formFieldValue.FieldValueType == FieldValueTypes.String)
            {
                // The stored appearance is erased before a string value is written.
                filled.EraseAppearance();
                var fillValue = ((PdfFormFieldValueString)formFieldValue).Value;
                var matchingValue = fillValue;
                // For combo fields, a value equal to an option's first element is swapped for that
                // option's second element. Example: option pair (a, Apple) turns a into Apple.
                // With no match, the text is written as given.
                if (filled.GetFlag(Field.Flag.e_combo))
                {
                    var kvp = GetChoiceListOptions(filled).FirstOrDefault(p => (!string.IsNullOrEmpty(p.Key)) && p.Key.Equals(fillValue, StringComparison.InvariantCulture));
                    // FirstOrDefault returns a pair with a null key when nothing matches. A real
                    // match has a non-empty key, so comparing with the default pair separates the
                    // two cases.
                    if (!kvp.Equals(default(KeyValuePair<string, string>)))
                        matchingValue = kvp.Value;
                }

                SetField(filled, matchingValue);
            }
            else if (formFieldValue.FieldValueType == FieldValueTypes.ComboBox)
            {
                // Unlike the String branch, this mapping runs without checking the combo flag, and
                // the appearance is not erased first.
                var choiceMap = GetChoiceListOptions(filled);
                var fieldValue = ((PdfFormFieldValueComboBox)formFieldValue).Value;
                var matching = choiceMap.FirstOrDefault(p => (!string.IsNullOrEmpty(p.Key)) && p.Key.Equals(fieldValue, StringComparison.InvariantCulture));
                var matchingValue = fieldValue;
                if (!matching.Equals(default(KeyValuePair<string, string>)))
                    matchingValue = matching.Value;

                SetField(filled, matchingValue);
            }
            else if (formFieldValue.FieldValueType == FieldValueTypes.Bool)
            {
                SetField(filled, ((PdfFormFieldValueBool)formFieldValue).Value);
            }
        }

        /// <summary>
        /// Reads the options array named by OptionsType, inherited from parent fields if needed,
        /// into pairs of first element and second element.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetChoiceListOptions(Field filled)
        {
            var choiceMap = new List<KeyValuePair<string, string>>();
            var fldopts = filled.FindInheritedAttribute(PdfFormsValueTypes.OptionsType);
            if (fldopts == null)
                return choiceMap;

            // A missing or non-array entry yields an empty list, so callers fall back to the raw
            // value.
            if (!fldopts.IsArray())
                return choiceMap;

            for (var i = 0; i < fldopts.Size(); i++)
            {
                var pdfValue = string.Empty;
                var pdfKey = string.Empty;
                var fldval = fldopts.GetAt(i);
                // A two-element array gives a distinct key and value; a one-element array or a
                // plain string gives the same text for both. Arrays of other sizes add a pair of
                // empty strings, which the callers' non-empty key filter ignores. Elements of
                // other types are skipped.
                if (fldval.IsArray())
                {
                    if (fldval.Size() == 2)
                    {
                        pdfValue = fldval.GetAt(0).GetAsPDFText();
                        pdfKey = fldval.GetAt(1).GetAsPDFText();
                    }
                    else if (fldval.Size() == 1)
                        pdfValue = pdfKey = fldval.GetAt(0).GetAsPDFText();
                }
                else if (fldval.IsString())
                    pdfValue = pdfKey = fldval.GetAsPDFText();
                else
                    continue;

                choiceMap.Add(new KeyValuePair<string, string>(pdfValue, pdfKey));
            }

            return choiceMap;
        }

        /// <summary>
        /// Starts at the field's own object and moves to the value of its KidsValueType entry until
        /// it reaches an object with a FieldDict entry, or until that value is null. It returns the
        /// object where it stopped.
        /// </summary>
        private static Obj FindComboOrListBoxParentObject(Field filled)
        {
            var parentObj = filled.GetSDFObj();
            while (parentObj.FindObj(PdfFormsValueTypes.FieldDict) == null)
            {
                // Each step moves to the Kids value itself, not to one of its elements.
                var kidsArr = parentObj.Get(PdfFormsValueTypes.KidsValueType).Value();
                if (kidsArr == null)
                    return parentObj;

                parentObj = kidsArr;
            }

            return parentObj;
        }
    }
}

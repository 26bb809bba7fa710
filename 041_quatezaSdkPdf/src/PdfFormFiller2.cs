/*
 * Fills, clears, locks and restyles the AcroForm fields of an already opened PDFTron document, and
 * blanks out text-pattern matches in page content and in annotations. PdfFormFiller2 indexes every
 * widget by field name once, in its constructor. The fill, clear, lock and style methods all read
 * that one name-to-widgets map, so fields added to the document afterwards are not seen.
 * PatternRedactor walks the pages and feeds the parser's match rectangles into a content replacer
 * and into the text of annotations. AttachmentInfo just holds a file spec and a file name for the
 * IFileSpecProvider interface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using pdftron.Common;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfForms;
using quateza.Sdk.Pdf.PdfParser;
using quateza.Sdk.Utilities.Types;

#region PdfFormFiller

/// <summary>
/// Holds the document and a name-to-widgets map built once. Every public method depends on that map
/// being filled by the constructor.
/// </summary>
internal sealed class PdfFormFiller2 {
    private readonly PDFDoc pdfDoc;
    /// <summary>
    /// Keyed by full field name. Each list holds the widgets in page order and then annotation
    /// order, and radio button selection indexes into that order.
    /// </summary>
    private Dictionary<string, List<Field>> fields;

    public PdfFormFiller2(PDFDoc doc) {
        pdfDoc = doc;
        // Must run before any other member is used, because every other member reads fields
        // without checking it for null.
        getFormFields();
    }

    /// <summary>
    /// Fills each value in list order and refreshes all field appearances once at the end. When
    /// throwOnFillingFailure is false, a failing value is skipped and the rest are still filled.
    /// When it is true, the first failure propagates and the refresh is never reached.
    /// </summary>
    public void ApplyValues(List<PdfFormFieldValue> fieldValues, bool throwOnFillingFailure) {
        foreach (var fieldValue in fieldValues) {
            try {
                fillField(fieldValue);
            } catch (Exception) {
                if (throwOnFillingFailure) {
                    throw;
                }
            }
        }
        pdfDoc.RefreshFieldAppearances();
    }

    private void fillField(PdfFormFieldValue value) {
        // An unknown name and an empty widget list are treated alike, as a field that cannot be
        // found.
        if (!fields.TryGetValue(value.Key, out List<Field> fieldCandidates) || fieldCandidates.Count < 1) {
            throw new PdfFormsFillingFieldNotFoundException(ResourceStrings.GetString(-469347103) + value.Key + ResourceStrings.GetString(-469351827));
        }

        if (value.GetValueType() == FieldValueTypes.RadioButton) {
            var fieldValue = value as PdfFormFieldValueRadioButton;

            // A value that reports the radio type but is not the radio subclass is ignored
            // silently.
            if (fieldValue == null) {
                return;
            }

            // No selection means every widget of the group is switched off.
            if (string.IsNullOrEmpty(fieldValue.SelectedRadioButtonId)) {
                foreach (var item in fieldCandidates) {
                    fillToFieldValue(item, false);
                }
                return;
            }

            var newFieldCandidates = new List<Field>();

            // Rebuilds the candidate list from the document's own field iterator, keeping only
            // widgets that are valid annotations placed on a page. Next() sits in the finally
            // block, so the continue statement still advances the iterator.
            using (var fieldItr = pdfDoc.GetFieldIterator(fieldValue.Key)) {
                while (fieldItr.HasNext()) {
                    try {
                        var current = fieldItr.Current();
                        if (current.GetName() == fieldValue.Key) {
                            using (var fieldObj = current.GetSDFObj())
                            using (var annot = new Annot(fieldObj)) {
                                if (!annot.IsValid() || PdfUtilities.GetAnnotationPage(pdfDoc, annot) == null) {
                                    continue;
                                }
                            }
                            newFieldCandidates.Add(current);
                        }
                    } finally {
                        fieldItr.Next();
                    }
                }
            }

            // The filtered list is used only when it has as many entries as the map's list.
            // Otherwise the page-ordered list from the map stays in use.
            if (newFieldCandidates.Count == fieldCandidates.Count) {
                fieldCandidates = newFieldCandidates;
            }
            int radioButtonIndex;

            // The widget index is the number that follows the last occurrence of the resource
            // delimiter, read starting at a fixed offset from that delimiter.
            var delimiterIndex = fieldValue.SelectedRadioButtonId.LastIndexOf(ResourceStrings.GetString(-469351799), System.StringComparison.Ordinal);
            try {
                // Any failure to parse the text is reported as a not-found exception naming the
                // selection id, not as a format error.
                radioButtonIndex = int.Parse(fieldValue.SelectedRadioButtonId.Substring(delimiterIndex + 21));
            } catch (Exception) {
                throw new PdfFormsFillingFieldNotFoundException(ResourceStrings.GetString(-469347103) + fieldValue.SelectedRadioButtonId + ResourceStrings.GetString(-469351771));
            }

            // An index equal to or past the number of widgets, for example 3 with three widgets,
            // is reported as a missing field.
            if (fieldCandidates.Count <= radioButtonIndex) {
                throw new PdfFormsFillingFieldNotFoundException(ResourceStrings.GetString(-469347103) + value.Key + ResourceStrings.GetString(-469351827));
            }

            fillToFieldValue(fieldCandidates[radioButtonIndex], true);
            return;

        } else if (value.GetValueType() == FieldValueTypes.ListBox) {
            // List boxes are written through the first widget only, since every widget of a field
            // shares the same value.
            var fieldValue = fieldCandidates[0];
            var fieldValueDerived = value as PdfFormFieldValueListBox;
            if (fieldValueDerived != null) {
                // The selection count decides the stored form. None clears the value, one stores a
                // plain string, and two or more store an indirect array of text strings.
                if (fieldValueDerived.SelectedItems == null || fieldValueDerived.SelectedItems.Count < 1) {
                    fillToFieldValue(fieldValue, (string)null);
                    return;
                }

                if (fieldValueDerived.SelectedItems.Count == 1) {
                    fillToFieldValue(fieldValue, fieldValueDerived.SelectedItems[0]);
                    return;
                }

                using (var array = pdfDoc.CreateIndirectArray()) {
                    foreach (var list in fieldValueDerived.SelectedItems) {
                        array.PushBackText(list);
                    }
                    // The array overload checks for a signature lock but does not compare the new
                    // value with the old one first.
                    fillToFieldValue(fieldValue, array);
                }
            }
            // A value that reports the list-box type but is not the list-box subclass is ignored.
            return;
        }

        fillCommon(value, fieldCandidates);
    }

    /// <summary>
    /// Despite the parameter name, the given names are the fields that get cleared. Names with a
    /// widget suffix are reduced to their field name first, and names not in the map are skipped
    /// without an error.
    /// </summary>
    public void ClearFields(List<string> skipFields) {
        if (skipFields == null || skipFields.Count < 1)
            return;

        var finalFields = readSkipFieldCandidates(skipFields);
        foreach (var skipFieldKey in finalFields) {
            if (!this.fields.TryGetValue(skipFieldKey, out var fieldCandidates))
                continue;
            foreach (var item in fieldCandidates) {
                switch (item.GetType()) {
                    case Field.Type.e_text:
                        // Text fields become empty through SetValue directly, which skips the
                        // signature-lock check that fillToFieldValue performs.
                        item.SetValue(string.Empty);
                        break;
                    case Field.Type.e_check:
                    case Field.Type.e_radio:
                        // Check boxes and radio buttons go through the bool overload, so a locked
                        // field throws only if it is currently on.
                        fillToFieldValue(item, false);
                        break;
                    case Field.Type.e_choice:
                        if (item.GetFlag(Field.Flag.e_combo)) {
                            item.SetValue(string.Empty);
                        } else {
                            // For a non-combo choice field, every entry of the options array is
                            // removed from the dictionary that holds it before the value is
                            // emptied.
                            var options = getInhFieldDict(item).FindObj(ResourceStrings.GetString(-469344643));
                            if (options != null) {
                                while (options.Size() > 0) {
                                    options.EraseAt(0);
                                }
                            }
                            item.SetValue(string.Empty);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Raises a not-permitted exception when a digital signature locks the field. Every
    /// fillToFieldValue overload calls it just before writing.
    /// </summary>
    private static void throwOnProtectedField(Field field) {
        if (!field.IsLockedByDigitalSignature())
            return;
        throw new PdfFormsFillingNotPermittedException(ResourceStrings.GetString(-469347103) + field.GetName() + ResourceStrings.GetString(-469351721));
    }

    private static void fillToFieldValue(Field field, string value) {
        // An unchanged value returns early, so a signature-locked field that already holds the
        // requested value does not throw.
        if (string.Equals(field.GetValueAsString(), value))
            return;

        throwOnProtectedField(field);
        field.SetValue(value);
    }

    private static void fillToFieldValue(Field field, bool value) {
        if (field.GetValueAsBool() == value)
            return;

        throwOnProtectedField(field);
        field.SetValue(value);
    }

    private static void fillToFieldValue(Field field, Obj value) {
        throwOnProtectedField(field);
        field.SetValue(value);
    }

    /// <summary>Removes duplicate widgets from the list of skip fields</summary>
    private static List<string> readSkipFieldCandidates(List<string> fieldNamesWithWidgets) {
        var newSkipFields = new List<string>();
        foreach (var item in fieldNamesWithWidgets) {
            int separatorAt = item.IndexOf(ResourceStrings.GetString(-469351799), StringComparison.Ordinal);
            if (separatorAt >= 0) {
                var newWidgetName = item.Substring(0, separatorAt);
                if (newSkipFields.Contains(newWidgetName)) {
                    continue;
                }
                newSkipFields.Add(newWidgetName);
                continue;
            }
            newSkipFields.Add(item);
        }
        return newSkipFields;
    }

    public void LockFieldsForEditing() {
        // Sets read-only on every check, choice, radio and text widget. Other field types, such as
        // signatures or push buttons, keep their flags.
        foreach (var values in fields.Values) {
            foreach (var field in values) {
                switch (field.GetType()) {
                    case Field.Type.e_check:
                    case Field.Type.e_choice:
                    case Field.Type.e_radio:
                    case Field.Type.e_text:
                        field.SetFlag(Field.Flag.e_read_only, true);
                        break;
                }
            }
        }
    }

    /// <summary>Applies background and border styling to the widgets of the given form fields</summary>
    public void ApplyWidgetStyle(List<string> fieldNames, bool fillBackground, Color backgroundColor, bool drawBorder, Color borderColor, double borderWidth, PdfUtilities.PdfALevel pdfALevel) {
        // Returns without refreshing anything when neither styling option is on.
        if (!fillBackground && !drawBorder) {
            return;
        }

        foreach (var fieldName in readSkipFieldCandidates(fieldNames)) {
            if (!fields.TryGetValue(fieldName, out var fieldCandidates)) {
                // Unlike ClearFields, an unknown name throws here, so names processed before it
                // keep their new style.
                throw new PdfFormsFillingFieldNotFoundException(ResourceStrings.GetString(-469347103) + fieldName + ResourceStrings.GetString(-469351827));
            }

            Field currentField = null;

            foreach (var fieldCandidate in fieldCandidates) {
                currentField = fieldCandidate;
                if (currentField == null)
                    continue;

                using (var currentWidget = new Widget(currentField.GetSDFObj())) {
                    if (fillBackground) {
                        using (var backgroundColorPt = PdfUtilities.ToColorPt(backgroundColor)) {
                            // The colors are written with three components, which is RGB.
                            currentWidget.SetBackgroundColor(backgroundColorPt, 3);
                        }
                    }

                    if (drawBorder) {
                        currentWidget.SetBorderStyle(new Annot.BorderStyle(Annot.BorderStyle.Style.e_solid, borderWidth));
                        using (var borderColorPt = PdfUtilities.ToColorPt(borderColor)) {
                            currentWidget.SetBorderColor(borderColorPt, 3);
                        }
                    }

                    // The old appearance is dropped so that the new colors take effect when
                    // appearances are regenerated.
                    currentWidget.RemoveAppearance();

                    Dictionary<string, string> aToX = null;
                    var fieldType = currentField.GetType();

                    var currentFieldObj = currentField.GetSDFObj();
                    switch (fieldType) {
                        case Field.Type.e_choice:
                            currentFieldObj.Erase(ResourceStrings.GetString(-469346082));
                            break;
                        case Field.Type.e_check:
                            // The check box's settings are captured before the entries are erased,
                            // so that updateCheckFieldAppearance can check them against the
                            // refreshed widget.
                            aToX = PdfFieldHelper.GetFieldSettings(currentField);
                            currentFieldObj.Erase(ResourceStrings.GetString(-469346082));
                            if (currentFieldObj.FindObj(ResourceStrings.GetString(-469352168)) == null) {
                                // Writes a default name under the resource key only when no entry
                                // exists there, so an existing entry is never overwritten.
                                currentFieldObj.PutName(ResourceStrings.GetString(-469352168), ResourceStrings.GetString(-469352157));
                            }
                            break;
                        case Field.Type.e_radio:
                            aToX = PdfFieldHelper.GetFieldSettings(currentField);
                            var textCaption = currentWidget.GetStaticCaptionText();
                            if (string.IsNullOrEmpty(textCaption)) {
                                // A radio widget with no caption is given a default caption from
                                // the resources before its appearance is rebuilt.
                                textCaption = ResourceStrings.GetString(-469352147);
                            }
                            currentWidget.SetStaticCaptionText(textCaption);

                            currentFieldObj.Erase(ResourceStrings.GetString(-469346082));
                            if (currentFieldObj.FindObj(ResourceStrings.GetString(-469352168)) == null) {
                                currentFieldObj.PutName(ResourceStrings.GetString(-469352168), ResourceStrings.GetString(-469352157));
                            }
                            break;
                        case Field.Type.e_text:
                            if (string.IsNullOrEmpty(currentField.GetValueAsString())) {
                                // An empty text field receives a placeholder value from the
                                // resources.
                                currentField.SetValue(ResourceStrings.GetString(-469352139));
                            }
                            break;
                    }

                    if (fieldType == Field.Type.e_check || fieldType == Field.Type.e_radio) {
                        updateCheckFieldAppearance(pdfALevel, currentWidget, aToX, currentField);
                    }
                }
            }
        }

        // A single refresh at the end rebuilds the appearances of all fields, including those that
        // were not restyled.
        this.pdfDoc.RefreshFieldAppearances();
    }

    private static void updateCheckFieldAppearance(PdfUtilities.PdfALevel pdfALevel, Widget widget, Dictionary<string, string> aToX, Field field) {
        // Rebuilds the widget's appearance first, then validates the settings captured before
        // styling against the field.
        widget.RefreshAppearance();

        PdfFieldHelper.ValidateFieldSettings(aToX, field);

        // For any PDF/A level other than zero, two entries are erased from the widget
        // sub-dictionary that styling had emptied. PdfA1b also trims an appearance state
        // dictionary.
        if (pdfALevel != 0) {
            var fieldObj = field.GetSDFObj().FindObj(ResourceStrings.GetString(-469346082));
            if (fieldObj != null) {
                fieldObj.Erase(ResourceStrings.GetString(-469346090));
                fieldObj.Erase(ResourceStrings.GetString(-469346323));

                if (pdfALevel == PdfUtilities.PdfALevel.PdfA1b) {
                    var apnDictObj = fieldObj.FindObj(ResourceStrings.GetString(-469346331));
                    if (apnDictObj != null) {
                        if (apnDictObj.IsDict()) {
                            var apnDictItr = apnDictObj.GetDictIterator();

                            var onStateKey = string.Empty;
                            // Takes as the on-state the first key in the state dictionary that
                            // differs from the resource off-state name. It stays empty if every
                            // key is the off-state name.
                            while (apnDictItr.HasNext()) {
                                var key = apnDictItr.Key().GetName();
                                if (key != ResourceStrings.GetString(-469346250)) {
                                    onStateKey = key;
                                    break;
                                }
                                apnDictItr.Next();
                            }
                            string offStateKey, onStateDictKey = aToX[ResourceStrings.GetString(-469346331)];

                            // The field counts as on when its string value equals that on-state
                            // key or when its bool value is true.
                            bool isFieldOn = (field.GetValueAsString() == onStateKey) || field.GetValueAsBool();
                            if (isFieldOn) {
                                offStateKey = ResourceStrings.GetString(-469346250);
                            } else {
                                offStateKey = onStateDictKey;
                                onStateDictKey = ResourceStrings.GetString(-469346250);
                            }

                            // Erases the state the field is not in, then puts the remaining
                            // state's object back under the same key. The key is erased first so
                            // that the object is re-inserted.
                            apnDictObj.Erase(offStateKey);
                            var newOnStateDictObj = apnDictObj.FindObj(onStateDictKey);

                            fieldObj.Erase(ResourceStrings.GetString(-469346331));
                            fieldObj.Put(ResourceStrings.GetString(-469346331), newOnStateDictObj);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Visits every annotation on every page and wraps it as a Field. Annotations that are not
    /// valid fields are skipped, and widgets with the same name share one list in the order they
    /// are met.
    /// </summary>
    private void getFormFields() {
        fields = new Dictionary<string, List<Field>>();
        var docPageItr3 = this.pdfDoc.GetPageIterator();
        while (docPageItr3.HasNext()) {
            var docPage3 = docPageItr3.Current();
            var numAnnots = docPage3.GetNumAnnots();

            for (var i = 0; i < numAnnots; i++) {
                using (var currentAnnot = docPage3.GetAnnot(i)) {
                    if (currentAnnot.IsValid()) {
                        var annotField = new Field(currentAnnot.GetSDFObj());
                        if (annotField.IsValid()) {
                            if (fields.TryGetValue(annotField.GetName(), out var annotFields)) {
                                annotFields.Add(annotField);
                            } else {
                                fields[annotField.GetName()] = new List<Field>() { annotField };
                            }
                        }
                    }
                }
            }
            docPageItr3.Next();
        }
    }

    private void fillCommon(PdfFormFieldValue fieldValue, List<Field> fieldCandidates) {
        // Single-valued types are written to the first widget. A value type other than String,
        // ComboBox or Bool falls through without doing anything.
        var field = fieldCandidates[0];
        switch (fieldValue.GetValueType()) {
            case FieldValueTypes.String:
                fillTheStringValue(field, fieldValue);
                break;
            case FieldValueTypes.ComboBox:
                fillTheComboBoxValue(field, fieldValue);
                break;
            case FieldValueTypes.Bool:
                fillToFieldValue(field, (fieldValue as PdfFormFieldValueBool).Value);
                break;
        }
    }

    private void fillTheStringValue(Field field, PdfFormFieldValue value) {
        // The appearance is erased before writing, even when the value turns out to be unchanged
        // and the write is skipped.
        field.EraseAppearance();
        var stringValue = (value as PdfFormFieldValueString).Value;
        string textToFill = stringValue;

        // A combo box matches the input against the options' display text. When option ["Yes","Y"]
        // matches the input "Yes", the export value "Y" is written instead. Without a match the
        // input is written as given.
        if (field.GetFlag(Field.Flag.e_combo)) {
            var matchingComboField = readComboFieldOptions(field).FirstOrDefault(optionIndex => {
                return !string.IsNullOrEmpty(optionIndex.Key) && optionIndex.Key.Equals(stringValue, StringComparison.InvariantCulture);
            });
            // The default pair has a null key, but a match always has a non-empty key, so this
            // comparison tells a match apart from no match.
            if (!matchingComboField.Equals(default(KeyValuePair<string, string>))) {
                textToFill = matchingComboField.Value;
            }
        }

        fillToFieldValue(field, textToFill);
    }

    /// <summary>
    /// Always maps the value through the options, whatever the field's flags, using the same
    /// display-text to export-value lookup as the combo branch above.
    /// </summary>
    private void fillTheComboBoxValue(Field field, PdfFormFieldValue value) {
        var options = readComboFieldOptions(field);
        var comboBoxValue = value as PdfFormFieldValueComboBox;
        string textToFill = comboBoxValue.Value;
        var matchingComboField = options.FirstOrDefault(optionIndex => {
            return !string.IsNullOrEmpty(optionIndex.Key) && optionIndex.Key.Equals(comboBoxValue.Value, StringComparison.InvariantCulture);
        });

        if (!matchingComboField.Equals(default(KeyValuePair<string, string>))) {
            textToFill = matchingComboField.Value;
        }

        fillToFieldValue(field, textToFill);
    }

    /// <summary>
    /// Returns display-to-export pairs from the inherited options array. A one-element array or a
    /// plain string uses the same text for both. An array of any other length adds an empty pair,
    /// which the matching code ignores. Entries of other kinds are skipped.
    /// </summary>
    private static IEnumerable<KeyValuePair<string, string>> readComboFieldOptions(Field field) {
        var optionsAndExports = new List<KeyValuePair<string, string>>();
        var fieldOptions = field.FindInheritedAttribute(ResourceStrings.GetString(-469344643));
        if (fieldOptions != null) {
            if (fieldOptions.IsArray()) {
                for (int i = 0; i < fieldOptions.Size(); i++) {
                    string option = string.Empty, export = string.Empty;
                    var optionObj = fieldOptions.GetAt(i);
                    if (optionObj.IsArray()) {
                        if (optionObj.Size() == 2) {
                            option = optionObj.GetAt(0).GetAsPDFText();
                            export = optionObj.GetAt(1).GetAsPDFText();
                        } else if (optionObj.Size() == 1) {
                            option = export = optionObj.GetAt(0).GetAsPDFText();
                        }
                    } else if (optionObj.IsString()) {
                        option = export = optionObj.GetAsPDFText();
                    } else {
                        continue;
                    }
                    optionsAndExports.Add(new KeyValuePair<string, string>(option, export));
                }
            }
        }
        return optionsAndExports;
    }

    /// <summary>Finds out the dictionary where the options of a choice field can be found. This method works if they are specified in the field dictionary or the widget dictionary</summary>
    private static Obj getInhFieldDict(Field field) {
        var skipFieldDictObj = field.GetSDFObj();
        // Climbs from the widget dictionary through the link stored under a second resource key
        // until a dictionary has the options entry. The last dictionary reached is returned if the
        // chain ends first.
        while (skipFieldDictObj.FindObj(ResourceStrings.GetString(-469346355)) == null) {
            var kidDictObj = skipFieldDictObj.Get(ResourceStrings.GetString(-469346274)).Value();
            if (kidDictObj == null) {
                return skipFieldDictObj;
            }
            skipFieldDictObj = kidDictObj;
        }
        return skipFieldDictObj;
    }
}

#endregion
#region Attachment info

/// <summary>
/// A plain mutable holder that returns the file spec and the file name exactly as they were last
/// set.
/// </summary>
internal sealed class AttachmentInfo : IFileSpecProvider {
    public FileSpec GetFileSpec() {
        return fs;
    }
    public void SetFileSpec(FileSpec value) {
        fs = value;
    }
    public string GetFileName() {
        return fileName;
    }
    public void SetFileName(string value) {
        fileName = value;
    }
    private FileSpec fs;
    private string fileName;
}
#endregion
#region PdfParser

/// <summary>
/// Blanks the text of parse results in page content and in text-bearing annotations. T narrows the
/// result type the collection holds.
/// </summary>
internal sealed class PatternRedactor<T> where T: ParseResult {
    private readonly PDFDoc pdfDoc;
    public PatternRedactor(PDFDoc doc) {
        pdfDoc = doc;
    }

    /// <summary>
    /// Maps X, Y, Right and Bottom to the two corners and then grows every side by one unit. For
    /// example, X=10, Y=20, Right=40, Bottom=25 gives (9,19,41,26).
    /// </summary>
    private static pdftron.PDF.Rect rectangleDToRect(RectangleD region) {
        var boundingBoxRect = new pdftron.PDF.Rect(region.X, region.Y, region.Right, region.Bottom);
        boundingBoxRect.Inflate(1);
        return boundingBoxRect;
    }

    /// <summary>
    /// A null or empty result collection leaves the document unchanged. Otherwise each page is
    /// processed once, and only pages with at least one result are changed.
    /// </summary>
    public void Redact(ParseResultCollection<T> results, List<Exception> errors) {
        if (results == null || results.Count < 1) {
            return;
        }
        using (var docPageItr = this.pdfDoc.GetPageIterator()) {
            while (docPageItr.HasNext()) {
                using (var canvasTextReplacer = new pdftron.PDF.ContentReplacer()) {
                    var pageNumber = docPageItr.GetPageNumber();
                    var page = docPageItr.Current();
                    var defaultMatrix = page.GetDefaultMatrix();

                    // Results are selected by page number from the page iterator, so their page
                    // numbers must follow that same numbering.
                    var resultsOnCurrentPage = results.Where(item => item.PageNumber == pageNumber).ToArray();
                    if (CollectionHelpers.HasElements(resultsOnCurrentPage)) {
                        foreach (var match in resultsOnCurrentPage) {
                            // Each match box is moved into page space through the page's default
                            // matrix. The text inside it is then replaced with an empty string.
                            canvasTextReplacer.AddText(rectangleDToRect(AnnotationHelpers.TransformRectangle(defaultMatrix, match.BoundingBox)), string.Empty);
                        }

                        canvasTextReplacer.Process(page);
                        // Called with the whole collection, so every result is tested against this
                        // page's annotations by rectangle alone.
                        replaceTextInAnnotations(results, errors, page);
                    }
                }
                docPageItr.Next();
            }
        }
    }

    private void replaceTextInAnnotations(ParseResultCollection<T> results, List<Exception> errors, Page page) {
        var numAnnots = page.GetNumAnnots();

        for (var i = 0; i < numAnnots; i++) {
            var currentAnnot = page.GetAnnot(i);
            if (!currentAnnot.IsValid())
                continue;

            try {
                var currentAnnotType = currentAnnot.GetType();
                var isFieldType = false;
                // Text and FreeText annotations always qualify. A widget qualifies when it has no
                // entry under the state key, or when that entry's name equals the resource value.
                if (currentAnnotType == Annot.Type.e_Text || currentAnnotType == Annot.Type.e_FreeText) {
                    isFieldType = true;
                } else if (currentAnnotType == Annot.Type.e_Widget) {
                    if (currentAnnot.GetSDFObj().Find(ResourceStrings.GetString(-469352168)).HasNext()) {
                        var appearanceStateName = currentAnnot.GetSDFObj().Get(ResourceStrings.GetString(-469352168)).Value().GetName();
                        if (appearanceStateName != null &&
                            appearanceStateName.Equals(ResourceStrings.GetString(-469349537))) {
                            isFieldType = true;
                        }
                    } else {
                        isFieldType = true;
                    }
                }

                if (isFieldType) {
                    var annotRectangle = currentAnnot.GetRect();
                    var matchingResults = new List<ParseResult>();
                    // matchingResults is a fresh list on each pass, so it holds only the matches
                    // that overlap this one annotation.
                    if (IntersectsWithAnnot(results, annotRectangle, page.GetDefaultMatrix(), ref matchingResults)) {
                        var currentValue = AnnotationHelpers.GetAnnotationText(currentAnnot, currentAnnotType);
                        foreach (var item in matchingResults) {
                            // Each match becomes the same number of spaces, so the text keeps its
                            // length. For example, a 4-character match becomes 4 spaces.
                            var whitespaceBlock = new string(' ', item.PatternFound.Length);
                            currentValue = currentValue.Replace(item.PatternFound, whitespaceBlock);
                            // A string stored under the second resource key in the annotation
                            // dictionary gets the same replacement and is written back.
                            var dictA = currentAnnot.GetSDFObj().FindObj(ResourceStrings.GetString(-469348113));
                            if (dictA != null && dictA.IsString()) {
                                var asValue = dictA.GetAsPDFText();
                                asValue = asValue.Replace(item.PatternFound, whitespaceBlock);
                                currentAnnot.GetSDFObj().PutString(ResourceStrings.GetString(-469348113), asValue);
                            }
                        }

                        if (currentAnnotType == Annot.Type.e_Text || currentAnnotType == Annot.Type.e_Widget) {
                            using (var fieldWithValue = new Field(currentAnnot.GetSDFObj())) {
                                if (fieldWithValue.IsValid()) {
                                    fieldWithValue.SetValue(currentValue);
                                    fieldWithValue.RefreshAppearance();
                                }
                            }
                        } else if (currentAnnotType == Annot.Type.e_FreeText) {
                            using (var freeTextField = new pdftron.PDF.Annots.FreeText(currentAnnot)) {
                                // A FreeText left with only whitespace has its contents set to
                                // null rather than a blank string.
                                freeTextField.SetContents(string.IsNullOrEmpty(currentValue.Trim()) ? null : currentValue);
                                freeTextField.RefreshAppearance();
                            }
                        }
                    }
                }

            } catch (Exception innerException) {
                // A failure on one annotation is recorded with its index and the annotation count,
                // and the loop goes on. A null errors list drops the failure.
                errors?.Add(new ApplicationException(string.Format(ResourceStrings.GetString(-469349530), i, numAnnots), innerException));
            }
        }
    }

    /// <summary>Finds out if a collection of matches is intersected by an annotation</summary>
    /// <param name="matches">A collection of search results</param>
    /// <param name="annotRectangle">The rectangle of the current annotation</param>
    /// <param name="pageMatrix">The transform matrix of the page on which the annotation is found</param>
    /// <param name="matchingResults">All matches that are intersected by the current annotation</param>
    private static bool IntersectsWithAnnot(ParseResultCollection<T> matches, pdftron.PDF.Rect annotRectangle, pdftron.Common.Matrix2D pageMatrix, ref List<ParseResult> matchingResults) {
        // Appends to the caller's list and reports whether anything was added. The annotation's
        // rectangle is compared in the same page space the match boxes are transformed into.
        matchingResults.AddRange(matches.Where(matchItem => {
            var annotRect = AnnotationHelpers.ToRectangleD(annotRectangle);
            var normalized = AnnotationHelpers.TransformRectangle(pageMatrix, matchItem.BoundingBox);

            return normalized.IntersectsWith(annotRect);
        }));
        return matchingResults.Count > 0;
    }
}

#endregion

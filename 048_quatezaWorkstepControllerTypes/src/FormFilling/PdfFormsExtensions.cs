/*
 * Applies fill instructions to parsed form groups and reports which pages changed, as a map from
 * docRefNumber to distinct page numbers. The public Fill runs the per-group Fill for each group
 * and merges the results, adding only page numbers not yet listed for a document. The per-group
 * Fill finds radio buttons by selected item id and group name, and other elements through
 * IsEqualIdAndDocRefNumber. SyncPdfFormProperties then copies the fill's values onto each match,
 * and every matched element registers its document in the map even without a page number.
 */
namespace quateza.WorkstepController.Types.FormFilling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class PdfFormsExtensions
    {
        /// <summary>
        /// The first group that reports a document contributes its own list object, and later
        /// groups append to it. For example, group A gives {1:[2]} and group B gives {1:[2,3],
        /// 2:[1]}, so the result is {1:[2,3], 2:[1]}.
        /// </summary>
        public static Dictionary<int, List<int>> Fill(this List<PdfFormsGroup> formsGroups, PdfFormsGroupFill fillGroup)
        {
            Dictionary<int, List<int>> returnDict = new Dictionary<int, List<int>>();
            foreach (PdfFormsGroup formsGroup in formsGroups)
            {
                Dictionary<int, List<int>> formsDict = formsGroup.Fill(fillGroup);
                foreach (KeyValuePair<int, List<int>> formDict in formsDict)
                {
                    if (!returnDict.ContainsKey(formDict.Key))
                    {
                        returnDict.Add(formDict.Key, formDict.Value);
                    }
                    else
                    {
                        // The lazy Where enumerates the group's list, not the target list the loop
                        // adds to, so the additions do not disturb it. Because AddToReturnDict
                        // keeps each group's list distinct, no page is added twice.
                        var addValues = formDict.Value.Where(i => !returnDict[formDict.Key].Contains(i));
                        foreach (var item in addValues)
                        {
                            returnDict[formDict.Key].Add(item);
                        }
                    }
                }
            }
            return returnDict;
        }

        /// <summary>
        /// Fills are handled in list order, so when two fills reach the same element, the values of
        /// the later one remain.
        /// </summary>
        private static Dictionary<int, List<int>> Fill(this PdfFormsGroup formsGroup, PdfFormsGroupFill fillGroup)
        {
            Dictionary<int, List<int>> returnDict = new Dictionary<int, List<int>>();
            foreach (var inputField in fillGroup.FormsElements)
            {
                if (inputField is RadioButtonGroupFill)
                {
                    // The selected button is found by comparing its plain Id with SelectedItemId
                    // in the fill's document; generatedId plays no part here. If the first match
                    // is not a RadioButton, the as cast gives null and this fill changes nothing.
                    RadioButton selectedElement = formsGroup.FormsElements.FirstOrDefault(i => i.Id == ((RadioButtonGroupFill)inputField).SelectedItemId && i.DocRefNumber == inputField.DocRefNumber) as RadioButton;
                    if (selectedElement != null)
                    {
                        // The group is every radio button with the same group name in the same
                        // document, including buttons whose ids the fill never names.
                        IEnumerable<FormsElement> radioElements = formsGroup.FormsElements.Where(i => i is RadioButton && ((RadioButton)i).GroupName == selectedElement.GroupName && i.DocRefNumber == selectedElement.DocRefNumber);
                        foreach (RadioButton radioElement in radioElements)
                        {
                            // Only the selected button is checked and the rest are unchecked, then
                            // every member is marked as having a value.
                            radioElement.IsChecked = radioElement == selectedElement;
                            radioElement.SetIsValueSet(true);
                            // With unison selection, buttons that share the selected button's
                            // value are checked as well. For example, buttons a, b and c with
                            // values X, X and Y, with a selected, leave a and b checked and c
                            // unchecked.
                            if (selectedElement.IsSelectUnison == true && radioElement.Value == selectedElement.Value)
                            {
                                radioElement.IsChecked = true;
                            }
                            // includes creating the key in the result dictionary!
                            AddToReturnDict(returnDict, radioElement);
                        }
                    }
                }
                else
                {
                    // The method group is used as the predicate, so each element is tested against
                    // this fill's ids and document number. Several elements can match, and each
                    // one is synced and recorded.
                    IEnumerable<FormsElement> fillElements = formsGroup.FormsElements.Where(inputField.IsEqualIdAndDocRefNumber);
                    foreach (FormsElement fillElement in fillElements)
                    {
                        // specific PDFFormFills can have certain syncing needs
                        SyncPdfFormProperties(fillElement, inputField);
                        // includes creating the key in the result dictionary!
                        AddToReturnDict(returnDict, fillElement);
                    }
                }
            }

            return returnDict;
        }

        /// <summary>
        /// Only matching pairs of element type and fill type change anything; for example, a
        /// TextBoxFill matched to a CheckBox leaves the box as it was.
        /// </summary>
        private static void SyncPdfFormProperties(FormsElement fillable, PdfFormFill fill)
        {
            switch (fillable)
            {
                case ComboBox comboBox:
                    {
                        switch (fill)
                        {
                            case ComboBoxFill comboBoxFill:
                                {
                                    string comboFillValue = comboBoxFill.Value;
                                    // The fill value is treated as an item key: if an item with
                                    // that key exists, that item's Value is used, otherwise the
                                    // raw fill text becomes the value. For example, with items
                                    // {k1: "Red"}, fill "k1" gives Value "Red", while fill "Blue"
                                    // gives Value "Blue" and selects no item.
                                    ListBoxItem listboxItem = comboBox.Items.FirstOrDefault(item => item.Key == comboFillValue);
                                    if (listboxItem != null)
                                    {
                                        comboBox.Value = listboxItem.Value;
                                    }
                                    else
                                    {
                                        comboBox.Value = comboFillValue;
                                    }

                                    // Every item's selection is rewritten, which clears earlier
                                    // selections and leaves selected only the items whose key
                                    // equals the fill value.
                                    foreach (ListBoxItem item in comboBox.Items)
                                    {
                                        item.IsSelected = item.Key == comboFillValue;
                                    }
                                }
                                break;
                        }

                        break;
                    }

                case CheckBox checkbox:
                    {
                        if (fill is CheckBoxFill checkBoxFill)
                        {
                            checkbox.IsChecked = checkBoxFill.IsChecked;
                        }
                        return;
                    }

                case ListBox listbox:
                    {
                        switch (fill)
                        {
                            case ListBoxFill listBoxFill:
                                {
                                    foreach (ListBoxItem item in listbox.Items)
                                    {
                                        // Selection is rebuilt from the fill's key list. Keys that
                                        // no item has are ignored, and an empty list deselects
                                        // every item.
                                        item.IsSelected = listBoxFill.SelectedItemIds.Contains(item.Key);
                                    }
                                    break;
                                }
                        }
                        break;
                    }

                case TextBox textBox:
                    {
                        if (fill is TextBoxFill textboxFill)
                        {
                            string fillString = textboxFill.Value;
                            try
                            {
                                // Validation runs before assignment, so a rejected value never
                                // reaches the text box; a box with no InputValidation takes any
                                // string.
                                textBox.InputValidation?.ValidateInput(fillString);
                            }
                            catch (Exception exc)
                            {
                                // Any validation exception is wrapped with the box's id and
                                // docRefNumber and kept as the inner exception. Because it
                                // propagates, fills already processed stay applied and the
                                // remaining fills are skipped.
                                throw new Exceptions.GeneralWorkstepException(Log.WscTypesExceptionLogMessage.InputValidationFailedForId(textBox.Id, textBox.DocRefNumber), exc);
                            }

                            textBox.Value = fillString;
                        }
                        return;
                    }
            }
        }

        /// <summary>
        /// The document key is created before the page check, so an element with a null PageNumber
        /// still lists its document. For example, an element in document 2 with no page gives
        /// {2:[]}.
        /// </summary>
        private static void AddToReturnDict(Dictionary<int, List<int>> dict, FormsElement element)
        {
            if (!dict.ContainsKey(element.DocRefNumber))
            {
                dict.Add(element.DocRefNumber, new List<int>());
            }

            if (element.PageNumber != null)
            {
                if (!dict[element.DocRefNumber].Contains(element.PageNumber.Value))
                {
                    dict[element.DocRefNumber].Add(element.PageNumber.Value);
                }
            }
        }
    }
}

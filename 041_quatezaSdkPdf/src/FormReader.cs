/*
 * Walks every page of a PDFNet document and turns each valid widget annotation whose field is a
 * choice, text, radio or check box into an SDK PdfForm with position, size, page number, fill
 * color and flag states. Check boxes are gathered by field name during the page pass. Afterwards,
 * any name shared by several check boxes with differing export values is rebuilt as radio buttons
 * that keep a check-box appearance. Last, radio buttons get distinct Ids by matching their
 * positions against the document's widgets of the same name. Helpers read fonts, colors and export
 * values, falling back to defaults, Transparent or null when data is missing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using pdftron.SDF;
using System.Diagnostics;
using System.Windows.Forms;
using quateza.Sdk.Pdf.PdfForms;

/// <summary>
/// Class that helps to convert pdfnet pdfforms into sdk pdfforms
/// </summary>
internal static class FormReader
{
    /// <summary>
    /// Reads the form fields of all pages of a document.
    /// </summary>
    /// <param name="doc"></param>
    /// <returns></returns>
    public static List<PdfForm> GetFormFields(pdftron.PDF.PDFDoc doc)
    {
        // Entries are added in page, then annotation, order; check boxes turned into radio buttons
        // later are removed and re-appended at the end.
        var pdfForms = new List<PdfForm>();
        // Every check-box widget is listed under its field name, so widgets of one field share a
        // list that the post-pass inspects.
        var radioButtousByName = new Dictionary<string, List<PdfFormCheckBox>>();

        var pageIterator = doc.GetPageIterator();

        // Per-name counter dictionary handed to the radio extraction, which starts a name at 0 and
        // adds 1 for each further widget with that name.
        var checkboxCounts = new Dictionary<string, int>();

        // Next is called only at the bottom of the loop body; the inner continue statements leave
        // the annotation loop running and never skip it.
        while (pageIterator.HasNext())
        {
            pdftron.PDF.Page page = pageIterator.Current();

            int numAnnots = page.GetNumAnnots();
            for (int i = 0; i < numAnnots; ++i)
            {
                pdftron.PDF.Annot currentAnnot = page.GetAnnot(i);

                // Only valid widget annotations can carry form fields; links, markup and other
                // annotation types are skipped.
                if (!currentAnnot.IsValid() || currentAnnot.GetType() != pdftron.PDF.Annot.Type.e_Widget)
                    continue;

                // get field parameters
                using (pdftron.PDF.Field field = new pdftron.PDF.Field(currentAnnot.GetSDFObj()))
                {
                    // Each widget wraps its own SDF object, so a field with several widgets yields
                    // one entry per widget, all with the same field name.
                    if (!field.IsValid())
                        continue;

                    PdfForm formField = null;
                    // Set to true only when the radio extraction has already copied
                    // required/readonly/hidden from the parent field, so the widget's own flags do
                    // not overwrite them below.
                    bool parentResolved = false;

                    // Field types with no case here, such as push buttons or signatures, leave
                    // formField null and produce no entry.
                    switch (field.GetType())
                    {
                        case pdftron.PDF.Field.Type.e_choice:
                            formField = ExtractPdfFormFromNetChoice(field);
                            break;

                        case pdftron.PDF.Field.Type.e_text:
                            {
                                var fontSettings = ExtractFontSettingsFromNetField(field);
                                // IsScrollAllowed is the negation of the no-scroll flag, so a
                                // field without that flag allows scrolling.
                                formField = new PdfFormTextField
                                {
                                    DefaultValue = field.GetDefaultValueAsString(),
                                    Value = field.GetValueAsString(),
                                    MaxLength = field.GetMaxLen(),
                                    
                                    IsMultiline = field.GetFlag(pdftron.PDF.Field.Flag.e_multiline),
                                    IsPassword = field.GetFlag(pdftron.PDF.Field.Flag.e_password),
                                    IsFileSelect = field.GetFlag(pdftron.PDF.Field.Flag.e_file_select),
                                    IsScrollAllowed = !field.GetFlag(pdftron.PDF.Field.Flag.e_no_scroll),
                                    FontSettings = fontSettings,
                                    IsComb = field.GetFlag(pdftron.PDF.Field.Flag.e_comb)
                                };
                            }
                            break;

                        case pdftron.PDF.Field.Type.e_radio:
                            formField = ExtractRadioButtonFromNetField(field, checkboxCounts, out parentResolved);
                            break;

                        case pdftron.PDF.Field.Type.e_check:

                            // DefaultValue is true only when the /DV string is exactly "On".
                            // ExportValue is the first appearance state name that is not "Off".
                            var formFieldButton = new PdfFormCheckBox
                            {
                                IsChecked = field.GetValueAsBool(),
                                Value = field.GetValueAsString(),
                                ExportValue = ExtractExportValue(field),
                                DefaultValue = field.GetDefaultValueAsString() == "On"
                            };
                            formField = formFieldButton;
                            // Grouping by name lets the post-pass tell a plain check box from
                            // several same-named check boxes acting as one choice.
                            string fieldName = field.GetName();
                            if (radioButtousByName.ContainsKey(fieldName))
                                radioButtousByName[fieldName].Add(formFieldButton);
                            else
                                radioButtousByName.Add(fieldName, new List<PdfFormCheckBox> {formFieldButton});
                            break;
                    }

                    if (formField != null)
                    {
                        // Radio extraction already sets Id to the field name; all other types
                        // receive it here.
                        if (String.IsNullOrEmpty(formField.Id))
                            formField.Id = field.GetName();
                        using (pdftron.PDF.Rect widgetRect = currentAnnot.GetRect())
                        using (pdftron.PDF.Rect rectangle = PdfUtilities.ToUnrotatedRect(widgetRect, page))
                        {
                            // Taking the minimum of each pair makes the position the lower-left
                            // corner even when the rectangle is stored flipped, e.g. x1=200,
                            // x2=100 gives x=100.
                            formField.Position = new PointF((float)Math.Min(rectangle.x1, rectangle.x2), (float)Math.Min(rectangle.y1, rectangle.y2));
                            formField.Size = new SizeF((float)rectangle.Width(), (float)rectangle.Height());
                        }
                        formField.PageNumber = page.GetIndex();
                        formField.FillColor = ExtractColorFromNetAnnot(currentAnnot);
                        // For radio buttons whose parent flags were resolved, the widget's own
                        // flags are ignored.
                        if (!parentResolved)
                            CopyFlagState(formField, field, currentAnnot);
                        pdfForms.Add(formField);
                    }
                }
            }

            pageIterator.Next();
        }

        // Combine radio buttons and set RadioGroupName with getting inherited field values                
        foreach (var item in radioButtousByName)
        {
            // A single check box with a given name is never converted.
            if (item.Value.Count > 1)
            {
                // For example, three boxes named the same with export values "S", "M", "L" are
                // converted; three boxes all exporting "Yes" stay check boxes.
                bool hasDifferentExportValos = false;
                var firstExportValue = item.Value[0].ExportValue;
                foreach (var rb in item.Value)
                {
                    if (!String.Equals(firstExportValue, rb.ExportValue))
                    {
                        hasDifferentExportValos = true;
                        break;
                    }
                }

                if (hasDifferentExportValos)
                {
                    foreach (PdfFormCheckBox cb in item.Value)
                    {
                        // The replacement is appended, so converted entries move to the end of the
                        // list. GroupName equals the shared Id, and IsSelectInUnison and
                        // IsToggleToOff are fixed to true rather than read from field flags.
                        pdfForms.Remove(cb);
                        pdfForms.Add(new PdfFormRadioButton()
                        {
                            ExportValue = cb.ExportValue,
                            IsChecked = cb.IsChecked,
                            Size = cb.Size,
                            Id = cb.Id,
                            Position = cb.Position,
                            GroupName = cb.Id,
                            IsHidden = cb.IsHidden,
                            IsReadonly = cb.IsReadonly,
                            IsRequired = cb.IsRequired,
                            IsSelectInUnison = true,
                            IsToggleToOff = true,
                            PageNumber = cb.PageNumber,
                            HasCheckBoxAppearance = true
                        });
                    }
                }
            }
        }
        // Runs after conversion so that radio buttons made from check boxes also receive
        // position-based Ids.
        UpdateRadioButtonIds(doc, pdfForms);
        return pdfForms;
    }

    /// <summary>
    /// Required and readonly come from field flags, while hidden comes from the annotation's own
    /// flag.
    /// </summary>
    private static void CopyFlagState(PdfForm formFieldCheckBox, pdftron.PDF.Field field, pdftron.PDF.Annot currentAnnot)
    {
        formFieldCheckBox.IsRequired = field.GetFlag(pdftron.PDF.Field.Flag.e_required);
        formFieldCheckBox.IsReadonly = field.GetFlag(pdftron.PDF.Field.Flag.e_read_only);
        formFieldCheckBox.IsHidden = currentAnnot.GetFlag(pdftron.PDF.Annot.Flag.e_hidden);
    }

    private static Color ExtractColorFromNetAnnot(pdftron.PDF.Annot currentAnnot)
    {
        using (pdftron.PDF.Annots.Widget annotWidget = new pdftron.PDF.Annots.Widget(currentAnnot))
        {
            // The background color's component count picks the source color space: 1 gray, 3 RGB,
            // 4 CMYK; any other count, including 0 for no background, yields Transparent.
            int backgroundColorCompNum = annotWidget.GetBackgroundColorCompNum();
            pdftron.PDF.ColorPt sourceColor = annotWidget.GetBackgroundColor();
            using (pdftron.PDF.ColorPt clr_rgba = new pdftron.PDF.ColorPt())
            {
                if (backgroundColorCompNum == 1)
                {
                    using (pdftron.PDF.ColorSpace grayCs = pdftron.PDF.ColorSpace.CreateDeviceGray())
                    {
                        grayCs.Convert2RGB(sourceColor, clr_rgba);
                    }
                }
                else if (backgroundColorCompNum == 3)
                {
                    using (pdftron.PDF.ColorSpace rgbCs = pdftron.PDF.ColorSpace.CreateDeviceRGB())
                    {
                        rgbCs.Convert2RGB(sourceColor, clr_rgba);
                    }
                }
                else if (backgroundColorCompNum == 4)
                {
                    using (pdftron.PDF.ColorSpace cmykCs = pdftron.PDF.ColorSpace.CreateDeviceCMYK())
                    {
                        cmykCs.Convert2RGB(sourceColor, clr_rgba);
                    }
                }
                else
                    return Color.Transparent;

                // Components in 0..1 are scaled to 0..255 with Math.Round's default to-even
                // rounding, so gray 0.5 becomes 127.5 and then 128; alpha is opaque.
                return Color.FromArgb((int)Math.Round(clr_rgba.Get(0) * 255), (int)Math.Round(clr_rgba.Get(1) * 255), (int)Math.Round(clr_rgba.Get(2) * 255));
            }
        }
    }

    private static PdfForm ExtractRadioButtonFromNetField(pdftron.PDF.Field field, Dictionary<string, int> radioButtonCounts, out bool isParentResolved)
    {
        string fieldName;
        isParentResolved = false;
        // The lookup also stores the name in fieldName for use below; a name seen first gets 0,
        // each repeat adds 1.
        if (!radioButtonCounts.ContainsKey(fieldName = field.GetName()))
            radioButtonCounts.Add(field.GetName(), 0);
        else
            radioButtonCounts[fieldName] = radioButtonCounts[fieldName] + 1;

        var xyFormFieldRadioButton = new PdfFormRadioButton {
            Id = fieldName,
            IsChecked = field.GetValueAsBool(),
            IsSelectInUnison = field.GetFlag(pdftron.PDF.Field.Flag.e_radios_in_unison),
            IsToggleToOff = field.GetFlag(pdftron.PDF.Field.Flag.e_toggle_to_off),
            GroupName = fieldName,
            HasCheckBoxAppearance = false
        };

        // The export value is the first non-"Off" appearance state name, possibly replaced below
        // by an entry of the parent's Opt array.
        string exportValue = ExtractExportValue(field);
        try
        {
            // try to find Parent in order to get better representation of Fields
            pdftron.SDF.Obj parent = field.FindInheritedAttribute("Parent");
            if (parent != null)
            {
                // A numeric export value is treated as an index into the parent's Opt array. For
                // example, "1" with Opt [(A) (B)] becomes "B"; an index not below the array size
                // keeps "1".
                if (Int32.TryParse(exportValue, out int intVal))
                {
                    pdftron.SDF.DictIterator optArray = parent.Find("Opt");
                    if (optArray != null && optArray.HasNext() && optArray.Value().IsArray() && optArray.Value().Size() > intVal)
                        exportValue = optArray.Value().GetAt(intVal).GetAsPDFText();
                }
                // Flags are taken from the parent only when it is valid both as a field and as an
                // annotation; otherwise the caller copies the widget's flags.
                var parentField = new pdftron.PDF.Field(parent);
                var parentAnnot = new pdftron.PDF.Annot(parent);

                if (parentField.IsValid() && parentAnnot.IsValid())
                {
                    CopyFlagState(xyFormFieldRadioButton, parentField, parentAnnot);
                    isParentResolved = true;
                }
            }
        }
        catch (Exception parentException)
        {
            // Failures while resolving the parent are only traced; the button is still returned,
            // with isParentResolved still false.
            Trace.WriteLine(string.Format(ResourceStrings.GetString(-469352131), parentException));
        }

        xyFormFieldRadioButton.ExportValue = exportValue;
        return xyFormFieldRadioButton;
    }

    /// <summary>
    /// Walks the keys of the inherited /AP /N dictionary and stops at the first key that is not
    /// "Off". If every key is "Off", the result is "Off"; with no /N dictionary it is null. For
    /// example, keys Off and Yes give "Yes".
    /// </summary>
    private static string ExtractExportValue(pdftron.PDF.Field field)
    {
        string exportValue = null;
        var nObj = field.FindInheritedAttribute("AP")?.FindObj("N");
        
        if (nObj != null && nObj.IsDict())
        {
            DictIterator iterator = nObj.GetDictIterator();
            while (iterator.HasNext())
            {
                exportValue = iterator.Key().GetName();
                if (exportValue != "Off")
                    break;
                iterator.Next();
            }
        }

        return exportValue;
    }

    /// <summary>
    /// The combo flag selects a combo box, which also takes the field's value string; otherwise a
    /// list box is built with a multiselect flag. Both share the same Items list, which is filled
    /// further down.
    /// </summary>
    private static PdfForm ExtractPdfFormFromNetChoice(pdftron.PDF.Field field)
    {
        var xyFormItems = new List<PdfFormChoiceItem>();

        PdfForm xyFormChoiceItem = null;
        var netValues = new List<string>();

        var fontSettings = ExtractFontSettingsFromNetField(field);

        if (field.GetFlag(pdftron.PDF.Field.Flag.e_combo))
            xyFormChoiceItem = new PdfFormComboBox
            {
                IsEditable = field.GetFlag(pdftron.PDF.Field.Flag.e_edit),
                Items = xyFormItems,
                Value = field.GetValueAsString(),
                FontSettings = fontSettings
            };
        else
            xyFormChoiceItem = new PdfFormListBox
            {
                IsMultiselect = field.GetFlag(pdftron.PDF.Field.Flag.e_multiselect),
                Items = xyFormItems,
                FontSettings = fontSettings
            };

        // Get Values of current field
        var fieldValue = field.GetValue();
        // The current value is either one string or an array of strings for multi-selection; other
        // object types add nothing.
        if (fieldValue != null)
        {
            if (fieldValue.IsString())
            {
                netValues.Add(field.GetValueAsString());
            }
            else if (fieldValue.IsArray())
            {
                for (int i = 0; i < fieldValue.Size(); i++)
                    netValues.Add(fieldValue.GetAt(i).GetAsPDFText());
            }
        }

        // Get Options of field name/exportValue Pairs.
        // any parent fields are considered for inherited values
        var netOptions = field.FindInheritedAttribute("Opt");
        // The Opt array may be inherited from a parent field.
        if (netOptions != null && netOptions.IsArray())
        {
            for (int i = 0; i < netOptions.Size(); i++)
            {
                PdfFormChoiceItem pdfChoiceItem;
                string exportValue = string.Empty;
                string itemKey = string.Empty;
                Obj item = netOptions.GetAt(i);
                // Items can have
                // a) both export value/name Pairs (Name Value Pair)
                // b) single name value. In this case export value = Item Name
                // c) any other object type - not handled by this

                if (item.IsArray())
                {
                    // Name Value Pair
                    if (item.Size() == 2)
                    {
                        // In a two-element pair the first entry becomes ExportValue and the second
                        // becomes Key, e.g. [(a) (Alpha)] gives ExportValue "a", Key "Alpha".
                        exportValue = item.GetAt(0).GetAsPDFText();
                        itemKey = item.GetAt(1).GetAsPDFText();
                    }
                    else if (item.Size() == 1)
                    {
                        itemKey = exportValue = item.GetAt(0).GetAsPDFText();
                    }
                }
                else if (item.IsString())
                {
                    itemKey = exportValue = item.GetAsPDFText();
                }
                else
                {
                    // Arrays of other sizes fall through with empty Key and ExportValue and are
                    // still added; only non-array, non-string items are skipped.
                    continue;
                }

                // An item is selected when either its key or its export value appears among the
                // field's current values.
                pdfChoiceItem = new PdfFormChoiceItem() {Key = itemKey, ExportValue = exportValue, IsSelected = netValues.Contains(itemKey) || netValues.Contains(exportValue)};
                xyFormItems.Add(pdfChoiceItem);
            }
        }
        return xyFormChoiceItem;
    }

    /// <summary>
    /// Fallback used when the field has no usable font or reading its appearance throws: 12 pt
    /// Times, opaque black, left-aligned, not bold or italic.
    /// </summary>
    private static FontSettings CreateDefaultFontSettings()
    {
        return new FontSettings()
        {
            FontName = "Times New Roman",
            FontFamily = "Times-Roman",
            FontSize = 12.0,
            TextColor = Color.FromArgb(255, 0, 0, 0),
            FontStyleBold = false,
            FontStyleItalic = false,
            Align = HorizontalAlignment.Left
        };
    }

    /// <summary>
    /// Reads font family, name, italic, size and text color from the field's default appearance,
    /// and works out bold from the font name or from the field's appearance string. It also maps
    /// justification to Align. If there is no default appearance, only Align is set on a fresh
    /// FontSettings.
    /// </summary>
    private static FontSettings ExtractFontSettingsFromNetField(pdftron.PDF.Field field)
    {
        var fontSettings = new FontSettings();
        try
        {
            pdftron.PDF.GState defaultAppearance = field.GetDefaultAppearance();
            if (defaultAppearance != null)
            {
                pdftron.PDF.Font netFont = defaultAppearance.GetFont();
                // A font without an SDF object means no real font is named, so every value falls
                // back to the defaults.
                if (netFont.GetSDFObj() == null)
                    return CreateDefaultFontSettings();

                fontSettings.FontFamily = netFont.GetFamilyName();
                fontSettings.FontName = netFont.GetName();
                fontSettings.FontStyleItalic = netFont.IsItalic();

                if (fontSettings.FontName != null && fontSettings.FontName.IndexOf("bold", StringComparison.InvariantCultureIgnoreCase) >= 0)
                    fontSettings.FontStyleBold = true;
                else
                {
                    // Only when the font name does not contain "bold" is the field's string object
                    // looked up under a resource-string key and scanned for bold markers.
                    var appearanceObj = field.GetSDFObj().FindObj(ResourceStrings.GetString(-469348124));
                    if (appearanceObj != null)
                    {
                        if (appearanceObj.IsString())
                        {
                            var fontStr = appearanceObj.GetAsPDFText();

                            // Matches a name operand followed by an integer size and Tf, e.g.
                            // "/Helv-Bold 10 Tf", which then counts as bold. A size like 12.5
                            // fails this pattern and falls back to any /Name token.
                            var rgxFormat = new System.Text.RegularExpressions.Regex(@"/\S+\s+\d+\sTf");
                            var ms = rgxFormat.Matches(fontStr);

                            if (ms.Count <= 0)
                            {
                                var rgxNameOnly = new System.Text.RegularExpressions.Regex(@"/\S+");
                                ms = rgxNameOnly.Matches(fontStr);
                            }

                            if (ms.Count > 0)
                            {
                                for (int i = 0; i < ms.Count; i++)
                                {
                                    var match = ms[i].Value;
                                    // The tests are case-insensitive substring checks, so any
                                    // token containing "hb" in any case also sets bold.
                                    if (match.IndexOf("bold", StringComparison.InvariantCultureIgnoreCase) >= 0
                                        || match.IndexOf("_BOLD", StringComparison.InvariantCultureIgnoreCase) >= 0
                                        || match.IndexOf("HB", StringComparison.InvariantCultureIgnoreCase) >= 0
                                        || match.IndexOf("HeavyBold", StringComparison.InvariantCultureIgnoreCase) >= 0)
                                        fontSettings.FontStyleBold = true;
                                }
                            }
                        }
                    }
                }

                fontSettings.FontSize = defaultAppearance.GetFontSize();
                var fillColor = defaultAppearance.GetFillColor();
                if (fillColor != null)
                {
                    using (pdftron.PDF.ColorPt rgb_out = new pdftron.PDF.ColorPt())
                    {
                        // The fill color is converted through the appearance's own fill color
                        // space, then scaled to 0..255 the same way as the background color.
                        defaultAppearance.GetFillColorSpace().Convert2RGB(fillColor, rgb_out);
                        fontSettings.TextColor = Color.FromArgb((int)Math.Round(rgb_out.Get(0) * 255), (int)Math.Round(rgb_out.Get(1) * 255), (int)Math.Round(rgb_out.Get(2) * 255));
                    }
                }
            }

            switch (field.GetJustification())
            {
                case pdftron.PDF.Field.TextJustification.e_left_justified:
                    fontSettings.Align = HorizontalAlignment.Left;
                    break;
                case pdftron.PDF.Field.TextJustification.e_centered:
                    fontSettings.Align = HorizontalAlignment.Center;
                    break;
                case pdftron.PDF.Field.TextJustification.e_right_justified:
                    fontSettings.Align = HorizontalAlignment.Right;
                    break;
                // Unknown justification values default to left.
                default:
                    fontSettings.Align = HorizontalAlignment.Left;
                    break;
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format(ResourceStrings.GetString(-469352430), ex));
            // Any exception discards values already read and returns the full defaults.
            return CreateDefaultFontSettings();
        }

        return fontSettings;
    }

    /// <summary>
    /// Lazily groups runs of values that each rise by exactly one. For example, 1,2,3,5,7,8 yields
    /// (1,3), (5,5), (7,8); duplicates or descending values start a new range, and an empty input
    /// yields nothing.
    /// </summary>
    public static IEnumerable<Tuple<int, int>> GetConsecutiveRanges(IEnumerable<int> list)
    {
        using (var enumerator = list.GetEnumerator())
        {
            Tuple<int, int> range = null;

            while (enumerator.MoveNext())
            {
                int currentValue = enumerator.Current;

                if (range == null)
                {
                    // Start a new range
                    range = Tuple.Create(currentValue, currentValue);
                }
                else if (range.Item2 == currentValue - 1)
                {
                    // Extend the range
                    range = Tuple.Create(range.Item1, currentValue);
                }
                else
                {
                    yield return range;

                    // Start a new range
                    range = Tuple.Create(currentValue, currentValue);
                }
            }

            if (range != null)
            {
                yield return range;
            }
        }
    }

    /// <summary>
    /// Radio buttons are grouped by their current Id. For each group, the lower-left points of the
    /// document's widgets with exactly that name are collected, and each button gets the suffix
    /// "$item$" plus the index of its position in that list.
    /// </summary>
    private static void UpdateRadioButtonIds(pdftron.PDF.PDFDoc doc, IEnumerable<PdfForm> pdfForms)
    {
        PdfForm xyFormField;

        var pdfFormsByRadioName = new Dictionary<string, List<PdfFormRadioButton>>();
        foreach (var pdfFormField in pdfForms)
        {
            if ((xyFormField = pdfFormField) is PdfFormRadioButton)
            {
                if (pdfFormsByRadioName.ContainsKey(xyFormField.Id))
                    pdfFormsByRadioName[xyFormField.Id].Add(xyFormField as PdfFormRadioButton);
                else
                    pdfFormsByRadioName.Add(xyFormField.Id, new List<PdfFormRadioButton> { xyFormField as PdfFormRadioButton });
            }
        }

        foreach (var item in pdfFormsByRadioName)
        {
            var actualFields = new List<PointF>();

            // The exact-name check below keeps only widgets of this field; others the iterator
            // visits are passed over.
            var fieldIterator = doc.GetFieldIterator(item.Key);
            while (fieldIterator.HasNext())
            {
                var actualField = fieldIterator.Current();
                if (actualField.GetName() == item.Key)
                {
                    using (pdftron.PDF.Annot fieldAnnot = new pdftron.PDF.Annot(actualField.GetSDFObj()))
                    {
                        pdftron.PDF.Page page = null;
                        if (fieldAnnot.IsValid() && (page = PdfUtilities.GetAnnotationPage(doc, fieldAnnot)) != null)
                        {
                            using (pdftron.PDF.Rect rect = PdfUtilities.ToUnrotatedRect(fieldAnnot.GetRect(), page))
                            {
                                // The point stored is (x1, y1) of the unrotated rectangle. A
                                // button matches only when its Position, the minimum corner,
                                // equals this point exactly.
                                actualFields.Add(new PointF((float)rect.x1, (float)rect.y1));
                            }
                        }
                    }
                }
                fieldIterator.Next();
            }

            // When no widget positions were found, buttons are numbered 0, 1, 2, ... in list order
            // instead.
            if (actualFields.Count < 1)
            {
                int count = 0;
                foreach (PdfFormRadioButton radioButton in item.Value)
                    radioButton.Id = string.Format("{0}{1}{2}", radioButton.Id, "$item$", count++);
            }
            else
            {
                foreach (PdfFormRadioButton radioButton in item.Value)
                {
                    // A button whose position is not among the collected points keeps its plain
                    // Id.
                    if (actualFields.Contains(radioButton.Position))
                        radioButton.Id = string.Format("{0}{1}{2}", radioButton.Id, "$item$", actualFields.IndexOf(radioButton.Position));
                }
            }
        }
    }
}

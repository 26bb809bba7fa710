/*
 * Turns the widget annotations of a PDFNet document into PdfForm models. Text, radio, checkbox and
 * choice fields each get their type-specific values plus an unrotated position, size, page index,
 * background color and required, read-only and hidden flags. ParsePdfDocument drives everything,
 * and helpers read export values, choice options, default-appearance font settings and colors.
 * State lives only in ParsePdfDocument's locals: during the page walk, checkbox widgets are
 * grouped by field name, and groups whose export values differ are rebuilt as radio buttons.
 * ResolveRadioButtonOptions then runs last, so converted buttons are included, and adds a
 * per-widget index to radio Ids. A separate helper collapses integer sequences into ranges.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using pdftron.PDF;
using pdftron.SDF;

namespace quateza.Sdk.Pdf.PdfForms
{
    /// <summary>
    /// Holds no state besides a constant, so each call works only on its own locals and the
    /// document passed in.
    /// </summary>
    internal static class PdfFormsParser
    {
        /// <summary>
        /// Joins the parts of a radio button Id built in ResolveRadioButtonOptions: the field name,
        /// the DwError_31_InternalError resource text, and the widget's index.
        /// </summary>
        public const string Separator = "#QuatezaIndexSeparator#";

        /// <summary>
        /// Returns models in page and annotation order, except that checkboxes converted to radio
        /// buttons are removed and appended after all other models. Invalid annotations, non-widget
        /// annotations and widgets of any field type other than text, radio, check or choice
        /// produce no model.
        /// </summary>
        public static List<PdfForm> ParsePdfDocument(PDFDoc doc)
        {
            var returnList = new List<PdfForm>();
            // Counts widgets per radio field name inside GetRadioButton; the first widget of a
            // name stores 0 and each later one adds 1.
            var radioButtonIndex = new Dictionary<string, int>();

            var pageIterator = doc.GetPageIterator();
            // Checkbox models keyed by field name, so several widgets of one checkbox field
            // collect in one list; the post-pass after the page walk inspects these lists.
            var radioButtons = new Dictionary<string, List<PdfFormCheckBox>>();

            while (pageIterator.HasNext())
            {
                Page page = pageIterator.Current();
                int numberOfAnnots = page.GetNumAnnots();
                for (int j = 0; j < numberOfAnnots; j++)
                {
                    Annot annot = page.GetAnnot(j);
                    if (annot.IsValid())
                    {
                        if (annot.GetType() == Annot.Type.e_Widget)
                        {
                            // Disposed in the finally below even when reading a property throws,
                            // although the exception itself still leaves ParsePdfDocument.
                            Field field = new Field(annot.GetSDFObj());
                            try
                            {
                                if (field.IsValid())
                                {
                                    Field.Type type = field.GetType();
                                    PdfForm formField = null;
                                    // GetRadioButton sets this to true when it has already applied
                                    // flags taken from the field's Kids entry, so the shared
                                    // ParseFormFlags call below is skipped and does not overwrite
                                    // them.
                                    bool hasCheckBoxAppearance = false;
                                    switch (type)
                                    {
                                        case Field.Type.e_text:
                                            FontSettings fontSettings = GetFontSettings(field);

                                            // IsScrollAllowed is the inverse of the no-scroll
                                            // flag; every other boolean here maps one field flag
                                            // directly.
                                            formField = new PdfFormTextField()
                                                {
                                                    DefaultValue = field.GetDefaultValueAsString(),
                                                    Value = field.GetValueAsString(),
                                                    MaxLength = field.GetMaxLen(),
                                                    IsMultiline =
                                                        field.GetFlag(Field.Flag.e_multiline),
                                                    IsPassword =
                                                        field.GetFlag(Field.Flag.e_password),
                                                    IsFileSelect =
                                                        field.GetFlag(Field.Flag.e_file_select),
                                                    IsScrollAllowed =
                                                        !field.GetFlag(Field.Flag.e_no_scroll),
                                                    FontSettings = fontSettings,
                                                    IsComb = field.GetFlag(Field.Flag.e_comb)
                                                };
                                            break;

                                        case Field.Type.e_radio:
                                            formField = GetRadioButton(field, radioButtonIndex, out hasCheckBoxAppearance);
                                            break;

                                        case Field.Type.e_check:
                                            // DefaultValue becomes true only when this text equals
                                            // Strings.JSVAL_No exactly; any other text gives
                                            // false.
                                            string defaultValue = field.GetDefaultValueAsString();
                                            PdfFormCheckBox checkbox =
                                                new PdfFormCheckBox()
                                                    {
                                                        IsChecked = field.GetValueAsBool(),
                                                        Value = field.GetValueAsString(),
                                                        ExportValue = GetExportValue(field),
                                                        DefaultValue =
                                                            defaultValue == Strings.JSVAL_No
                                                    };

                                            // Widgets of one checkbox field share a name; for
                                            // example, three widgets named Size end up in one list
                                            // of three.
                                            string key = field.GetName();
                                            if (radioButtons.ContainsKey(key))
                                            {
                                                radioButtons[key].Add(checkbox);
                                            }
                                            else
                                            {
                                                radioButtons.Add(key, new List<PdfFormCheckBox> { checkbox });
                                            }
                                            formField = checkbox;
                                            break;

                                        case Field.Type.e_choice:
                                            formField = GetChoice(field);
                                            break;
                                    }

                                    // Stays null for field types the switch does not handle, so
                                    // those widgets are dropped without a model.
                                    if (formField != null)
                                    {
                                        // GetRadioButton sets Id itself; for other models the full
                                        // field name is used whenever Id is still null or empty.
                                        if (string.IsNullOrEmpty(formField.Id))
                                        {
                                            formField.Id = field.GetName();
                                        }

                                        using (Rect annotRect = annot.GetRect())
                                        {
                                            // The annotation rectangle is mapped back through the
                                            // page rotation, and taking the Min of each corner
                                            // pair gives the lower-left point even when corners
                                            // are stored swapped; for example, x1=200 and x2=100
                                            // give x=100.
                                            using (Rect unrotatedBbox = PdfNetUtils.GetUnrotatedBboxRect(annotRect, page))
                                            {
                                                formField.Position = new PointF((float)Math.Min(unrotatedBbox.x1, unrotatedBbox.x2),
                                                                                (float)Math.Min(unrotatedBbox.y1, unrotatedBbox.y2));
                                                formField.Size = new SizeF((float)unrotatedBbox.Width(), (float)unrotatedBbox.Height());
                                            }
                                        }

                                        formField.PageNumber = page.GetIndex();
                                        // GetColor returns Color.Transparent unless the widget's
                                        // background color has 1, 3 or 4 components.
                                        formField.FillColor = GetColor(annot);
                                        if (!hasCheckBoxAppearance)
                                        {
                                            ParseFormFlags(formField, field, annot);
                                        }
                                        returnList.Add(formField);
                                    }
                                }

                            }
                            finally
                            {
                                field.Dispose();
                            }
                        }
                    }
                }

                pageIterator.Next();
            }

            // Post-pass: when a checkbox field's widgets carry different export values, they are
            // rebuilt as radio buttons. Widgets exporting A and B are converted; three widgets
            // that all export Yes stay checkboxes. Groups with a single widget are never touched.
            foreach (var radioButtonGroup in radioButtons)
            {
                if (radioButtonGroup.Value.Count > 1)
                {
                    bool hasDifferentExportValues = false;
                    // The static string.Equals compares ordinally and treats two null export
                    // values as equal.
                    var exportValue = radioButtonGroup.Value[0].ExportValue;
                    foreach (var checkBox in radioButtonGroup.Value)
                    {
                        if (!string.Equals(exportValue, checkBox.ExportValue))
                        {
                            hasDifferentExportValues = true;
                            break;
                        }
                    }

                    if (hasDifferentExportValues)
                    {
                        // Each checkbox is removed and its radio replacement is appended at the
                        // end of the list. The replacement keeps the Id, position, size, page,
                        // checked state and flags, uses the Id as its group name, and is marked
                        // select-in-unison, toggle-to-off and checkbox-appearance.
                        foreach (var pdfFormCheckBox in radioButtonGroup.Value)
                        {
                            returnList.Remove(pdfFormCheckBox);
                            returnList.Add(new PdfFormRadioButton()
                                {
                                    ExportValue = pdfFormCheckBox.ExportValue,
                                    IsChecked = pdfFormCheckBox.IsChecked,
                                    Size = pdfFormCheckBox.Size,
                                    Id = pdfFormCheckBox.Id,
                                    Position = pdfFormCheckBox.Position,
                                    GroupName = pdfFormCheckBox.Id,
                                    IsHidden = pdfFormCheckBox.IsHidden,
                                    IsReadonly = pdfFormCheckBox.IsReadonly,
                                    IsRequired = pdfFormCheckBox.IsRequired,
                                    IsSelectInUnison = true,
                                    IsToggleToOff = true,
                                    PageNumber = pdfFormCheckBox.PageNumber,
                                    HasCheckBoxAppearance = true,
                                });
                        }
                    }
                }
            }
            // Must run after the conversion above, so that rebuilt checkbox groups also receive
            // indexed Ids.
            ResolveRadioButtonOptions(doc, returnList);

            return returnList;
        }

        /// <summary>
        /// Required and read-only come from field flags, while hidden comes from the annotation's
        /// own flags.
        /// </summary>
        private static void ParseFormFlags(PdfForm formField, Field field, Annot annot)
        {
            formField.IsRequired = field.GetFlag(Field.Flag.e_required);
            formField.IsReadonly = field.GetFlag(Field.Flag.e_read_only);
            formField.IsHidden = annot.GetFlag(Annot.Flag.e_hidden);
        }

        /// <summary>
        /// The component count of the background color chooses the color space: 1 is gray, 3 is RGB
        /// and 4 is CMYK. Any other count returns Color.Transparent. Components in the range 0 to 1
        /// are scaled to 0 to 255 and rounded half to even, so 0.5 gives 127.5, which rounds to
        /// 128. The result is fully opaque.
        /// </summary>
        private static Color GetColor(Annot annot)
        {
            using (var annotWidget = new pdftron.PDF.Annots.Widget(annot))
            {
                int numComp = annotWidget.GetBackgroundColorCompNum();
                var background = annotWidget.GetBackgroundColor();
                using (var rgb = new ColorPt())
                {
                    switch (numComp)
                    {
                        case 1:
                            using (var cs = ColorSpace.CreateDeviceGray())
                            {
                                cs.Convert2RGB(background, rgb);
                            }
                            break;
                        case 3:
                            using (var cs = ColorSpace.CreateDeviceRGB())
                            {
                                cs.Convert2RGB(background, rgb);
                            }
                            break;
                        case 4:
                            using (var cs = ColorSpace.CreateDeviceCMYK())
                            {
                                cs.Convert2RGB(background, rgb);
                            }
                            break;
                        default:
                            return Color.Transparent;
                    }
                    return
                        Color.FromArgb((int)Math.Round(rgb.Get(0) * 255),
                                       (int)Math.Round(rgb.Get(1) * 255),
                                       (int)Math.Round(rgb.Get(2) * 255));
                }
            }
        }

        /// <summary>
        /// Builds one radio widget model whose Id and GroupName are both the field name. The export
        /// value starts as the first non-Off appearance state. If an inherited Kids entry exists
        /// and that value parses as an integer, it indexes into Opt, so export 1 with Opt [Red,
        /// Green] becomes Green. Errors while reading Kids are traced, and the value found so far
        /// is kept.
        /// </summary>
        private static PdfForm GetRadioButton(Field field, Dictionary<string, int> index, out bool hasCheckBoxAppearance)
        {
            hasCheckBoxAppearance = false;
            string id = field.GetName();
            if (!index.ContainsKey(id))
            {
                index.Add(field.GetName(), 0);
            }
            else
            {
                index[id]++;
            }
            var radioButton = new PdfFormRadioButton()
                {
                    Id = id,
                    IsChecked = field.GetValueAsBool(),
                    IsSelectInUnison = field.GetFlag(Field.Flag.e_radios_in_unison),
                    IsToggleToOff = field.GetFlag(Field.Flag.e_toggle_to_off),
                    GroupName = id,
                    HasCheckBoxAppearance = hasCheckBoxAppearance
                };
            string exportValue = GetExportValue(field);

            Obj kids = null;
            try
            {
                // Kids may be inherited from a parent field; when none is found, flags are applied
                // later by ParsePdfDocument instead.
                kids = field.FindInheritedAttribute(Keys.k_Kids);
                if (kids != null)
                {
                    int i;
                    if (int.TryParse(exportValue, out i))
                    {
                        DictIterator opt = kids.Find(Keys.k_Opt);
                        if (opt != null && opt.HasNext())
                        {   
                            if (opt.Value().IsArray())
                            {
                                // An index at or beyond Opt's size leaves the numeric export value
                                // unchanged.
                                if (opt.Value().Size() > i)
                                {
                                    exportValue = opt.Value().GetAt(i).GetAsPDFText();
                                }
                            }
                        }
                    }

                    // Kids is read both as a field and as an annotation. When both are valid, its
                    // flags are applied and the out flag stops the caller from parsing flags
                    // again.
                    var f = new Field(kids);
                    var annot = new Annot(kids);

                    if (f.IsValid() && annot.IsValid())
                    {
                        ParseFormFlags(radioButton, f, annot);
                        hasCheckBoxAppearance = true;
                    }
                }

            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format(Messages.Exception_RetrieveRadioButtonValues, e));
            }
            // Assigned after the try block, so a failure inside it still leaves the
            // appearance-based or Opt-based value found so far.
            radioButton.ExportValue = exportValue;
            return radioButton;
        }

        /// <summary>
        /// Returns the first key other than Keys.k_Off in the N dictionary under the AP entry. If
        /// every key is Keys.k_Off, the last key read is returned. Returns null when the dictionary
        /// is missing or empty.
        /// </summary>
        private static string GetExportValue(Field field)
        {
            string value = null;

            Obj appearanceState = field.FindInheritedAttribute("AP");

            Obj appearanceObject = appearanceState?.FindObj(Keys.k_N);

            if (appearanceObject != null && appearanceObject.IsDict())
            {
                DictIterator itr = appearanceObject.GetDictIterator();
                while (itr.HasNext())
                {
                    // The key is stored before the Off test, which is why a dictionary containing
                    // only Off keys returns its last key rather than null.
                    value = itr.Key().GetName();
                    if (value != Keys.k_Off)
                    {
                        break;
                    }
                    itr.Next();
                }
            }
            return value;
        }

        /// <summary>
        /// The combo flag chooses between a combo box (editable flag and current value) and a list
        /// box (multiselect flag). The items list is attached before it is filled, so options added
        /// below appear in the returned model.
        /// </summary>
        private static PdfForm GetChoice(Field field)
        {
            var items = new List<PdfFormChoiceItem>();
            PdfForm pdfFormChoice;
            FontSettings fontSettings = GetFontSettings(field);

            if (field.GetFlag(Field.Flag.e_combo))
            {
                pdfFormChoice = new PdfFormComboBox()
                    {
                        IsEditable = field.GetFlag(Field.Flag.e_edit),
                        Items = items,
                        Value = field.GetValueAsString(),
                        FontSettings = fontSettings
                    };
            }
            else
            {
                pdfFormChoice = new PdfFormListBox()
                    {
                        IsMultiselect = field.GetFlag(Field.Flag.e_multiselect),
                        Items = items,
                        FontSettings = fontSettings
                    };
            }

            var selectedValues = new List<string>();
            // V holds one string for a single selection or an array for several; any other type,
            // or a null V, leaves nothing selected.
            Obj selected = field.GetValue();
            if (selected != null)
            {
                if (selected.IsString())
                {
                    selectedValues.Add(field.GetValueAsString());
                }
                else if (selected.IsArray())
                {
                    for (int i = 0; i < selected.Size(); ++i)
                    {
                        selectedValues.Add(selected.GetAt(i).GetAsPDFText());
                    }
                }
            }

            // Each Opt entry is an [export, display] pair, a one-element array or a plain string.
            // For example, [FR, France] gives ExportValue FR and Key France, while the string Red
            // gives Red for both. Arrays of any other length still add an item with an empty key
            // and value, and entries of other types are skipped.
            Obj opt = field.FindInheritedAttribute(Keys.k_Opt);
            if (opt != null && opt.IsArray())
            {
                for (int i = 0; i < opt.Size(); ++i)
                {
                    string key = string.Empty;
                    string value = string.Empty;

                    Obj choiceOption = opt.GetAt(i);
                    if (choiceOption.IsArray())
                    {
                        if (choiceOption.Size() == 2)
                        {
                            value = choiceOption.GetAt(0).GetAsPDFText();
                            key = choiceOption.GetAt(1).GetAsPDFText();
                        }
                        else if (choiceOption.Size() == 1)
                        {
                            key = value = choiceOption.GetAt(0).GetAsPDFText();
                        }
                    }
                    else if (choiceOption.IsString())
                    {
                        key = value = choiceOption.GetAsPDFText();
                    }
                    else
                    {
                        continue;
                    }

                    // An item is selected when V matches either its key or its export value, so a
                    // V of FR or of France selects the pair above.
                    items.Add(new PdfFormChoiceItem()
                        {
                            Key = key,
                            ExportValue = value,
                            IsSelected = selectedValues.Contains(key) || selectedValues.Contains(value)
                        });
                }
            }
            return pdfFormChoice;
        }

        /// <summary>
        /// Fallback for when the default appearance has no usable font or reading it throws: 12 pt,
        /// opaque black, no bold or italic, left aligned.
        /// </summary>
        private static FontSettings GetDefaultFontSettings()
        {
            return new FontSettings()
                {
                    FontName = Strings.FontSettings_DefaultFontName,
                    FontSize = 12d,
                    TextColor = Color.FromArgb(255, 0, 0, 0),
                    FontStyleBold = false,
                    FontStyleItalic = false,
                    Align = Utilities.Enumerations.HorizontalAlignment.Left
                };
        }

        /// <summary>
        /// Reads font, size, text color and alignment from the field's default appearance. If the
        /// font has no SDF object, or any step throws, the whole result is replaced by
        /// GetDefaultFontSettings. When the default appearance is null, only Align is set and the
        /// other properties keep FontSettings' initial values.
        /// </summary>
        private static FontSettings GetFontSettings(Field field)
        {
            GState defaultAppearance = null;
            pdftron.PDF.Font font = null;
            Obj defaultStyles = null;
            FontSettings returnValue = new FontSettings();
            string defaultStyleCaption = null;

            try
            {
                defaultAppearance = field.GetDefaultAppearance();

                if (defaultAppearance != null)
                {
                    font = defaultAppearance.GetFont();

                    if (font.GetSDFObj() == null)
                    {
                        return GetDefaultFontSettings();
                    }

                    returnValue.FontFamily = font.GetFamilyName();
                    // A family name equal to Strings.JSVAL_Empty is stored as null.
                    if (string.Equals(returnValue.FontFamily, Strings.JSVAL_Empty))
                    {
                        returnValue.FontFamily = null;
                    }
                    returnValue.FontName = font.GetName();

                    returnValue.FontStyleItalic = font.IsItalic();

                    // Bold is first detected from the font name, case-insensitively; only when
                    // that fails is the field's default style string searched.
                    if (returnValue.FontName != null && returnValue.FontName.IndexOf(Strings.FontSettings_StyleKeyBold, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        returnValue.FontStyleBold = true;
                    }
                    else
                    {
                        defaultStyles = field.GetSDFObj().FindObj(Strings.DefaultStyles);
                        if (defaultStyles != null)
                        {
                            if (defaultStyles.IsString())
                            {
                                defaultStyleCaption = defaultStyles.GetAsPDFText();

                                // The first pattern is tried, and the second only when the first
                                // finds nothing. Any match containing the bold key or one of the
                                // three font-weight keys sets bold, and matches without them never
                                // clear it.
                                var regex = new System.Text.RegularExpressions.Regex(Strings.FontSettings_StyleKeyBoldRegEx);
                                var matches = regex.Matches(defaultStyleCaption);
                                if (matches.Count == 0)
                                {
                                    regex = new System.Text.RegularExpressions.Regex(Strings.FontSettings_StyleKeyBoldRegEx_Normal);
                                    matches = regex.Matches(defaultStyleCaption);
                                }

                                if (matches.Count > 0)
                                {
                                    for (int i = 0; i < matches.Count; ++i)
                                    {
                                        string c = matches[i].Value;
                                        if (c.IndexOf(Strings.FontSettings_StyleKeyBold, StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                                            c.IndexOf(Strings.FontSettings_StyleKeyFontWeightMid, StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                                            c.IndexOf(Strings.FontSettings_StyleKeyFontWeightHeavy, StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                                            c.IndexOf(Strings.FontSettings_StyleKeyFontWeightBlack, StringComparison.InvariantCultureIgnoreCase) >= 0
                                            )
                                        {
                                            returnValue.FontStyleBold = true;
                                        }
                                    }
                                }

                            }
                        }
                    }

                    returnValue.FontSize = defaultAppearance.GetFontSize();

                    // Converted through the default appearance's own fill color space, then scaled
                    // and rounded as in GetColor; with no fill color, TextColor keeps its initial
                    // value.
                    var fillColor = defaultAppearance.GetFillColor();
                    if (fillColor != null)
                    {
                        using (var rgb = new ColorPt())
                        {
                            defaultAppearance.GetFillColorSpace().Convert2RGB(fillColor, rgb);
                            returnValue.TextColor =
                                Color.FromArgb((int)Math.Round(rgb.Get(0) * 255),
                                               (int)Math.Round(rgb.Get(1) * 255),
                                               (int)Math.Round(rgb.Get(2) * 255));
                        }
                    }
                }
                // Read even when the default appearance is null; any justification value other
                // than the three listed maps to Left.
                switch (field.GetJustification())
                {
                    case Field.TextJustification.e_left_justified:
                        returnValue.Align = Utilities.Enumerations.HorizontalAlignment.Left;
                        break;
                    case Field.TextJustification.e_right_justified:
                        returnValue.Align = Utilities.Enumerations.HorizontalAlignment.Right;
                        break;
                    case Field.TextJustification.e_centered:
                        returnValue.Align = Utilities.Enumerations.HorizontalAlignment.Center;
                        break;
                    default:
                        returnValue.Align = Utilities.Enumerations.HorizontalAlignment.Left;
                        break;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format(Messages.Exception_RetrieveTextFieldDefaultAppearance, e));
                return GetDefaultFontSettings();
            }

            return returnValue;
        }

        /// <summary>
        /// Lazily collapses runs of consecutive integers into (start, end) tuples, with a lone
        /// value giving (n, n); for example, 1,2,3,5,7,8 yields (1,3), (5,5) and (7,8). Only a step
        /// of +1 extends a run, so unsorted or duplicate input starts new tuples, and 2,2 yields
        /// (2,2) twice. Empty input yields nothing.
        /// </summary>
        public static IEnumerable<System.Tuple<int, int>> NumListToPossiblyDegenerateRanges(IEnumerable<int> t)
        {
            System.Tuple<int, int> p = null;
            foreach (int c in t)
            {
                if (p == null)
                {
                    p = System.Tuple.Create(c, c);
                }
                else if (p.Item2 == c - 1)
                {
                    p = System.Tuple.Create(p.Item1, c);
                }
                else
                {
                    yield return p;
                    p = System.Tuple.Create(c, c);
                }
            }

            // Emits the final open run, which the loop itself never yields.
            if (p != null)
            {
                yield return p;
            }
        }

        /// <summary>
        /// Groups radio models by Id, then, for each group, walks the document fields from that
        /// name and records the unrotated (x1, y1) of each matching widget. A button whose Position
        /// equals a recorded point gets Id + Separator + resource text + Separator + that point's
        /// first index. Buttons with no exact match keep their Id unchanged.
        /// </summary>
        private static void ResolveRadioButtonOptions(PDFDoc doc, IEnumerable<PdfForm> forms)
        {
            var radioButtonsGroups = new Dictionary<string, List<PdfFormRadioButton>>();
            foreach (var formField in forms)
            {
                var radioButton = formField as PdfFormRadioButton;
                if (radioButton != null)
                {
                    if (radioButtonsGroups.ContainsKey(radioButton.Id))
                    {
                        radioButtonsGroups[radioButton.Id].Add(radioButton);
                    }
                    else
                    {
                        radioButtonsGroups.Add(radioButton.Id, new List<PdfFormRadioButton> { radioButton });
                    }
                }
            }


            foreach (var radioButtonsGroup in radioButtonsGroups)
            {
                FieldIterator fIterator = doc.GetFieldIterator(radioButtonsGroup.Key);
                var uniquePositions = new List<System.Drawing.PointF>();
                while (fIterator.HasNext())
                {
                    try
                    {
                        Field field = fIterator.Current();
                        // Only fields named exactly as the group contribute points.
                        if (field.GetName() == radioButtonsGroup.Key)
                        {
                            using (var f = new Annot(field.GetSDFObj()))
                            {
                                Page page = null;
                                // A field whose dictionary is not a valid annotation, or whose
                                // page cannot be found, adds no point, so later widgets receive
                                // lower indices.
                                if (f.IsValid() && (page = PdfNetUtils.FindPageForAnnot(doc, f)) != null)
                                {
                                    using (var unrotatedBbox = PdfNetUtils.GetUnrotatedBboxRect(f.GetRect(), page))
                                    {
                                        // A match below requires this raw (x1, y1) to equal the
                                        // min corner stored as Position by ParsePdfDocument,
                                        // compared as exact floats.
                                        uniquePositions.Add(new PointF((float)unrotatedBbox.x1, (float)unrotatedBbox.y1));
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        fIterator.Next();
                    }
                }

                // When no points were found, buttons are numbered 0, 1, 2 in list order instead.
                if (uniquePositions.Count < 1)
                {
                    int i = 0;
                    foreach (var radioButton in radioButtonsGroup.Value)
                    {
                        radioButton.Id += Separator + quateza.Exceptions.Resource.ResourceErrorString(Exceptions.CommonErrors.DwError_31_InternalError) + Separator + (i++);
                    }
                }
                else
                {
                    foreach (var radioButton in radioButtonsGroup.Value)
                    {
                        // For example, recorded points (10,20) and (10,50) give the buttons at
                        // those positions suffix indices 0 and 1.
                        if (uniquePositions.Contains(radioButton.Position))
                        {
                            radioButton.Id += Separator + quateza.Exceptions.Resource.ResourceErrorString(Exceptions.CommonErrors.DwError_31_InternalError) + Separator + uniquePositions.IndexOf(radioButton.Position);
                        }
                    }
                }

            }
        }
    }
}

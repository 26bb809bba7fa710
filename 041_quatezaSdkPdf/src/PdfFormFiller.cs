/*
 * Adds the form fields described by a list of PdfForm objects to a PDFDoc. ApplyFormValues first
 * rejects ids that already name fields in the document, using GetPdfFieldNames.
 * PreProcessRadioButtons then validates the radio buttons and records one selected value per group
 * in an instance dictionary. Forms that share an id must match each other. Each form then gets a
 * field and a widget on its page, with flags, rotation and appearance set, and the recorded radio
 * selections are applied only after every widget exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using quateza.Sdk.Pdf.PdfForms;
using quateza.Sdk.Pdf.Exceptions;

internal sealed class PdfFormFiller
{
    private readonly Dictionary<string, string> m_RadioButtonGroupSelections = new Dictionary<string, string>();
    
    public void ApplyFormValues(PDFDoc doc, List<PdfForm> pdfForms)
    {
        var currentFieldNames = GetPdfFieldNames(doc);
        // Only ids that clash with fields already in the document are collected here; forms that
        // share an id with each other are checked by the grouping loop below.
        var duplicateFormIds = pdfForms.Where(f => currentFieldNames.Contains(f.Id)).Select(f => f.Id).ToList();

        if (duplicateFormIds.Any())
        {
            // A single clash builds its message from a resource string followed by the id and a
            // closing quote; several clashes are joined into one message.
            if (duplicateFormIds.Count == 1)
            {
                throw new AddPdfFormsConfigurationException(ResourceStrings.GetString(-469347103) +
                                                            duplicateFormIds[0] + "'.");
            }

            throw new AddPdfFormsConfigurationException("There are already pdf forms with the ids: '" +
                                                        string.Join("', '", duplicateFormIds) + "'.");
        }

        var radioButtons = pdfForms.OfType<PdfFormRadioButton>();
        // Runs before any field is built, so a group with conflicting checked buttons stops the
        // call before the document is changed.
        PreProcessRadioButtons(radioButtons);

        // Forms that share an id must each match the first form in their group, as judged by
        // IsSameForm, or the call throws.
        foreach (var group in
            pdfForms.GroupBy(f => f.Id).Where(g => g.Count() > 1).Select(g => g.AsEnumerable()))
        {
            var groupArray = group.ToArray();

            var firstItem = groupArray.First();

            if (!groupArray.Skip(1).All(f => firstItem.IsSameForm(f)))
            {
                throw new AddPdfFormsConfigurationException(ResourceStrings.GetString(-469347103) +
                                                            groupArray.First().Id +
                                                            "' that are not similar in form type or configuration.");
            }
        }

        foreach (var pdfForm in pdfForms)
        {
            // A missing page throws inside the loop, so fields built for earlier forms in the list
            // stay in the document.
            var page = doc.GetPage(pdfForm.PageNumber);

            if (page == null)
                throw new PdfPageDoesNotExistException(pdfForm.PageNumber);

            var field = pdfForm.BuildField(doc);
            field.SetFlag(Field.Flag.e_read_only, pdfForm.IsReadonly);
            field.SetFlag(Field.Flag.e_required, pdfForm.IsRequired);

            // Calculate position of the lower left corner (the origin is lower left)
            using (var rect = new Rect(pdfForm.Position.X, pdfForm.Position.Y,
                pdfForm.Position.X + pdfForm.Size.Width, pdfForm.Position.Y + pdfForm.Size.Height))
            using (var pdfRect = PdfUtilities.ToRotatedRect(page, rect))
            using (var widget = Widget.Create(doc, pdfRect, field))
            {
                // If there is a fill color, create the color properly and
                // call a method to set the background color of the widget
                if (pdfForm.FillColor.A > 0)
                {
                    // An alpha of zero leaves the widget without a background; the 3 passed with
                    // the color is its component count.
                    using(var newWidget = new Widget(field.GetSDFObj()))
                    using (var bgColor = PdfUtilities.ToColorPt(pdfForm.FillColor))
                    {
                        newWidget.SetBackgroundColor(bgColor, 3);
                    }
                }
                
                int fieldRotation;
                // The widget rotation follows the page rotation, so a page at e_90 gives a widget
                // rotated 90; any other enum value throws.
                switch (page.GetRotation())
                {
                    case Page.Rotate.e_270:
                        fieldRotation = 270;
                        break;
                    case Page.Rotate.e_180:
                        fieldRotation = 180;
                        break;
                    case Page.Rotate.e_90:
                        fieldRotation = 90;
                        break;
                    case Page.Rotate.e_0:
                        fieldRotation = 0;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                
                widget.SetRotation(fieldRotation);
                widget.SetFlag(Annot.Flag.e_hidden, pdfForm.IsHidden);
                widget.SetFlag(Annot.Flag.e_read_only, pdfForm.IsReadonly);
                // Every widget is printable and never invisible; only the hidden and read-only
                // flags come from the form.
                widget.SetFlag(Annot.Flag.e_invisible, false);
                widget.SetFlag(Annot.Flag.e_print, true);

                // The appearance is written before the widget is added to the page's annotation
                // list.
                pdfForm.WriteAppearance(doc, field, widget, page);
                page.AnnotPushBack(widget);   
            }
        }

        // Selections are applied once all widgets exist; a group with no checked button gets
        // "Off".
        foreach (var radioButtonSelection in m_RadioButtonGroupSelections)
        {
            doc.GetField(radioButtonSelection.Key).SetValue(radioButtonSelection.Value);
        }

        // refresh appearances, so that fields have value
        doc.RefreshFieldAppearances();
    }

    /// <summary>
    /// Builds an array from the sequence once, or reuses it if it already is one, then validates
    /// every button before grouping by GroupName. A group may hold several checked buttons only if
    /// they share an export value: two checked "A" buttons give "A", while "A" and "B" throw.
    /// </summary>
    private void PreProcessRadioButtons(IEnumerable<PdfFormRadioButton> radioButtons)
    {
        // ReSharper disable PossibleMultipleEnumeration (not possible otherwise)
        if (!(radioButtons is PdfFormRadioButton[] buttons))
        {
            buttons = radioButtons.ToArray();
        }

        // ReSharper restore PossibleMultipleEnumeration

        foreach (var radioButton in buttons)
        {
            radioButton.Validate();
        }

        foreach (var group in buttons.GroupBy(b => b.GroupName))
        {
            string selected = null;
            foreach (var radioButton in @group)
            {
                if (!radioButton.IsChecked) 
                    continue;
                if (selected == null)
                    selected = radioButton.ExportValue;
                else if (!string.Equals(selected, radioButton.ExportValue))
                    throw new AddPdfFormsConfigurationException("The radio button group '" +
                                                                radioButton.GroupName +
                                                                "' contains multiple checked buttons.");
            }
            
            m_RadioButtonGroupSelections.Add(group.Key, selected??"Off");
        }
    }

    /// <summary>
    /// Collects the names of valid fields only; Next runs for every entry, valid or not, so the
    /// loop always moves forward.
    /// </summary>
    private static List<string> GetPdfFieldNames(PDFDoc doc)
    {
        var fieldNames = new List<string>();

        var fieldIterator = doc.GetFieldIterator();
        while (fieldIterator.HasNext())
        {
            var field = fieldIterator.Current();
            if (field.IsValid())
            {
                fieldNames.Add(field.GetName());
            }

            fieldIterator.Next();
        }

        return fieldNames;
    }
}

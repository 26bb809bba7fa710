/*
 * Adds a list of form-field descriptions to a PDFDoc and fails before any change if the list
 * conflicts. It rejects Ids that already exist in the document, radio groups with more than one
 * checked value, and same-Id descriptions that are not valid duplicates. It then creates each
 * field with a widget sized and rotated for its page and draws its appearance. Last, it sets each
 * radio group's value and refreshes all appearances. _radioButtonPositions is filled during
 * validation and read at the end, so CheckRadioButtonList must run before the final loop.
 */
#region using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using quateza.Sdk.Pdf.Exceptions;

#endregion

namespace quateza.Sdk.Pdf.PdfForms
{
    internal class PdfFormsCreator
    {
        /// <summary>
        /// Maps each radio group name to its checked export value, or "Off" when none is checked.
        /// Entries are added with Add and never cleared, so a group name can be recorded only once
        /// per instance.
        /// </summary>
        private readonly Dictionary<string, string> _radioButtonPositions =
            new Dictionary<string, string>();

        public PdfFormsCreator()
        {
        }

        public void InsertFields(PDFDoc doc, List<PdfForm> fieldsList)
        {
            // figure out which of the provided elements have not been created yet
            var existingFields = GetExistingFields(doc);
            // Collects the Ids that are already in the document, so the message can name every
            // clash at once.
            var duplicateFields = fieldsList.Where(x => existingFields.Contains(x.Id)).Select(x => x.Id).ToList();
            if (duplicateFields.Any())
            {
                if (duplicateFields.Count == 1)
                {
                    throw new AddPdfFormsConfigurationException( $"Cannot add a single pdf form field: ID {duplicateFields[0]} already in use.");
                }

                throw new AddPdfFormsConfigurationException($"Cannot add multiple pdf form fields: IDs [{string.Join(", ", duplicateFields)}] already in use.");
            }

            // This sequence is lazy. CheckRadioButtonList turns it into an array before
            // enumerating it twice.
            var radioButtons = fieldsList.OfType<PdfFormRadioButton>();
            CheckRadioButtonList(radioButtons);

            // check if there are other pdf form fields with the same identifier
            // for some reason, we get situations where a certain number of annotations
            // would show, but with different content than what was added. to prevent
            // this kind of behavior in the first place, we stop the process already
            // at this point if we know there will be clashes.
            foreach (var fieldGroup in from field in fieldsList
                group field by field.Id
                into fieldGroup
                where fieldGroup.Count() > 1
                select fieldGroup)
            {
                // Every other member of a same-Id group is compared with the first one only. For
                // three fields named "x", the second and third must each be a valid duplicate of
                // the first.
                var fieldGroupArray = fieldGroup.ToArray();
                var groupFirst = fieldGroupArray.First();

                if (!fieldGroupArray.Skip(1)
                        .All(otherField => groupFirst.IsValidDuplicate(otherField)))
                {
                    throw new AddPdfFormsConfigurationException($"Cannot add pdf form field {fieldGroupArray.First().Id}: Same identifier found for multiple conflicting fields");
                }
            }

            foreach (var fieldContent in fieldsList)
            {
                // get the page number for the current field and retrieve the page object
                var page = doc.GetPage(fieldContent.PageNumber);
                if (page == null)
                {
                    throw new PdfPageDoesNotExistException(fieldContent.PageNumber);
                }

                var pdfField = fieldContent.CreateField(doc);
                // Read-only and required are set on the field here. Read-only is set on the widget
                // again below.
                pdfField.SetFlag(Field.Flag.e_read_only, fieldContent.IsReadonly);
                pdfField.SetFlag(Field.Flag.e_required, fieldContent.IsRequired);

                // The rectangle is built from the position and size. For example, X=100, Y=50,
                // width 200 and height 20 give (100, 50, 300, 70). The page then adjusts it for
                // its rotation before the widget is created.
                using (var annotationRect = new Rect(fieldContent.Position.X,
                    fieldContent.Position.Y,
                    fieldContent.Position.X + fieldContent.Size.Width,
                    fieldContent.Position.Y + fieldContent.Size.Height))
                using (var coordinateRotationRect = PdfNetUtils.GetRotationRect(page, annotationRect))
                using (var widgetAnnotation = pdftron.PDF.Annots.Widget.Create(doc, coordinateRotationRect, pdfField))
                {
                    // A fully transparent FillColor (alpha 0) leaves the widget without a
                    // background. The 3 passed below is the number of colour components (RGB).
                    if (fieldContent.FillColor.A>0)
                    {
                        using (var annotation = new pdftron.PDF.Annots.Widget(widgetAnnotation.GetSDFObj()))
                        using (var convertedColor = PdfNetUtils.ToColorPt(fieldContent.FillColor))
                        {
                            annotation.SetBackgroundColor(convertedColor, 3);
                        }
                    }

                    int rotationDegrees = 0;

                    // Maps the page rotation to degrees. Any value outside the four right angles
                    // throws.
                    switch (page.GetRotation())
                    {
                        case Page.Rotate.e_270:
                            rotationDegrees = 270;
                            break;
                        case Page.Rotate.e_180:
                            rotationDegrees = 180;
                            break;
                        case Page.Rotate.e_90:
                            rotationDegrees = 90;
                            break;
                        case Page.Rotate.e_0:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    // Rotation of the annot itself is required because the m_form and n_form appearances don't cover that.
                    // So if a user would open the PDF document and tap the checkmark button (e.g.) the DA-based appearance would show instead.
                    widgetAnnotation.SetRotation(rotationDegrees);

                    widgetAnnotation.SetFlag(Annot.Flag.e_hidden, fieldContent.IsHidden);
                    widgetAnnotation.SetFlag(Annot.Flag.e_read_only, fieldContent.IsReadonly);
                    // The widget is always made visible and printable. Only e_hidden follows the
                    // description.
                    widgetAnnotation.SetFlag(Annot.Flag.e_invisible, false);
                    widgetAnnotation.SetFlag(Annot.Flag.e_print, true);

                    // Called after rotation and flags are set and before the widget is added to
                    // the page.
                    fieldContent.CreateFieldAppearance(doc, pdfField, widgetAnnotation, page);

                    // finally add it to the page
                    page.AnnotPushBack(widgetAnnotation);
                }
            }

            // Radio values are set after all widgets exist, so the group field can be found by
            // name. Groups with an empty name are skipped.
            foreach (var radioButtonGroup in _radioButtonPositions)
            {
                if (!string.IsNullOrEmpty(radioButtonGroup.Key))
                {
                    doc.GetField(radioButtonGroup.Key).SetValue(radioButtonGroup.Value ?? string.Empty);
                }
            }
            // Regenerates appearances once, after every field and radio value is in place.
            doc.RefreshFieldAppearances();
        }

        /// <summary>
        /// Runs each button's own creation check, then allows at most one distinct checked export
        /// value per group. Several checked buttons sharing the same export value pass, but "yes"
        /// and "no" both checked throws.
        /// </summary>
        private void CheckRadioButtonList(IEnumerable<PdfFormRadioButton> radioButtons)
        {
            var radioButtonsArray = radioButtons as PdfFormRadioButton[] ?? radioButtons.ToArray();
            foreach (var radioButton in radioButtonsArray)
            {
                radioButton.CheckFieldCreation();
            }

            var radioButtonsByGroup = radioButtonsArray.GroupBy(x => x.GroupName);
            foreach (var groupOfRadioButtons in radioButtonsByGroup)
            {
                string currentlyCheckedExportValue = null;
                foreach (var radioButtonInGroup in groupOfRadioButtons)
                {
                    if (radioButtonInGroup.IsChecked)
                    {
                        if (currentlyCheckedExportValue == null)
                        {
                            currentlyCheckedExportValue = radioButtonInGroup.ExportValue;
                        }
                        else if (!string.Equals(currentlyCheckedExportValue, radioButtonInGroup.ExportValue))
                        {
                            throw new AddPdfFormsConfigurationException($"Radio Button group {radioButtonInGroup.GroupName} has multiple buttons that are checked: {currentlyCheckedExportValue} and {radioButtonInGroup.ExportValue}");
                        }
                    }
                }

                _radioButtonPositions.Add(groupOfRadioButtons.Key, currentlyCheckedExportValue ?? "Off");
            }
        }

        /// <summary>
        /// Walks the document's field iterator and returns the names of valid fields. Next is
        /// called on every pass, so invalid entries are skipped rather than stopping the loop.
        /// </summary>
        private static List<string> GetExistingFields(PDFDoc doc)
        {
            var existingFields = new List<string>();
            var fieldIterator = doc.GetFieldIterator();
            while (fieldIterator.HasNext())
            {
                var field = fieldIterator.Current();
                if (field.IsValid())
                {
                    existingFields.Add(field.GetName());
                }

                fieldIterator.Next();
            }

            return existingFields;
        }
    }
}

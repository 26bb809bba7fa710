/*
 * Base for choice fields built from a list of items and font settings. Subclasses supply the field
 * flags, whether several items may be selected, and an explicit value. ToField checks the
 * configuration, throwing AddPdfFormsConfigurationException with the field Id in the message. It
 * then creates the choice field, writes the item list and the selection into its dictionary, and
 * applies the flags. WriteAppearance copies the font settings to the widget before regenerating
 * the appearance.
 */
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using quateza.Sdk.Pdf.Exceptions;

namespace quateza.Sdk.Pdf.PdfForms
{
    public abstract class PdfFormChoice : PdfForm
    {
        public List<PdfFormChoiceItem> Items { get; set; }

        public FontSettings FontSettings { get; set; }

        protected internal abstract void SetFlags(Field field);

        protected internal abstract bool IsMultiselectAllowed();

        protected internal abstract string GetValue();

        protected override Field ToField(PDFDoc pdfDoc)
        {
            // A null FontSettings gives a null name through the ?. operator and fails here, while
            // a size of exactly 0 passes.
            if (string.IsNullOrEmpty(FontSettings?.FontName) || FontSettings.FontSize < 0.0)
            {
                throw new AddPdfFormsConfigurationException(ResourceStrings.GetString(-469346240) + Id + ResourceStrings.GetString(-469344478));
            }
            // This check applies only when the subclass disallows multi-select, and null Items
            // skips it.
            if (!IsMultiselectAllowed() && Items != null && Items.Count((PdfFormChoiceItem item) => item.IsSelected) > 1)
            {
                throw new AddPdfFormsConfigurationException(ResourceStrings.GetString(-469346240) + Id + ResourceStrings.GetString(-469344363));
            }
            // Duplicate check: after grouping by Key, skipping the first item of each group leaves
            // only the extras. For example, keys A, B, A leave one A, whose key is named in the
            // message.
            IEnumerable<IGrouping<string, PdfFormChoiceItem>> groups = (Items ?? new List<PdfFormChoiceItem>()).GroupBy((PdfFormChoiceItem item) => item.Key);
            Func<IGrouping<string, PdfFormChoiceItem>, IEnumerable<PdfFormChoiceItem>> skipFirst = (IGrouping<string, PdfFormChoiceItem> group) => group.Skip(1);
            List<PdfFormChoiceItem> list = groups.SelectMany(skipFirst).ToList();
            if (list.Count > 0)
            {
                throw new AddPdfFormsConfigurationException(ResourceStrings.GetString(-469346240) + Id + ResourceStrings.GetString(-469344270) + list.First().Key + ResourceStrings.GetString(-469348065));
            }
            // Runs after the duplicate check, so two items with the same empty key are reported as
            // duplicates rather than as empty.
            if (Items != null && Items.Count((PdfFormChoiceItem item) => string.IsNullOrEmpty(item.Key)) > 0)
            {
                throw new AddPdfFormsConfigurationException(ResourceStrings.GetString(-469346240) + Id + ResourceStrings.GetString(-469344727));
            }
            if (FontSettings == null)
            {
                throw new AddPdfFormsConfigurationException(ResourceStrings.GetString(-469346240) + Id + ResourceStrings.GetString(-469344681));
            }
            Field field = pdfDoc.FieldCreate(Id, Field.Type.e_choice);
            Obj obj = PdfForm.GetFieldDictionary(field);
            Obj itemsArray = obj.PutArray(ResourceStrings.GetString(-469344643));
            List<string> selectedKeys = new List<string>();
            if (Items != null)
            {
                // An item without an ExportValue is stored as its bare Key, and any other as a
                // two-element array of ExportValue then Key.
                foreach (PdfFormChoiceItem item in Items)
                {
                    if (string.IsNullOrEmpty(item.ExportValue))
                    {
                        itemsArray.PushBackText(item.Key);
                    }
                    else
                    {
                        Obj itemPair = itemsArray.PushBackArray();
                        itemPair.PushBackText(item.ExportValue);
                        itemPair.PushBackText(item.Key);
                    }
                    if (item.IsSelected)
                    {
                        selectedKeys.Add(item.Key);
                    }
                }
            }
            string value = GetValue();
            // An explicit value cannot be combined with selected items. Otherwise a single
            // selection sets the field value to that item's Key, even if it has an ExportValue.
            // Several selections are written as an array of keys instead of a field value, and
            // none leaves the value unset.
            if (!string.IsNullOrEmpty(value))
            {
                if (selectedKeys.Count > 0)
                {
                    throw new AddPdfFormsConfigurationException(ResourceStrings.GetString(-469346240) + Id + ResourceStrings.GetString(-469344633));
                }
                field.SetValue(value);
            }
            else if (selectedKeys.Count == 1)
            {
                field.SetValue(selectedKeys[0]);
            }
            else if (selectedKeys.Count > 1)
            {
                Obj selectedArray = obj.PutArray(ResourceStrings.GetString(-469345545));
                foreach (string selectedKey in selectedKeys)
                {
                    selectedArray.PushBackText(selectedKey);
                }
            }
            SetFlags(field);
            return field;
        }

        internal override void WriteAppearance(PDFDoc pdfDoc, Field field, Widget widget, Page page)
        {
            // Font settings are applied first so that RefreshAppearance regenerates the look with
            // them.
            PdfForm.ApplyFontSettings(pdfDoc, FontSettings, widget, field);
            field.RefreshAppearance();
        }

        internal override bool IsSameForm(object obj)
        {
            if (!base.IsSameForm(obj) || !(obj is PdfFormChoice))
            {
                return false;
            }
            PdfFormChoice pdfFormChoice = (PdfFormChoice)obj;
            // Counts are compared first so the indexed lookups in the predicate stay in range.
            if (pdfFormChoice.Items.Count != Items.Count)
            {
                return false;
            }
            // Items are matched by position on Key, ExportValue and IsSelected, so the same items
            // in another order do not match. FontSettings is not compared.
            Func<PdfFormChoiceItem, int, bool> predicate = (PdfFormChoiceItem item, int index) => !string.Equals(item.Key, pdfFormChoice.Items[index].Key) || !string.Equals(item.ExportValue, pdfFormChoice.Items[index].ExportValue) || item.IsSelected != pdfFormChoice.Items[index].IsSelected;
            return !Items.Where(predicate).Any();
        }
    }
}

/*
 * Abstract base for form fields written into a PDF through the PDFTron API. A subclass creates the
 * field in ToField, and BuildField calls it and paints the widget background from FillColor when
 * that colour is not fully transparent. WriteAppearance is a separate subclass step that receives
 * the field together with its widget and page. The static helpers find the dictionary that holds
 * the field entries and copy FontSettings onto a widget, and IsSameForm compares the settings that
 * every form shares.
 */
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using quateza.Sdk.Pdf.Exceptions;

namespace quateza.Sdk.Pdf.PdfForms
{
    public abstract class PdfForm
    {
        protected PdfForm()
        {
            // Transparent has alpha 0, so by default BuildField sets no background.
            FillColor = Color.Transparent;
        }

        public string Id { get; set; }

        public int PageNumber { get; set; }

        public SizeF Size { get; set; }

        public PointF Position { get; set; }

        public bool IsRequired { get; set; }

        public bool IsReadonly { get; set; }

        public bool IsHidden { get; set; }

        public Color FillColor { get; set; }

        protected abstract Field ToField(PDFDoc pdfDoc);

        internal abstract void WriteAppearance(PDFDoc pdfDoc, Field field, Widget widget, Page page);

        internal Field BuildField(PDFDoc pdfDoc)
        {
            Field field = ToField(pdfDoc);
            // Any alpha above 0 counts: FromArgb(1, 255, 0, 0) still sets a background. The 3
            // passed below is the count of RGB components in the colour point.
            if (FillColor.A > 0)
            {
                Widget widget = new Widget(field.GetSDFObj());
                try
                {
                    using (ColorPt colorPt = PdfUtilities.ToColorPt(FillColor))
                    {
                        widget.SetBackgroundColor(colorPt, 3);
                    }
                }
                finally
                {
                    widget.Dispose();
                }
            }
            return field;
        }

        /// <summary>
        /// Starts at the field's own object and follows the link named by the second key until it
        /// reaches an object that contains the first key. If the link yields nothing, it returns
        /// the last object reached.
        /// </summary>
        internal static Obj GetFieldDictionary(Field field)
        {
            Obj obj = field.GetSDFObj();
            Obj next;
            while (obj.FindObj(ResourceStrings.GetString(-469346355)) == null)
            {
                next = obj.Get(ResourceStrings.GetString(-469346274)).Value();
                if (next != null)
                {
                    obj = next;
                    continue;
                }
                return obj;
            }
            return obj;
        }

        /// <summary>
        /// Sets font, size, text colour (3 RGB components) and justification on the widget or
        /// field. The font is disposed after use, and the colour point is disposed in its finally
        /// block.
        /// </summary>
        internal static void ApplyFontSettings(PDFDoc pdfDoc, FontSettings fontSettings, Widget widget, Field field)
        {
            using (pdftron.PDF.Font font = PdfUtilities.CreateFont(pdfDoc, fontSettings.FontName, fontSettings.FontStyleBold, fontSettings.FontStyleItalic, false, true, true))
            {
                widget.SetFont(font);
                widget.SetFontSize(fontSettings.FontSize);
                ColorPt colorPt = PdfUtilities.ToColorPt(fontSettings.TextColor);
                try
                {
                    widget.SetTextColor(colorPt, 3);
                }
                finally
                {
                    if (colorPt != null)
                    {
                        colorPt.Dispose();
                    }
                }
                field.SetJustification(ToTextJustification(fontSettings.Align));
            }
        }

        private static Field.TextJustification ToTextJustification(HorizontalAlignment alignment)
        {
            HorizontalAlignment horizontalAlignment = alignment;
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    return Field.TextJustification.e_left_justified;
                case HorizontalAlignment.Right:
                    return Field.TextJustification.e_right_justified;
                case HorizontalAlignment.Center:
                    return Field.TextJustification.e_centered;
                default:
                    // Only Left, Right and Center are mapped, so any other value cast to
                    // HorizontalAlignment throws.
                    throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-469346259), alignment, null);
            }
        }

        internal virtual bool IsSameForm(object obj)
        {
            if (!(obj is PdfForm))
            {
                return false;
            }
            PdfForm form = (PdfForm)obj;
            // Compares Id by value and the three flags. Page, size, position and fill colour are
            // not part of the match.
            if (!(Id != form.Id) && IsRequired == form.IsRequired && IsReadonly == form.IsReadonly && IsHidden == form.IsHidden)
            {
                return true;
            }
            return false;
        }
    }
}

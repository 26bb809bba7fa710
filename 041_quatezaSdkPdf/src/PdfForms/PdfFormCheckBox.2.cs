/*
 * Adds a check box field to a PDF and draws its checked and unchecked looks. ToField rejects an
 * ExportValue that equals, ignoring case, the name later used for the unchecked appearance, then
 * creates the check field and can mark it on by default. WriteAppearance builds two appearance
 * streams with CreateAppearance, sets the field value from IsChecked and DefaultValue, and gives
 * the widget a black border and white background. IsSameForm adds check box settings to the base
 * comparison.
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
    public class PdfFormCheckBox : PdfForm
    {
        public bool IsChecked { get; set; }

        public bool DefaultValue { get; set; }

        public string Value { get; set; }

        public string ExportValue { get; set; }

        protected override Field ToField(PDFDoc pdfDoc)
        {
            // The name compared here is the same one WriteAppearance uses for the unchecked
            // appearance, so an equal export value would make the on and off states share a name.
            if (string.Equals(ExportValue, ResourceStrings.GetString(-469346250), StringComparison.CurrentCultureIgnoreCase))
            {
                throw new AddPdfFormsConfigurationException(ResourceStrings.GetString(-469346240) + Id + ResourceStrings.GetString(-469346205));
            }
            Field field = pdfDoc.FieldCreate(Id, Field.Type.e_check);
            if (DefaultValue)
            {
                // The name stored here is the same one used as the on state when ExportValue is
                // empty.
                PdfForm.GetFieldDictionary(field).PutName(ResourceStrings.GetString(-469346143), ResourceStrings.GetString(-469346136));
            }
            return field;
        }

        internal override void WriteAppearance(PDFDoc pdfDoc, Field field, Widget widget, Page page)
        {
            if (!string.IsNullOrEmpty(ExportValue))
            {
                widget.SetActiveAppearanceState(ExportValue);
            }
            // ExportValue names the on state and falls back to the same default name that ToField
            // stores. The off state always uses the name that ToField forbids as an export value.
            string value = ((!string.IsNullOrEmpty(ExportValue)) ? ExportValue : ResourceStrings.GetString(-469346136));
            widget.SetAppearance(CreateAppearance(pdfDoc, true), Annot.AnnotationState.e_normal, value);
            widget.SetAppearance(CreateAppearance(pdfDoc, false), Annot.AnnotationState.e_normal, ResourceStrings.GetString(-469346250));
            Field uncheckedField;
            Field checkedField;
            // DefaultValue alone is enough to set the value to checked, so the box is off only
            // when both flags are false.
            if (!IsChecked && !DefaultValue)
            {
                // The widget's object is wrapped as a Field only to set the value, and the wrapper
                // is disposed right after.
                uncheckedField = new Field(widget.GetSDFObj());
                try
                {
                    uncheckedField.SetValue(false);
                }
                finally
                {
                    uncheckedField.Dispose();
                }
            }
            else
            {
                checkedField = new Field(widget.GetSDFObj());
                try
                {
                    checkedField.SetValue(string.IsNullOrEmpty(ExportValue) ? ResourceStrings.GetString(-469346136) : ExportValue);
                }
                finally
                {
                    checkedField.Dispose();
                }
            }
            // A ColorPt with one component is a gray level: 0.0 gives a black border and 1.0 below
            // gives a white background, each passed with component count 1.
            ColorPt colorPt = new ColorPt(0.0);
            try
            {
                widget.SetBorderColor(colorPt, 1);
            }
            finally
            {
                colorPt.Dispose();
            }
            ColorPt colorPt2 = new ColorPt(1.0);
            try
            {
                widget.SetBackgroundColor(colorPt2, 1);
            }
            finally
            {
                colorPt2.Dispose();
            }
        }

        /// <summary>
        /// Returns a unit-sized appearance stream: an optional fill in FillColor, then, for the
        /// checked state, a ZapfDingbats glyph at size 1.0 drawn in black. Begin must come before
        /// any write, and End returns the finished stream object, which outlives the writer and
        /// builder disposed in the finally blocks.
        /// </summary>
        private Obj CreateAppearance(PDFDoc pdfDoc, bool isChecked)
        {
            ElementBuilder elementBuilder = new ElementBuilder();
            try
            {
                ElementWriter elementWriter = new ElementWriter();
                try
                {
                    elementWriter.Begin(pdfDoc);
                    Element element;
                    if (FillColor.A > 0)
                    {
                        // CreateRect takes origin and size, so x runs from -0.2 to -0.2 + 1.2 =
                        // 1.0, and y does the same, matching the rectangle entry put on the stream
                        // at the end.
                        element = elementBuilder.CreateRect(-0.2, -0.2, 1.2, 1.2);
                        element.SetPathFill(true);
                        GState gState = element.GetGState();
                        // The fill colour space is set to DeviceRGB before the colour, so the
                        // converted FillColor is read as RGB.
                        ColorSpace colorSpace = ColorSpace.CreateDeviceRGB();
                        try
                        {
                            gState.SetFillColorSpace(colorSpace);
                        }
                        finally
                        {
                            if (colorSpace != null)
                            {
                                colorSpace.Dispose();
                            }
                        }
                        ColorPt colorPt = PdfUtilities.ToColorPt(FillColor);
                        try
                        {
                            gState.SetFillColor(colorPt);
                        }
                        finally
                        {
                            if (colorPt != null)
                            {
                                colorPt.Dispose();
                            }
                        }
                        elementWriter.WritePlacedElement(element);
                    }
                    if (isChecked)
                    {
                        // The text run is bracketed by the text begin and end elements written
                        // around it.
                        elementWriter.WriteElement(elementBuilder.CreateTextBegin());
                        pdftron.PDF.Font font = pdftron.PDF.Font.Create(pdfDoc, pdftron.PDF.Font.StandardType1Font.e_zapf_dingbats);
                        try
                        {
                            element = elementBuilder.CreateTextRun(ResourceStrings.GetString(-469346126), font, 1.0);
                            ColorSpace colorSpace2 = ColorSpace.CreateDeviceRGB();
                            try
                            {
                                element.GetGState().SetFillColorSpace(colorSpace2);
                            }
                            finally
                            {
                                if (colorSpace2 != null)
                                {
                                    colorSpace2.Dispose();
                                }
                            }
                            ColorPt colorPt2 = new ColorPt(0.0, 0.0, 0.0);
                            try
                            {
                                element.GetGState().SetFillColor(colorPt2);
                            }
                            finally
                            {
                                colorPt2.Dispose();
                            }
                            elementWriter.WriteElement(element);
                            elementWriter.WriteElement(elementBuilder.CreateTextEnd());
                        }
                        finally
                        {
                            if (font != null)
                            {
                                font.Dispose();
                            }
                        }
                    }
                    Obj obj = elementWriter.End();
                    // This rectangle spans -0.2 to 1.0 on both axes, the same area the background
                    // fill covers.
                    obj.PutRect(ResourceStrings.GetString(-469347650), -0.2, -0.2, 1.0, 1.0);
                    obj.PutName(ResourceStrings.GetString(-469347637), ResourceStrings.GetString(-469347623));
                    return obj;
                }
                finally
                {
                    elementWriter.Dispose();
                }
            }
            finally
            {
                elementBuilder.Dispose();
            }
        }

        internal override bool IsSameForm(object obj)
        {
            // A match needs the base fields to match and the other object to be a check box.
            if (!base.IsSameForm(obj) || !(obj is PdfFormCheckBox))
            {
                return false;
            }
            PdfFormCheckBox formCheckBox = (PdfFormCheckBox)obj;
            if (!string.Equals(ExportValue, formCheckBox.ExportValue))
            {
                return true;
            }
            if (IsChecked == formCheckBox.IsChecked && DefaultValue == formCheckBox.DefaultValue && string.Equals(Value, formCheckBox.Value))
            {
                return true;
            }
            return false;
        }
    }
}

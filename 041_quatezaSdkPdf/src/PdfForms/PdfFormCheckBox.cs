/*
 * Turns a checkbox definition into a PDFNet check field and draws its widget. ToField creates the
 * field and, when DefaultValue is set, stores the default on state as the value of the dictionary
 * that carries the field type. CreateFieldAppearance then registers an on stream, which is an
 * optional fill plus a ZapfDingbats check glyph, and an off stream, which is only the fill. It
 * then sets the field value and fixes the border and background colors. IsValidDuplicate adds
 * checkbox rules to the base comparison of definitions that share an Id.
 */
using System.Drawing;

using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;

using quateza.Sdk.Pdf.Exceptions;

namespace quateza.Sdk.Pdf.PdfForms
{
    /// <summary>
    /// PDF form definition for a checkbox.
    /// </summary>
    public class PdfFormCheckBox : PdfForm
    {
        #region Constructors

        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether or not the checkbox is checked when creating the associated PDF document
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// Indicates whether or not to use the default value of the PDF form when creating the associated PDF document
        /// </summary>
        public bool DefaultValue { get; set; }

        /// <summary>
        /// Value of the checkbox (if IsChecked=true)
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Export value of the checkbox
        /// </summary>
        public string ExportValue { get; set; }

        #endregion

        #region Internal Methods

        protected override Field ToField(PDFDoc pdfDoc)
        {
            // "Off" is rejected in any letter case because the off appearance at 360 is stored
            // under that name, so an equal export value would make the on and off states collide.
            if (string.Equals(ExportValue, PdfFormCheckBoxHelper.DefaultOffState, System.StringComparison.CurrentCultureIgnoreCase))
            {
                throw new AddPdfFormsConfigurationException("Invalid export value " + ExportValue + " for checkbox with Id=" + Id + "!");
            }

            var field = pdfDoc.FieldCreate(Id, Field.Type.e_check);

            if (DefaultValue)
            {
                // The value is written on the ancestor that holds FT, found by walking Parent
                // links, and not on a kid widget dictionary.
                var parent = GetParentField(field);
                parent.PutName("V", PdfFormCheckBoxHelper.DefaultOnState);
            }

            return field;
        }

        internal override void CreateFieldAppearance(PDFDoc doc, Field field, Widget widget, Page page)
        {
            // When there is no export value, the active state is left alone and "Yes" serves as
            // the on name in 359 and 366.
            if (!string.IsNullOrEmpty(ExportValue))
            {
                widget.SetActiveAppearanceState(ExportValue);
            }
            widget.SetAppearance(CreateFieldAppearance(doc, true), Annot.AnnotationState.e_normal, string.IsNullOrEmpty(ExportValue) ? PdfFormCheckBoxHelper.DefaultOnState : ExportValue);
            widget.SetAppearance(CreateFieldAppearance(doc, false), Annot.AnnotationState.e_normal, PdfFormCheckBoxHelper.DefaultOffState);

            // Both flags check the box, and the value written is the same name that keys the on
            // appearance, so the viewer shows the glyph.
            if (IsChecked || DefaultValue)
            {
                using (var f = new Field(widget.GetSDFObj()))
                {
                    f.SetValue(string.IsNullOrEmpty(ExportValue) ? PdfFormCheckBoxHelper.DefaultOnState : ExportValue);
                }
            }
            else
            {
                using (var f = new Field(widget.GetSDFObj()))
                {
                    f.SetValue(false);
                }
            }

            // A one-component color is DeviceGray, so 0 gives a black border and 1 gives a white
            // background.
            using (var borderColor = new ColorPt(0))
            {
                widget.SetBorderColor(borderColor, 1);
            }

            using (var backgroundColor = new ColorPt(1))
            {
                widget.SetBackgroundColor(backgroundColor, 1);
            }
        }

        /// <summary>
        /// Builds a form XObject in a unit box; onOff selects whether the check glyph is drawn over
        /// the optional fill.
        /// </summary>
        private Obj CreateFieldAppearance(PDFDoc doc, bool onOff)
        {
            using (var elementBuilder = new ElementBuilder())
            using (var elementWriter = new ElementWriter())
            {
                elementWriter.Begin(doc);

                if (FillColor.A > 0)
                {
                    // The rectangle starts at -0.2 and spans 1.2, so it covers -0.2 to 1.0 on each
                    // axis, which is exactly the BBox set at 436.
                    var element = elementBuilder.CreateRect(-0.2, -0.2, 1.2, 1.2);
                    element.SetPathFill(true);

                    var gs = element.GetGState();
                    using (var colorSpace = ColorSpace.CreateDeviceRGB())
                    {
                        gs.SetFillColorSpace(colorSpace);
                    }
                    using (var colorPt = PdfNetUtils.ToColorPt(FillColor))
                    {
                        gs.SetFillColor(colorPt);
                    }

                    elementWriter.WritePlacedElement(element);
                }

                if (onOff)
                {
                    elementWriter.WriteElement(elementBuilder.CreateTextBegin());
                    using (var font = pdftron.PDF.Font.Create(doc, pdftron.PDF.Font.StandardType1Font.e_zapf_dingbats))
                    {
                        // In ZapfDingbats the character "4" is the check mark; size 1.0 fills the
                        // unit box.
                        var element = elementBuilder.CreateTextRun("4", font, 1.0);
                        
                        using (var colorSpace = ColorSpace.CreateDeviceRGB())
                        {
                            element.GetGState().SetFillColorSpace(colorSpace);
                        }
                        
                        using (var colorPt = new ColorPt(0, 0, 0))
                        {
                            element.GetGState().SetFillColor(colorPt);
                        }

                        elementWriter.WriteElement(element);
                        elementWriter.WriteElement(elementBuilder.CreateTextEnd());
                    }
                }

                var obj = elementWriter.End();
                // The BBox and Subtype entries make the written stream usable as a widget
                // appearance.
                obj.PutRect("BBox", -0.2, -0.2, 1, 1);
                obj.PutName("Subtype", "Form");
                return obj;
            }
        }

        /// <summary>
        /// Same Id and flags are required first. Different export values are accepted outright, so
        /// boxes "a"/"x" and "a"/"y" pass even if one is checked. Equal export values must also
        /// match IsChecked, DefaultValue and Value.
        /// </summary>
        internal override bool IsValidDuplicate(object obj)
        {
            // check common stuff 
            if (!base.IsValidDuplicate(obj))
                return false;

            // cast to our type
            if ((obj is PdfFormCheckBox) == false)
                return false;
            PdfFormCheckBox formCheckbox = (PdfFormCheckBox)obj;

            // comparing of form fields is only relevant if they belong to the same group
            if (!string.Equals(ExportValue, formCheckbox.ExportValue))
                return true;

            // compare specific checkbox form attributes
            if (IsChecked == formCheckbox.IsChecked && DefaultValue == formCheckbox.DefaultValue && string.Equals(Value, formCheckbox.Value))
                return true;

            return false;
        }

        #endregion
    }
}

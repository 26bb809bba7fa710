using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;

using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Utilities.Enumerations;

using System.Drawing;

namespace quateza.Sdk.Pdf.PdfForms
{
    /// <summary>
    /// Base class of PDF forms
    /// </summary>
    public abstract class PdfForm
    {
        private string _id;
        private int _pageNumber;
        private SizeF _size;
        private PointF _position;
        private bool _isRequired;
        private bool _isReadonly;
        private bool _isHidden;
        private Color  _fillColor;
        #region Constructors

        /// <summary>
        /// Creates a new PdfForm object with a transparent field background color
        /// </summary>
        protected PdfForm()
        {
            FillColor = Color.Transparent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Unique identifier of this PDF form within the associated PDF document
        /// </summary>
        public string Id
        {
            get => _id;
            set => _id = value;
        }

        /// <summary>
        /// Page of the associated PDF document to place this form on (first page = 1 , second page = 2, ...).
        /// </summary>
        public int PageNumber
        {
            get => _pageNumber;
            set => _pageNumber = value;
        }

        /// <summary>
        /// Form size on the associated PDF documnet in PDF units (typically 72 units = 1 inch)
        /// </summary>
        public SizeF Size
        {
            get => _size;
            set => _size = value;
        }

        /// <summary>
        /// Lower left position of this form on the associated PDF document page 
        /// </summary>
        public PointF Position
        {
            get => _position;
            set => _position = value;
        }

        /// <summary>
        /// Indicates whether or not this form has to be filled when creating the associated PDF document
        /// </summary>
        public bool IsRequired
        {
            get => _isRequired;
            set => _isRequired = value;
        }

        /// <summary>
        /// Indicates whether or not this form is disabled when creating the associated PDF document
        /// </summary>
        public bool IsReadonly
        {
            get => _isReadonly;
            set => _isReadonly = value;
        }

        /// <summary>
        /// Indicates whether or not this form is hidden when creating the associated PDF document
        /// </summary>
        public bool IsHidden
        {
            get => _isHidden;
            set => _isHidden = value;
        }

        /// <summary>
        /// Color of the background of the form field (use transparent for no background)
        /// </summary>
        public Color FillColor
        {
            get => _fillColor;
            set => _fillColor = value;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Builds the bare field. CreateField then applies the settings shared by all form types.
        /// </summary>
        protected abstract Field ToField(PDFDoc pdfDoc);

        internal Field CreateField(PDFDoc pdfDoc)
        {
            var field = ToField(pdfDoc);
            
            // set background color of the field
            if (FillColor.A > 0)
            {
                using (var widget = new Widget(field.GetSDFObj()))
                using (var colorPt = PdfNetUtils.ToColorPt(FillColor))
                {
                    widget.SetBackgroundColor(colorPt, 3);
                }
            }
            return field;
        }

        /// <summary>
        /// Walks up the Parent chain to the first dictionary carrying FT, which holds the field's
        /// type and value rather than only a widget's. If the chain ends without FT, the topmost
        /// object reached is returned.
        /// </summary>
        internal static Obj GetParentField(Field field)
        {
            Obj parentFieldObj = field.GetSDFObj();

            Obj parentObj;
            while (parentFieldObj.FindObj("FT") == null)
            {
                parentObj = parentFieldObj.Get("Parent").Value();

                if (parentObj == null)
                {
                    return parentFieldObj;
                }

                parentFieldObj = parentObj;
            }

            return parentFieldObj;
        }

        internal abstract void CreateFieldAppearance(PDFDoc doc, Field field, Widget widget, Page page);

        /// <summary>
        /// Applies font, size, text color (3 components, RGB) and justification to the widget and
        /// field. The bold and italic flags select the font variant.
        /// </summary>
        internal static void AddFont(PDFDoc doc, FontSettings fs, Widget widget, Field field)
        {
            using (var font = PdfNetUtils.GetFont(doc, fs.FontName, fs.FontStyleBold, fs.FontStyleItalic, false, true, true))
            {
                widget.SetFont(font);
                widget.SetFontSize(fs.FontSize);

                using (var col = PdfNetUtils.ToColorPt(fs.TextColor))
                {
                    widget.SetTextColor(col, 3);
                }
                field.SetJustification(GetTextJustification(fs.Align));
            }
        }

        /// <summary>
        /// Any alignment other than Left, Right or Center throws rather than falling back to a
        /// default.
        /// </summary>
        private static Field.TextJustification GetTextJustification(HorizontalAlignment align)
        {
            switch (align)
            {
                case HorizontalAlignment.Left:
                    return Field.TextJustification.e_left_justified;
                case HorizontalAlignment.Right:
                    return Field.TextJustification.e_right_justified;
                case HorizontalAlignment.Center:
                    return Field.TextJustification.e_centered;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(align), align, null);
            }
        }

        #endregion

        /// <summary>
        /// Two definitions with the same Id are consistent when their Required, Readonly and Hidden
        /// flags match. Page, position, size and fill color are not compared, so one field may be
        /// placed several times in different spots.
        /// </summary>
        internal virtual bool IsValidDuplicate(object obj)
        {
            // cast to our type
            if ((obj is PdfForm) == false)
                return false;
            PdfForm form = (PdfForm)obj;

            // compare general form attributes
            if (Id == form.Id && IsRequired == form.IsRequired && IsReadonly == form.IsReadonly && IsHidden == form.IsHidden)
                return true;

            return false;
        }
    }
}

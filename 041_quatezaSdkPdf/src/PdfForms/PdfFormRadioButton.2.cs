/*
 * Builds one radio-button widget of a group whose buttons share a single field keyed by Id.
 * ToField reuses an existing field with that name or creates a new one with the group flags.
 * WriteAppearance then draws image appearances for the button's export-value state and for a fixed
 * second state. Validate forces Id to equal GroupName, rejects check-box appearance, and requires
 * an ExportValue that differs from the second state's name.
 */
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using System;
using System.IO;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Resource;
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormRadioButton : PdfForm {
        public bool IsChecked { get; set; }
        public bool IsSelectInUnison { get; set; }
        public bool IsToggleToOff { get; set; }
        public string GroupName { get; set; }
        public string ExportValue { get; set; }
        public bool HasCheckBoxAppearance { get; set; }
        /// <summary>
        /// Only a newly created field gets the unison and toggle-off flags. Later buttons with the
        /// same Id join the existing field, and their own flag settings are not applied.
        /// </summary>
        protected override Field ToField(PDFDoc pdfDoc) { Field field = pdfDoc.GetField(Id); if (field is null) { field = pdfDoc.FieldCreate(Id, Field.Type.e_radio); field.SetFlag(Field.Flag.e_radios_in_unison, IsSelectInUnison); field.SetFlag(Field.Flag.e_toggle_to_off, IsToggleToOff); } return field; }
        /// <summary>
        /// The active state is set only when ExportValue is non-empty, but the appearances are
        /// written either way.
        /// </summary>
        internal override void WriteAppearance(PDFDoc pdfDoc, Field field, Widget widget, Page page) { string exportValue = ExportValue; if (!string.IsNullOrEmpty(exportValue)) { widget.SetActiveAppearanceState(exportValue); } SetAppearances(pdfDoc, page, widget, ExportValue); }
        /// <summary>
        /// Existing appearances are removed first. Then four image appearances are added: normal
        /// and down for the export-value state, and normal and down for the fixed second state.
        /// After that the widget dictionary entries, border style, border colour and background
        /// colour are set.
        /// </summary>
        private static void SetAppearances(PDFDoc pdfDoc, Page page, Widget widget, string exportValue) { widget.RemoveAppearance(); AddAppearance(pdfDoc, page, widget, SdkResources.Get(global::ResourceStrings.GetString(-469345014)), Annot.AnnotationState.e_normal, exportValue); AddAppearance(pdfDoc, page, widget, SdkResources.Get(global::ResourceStrings.GetString(-469344982)), Annot.AnnotationState.e_normal, global::ResourceStrings.GetString(-469346250)); AddAppearance(pdfDoc, page, widget, SdkResources.Get(global::ResourceStrings.GetString(-469344950)), Annot.AnnotationState.e_down, exportValue); AddAppearance(pdfDoc, page, widget, SdkResources.Get(global::ResourceStrings.GetString(-469344918)), Annot.AnnotationState.e_down, global::ResourceStrings.GetString(-469346250)); Obj widgetObj = widget.GetSDFObj(); widgetObj.PutNumber(global::ResourceStrings.GetString(-469346363), 4); widgetObj.PutName(global::ResourceStrings.GetString(-469347614), global::ResourceStrings.GetString(-469348136)); Obj borderStyle = widgetObj.PutDict(global::ResourceStrings.GetString(-469344886)); borderStyle.PutName(global::ResourceStrings.GetString(-469346383), global::ResourceStrings.GetString(-469344875)); borderStyle.PutNumber(global::ResourceStrings.GetString(-469344867), 1); using (ColorPt borderColor = new ColorPt(0)) { widget.SetBorderColor(borderColor, 1); } using (ColorPt backgroundColor = new ColorPt(1)) { widget.SetBackgroundColor(backgroundColor, 1); } }
        private static void AddAppearance(PDFDoc pdfDoc, Page page, Widget widget, Stream image, Annot.AnnotationState state, string stateName) { global::PdfUtilities.SetAnnotAppearance(pdfDoc, page, widget, image, state, stateName, 18, 18); }
        /// <summary>
        /// IsChecked and ExportValue are not compared, so two buttons of one group that differ only
        /// in those count as the same form.
        /// </summary>
        internal override bool IsSameForm(object other) { if (!base.IsSameForm(other) || !(other is PdfFormRadioButton)) { return false; } PdfFormRadioButton radioButton = (PdfFormRadioButton)other; if (radioButton.HasCheckBoxAppearance == HasCheckBoxAppearance) { if (radioButton.IsSelectInUnison == IsSelectInUnison && radioButton.IsToggleToOff == IsToggleToOff && string.Equals(radioButton.GroupName, GroupName)) { return string.Equals(radioButton.Id, Id); } } return false; }
        /// <summary>
        /// For example, an empty Id with GroupName "g" sets Id to "g" and continues, while Id "a"
        /// with GroupName "g" throws. The last check rejects an ExportValue equal, ignoring case,
        /// to the fixed second state name, because it would share that state's appearances.
        /// </summary>
        internal void Validate() { if (string.IsNullOrEmpty(Id)) { if (string.IsNullOrEmpty(GroupName)) { throw new AddPdfFormsConfigurationException(global::ResourceStrings.GetString(-469346240) + Id + global::ResourceStrings.GetString(-469345213)); } Id = GroupName; } if (!string.Equals(Id, GroupName)) { throw new AddPdfFormsConfigurationException(global::ResourceStrings.GetString(-469346240) + Id + global::ResourceStrings.GetString(-469344859)); } if (HasCheckBoxAppearance) { throw new AddPdfFormsConfigurationException(global::ResourceStrings.GetString(-469346240) + Id + global::ResourceStrings.GetString(-469344778)); } if (string.IsNullOrEmpty(ExportValue)) { throw new AddPdfFormsConfigurationException(global::ResourceStrings.GetString(-469346240) + Id + global::ResourceStrings.GetString(-469345137)); } if (string.Equals(ExportValue, global::ResourceStrings.GetString(-469346250), StringComparison.CurrentCultureIgnoreCase)) { throw new AddPdfFormsConfigurationException(global::ResourceStrings.GetString(-469346240) + Id + global::ResourceStrings.GetString(-469345073)); } }
    }
}

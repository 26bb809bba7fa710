/*
 * Creates a signature field after a sign-permission check and copies the caller's properties into
 * the field dictionary as strings. It also adds an optional lock dictionary, and no appearance is
 * drawn for the widget.
 */
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using quateza.Sdk.Pdf.PdfSignature;
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormSignatureField : PdfForm {
        public Dictionary<string, string> Properties { get; set; }
        public PdfSignatureLock PdfSignatureLock { get; set; }
        /// <summary>
        /// Property values that are null or empty are stored as empty strings, and the others as
        /// UTF-8 bytes. The lock dictionary is written only when PdfSignatureLock is set.
        /// </summary>
        protected override Field ToField(PDFDoc pdfDoc) { if (string.IsNullOrEmpty(Id)) { throw new ArgumentException(global::ResourceStrings.GetString(-469347140), global::ResourceStrings.GetString(-469351663)); } global::PdfUtilities.ValidateSignPermissions(pdfDoc, Id, false); Field field = global::PdfUtilities.CreateFormField(pdfDoc, Id, false); Obj fieldObj = field.GetSDFObj(); if (Properties != null) { foreach (KeyValuePair<string, string> property in Properties) { if (string.IsNullOrEmpty(property.Value)) { fieldObj.PutString(property.Key, string.Empty); } else { fieldObj.PutString(property.Key, System.Text.Encoding.UTF8.GetBytes(property.Value)); } } } PdfSignatureLock?.WriteLockDictionary(fieldObj, pdfDoc); return field; }
        internal override void WriteAppearance(PDFDoc pdfDoc, Field field, Widget widget, Page page) { }
    }
}

/*
 * Embeds files into a PDF and reads them back out. A file is written either as a file attachment
 * annotation on a page, shown as an icon or an image, or as an entry in the document's
 * EmbeddedFiles name tree. Both write paths first copy the bytes to a temporary file, because the
 * file spec is created from a path. They then call SetFileSpecAttributes to replace the names,
 * description, size and dates that came from that temporary file. Reading collects attachment
 * annotations from every page, then name tree entries, and copies each file's bytes into a
 * PdfAttachmentInformation by way of another temporary file.
 */
using pdftron.Filters;
using pdftron.PDF;
using pdftron.PDF.Annots;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace quateza.Sdk.Pdf.PdfAttachment
{
    public static class AttachmentWriter
    {
        /// <summary>
        /// Adds a locked file attachment annotation to the given page; nothing is added to the page
        /// unless every step up to AnnotPushBack succeeds, and the temporary file is deleted in
        /// every case.
        /// </summary>
        public static void AddAttachmentWithVisualElement(PDFDoc pdfDocument, int pageNumber, System.Drawing.Bitmap image, string iconName,
            Sdk.Utilities.Types.PointD imageLowerLeftInPoints, Sdk.Utilities.Types.PointD imageUpperRightInPoints, string attachmentFilename, string attachmentDescription, byte[] attachmentData, bool pdfaCompliant, DateTime? creationDateInUtc = null)
        {
            if (pdfDocument == null)
                throw new ArgumentNullException("pdfDocument");

            if (string.IsNullOrEmpty(attachmentFilename))
                throw new ArgumentNullException("attachmentFilename");

            // When an image is supplied and iconName is empty, iconName stays empty, so the
            // overload without an icon name is used and the image becomes the appearance later.
            if (image == null && string.IsNullOrEmpty(iconName))
                iconName = "PushPin";

            if (attachmentData == null || attachmentData.Length == 0)
                throw new ArgumentNullException("attachmentData");

            // GetTempFileName creates an empty file on disk; its path is what
            // FileAttachment.Create embeds.
            var fileName = System.IO.Path.GetTempFileName();

            FileAttachment attachment = null;
            try
            {
                File.WriteAllBytes(fileName, attachmentData);

                var page = pdfDocument.GetPage(pageNumber);

                // The two corners become the annotation box. For example, (100, 200) and (150,
                // 260) give a 50 by 60 point box, which is then adjusted for the page's rotation.
                // The lower-left corner must have the smaller coordinates, as the note below
                // requires.
                using (var rect = new Rect(imageLowerLeftInPoints.X, imageLowerLeftInPoints.Y, imageUpperRightInPoints.X, imageUpperRightInPoints.Y))
                using (var rotatedRect = PdfUtilities.ToRotatedRect(page, rect))
                {
                    // PDFDOC.Create(): The resulting rect must have normalized coordinates, i.e., x1 <= x2 and y1 <= y2.
                    attachment = string.IsNullOrEmpty(iconName) ? FileAttachment.Create(pdfDocument.GetSDFDoc(), rotatedRect, fileName) : FileAttachment.Create(pdfDocument.GetSDFDoc(), rotatedRect, fileName, iconName);
                }

                // The same timestamp is used for the file spec parameters and for the annotation's
                // date properties, so the two always agree.
                if (creationDateInUtc == null)
                {
                    creationDateInUtc = DateTime.UtcNow;
                }

                SetFileSpecAttributes(attachment.GetFileSpec(), new FileInfo(fileName), attachmentFilename, attachmentDescription, attachmentData.Length, creationDateInUtc.Value);

                attachment.GetSDFObj().PutString("Contents", attachmentDescription);

                // Together these flags mark the annotation as not interactive, not deletable or
                // editable, and with contents that cannot change.
                attachment.SetFlag(Annot.Flag.e_read_only, true);
                attachment.SetFlag(Annot.Flag.e_locked, true);
                attachment.SetFlag(Annot.Flag.e_locked_contents, true);

                // A fresh GUID for NM keeps two attachments with the same file name
                // distinguishable on the page.
                attachment.GetSDFObj().PutString("NM", Guid.NewGuid().ToString());

                using (var popupRect = new Rect(0.0, 0.0, 0, 0))
                using (var popup = Popup.Create(pdfDocument, popupRect))
                {
                    attachment.SetPopup(popup);
                }

                PdfUtilities.WriteDateProperties(attachment.GetSDFObj(), creationDateInUtc);

                // The default appearance is generated first. An image appearance is set after it,
                // so the refresh cannot overwrite the image.
                attachment.RefreshAppearance();

                if (image != null)
                {
                    // These are the unrotated width and height in points. With the corners above,
                    // dx is 50 and dy is 60.
                    var dx = imageUpperRightInPoints.X - imageLowerLeftInPoints.X;
                    var dy = imageUpperRightInPoints.Y - imageLowerLeftInPoints.Y;
                    using (var appearance = PdfUtilities.CreateImageAppearance(pdfDocument, page.GetRotation(), image, pdfaCompliant, false, dx, dy, null, 0, 0, 1, 1))
                    {
                        attachment.SetAppearance(appearance);
                    }
                }

                page.AnnotPushBack(attachment);
            }
            finally
            {
                // A failed delete is swallowed, so it cannot hide an exception from the try block
                // or turn a success into a failure.
                try
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                catch { }
                attachment?.Dispose();
            }
        }

        /// <summary>
        /// Fills the file spec's Desc, UF and F entries and, when an embedded stream exists under
        /// EF/UF, its Size, CreationDate and ModDate parameters. A null description leaves Desc
        /// unset.
        /// </summary>
        private static void SetFileSpecAttributes(FileSpec attachment, FileInfo info, string name, string description, int length, DateTime signingDateInUtc)
        {
            if (description != null)
                attachment.SetDesc(description);

            //Get the underlying SDFObject from the file spec and set all the required values on it
            var fileSpecSDF = attachment.GetSDFObj();

            // The name is stored as a PDF text string, so it keeps characters outside Latin-1.
            fileSpecSDF.PutText("UF", name);

            //Set the normal file name
            var actualName = Path.Combine(info.DirectoryName, name);
            // F holds the temporary file's directory joined with the caller's name, encoded as
            // Latin-1 bytes. For example, /tmp and r.xml give /tmp/r.xml. UF holds only r.xml.
            fileSpecSDF.PutString("F", SignatureFieldBase.Latin1Encoding.GetBytes(actualName));

            //Look up the embedded file dictionary
            var embeddedFilesDictionary = fileSpecSDF.FindObj("EF");
            // Without an EF dictionary or its UF stream, the size and dates are simply not
            // written.
            if (embeddedFilesDictionary != null)
            {
                //Write the size and dates into the parameters of the embedded file stream
                var streamDictionary = embeddedFilesDictionary.FindObj("UF")?.PutDict("Params");
                if (streamDictionary != null)
                {
                    streamDictionary.PutNumber("Size", length);

                    // One formatted string serves as both the creation date and the modification
                    // date.
                    var isoDateString = PdfUtilities.FormatPdfDate(signingDateInUtc);

                    streamDictionary.PutString("CreationDate", isoDateString);
                    streamDictionary.PutString("ModDate", isoDateString);
                }
            }
        }

        /// <summary>
        /// Embeds a file at document level through the EmbeddedFiles name tree, with no page
        /// annotation and with the current UTC time as its date.
        /// </summary>
        public static void AddAttachment(PDFDoc pdfDocument, string attachmentFilename, string description, byte[] data)
        {
            if (pdfDocument == null)
                throw new ArgumentNullException("pdfDocument");

            if (string.IsNullOrEmpty(attachmentFilename))
                throw new ArgumentNullException("attachmentFilename");

            if (data == null || data.Length == 0)
                throw new ArgumentNullException("data");

            var fileName = System.IO.Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(fileName, data);

                using (var outline = FileSpec.Create(pdfDocument, fileName, true))
                {
                    SetFileSpecAttributes(outline, new FileInfo(fileName), attachmentFilename, description, data.Length, DateTime.UtcNow);

                    var attachments = pdftron.SDF.NameTree.Find(pdfDocument, "EmbeddedFiles");
                    try
                    {
                        // Reuses an existing EmbeddedFiles tree and creates one only when none is
                        // found or it is invalid.
                        if (attachments == null || !attachments.IsValid())
                            attachments = pdftron.SDF.NameTree.Create(pdfDocument, "EmbeddedFiles");

                        // The key is a new GUID as UTF-8 bytes, so repeated calls with the same
                        // file name add separate entries rather than replacing one. The readable
                        // name lives in UF.
                        attachments.Put(Encoding.UTF8.GetBytes(Guid.NewGuid().ToString()), outline.GetSDFObj());
                    }
                    finally
                    {
                        attachments?.Dispose();
                    }
                }
            }
            finally
            {
                try
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                catch { }
            }
        }

        /// <summary>
        /// Each file spec is disposed after its information is taken. An entry without file data
        /// yields null, so the returned list can contain nulls.
        /// </summary>
        internal static List<PdfAttachmentInformation> GetAttachments(PDFDoc doc)
        {
            var attachmentInformations = new List<PdfAttachmentInformation>();
            foreach (var lookup in GetAttachmentList(doc))
            {
                attachmentInformations.Add(GetAttachmentInformation(lookup.GetFileSpec()));
                lookup.GetFileSpec().Dispose();
            }
            return attachmentInformations;
        }

        /// <summary>
        /// With attachmentName null, every attachment is returned. Otherwise only those whose UF or
        /// F name equals it exactly, case-sensitively, are returned. Page annotations come first in
        /// page order, then name tree entries in iteration order.
        /// </summary>
        private static List<IFileSpecProvider> GetAttachmentList(PDFDoc doc, string attachmentName = null)
        {
            var attachmentListing = new List<IFileSpecProvider>();

            //Enumerate all the annotations looking for any file attachment annotations (pins)
            var iterator = doc.GetPageIterator();
            while (iterator.HasNext())
            {
                var currentPage = iterator.Current();
                var numberOfAnnotations = currentPage.GetNumAnnots();
                for (int i = 0; i < numberOfAnnotations; ++i)
                {
                    var annotation = currentPage.GetAnnot(i);

                    //For an file attachment annotation add it to the list
                    if (annotation.IsValid() && annotation.GetType() == Annot.Type.e_FileAttachment)
                    {
                        using (var attachment = new FileAttachment(annotation))
                        {
                            var fileSpec = attachment.GetFileSpec();

                            // A spec with neither UF nor F has a null name, which never matches a
                            // non-null attachmentName.
                            if (attachmentName == null || string.Equals(attachmentName, GetEntryNameForFileSpec(fileSpec)))
                            {
                                var entry = new FileSpecEntry();
                                entry.SetFileSpec(fileSpec);
                                // The page index and the annotation's position within that page
                                // are recorded with the file spec.
                                entry.SetPageIndex(currentPage.GetIndex());
                                entry.SetSecondIndex(i);
                                attachmentListing.Add(entry);
                            }
                        }
                    }
                }

                iterator.Next();
            }

            using (var nameTreeRoot = pdftron.SDF.NameTree.Find(doc, "EmbeddedFiles"))
            {
                // When the document has no EmbeddedFiles tree, only annotation attachments are
                // returned.
                if (nameTreeRoot.IsValid())
                {
                    using (var iter = nameTreeRoot.GetIterator())
                    {
                        while (iter.HasNext())
                        {
                            var attachment = new FileSpec(iter.Value());
                            if (attachmentName == null || string.Equals(attachmentName, GetEntryNameForFileSpec(attachment)))
                            {
                                var info = new AttachmentInfo();
                                info.SetFileSpec(attachment);
                                // For name tree entries, the tree key is kept as the file name.
                                // For entries written by AddAttachment, that key is the GUID.
                                info.SetFileName(iter.Key().GetAsPDFText());
                                attachmentListing.Add(info);
                            }

                            iter.Next();
                        }
                    }
                }
            }

            return attachmentListing;
        }

        private static string GetEntryNameForFileSpec(FileSpec spec)
        {
            var attachment = spec.GetSDFObj();

            // UF is preferred over F. For specs written by this class, that returns the caller's
            // name, such as r.xml, rather than the /tmp/r.xml path kept in F.
            var overriddenName = attachment.FindObj("UF") ?? attachment.FindObj("F");
            string nameInEntry = null;
            if (overriddenName != null)
                nameInEntry = overriddenName.GetAsPDFText();
            return nameInEntry;
        }

        /// <summary>
        /// Returns null when the spec has no file data. Otherwise it writes the data to a temporary
        /// file, reads the bytes back and deletes the file afterwards.
        /// </summary>
        private static PdfAttachmentInformation GetAttachmentInformation(FileSpec spec)
        {
            //Get an exportable version of the object
            string tempFile;
            using (var data = spec.GetFileData())
            {
                if (data != null)
                {
                    tempFile = System.IO.Path.GetTempFileName();
                    try
                    {
                        data.WriteToFile(tempFile, false);
                        var sdfObj = spec.GetSDFObj();

                        var nameInEntry = GetEntryNameForFileSpec(spec);

                        var description = sdfObj.FindObj("Desc");
                        string descriptionValue = null;
                        if (description != null)
                            descriptionValue = description.GetAsPDFText();

                        // Description is null when the spec has no Desc entry. Name is null when
                        // it has neither UF nor F.
                        return new PdfAttachmentInformation { Data = File.ReadAllBytes(tempFile), Name = nameInEntry, Description = descriptionValue };
                    }
                    finally
                    {
                        if (File.Exists(tempFile))
                            File.Delete(tempFile);
                    }
                }
                else
                    return null;
            }
        }
    }

    /// <summary>
    /// Plain holder for one extracted attachment. Its properties are set without any checks.
    /// </summary>
    public class PdfAttachmentInformation
    {
        private string name;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private byte[] data;

        public byte[] Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        private string description;

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
    }


}

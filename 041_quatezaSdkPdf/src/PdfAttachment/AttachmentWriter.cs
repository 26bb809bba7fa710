using pdftron.PDF;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using pdftron.PDF.Annots;
using quateza.Sdk.Utilities.Types;
using Popup = pdftron.PDF.Annots.Popup;
using System.IO;

namespace quateza.Sdk.Pdf.PdfAttachment
{
    /// <summary>
    /// Static helpers that write attachments into a PDFDoc and read them back, both as file
    /// attachment annotations on pages and as entries in the EmbeddedFiles name tree.
    /// </summary>
    public static class AttachmentWriter
    {

        /// <summary>
        /// Adds an attachment with a visual element (an image) on a specified page. The visual element with an attachment
        /// can not be moved in the document after this was added.
        /// <para>NOTE: if <paramref name="iconName"/> is <b>null</b> or empty and <paramref name="imageData"/> is not <b>null</b>, the visual element will be the <paramref name="imageData"/>. Otherwise the visual element will be determined by the iconName</para>
        /// <para>NOTE 2: This method doesn't work when adding the attachment to a signed document(or A certified document). The <paramref name="attachmentData"/> will be semi-successfully added into the document, but the attachment can't be accessed.</para>
        /// </summary>
        /// <param name="pageNumber">The page # the attachment will be on</param>
        /// <param name="imageData">Bitmap of visual element, if <paramref name="iconName"/> is empty or <see langword="null"/> this image will be set as an appearance of the annotation otherwise the icon represents the annotation</param>
        /// <param name="attachmentFilename">The filename this attachment will have when viewed in a PDF document</param>
        /// <param name="attachmentDescription">A description of the binary data</param>
        /// <param name="attachmentData">The binary data to be attached</param>
        public static void AddAttachmentWithVisualElement(PDFDoc pdfDocument, int pageNumber, byte[] imageData, String iconName, PointD imageLowerLeftInPoints,
            PointD imageUpperRightInPoints, String attachmentFilename, String attachmentDescription, byte[] attachmentData, bool pdfaCompliant, DateTime? creationDateInUtc = null)
        {

            if(pdfDocument == null)
            {
                throw new ArgumentNullException(nameof(pdfDocument));
            }
            if(string.IsNullOrEmpty(attachmentFilename))
            {
                throw new ArgumentNullException(nameof(attachmentFilename));
            }

            // if there is no image, but also no icon set the default icon
            if (imageData == null && string.IsNullOrEmpty(iconName))
            {
                // From here on iconName is never empty when imageData is null, so the annotation
                // always has something to draw.
                iconName = FileAttachment.e_PushPin;
            }

            // Empty data is rejected just like null, so every attachment written holds at least
            // one byte.
            if (attachmentData == null || attachmentData.Length == 0)
            {
                throw new ArgumentNullException(nameof(attachmentData));
            }

            FileAttachment fileAttachmentAnnot = null;
            // The file spec is built from a path, so the bytes go through a randomly named temp
            // file that the finally block removes.
            string tempFilePath = GetTemporaryFilePath();
            try
            {
                File.WriteAllBytes(tempFilePath, attachmentData);
                Page page = pdfDocument.GetPage(pageNumber);

                using (var bound = new Rect(imageLowerLeftInPoints.X, imageLowerLeftInPoints.Y, imageUpperRightInPoints.X, imageUpperRightInPoints.Y))
                using ( var rotationRect = PdfNetUtils.GetRotationRect(page, bound))
                {
                    // uses a symbol or appearance if possible
                    fileAttachmentAnnot = string.IsNullOrEmpty(iconName) ? FileAttachment.Create(pdfDocument.GetSDFDoc(), rotationRect, tempFilePath) : FileAttachment.Create(pdfDocument.GetSDFDoc(), rotationRect, tempFilePath, iconName);
                }
                
                // One timestamp feeds both the file spec params and the annotation dates, so the
                // two always match.
                if(!creationDateInUtc.HasValue)
                {
                    creationDateInUtc = DateTime.UtcNow;
                }

                // Overwrites UF and F with the caller's filename, replacing the random temp file
                // name.
                SetAttachmentProperties(fileAttachmentAnnot.GetFileSpec(), new FileInfo(tempFilePath), attachmentFilename, attachmentDescription, attachmentData.Length, creationDateInUtc.Value);

                // PDFAC-429: the attachment description is set as the annotation description
                fileAttachmentAnnot.GetSDFObj().PutString(Annot.e_Contents, attachmentDescription == null ? string.Empty : attachmentDescription);

                // begin writing of attachment
                fileAttachmentAnnot.SetFlag(pdftron.PDF.Annot.Flag.e_read_only, true);
                // Read-only plus locked flags stop viewers from moving, deleting or editing the
                // annotation, which is why the element cannot be moved afterwards.
                fileAttachmentAnnot.SetFlag(pdftron.PDF.Annot.Flag.e_locked, true);
                fileAttachmentAnnot.SetFlag(pdftron.PDF.Annot.Flag.e_locked_contents, true);

                // set additional values to 'Annots' dictionary
                fileAttachmentAnnot.GetSDFObj().PutString(PdfNetUtils.AnnotAttachmentIdKey, Guid.NewGuid().ToString());

                // set a dummy popup
                using (var popupRect = new Rect(0, 0, 0, 0))
                using (var popup = Popup.Create(pdfDocument, popupRect))
                {
                    // A zero-size rectangle gives the annotation a popup that never takes space on
                    // the page.
                    fileAttachmentAnnot.SetPopup(popup);
                }


                // write creation dates
                PdfNetUtils.AddCreationAndModifiedDate(fileAttachmentAnnot.GetSDFObj(), creationDateInUtc);

                // Builds the icon appearance first; when an image is given, SetAppearance below
                // replaces it, so this call must stay before that block.
                fileAttachmentAnnot.RefreshAppearance();

                // an image to display script determined not to be empty.
                if (imageData != null)
                {
                    // add rotated image as annotation appearance (only the appearance will be rotated, while the date will not)
                    double targetImageWidth = imageUpperRightInPoints.X - imageLowerLeftInPoints.X;
                    // Sizes assume the upper-right point lies above and right of the lower-left
                    // one, e.g. corners (100,200) and (250,260) give 150 x 60 points.
                    double targetImageHeight = imageUpperRightInPoints.Y - imageLowerLeftInPoints.Y;
                    using (Obj appearanceStream = PdfNetUtils.CreateImageAppearance(pdfDocument, page.GetRotation(), imageData, pdfaCompliant, false, targetImageWidth, targetImageHeight, null, 0, 0, 1, 1))
                    {
                        fileAttachmentAnnot.SetAppearance(appearanceStream);
                    }
                }

                // Pushed only after every property and the appearance are set; an exception before
                // this adds nothing to the page's annotation list.
                page.AnnotPushBack(fileAttachmentAnnot);
            }
            finally
             {
                // Cleanup errors are swallowed so they never hide an exception from the try block
                // or fail a write that succeeded.
                try
                {
                    // Always try to remove temp file
                    if (File.Exists(tempFilePath))
                    {
                        File.Delete(tempFilePath);
                    }
                }
                catch
                {
                    // ignored
                }

                // Runs on every path, including when Create threw and the variable is still null.
                fileAttachmentAnnot?.Dispose();
            }
        }

        /// <summary>Adds a link annotation that links to an attachment.
        /// <para>NOTE: This function does not work, if the PDF is <u>attested or certified</u>, see also the API documentation</para></summary>
        /// <exception cref="ArgumentException">If there is no attachment with provided filename</exception>
        public static void AddLinkToAttachment(PDFDoc pdfDocument, Int32 pageNumber, PointD imageLowerLeftInPoints, PointD imageUpperRightInPoints, String attachmentFilename)
        {
            if(pdfDocument == null)
            {
                throw new ArgumentNullException(nameof(pdfDocument));
            }
            if(string.IsNullOrEmpty(attachmentFilename))
            {
                throw new ArgumentNullException(nameof(attachmentFilename));
            }

            // Kept outside the try so every spec returned by the search is disposed, not only the
            // one used for the link.
            List<IFileSpec> fileSpecs = null;
            try
            {
                // get page
                Page page = pdfDocument.GetPage(pageNumber);

                // Find fileSpec
                List<IFileSpec> allAttachmentFileSpecs = GetAllAttachmentsFileSpecs(pdfDocument, attachmentFilename);
                // With several attachments of the same name the first wins: page annotations in
                // page order come before EmbeddedFiles entries.
                IFileSpec targetWrapper = (fileSpecs = allAttachmentFileSpecs)?.FirstOrDefault();

                if (targetWrapper == null)
                {
                    throw new ArgumentException("Could not find an attachment with provided filename '" + attachmentFilename + "'");
                }

                // create action
                FileSpec targetFileSpec = targetWrapper.FileSpec;
                // A GoToR action that points at the attachment's file spec; its destination
                // entries are adjusted below.
                pdftron.PDF.Action action = pdftron.PDF.Action.CreateGotoRemote(targetFileSpec, 0, true);
                pdftron.SDF.Obj actionRef = action.GetSDFObj();

                // Adobe destinations are "/D [ <page number> <viewstyle> ... ]
                // Page numbers start at 0 (n-1)
                actionRef.PutName(pdftron.PDF.Action.e_Dest, "Fit");

                //Delete the B value from the GoToR action. In that case, reader will ignore it.
                actionRef.Erase("B");

                // set destination (D entry)
                var destination = actionRef.PutDict("B");

                // from gotoR object
                if (targetWrapper is FileSpecFromAnnot fileSpecFromAnnot)
                {
                    // PageNumber in Adobe is base zero, in pdf.net is base 1
                    destination.PutNumber("Page", fileSpecFromAnnot.PageNumber - 1);
                    // Zero-based position in the page's annotation array at search time; inserting
                    // or removing earlier annotations on that page shifts it.
                    destination.PutNumber("Annot", fileSpecFromAnnot.AnnotationIndex);
                }
                // from attachments entry
                else if (targetWrapper is FileSpecFromNamesDictionary fileSpecFromNamesDictionary)
                {
                    // Name tree attachments are addressed by their key, which AddAttachment sets
                    // to a GUID string.
                    destination.PutString(Annot.e_Contents, fileSpecFromNamesDictionary.Id);
                }
                destination.PutName("Type", "FitH");

                // Link annotation echoing file spec
                Link link;
                using (Rect sourceBounds = new Rect(imageLowerLeftInPoints.X, imageLowerLeftInPoints.Y, imageUpperRightInPoints.X, imageUpperRightInPoints.Y))
                using (Rect bounds = PdfNetUtils.GetRotationRect(page, sourceBounds))
                {
                    link = Link.Create(pdfDocument.GetSDFDoc(), bounds, action);
                    // Width 0 keeps the clickable area borderless.
                    link.SetBorderStyle(new pdftron.PDF.Annot.BorderStyle(pdftron.PDF.Annot.BorderStyle.Style.e_solid, 0));
                }
                
                page.AnnotPushBack(link);
            }
            finally
            {
                if (fileSpecs != null)
                {
                    foreach (IFileSpec fileSpec in fileSpecs)
                    {
                        // This includes the spec the action was built from, so it must not be used
                        // after this method returns.
                        fileSpec.FileSpec.Dispose();
                    }  
                }
            }

        }

        private static string GetTemporaryFilePath()
        {
            // GetRandomFileName creates no file; the file exists only once WriteAllBytes writes
            // it.
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        /// <param name="file">The file whose information to use (e.g. when handling fallback names)</param>
        /// <param name="fileName">The name the attachment should have in the Adobe Acrobat GUI</param>
        /// <param name="description">description shown in the Adobe Acrobat GUI</param>
        /// <param name="size">THe size in bytes</param>
        /// <param name="creationTime">What creationm time should be used for the attachment</param>
        private static void SetAttachmentProperties(FileSpec fileSpec, FileInfo file, String fileName, String description, int size, DateTime creationTime)
        {
            // A null description leaves any existing Desc entry untouched.
            if (description != null)
            {
                fileSpec.SetDesc(description);
            }

            Obj specObject = fileSpec.GetSDFObj();
            // GetFileName reads UF first and falls back to F, so both are set to the same name.
            specObject.PutText("UF", fileName);

            // F gets the temp directory joined with the name, e.g. /tmp and "report.xml" give
            // "/tmp/report.xml".
            string fullFilePath = Path.Combine(file.DirectoryName, fileName);
            specObject.PutString("F", PdfSignature.SignatureHandlingBase.Encoding.GetBytes(fullFilePath));

            Obj paramObj = specObject.FindObj("EF");

            // When EF or its F stream is missing, size and dates are skipped without error.
            Obj embeddedFileSpecObj = paramObj?.FindObj("F")?.PutDict("Params");

            if (embeddedFileSpecObj != null)
            {
                embeddedFileSpecObj.PutNumber("Size", size);
                // Creation and modification dates share one formatted value.
                string time = PdfNetUtils.FormatDateTimeForPdf(creationTime);
                embeddedFileSpecObj.PutString("CreationDate", time);
                embeddedFileSpecObj.PutString("ModDate", time);

            }
        }

        /// <summary>
        /// Stores the data only in the EmbeddedFiles name tree, with nothing on any page. Throws
        /// for a null document, a null or empty filename, or null or empty data.
        /// </summary>
        public static void AddAttachment(pdftron.PDF.PDFDoc pdfDocument, string attachmentFilename, string description, byte[] data)
        {

            if (pdfDocument == null)
            {
                throw new ArgumentNullException(nameof(pdfDocument));
            }
            if (string.IsNullOrEmpty(attachmentFilename))
            {
                throw new ArgumentNullException(nameof(attachmentFilename));
            }

            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data));
            }

            string tempFilePath = GetTemporaryFilePath();
            try
            {
                File.WriteAllBytes(tempFilePath, data);
                // The third argument embeds the bytes into the document, so deleting the temp file
                // afterwards is fine.
                using (FileSpec attachment = pdftron.PDF.FileSpec.Create(pdfDocument, tempFilePath, true))
                {
                    SetAttachmentProperties(attachment, new FileInfo(tempFilePath), attachmentFilename, description, data.Length, DateTime.UtcNow);


                    NameTree names = NameTree.Find(pdfDocument, "EmbeddedFiles");
                    try
                    {
                        if (names == null || !names.IsValid())
                        {
                            // Created only when the document has no valid EmbeddedFiles tree yet.
                            names = (NameTree.Create(pdfDocument, "EmbeddedFiles"));
                        }

                        // The key is a fresh GUID, so adding the same filename twice keeps both
                        // entries; it later becomes FileSpecFromNamesDictionary.Id.
                        names.Put(Encoding.UTF8.GetBytes(Guid.NewGuid().ToString()), attachment.GetSDFObj());
                    }
                    finally
                    {
                        names?.Dispose();
                    }
                }
            }
            finally
            {
                try
                {
                    // Always try to remove temp file
                    if (File.Exists(tempFilePath))
                    {
                        File.Delete(tempFilePath);
                    }
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// One entry per attachment found on pages and in the name tree; a spec without file data
        /// adds a null entry.
        /// </summary>
        internal static List<PdfAttachmentInformation> GetAttachmentInformation(PDFDoc pdfDocument)
        {
            PdfAttachmentInformation pdfAttachmentInformation;
            List<PdfAttachmentInformation> attachmentInformations = new List<PdfAttachmentInformation>();
            foreach (IFileSpec fileSpec in GetAllAttachmentsFileSpecs(pdfDocument))
            {
                // Each spec is disposed as soon as its data has been copied out.
                using (FileSpec attachmentFileSpec = fileSpec.FileSpec)
                {
                    pdfAttachmentInformation = GetPdfAttachmentInformation(attachmentFileSpec);
                }

                attachmentInformations.Add(pdfAttachmentInformation);
            }

            return attachmentInformations;
        }

        /// <summary>
        /// A null filename returns every attachment; otherwise only specs whose UF, else F, equals
        /// it exactly and case-sensitively. The caller owns and must dispose each returned
        /// FileSpec.
        /// </summary>
        private static List<IFileSpec> GetAllAttachmentsFileSpecs(pdftron.PDF.PDFDoc pdfDocument, string attachmentFilename=null)
        {
            List<IFileSpec> collection = new List<IFileSpec>();

            using (pdftron.PDF.PageIterator pageIterator = pdfDocument.GetPageIterator())
            {
                while (pageIterator.HasNext())
                {
                    pdftron.PDF.Page current = pageIterator.Current();

                    {
                        int numAnnots = current.GetNumAnnots();
                        for (int index = 0; index < numAnnots; ++index)
                        {
                            pdftron.PDF.Annot annot = current.GetAnnot(index);
                            // Invalid annotations and other annotation types are skipped.
                            if (annot.IsValid() && annot.GetType() == pdftron.PDF.Annot.Type.e_FileAttachment)
                            {
                                using (FileAttachment fileAttachment = new FileAttachment(annot))
                                {
                                    FileSpec fileSpec = fileAttachment.GetFileSpec();
                                    if (attachmentFilename == null || string.Equals(attachmentFilename, GetFileName(fileSpec)))
                                    {
                                        // PageNumber is the one-based page index;
                                        // AddLinkToAttachment subtracts one.
                                        collection.Add(new FileSpecFromAnnot
                                        {
                                            FileSpec = (fileSpec),
                                            PageNumber = (current.GetIndex()),
                                            AnnotationIndex = (index)
                                        });
                                    }
                                }
                            }
                        }
                    }
                    // Must run on every pass or the loop never ends.
                    pageIterator.Next();
                }
            }

            using (NameTree nameTree = NameTree.Find(pdfDocument, "EmbeddedFiles"))
            {
                if (nameTree.IsValid())
                {
                    using (DictIterator iterator = nameTree.GetIterator())
                    {
                        while (iterator.HasNext())
                        {
                            FileSpec fileSpec = new FileSpec(iterator.Value());
                            if (attachmentFilename == null || string.Equals(attachmentFilename, GetFileName(fileSpec)))
                            {
                                collection.Add(new FileSpecFromNamesDictionary
                                {
                                    FileSpec = (fileSpec),
                                    Id = (((DictIterator)iterator).Key().GetAsPDFText())
                                });
                            }
                            // Advances whether or not the entry matched.
                            iterator.Next();
                        }
                    }
                }
            }

            return collection;
        }

        private static String GetFileName(FileSpec fileSpec)
        {
            Obj specObject = fileSpec.GetSDFObj();
            // UF wins over F; null when neither entry exists.
            Obj specObject2 = (specObject.FindObj("UF") ?? specObject.FindObj("F"));

            string fileName = null;
            if (specObject2 != null)
            {
                fileName = specObject2.GetAsPDFText();
            }

            return fileName;
        }

        /// <summary>
        /// Returns null when the spec carries no embedded data.
        /// </summary>
        private static PdfAttachmentInformation GetPdfAttachmentInformation(FileSpec fileSpec)
        {
            PdfAttachmentInformation result;
            string tempFileName = null;
            using (pdftron.Filters.Filter fileData = fileSpec.GetFileData())
            {
                if (fileData != null)
                {
                    tempFileName = GetTemporaryFilePath();
                    try
                    {
                        // Passing false overwrites the file instead of appending to it; the data
                        // is then read back as bytes.
                        fileData.WriteToFile(tempFileName, false);
                        Obj sdfObj = fileSpec.GetSDFObj();
                        string fileName = GetFileName(fileSpec);
                        string description = null;
                        Obj obj = sdfObj.FindObj("Desc");
                        if (obj != null)
                        {
                            description = obj.GetAsPDFText();
                        }
                        result = new PdfAttachmentInformation
                        {
                            Data = File.ReadAllBytes(tempFileName),
                            Name = fileName,
                            Description = description
                        };
                    }
                    finally
                    {
                        // Always try to remove temp file
                        if (File.Exists(tempFileName))
                        {
                            File.Delete(tempFileName);
                        }
                    }

                }
                else
                {
                    result = null;
                }
            }

            return result;
        }
    }
}

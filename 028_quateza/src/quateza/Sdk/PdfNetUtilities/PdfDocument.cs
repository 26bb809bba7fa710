using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Security;
using System.Text;
using System.Xml.Serialization;

using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Licensing.Tools;
using quateza.Sdk.PdfNetUtilities.Exceptions;
using quateza.Sdk.PdfNetUtilities.PdfForms;
using quateza.Sdk.PdfNetUtilities.PdfParser;
using quateza.Sdk.PdfNetUtilities.PdfParser.ExceptionCollector;
using quateza.Sdk.PdfNetUtilities.PdfParser.Exceptions;
using quateza.Sdk.PdfNetUtilities.PdfParser.Fields;
using quateza.Sdk.PdfNetUtilities.PdfWatermark;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.ExceptionHandling;
using quateza.Sdk.Utilities.Types;

using pdftron;
using pdftron.Common;
using pdftron.FDF;
using pdftron.PDF;
using pdftron.PDF.PDFA;
using pdftron.SDF;
using pdftron.PDF.Annots;

namespace quateza.Sdk.PdfNetUtilities
{
    /// <summary>
    /// This class wraps a <see cref="pdftron.PDF.PDFDoc"/> object belonging to the PDF.Net (Tron) library and adds
    /// several functions commonly used and required when handling PDF documents like
    /// acquiring the document's number of pages, rendering pages, etc.
    /// </summary>
    public partial class PdfDocument : IDisposable
    {
        #region Private Fields
        private pdftron.PDF.PDFDoc pdfDocument = null;
        private bool useIncrementalSave = false;
        private string originalDocumentPath;
        #endregion

        #region Initialization
        /// <summary>
        /// The static constructor runs once, before the first instance is created. It sets up the
        /// license and font substitutions before any PDFDoc exists.
        /// </summary>
        static PdfDocument()
        {
            InitializePdfNet();
        }

        /// <summary>
        /// Constructs a new <see cref="PdfDocument"/> by providing the raw PDF document bytes.
        /// </summary>
        /// <param name="pdfDocumentRawBytes">
        /// The PDF document contents.
        /// </param>
        /// <param name="pdfDocumentReadPassword">
        /// Optional. If given, the document will be password-protected with the provided password (AES encryption).
        /// </param>
        /// <exception cref="PdfFileIsCorruptException">
        /// Thrown when the supplied PDF file is corrupt.
        /// </exception>
        /// <exception cref="PdfReadPasswordIsRequiredException">
        /// Thrown when the PDF requires a password but this was not supplied.
        /// Exception contains how long to wait until it is allowed to try again.
        /// </exception>
        /// <exception cref="PdfReadPasswordIsInvalidException">
        /// Thrown when the given password is invalid. Exception contains how 
        /// long to wait until it is allowed to try again.
        /// </exception>
        /// <throws>
        /// Throws a <exception cref="CorruptReferenceTableException" /> when the creation of the underlying
        /// <see cref="pdftron.PDF.PDFDoc"/> object fails.
        /// </throws>
        public PdfDocument(ICollection<byte> pdfDocumentRawBytes, SecureString pdfDocumentReadPassword)
            : this(string.Empty)
        {
            // check the input
            if (pdfDocumentRawBytes == null)
            {
                throw new ArgumentNullException("pdfDocumentRawBytes");
            }
            // An empty collection is rejected before any PDFDoc is created. The bytes are copied
            // into a new array for PDFDoc.
            if (pdfDocumentRawBytes.Count <= 0)
            {
                throw new ArgumentException("Input must consist of at least one byte.", "pdfDocumentRawBytes");
            }

            // try to load the document
            this.pdfDocument = new pdftron.PDF.PDFDoc(new List<Byte>(pdfDocumentRawBytes).ToArray(), pdfDocumentRawBytes.Count);
            // If authorization fails, the native PDFDoc is disposed before rethrowing, because the
            // caller never receives the instance and so cannot dispose it.
            try
            {
                // try to initialize the document's encryption handler with the given password
                this.InitializeEncryptionHandler(pdfDocumentReadPassword);
            }
            catch
            {
                // clean up the PDFDoc and pass the exception along
                if (this.pdfDocument != null)
                {
                    this.pdfDocument.Dispose();
                    this.pdfDocument = null;
                }
                // A bare throw keeps the original exception type, such as
                // PdfReadPasswordIsRequiredException, and its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Constructs a new <see cref="PdfDocument"/> by providing a <see cref="System.IO.Stream"/> that can be read
        /// (the raw PDF document bytes - but not at once).
        /// </summary>
        /// <param name="pdfDocumentStream">
        /// A <see cref="System.IO.Stream"/> of PDF document contents.
        /// </param>
        /// <param name="pdfDocumentReadPassword">
        /// Optional. If given, the document will be password-protected with the provided password (AES encryption).
        /// </param>
        /// <exception cref="PdfFileIsCorruptException">
        /// Thrown when the supplied PDF file is corrupt.
        /// </exception>
        /// <exception cref="PdfReadPasswordIsRequiredException">
        /// Thrown when the PDF requires a password but this was not supplied.
        /// Exception contains how long to wait until it is allowed to try again.
        /// </exception>
        /// <exception cref="PdfReadPasswordIsInvalidException">
        /// Thrown when the given password is invalid. Exception contains how 
        /// long to wait until it is allowed to try again.
        /// </exception>
        /// <throws>
        /// Throws a <exception cref="CorruptReferenceTableException" /> when the creation of the underlying
        /// <see cref="pdftron.PDF.PDFDoc"/> object fails.
        /// </throws>
        public PdfDocument(Stream pdfDocumentStream, SecureString pdfDocumentReadPassword)
            : this(string.Empty)
        {
            // check the input
            if (pdfDocumentStream == null)
            {
                throw new ArgumentNullException("pdfDocumentStream");
            }

            // try to load the document
            this.pdfDocument = new pdftron.PDF.PDFDoc(pdfDocumentStream);
            try
            {
                // try to initialize the document's encryption handler with the given password
                this.InitializeEncryptionHandler(pdfDocumentReadPassword);
            }
            catch
            {
                // clean up the PDFDoc and pass the exception along
                if (this.pdfDocument != null)
                {
                    this.pdfDocument.Dispose();
                    this.pdfDocument = null;
                }
                throw;
            }
        }

        /// <summary>
        /// Constructs a new <see cref="PdfDocument"/> by providing the PDF document's file name.
        /// Saving to the original location is supported through <see cref="SaveAndReadToOriginalFilePath"/>.
        /// </summary>
        /// <param name="pdfDocumentFilename">
        /// The PDF document's file name.
        /// </param>
        /// <param name="pdfDocumentReadPassword">
        /// Optional. If given, the document will be password-protected with the provided password (AES encryption).
        /// </param>
        /// <param name="useIncrementalSave">
        /// If true, incremental save is used when saving the document (default is false for higher performance).
        /// Incremental save means that
        /// the document will not change in structure as after calling FDFMerge() but it will be larger since
        /// the changes made will be appended at the end of the PDF.
        /// </param>
        /// <exception cref="PdfFileIsCorruptException">
        /// Thrown when the supplied PDF file is corrupt.
        /// </exception>
        /// <exception cref="PdfReadPasswordIsRequiredException">
        /// Thrown when the PDF requires a password but this was not supplied.
        /// Exception contains how long to wait until it is allowed to try again.
        /// </exception>
        /// <exception cref="PdfReadPasswordIsInvalidException">
        /// Thrown when the given password is invalid. Exception contains how 
        /// long to wait until it is allowed to try again.
        /// </exception>
        /// <throws>
        /// Throws a <exception cref="CorruptReferenceTableException" /> when the creation of the underlying
        /// <see cref="pdftron.PDF.PDFDoc"/> object fails.
        /// </throws>
        public PdfDocument(string pdfDocumentFilename, SecureString pdfDocumentReadPassword, bool useIncrementalSave)
            : this(pdfDocumentFilename)
        {
            // A null or empty file name is rejected before PDFNet is asked to open it.
            if (String.IsNullOrEmpty(pdfDocumentFilename))
            {
                throw new ArgumentNullException("pdfDocumentFilename");
            }

            // try to load the document
            this.pdfDocument = new pdftron.PDF.PDFDoc(pdfDocumentFilename);
            // This value is used by every later Save until UseIncrementalSave changes it.
            this.useIncrementalSave = useIncrementalSave;

            try
            {
                // try to initialize the document's encryption handler with the given password
                this.InitializeEncryptionHandler(pdfDocumentReadPassword);
            }
            catch
            {
                // clean up the PDFDoc and pass the exception along
                if (this.pdfDocument != null)
                {
                    this.pdfDocument.Dispose();
                    this.pdfDocument = null;
                }
                throw;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if incremental save is to be used.
        /// Incremental save means that
        /// the document will not change in structure as after calling FDFMerge() but it will be larger since
        /// the changes made will be appended at the end of the PDF.
        /// </summary>
        public bool UseIncrementalSave
        {
            get { return this.useIncrementalSave; }
            set { this.useIncrementalSave = value; }
        }

        private string OriginalDocumentPath
        {
            get { return this.originalDocumentPath; }
        }

        private void SetOriginalDocumentPathOnlyOnce(string filePath)
        {
            this.originalDocumentPath = filePath;
        }

        /// <summary>
        /// This disposes the managed object as well as the underlying PDF document.
        /// </summary>
        public void Dispose()
        {
            // The field is set to null after disposing, so a second Dispose does nothing.
            if (this.pdfDocument != null)
            {
                this.pdfDocument.Dispose();
                this.pdfDocument = null;
            }
        }

        #region PdfNet Helper Functions
        private static void InitializePdfNet()
        {
            ThirdPartyLicenses.InitPdfNet();

            System.Diagnostics.Trace.WriteLine(string.Format("Tron version: {0}", 
                System.Reflection.Assembly.GetAssembly(typeof(PDFNet)).FullName));
            
            // those fonts are only coming with MacOSX and were not replaced
            AddFontSubstIfExisting("Courier New", "/Library/Fonts/Courier New.ttf");
            AddFontSubstIfExisting("Arial", "/Library/Fonts/Arial.ttf");
            AddFontSubstIfExisting("Verdana", "/Library/Fonts/Verdana.ttf");
            AddFontSubstIfExisting("Tahoma", "/Library/Fonts/Tahoma.ttf");
            AddFontSubstIfExisting("Times New Roman", "/Library/Fonts/Times New Roman.ttf");
            AddFontSubstIfExisting("Helvetica", "/Library/Fonts/Helvetica.ttc");
            AddFontSubstIfExisting("Helvetica Neue", "/Library/Fonts/Helvetica Neue.ttc");
            AddFontSubstIfExisting("Geneva", "/Library/Fonts/Geneva.ttf");
            AddFontSubstIfExisting("Futura", "/Library/Fonts/Futura.ttf");
            AddFontSubstIfExisting("Courier", "/Library/Fonts/Courier.ttc");
            AddFontSubstIfExisting("Georgia", "/Library/Fonts/Georgia.ttf");

            // those by pdftron are included in the installation and needs to be replaced by 
            // the more specific/overriding entries
            AddFontSubstIfExisting("Arial Unicode", "/System/Library/Fonts/ArialUnicode.ttf");
            // These are registered after the /Library/Fonts entries. The comment above relies on
            // this order to let them override the entries from the installation.
            AddFontSubstIfExisting("Wingdings", "/System/Library/Fonts/Wingdings.ttc");
        }

        private static void AddFontSubstIfExisting(string fontName, string fontPath)
        {
            // A missing font file is only traced and skipped, so on systems without these paths no
            // substitution is registered.
            if (!File.Exists(fontPath))
            {
                System.Diagnostics.Trace.WriteLine(string.Format("Font \"{0}\" not existing.", fontPath));
                return;
            } 

            PDFNet.AddFontSubst(fontName, fontPath);

        }

        /// <summary>
        /// Gets the page with the given number.
        /// </summary>
        /// <param name="pageNumber">
        /// The number of the requested page.
        /// </param>
        /// <exception cref="PdfPageDoesNotExistException">
        /// Thrown when the page does not exist.
        /// </exception>
        private Page FetchPage(uint pageNumber)
        {
            // Values above int.MaxValue are rejected before the cast. Otherwise, for example,
            // 3,000,000,000 would wrap to a negative page number.
            if (pageNumber > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException("pageNumber");
            }

            Page page = this.pdfDocument.GetPage((int)pageNumber);
            if (page == null)
            {
                throw new PdfPageDoesNotExistException(new object[] { pageNumber });
            }
            return page;
        }

        /// <summary>
        /// Initializes the standard security handler of the document with the given password.
        /// </summary>
        /// <param name="pdfDocumentReadPassword">
        /// The password, may be null.
        /// </param>
        private void InitializeEncryptionHandler(SecureString pdfDocumentReadPassword)
        {
            if (pdfDocumentReadPassword == null)
            {
                // Without a password, the empty password is tried. This opens unencrypted
                // documents and documents with an empty user password; all others need a password.
                if (!this.pdfDocument.InitStdSecurityHandler(string.Empty))
                {
                    throw new PdfReadPasswordIsRequiredException();
                }
            }
            else
            {
                // The secret is copied into a BSTR only for the duration of the call. ZeroFreeBSTR
                // in the finally block wipes and frees it even if InitStdSecurityHandler throws.
                IntPtr passwordPointer = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(pdfDocumentReadPassword);
                bool authorized;
                try
                {
                    authorized = this.pdfDocument.InitStdSecurityHandler(
                        System.Runtime.InteropServices.Marshal.PtrToStringBSTR(passwordPointer));
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(passwordPointer);
                }

                if (!authorized)
                {
                    // An empty SecureString that fails counts as "password required", not as
                    // "password invalid".
                    if (pdfDocumentReadPassword.Length <= 0)
                    {
                        throw new PdfReadPasswordIsRequiredException();
                    }
                    throw new PdfReadPasswordIsInvalidException();
                }
            }
        }

        /// <summary>
        /// Saves the document to the file it was loaded from and returns the saved contents.
        /// </summary>
        /// <returns>
        /// The bytes of the saved PDF document.
        /// </returns>
        public byte[] SaveAndReadToOriginalFilePath()
        {
            if (string.IsNullOrEmpty(this.OriginalDocumentPath))
            {
                throw new ApplicationException("The document was not loaded from a file.");
            }

            // The file is read back after saving, so the bytes returned are exactly what was
            // written, including any watermark.
            this.Save(this.OriginalDocumentPath);
            return File.ReadAllBytes(this.OriginalDocumentPath);
        }

        private void AddUnlicensedWatermarkIfNecessary()
        {
            // The watermark is placed 10 points from the page origin in absolute positioning, as a
            // background at half the page size and full opacity. The bitmap is disposed once it
            // has been added.
            if (!SdkLicense.IsLicensed(LicensedComponent.ClientSdk))
            {
                using (Bitmap watermarkImage = SdkResources.GetImage("UnlicensedWatermark"))
                {
                    PdfWatermarker watermarker = new PdfWatermarker(this.pdfDocument);
                    PdfWatermarkConfiguration configuration = new PdfWatermarkConfiguration();
                    configuration.Positioning = PdfWatermarkPosition.Absolute;
                    configuration.XInPoints = 10d;
                    configuration.YInPoints = 10d;
                    configuration.IsBackground = true;
                    configuration.SizeRelativeToPageSize = 0.5f;
                    configuration.Opacity = 1f;
                    watermarker.AddImageWatermarkToPdf(configuration, watermarkImage);
                }
            }
        }

        /// <summary>
        /// Adds an image watermark to the document.
        /// </summary>
        public void AddImageWatermarkToPdf(PdfWatermarkConfiguration configuration, Bitmap image)
        {
            PdfWatermarker watermarker = new PdfWatermarker(this.pdfDocument);
            watermarker.AddImageWatermarkToPdf(configuration, image);
        }

        /// <summary>
        /// Adds a text watermark to the document.
        /// </summary>
        public void AddTextWatermarkToPdf(PdfWatermarkConfiguration configuration, string watermarkText, string fontName,
            float textRotation, Color textColor, bool isBold, bool isItalic, bool isFontEmbedding)
        {
            PdfWatermarker watermarker = new PdfWatermarker(this.pdfDocument);
            watermarker.AddTextWatermarkToPdf(configuration, watermarkText, fontName, textRotation, textColor, isBold, isItalic, isFontEmbedding);
        }

        /// <summary>
        /// Saves the document to the given file.
        /// </summary>
        /// <param name="filename">
        /// The target file name.
        /// </param>
        public void Save(string filename)
        {
            // The watermark is written into the document itself before saving, so it also stays in
            // the in-memory document afterwards.
            this.AddUnlicensedWatermarkIfNecessary();
            // Incremental save appends the changes and leaves the earlier bytes unchanged. This
            // matters for byte ranges covered by existing digital signatures. Otherwise the file
            // is rewritten without unused objects and linearized.
            this.pdfDocument.Save(filename, this.useIncrementalSave
                ? SDFDoc.SaveOptions.e_incremental
                : SDFDoc.SaveOptions.e_remove_unused | SDFDoc.SaveOptions.e_linearized);
        }

        /// <summary>
        /// Saves the document to a new <see cref="MemoryStream"/>.
        /// </summary>
        /// <returns>
        /// A stream containing the saved document.
        /// </returns>
        public MemoryStream Save()
        {
            // The caller owns the returned MemoryStream and must dispose it.
            this.AddUnlicensedWatermarkIfNecessary();
            MemoryStream stream = new MemoryStream();
            this.pdfDocument.Save(stream, this.useIncrementalSave
                ? SDFDoc.SaveOptions.e_incremental
                : SDFDoc.SaveOptions.e_remove_unused | SDFDoc.SaveOptions.e_linearized);
            return stream;
        }

        /// <summary>
        /// Checks if the PDF document has been sealed.
        /// </summary>
        /// <returns>True if the document contains a seal, otherwise false.</returns>
        public bool IsSignedWithSeal()
        {
            // Expects a Root entry in the trailer.
            Obj root = this.pdfDocument.GetTrailer().Get("Root").Value();
            DictIterator sealIterator;
            try
            {
                sealIterator = root.Get("Seal");
            }
            catch
            {
                // If looking up Seal throws, the document is treated as unsealed.
                return false;
            }
            // Seal counts only if it is non-empty. An empty Seal object counts as no seal.
            return sealIterator.Value().Size() > 0;
        }

        /// <summary>
        /// Renders a page contained in this PDF document to a <see cref="System.Drawing.Bitmap"/> with the specified
        /// resolution.
        /// </summary>
        /// <param name="pageNumber">
        /// The page number rendered to a <see cref="System.Drawing.Bitmap"/>.
        /// </param>
        /// <param name="dpi">
        /// The resolution of the resulting image in dots per inch.
        /// </param>
        /// <param name="drawAnnotations">
        /// A flag indicating whether the resulting image should contain PDF annotations
        /// (<see cref="pdftron.PDF.Annot"/> objects).
        /// </param>
        /// <exception cref="pdftron.Common.PDFNetException">
        /// Thrown when the underlying PDF library function returns an error.
        /// </exception>
        /// <exception cref="PdfPageDoesNotExistException">
        /// Thrown when the document to be rendered does not exist.
        /// </exception>
        /// <exception cref="PdfRenderPageException">
        /// Thrown when the page could not be rendered.
        /// </exception>
        /// <returns>
        /// A <see cref="System.Drawing.Bitmap"/> showing the image data of the specified page number.
        /// </returns>
        public Bitmap RenderPage(uint pageNumber, int dpi, bool drawAnnotations)
        {            
            return RenderPageInternal(pageNumber, dpi, drawAnnotations, null);
        }

        /// <summary>
        /// Renders a page contained in this PDF document to a <see cref="System.Drawing.Bitmap"/> with the specified
        /// target size.
        /// </summary>
        /// <param name="pageNumber">
        /// The page number rendered to a <see cref="System.Drawing.Bitmap"/>.
        /// </param>
        /// <param name="outputSizeInPixel">
        /// The target size of the resulting image in pixels.
        /// </param>
        /// <param name="drawAnnotations">
        /// A flag indicating whether the resulting image should contain PDF annotations
        /// (<see cref="pdftron.PDF.Annot"/> objects).
        /// </param>
        /// <exception cref="pdftron.Common.PDFNetException">
        /// Thrown when the underlying PDF library function returns an error.
        /// </exception>
        /// <exception cref="PdfPageDoesNotExistException">
        /// Thrown when the document to be rendered does not exist.
        /// </exception>
        /// <exception cref="PdfRenderPageException">
        /// Thrown when the page could not be rendered.
        /// </exception>
        /// <returns>
        /// A <see cref="System.Drawing.Bitmap"/> showing the image data of the specified page number.
        /// </returns>
        public Bitmap RenderPage(uint pageNumber, Size outputSizeInPixel, bool drawAnnotations)
        {
            return RenderPageInternal(pageNumber, 0, drawAnnotations, outputSizeInPixel);
        }

        private Bitmap RenderPageInternal(uint pageNumber, int dpi, bool drawAnnotations, Size? outputSizeInPixel)
        {
            Bitmap image;
            // Numbers above the page count are rejected here. FetchPage checks whether the page
            // exists for the others.
            if (pageNumber > this.pdfDocument.GetPageCount())
            {
                throw new PdfPageDoesNotExistException();
            }

            // get the page and compute the size of the drawing result
            Page page = this.FetchPage(pageNumber);
            using (PDFDraw drawingSurface = new pdftron.PDF.PDFDraw())
            {
                Size? absoluteSize = null;

                // With a target size the DPI is ignored. This is why the size overload passes 0
                // for it.
                if (outputSizeInPixel.HasValue)
                {
                    absoluteSize = ComputeExpectedSizeInPixelFromSizeInPixel(drawingSurface, outputSizeInPixel.Value, new SizeD(page.GetPageWidth(), page.GetPageHeight()));
                }
                else
                {
                    drawingSurface.SetDPI(dpi);
                }

                drawingSurface.SetDrawAnnotations(drawAnnotations);

                image = drawingSurface.GetBitmap(page);

                if (absoluteSize != null)
                {
                    // The requested size wins over whatever GetBitmap returned, so the result is
                    // exactly absoluteSize.
                    image = RescaleRenderedBitmapIfNecessary(image, absoluteSize.Value.Width, absoluteSize.Value.Height);
                }
            }

            // The unlicensed text is drawn after rescaling, so it is sized for the final image.
            if (SdkLicense.IsLicensed(LicensedComponent.ClientSdk) == false)
            {
                UnlicensedWatermarkRenderer.RenderUnlicensedText(image, Color.Red);
            }

            return image;
        }

        /// <summary>
        /// Resizes the rendered bitmap to the requested format size. The original bitmap is
        /// disposed when a new one is made, so callers must use only the returned instance.
        /// </summary>
        private Bitmap RescaleRenderedBitmapIfNecessary(Bitmap image,
            double formatWidth, double formatHeight)
        {
            // determine the integer part of the floating point format sizes
            double formatWidthIntegerPart = Math.Truncate(formatWidth);
            double formatHeightIntegerPart = Math.Truncate(formatHeight);

            // set the default new width/height to the (integer) width/height
            // of the image
            int newWidth = image.Width;
            int newHeight = image.Height;

            // check if the differences/rounding errors are probably caused
            // by rounding issues and set the calculated width/height of the 
            // PDF page to the actual size without rounding error (as long as the
            // miscalculated differences don't fall below one pixel, but that's the
            // problem I want to avoid here)
            // epsilon (smalles double) is added to avoid conflicts in some cases
            if (Math.Abs(formatWidthIntegerPart - formatWidth) < Double.Epsilon)
            {
                // The check passes only when the format size is a whole number. Sizes that come
                // from Size values always are, so for them the bitmap is forced to exactly that
                // size. For example, a 596 px wide render with a format width of 595 becomes 595
                // px. A fractional format width such as 595.3 leaves the width as rendered.
                newWidth = (int)(formatWidthIntegerPart);
            }
            if (Math.Abs(formatHeightIntegerPart - formatHeight) < Double.Epsilon)
            {
                newHeight = (int)(formatHeightIntegerPart);
            }
            
            // A new bitmap is drawn only when a dimension actually differs. It keeps the source
            // DPI metadata so that later point conversions of the image stay consistent.
            if (image.Width != newWidth || image.Height != newHeight)
            {
                Bitmap newImage = new Bitmap(newWidth, newHeight);
                newImage.SetResolution(
                    image.HorizontalResolution, image.VerticalResolution);
                using (Graphics g = Graphics.FromImage(newImage))
                {
                    g.DrawImage(image, 0, 0, newImage.Width, newImage.Height);
                }
                image.Dispose();
                image = newImage;
            }
            return image;
        }

        /// <summary>
        /// Computes the size of the result image.
        /// Logic: use the expected X width / Y height, only scale where zero is defined.
        /// In that cases take the width / heigth ratio of the PDF page to get thie second unset value.
        /// </summary>
        /// <param name="outputSizeInPixel">
        /// Width and height of the expected output. If width is &lt; 1 then the width is computed from the height regarding the 
        /// width/height ratio of the PDF page.
        /// </param>
        private Size ComputeExpectedSizeInPixelFromSizeInPixel(PDFDraw drawingSurface, Size outputSizeInPixel, SizeD pdfPageSize)
        {
            int expectedImageWidth = outputSizeInPixel.Width;
            int expectedImageHeight = outputSizeInPixel.Height;
            // A dimension below 1 is derived from the other dimension and the page aspect ratio.
            // If both are given, they are used as they stand, even if this distorts the image.
            if (expectedImageWidth < 1)
            {
                // At least one dimension must be 1 or more. Nothing can be derived from two unset
                // values.
                if (expectedImageHeight < 1)
                {
                    throw new PdfRenderPageException("Both width and height cannot be less than one.");
                }

                double aspectRatio = pdfPageSize.Width / pdfPageSize.Height;
                // For example, for a 595 x 842 pt page and a height of 1000, the width is
                // round(1000 * 595 / 842) = round(706.65) = 707.
                expectedImageWidth = (int)Math.Round(expectedImageHeight * aspectRatio);
            }
            else if (expectedImageHeight < 1)
            {
                // For example, for a 595 x 842 pt page and a width of 800, the height is round(800
                // * 842 / 595) = round(1132.1) = 1132.
                double aspectRatio = pdfPageSize.Height / pdfPageSize.Width;
                expectedImageHeight = (int)Math.Round(expectedImageWidth * aspectRatio);
            }

            // tell the drawing surface to render in the expected image size
            drawingSurface.SetImageSize(expectedImageWidth, expectedImageHeight, false);
            return new Size(expectedImageWidth, expectedImageHeight);
        }

        /// <summary>
        /// Renders a area of a page contained in this PDF document to a <see cref="System.Drawing.Bitmap"/>
        /// with the specified resolution.
        /// </summary>
        /// <param name="pageNumber">
        /// The page number rendered to a <see cref="System.Drawing.Bitmap"/>
        /// </param>
        /// <param name="dpi">
        /// The resolution of the resulting image in dots per inch.
        /// </param>
        /// <param name="drawAnnotations">
        /// A flag indicating whether the resulting image should contain PDF annotations (<see cref="pdftron.PDF.Annot"/> objects).
        /// </param>
        /// <param name="areaLocationFromLowerLeftInPoints">
        /// The location of the area to be printed.
        /// </param>
        /// <param name="areaSizeInPoints">
        /// The size of the area to be printed.
        /// </param>
        /// <exception cref="PdfPageDoesNotExistException">
        /// Thrown when the document to be rendered does not exist.
        /// </exception>
        /// <returns>
        /// A <see cref="System.Drawing.Bitmap"/> showing the image data of the specified area of the specified page number.
        /// </returns>
        public Bitmap RenderPageRegion(uint pageNumber, int dpi, bool drawAnnotations, 
            PointD areaLocationFromLowerLeftInPoints, SizeD areaSizeInPoints)
        {
            return this.RenderPageRegion(pageNumber, dpi, drawAnnotations, areaLocationFromLowerLeftInPoints, areaSizeInPoints, null);
        }

        /// <summary>
        /// Renders a area of a page contained in this PDF document to a <see cref="System.Drawing.Bitmap"/>
        /// with the specified size.
        /// </summary>
        /// <param name="pageNumber">
        /// The page number rendered to a <see cref="System.Drawing.Bitmap"/>
        /// </param>
        /// <param name="dpi">
        /// The resolution of the resulting image in dots per inch.
        /// </param>
        /// <param name="drawAnnotations">
        /// A flag indicating whether the resulting image should contain PDF annotations (<see cref="pdftron.PDF.Annot"/> objects).
        /// </param>
        /// <param name="areaLocationFromLowerLeftInPoints">
        /// The location of the area to be printed.
        /// </param>
        /// <param name="areaSizeInPoints">
        /// The size of the area to be printed.
        /// </param>
        /// <param name="size">
        /// The size the rendered image should have, can be null.
        /// </param>
        /// <exception cref="PdfPageDoesNotExistException">
        /// Thrown when the document to be rendered does not exist.
        /// </exception>
        /// <returns>
        /// A <see cref="System.Drawing.Bitmap"/> showing the image data of the specified area of the specified page number.
        /// </returns>
        public Bitmap RenderPageRegion(uint pageNumber, int dpi, bool drawAnnotations,
            PointD areaLocationFromLowerLeftInPoints, SizeD areaSizeInPoints, Size? size)
        {
            if (pageNumber > this.pdfDocument.GetPageCount())
            {
                throw new PdfPageDoesNotExistException();
            }

            Bitmap image;

            Page page = this.FetchPage(pageNumber);
            double pageHeight = page.GetPageHeight();
            double pageWidth = page.GetPageWidth();

            // The area is measured in points from the lower-left corner. Its origin must not be
            // negative, its width and height must be above zero, and it must lie fully within the
            // page width and height. The exact page edge is allowed.
            if (areaLocationFromLowerLeftInPoints.X < 0 || areaLocationFromLowerLeftInPoints.Y < 0
                || areaSizeInPoints.Width <= 0 || areaSizeInPoints.Height <= 0)
            {
                throw new ArgumentException("No area or negative values.");
            }

            if (areaLocationFromLowerLeftInPoints.X + areaSizeInPoints.Width > pageWidth)
            {
                throw new ArgumentException("Area exceeds page on x-axis.");
            }

            if (areaLocationFromLowerLeftInPoints.Y + areaSizeInPoints.Height > pageHeight)
            {
                throw new ArgumentException("Area exceeds page on y-axis.");
            }

            // formatSizeInPixel is DPI times the area size in inches, truncated. For example, at
            // 150 dpi an area 2.5 inches wide gives 375 px, and 1.999 inches gives 299 px rather
            // than 300.
            using (PDFDraw drawingSurface = new pdftron.PDF.PDFDraw())
            {
                // compute the given PDF-size in pixel
                Size formatSizeInPixel = 
                    new Size((int) (dpi * areaSizeInPoints.Width.PdfUnitToInch()),
                        (int) (dpi * areaSizeInPoints.Height.PdfUnitToInch()));

                // Transform the expected size if necessary
                if (size != null)
                {
                    // With a target size the DPI is never set. The rescale below targets this
                    // computed pixel size instead of the DPI-based one.
                    formatSizeInPixel = ComputeExpectedSizeInPixelFromSizeInPixel(drawingSurface, size.Value, areaSizeInPoints);
                }
                else
                {
                    drawingSurface.SetDPI(dpi);
                }

                drawingSurface.SetDrawAnnotations(drawAnnotations);

                PointD opposingPoint = new PointD(areaLocationFromLowerLeftInPoints.X + areaSizeInPoints.Width,
                    areaLocationFromLowerLeftInPoints.Y + areaSizeInPoints.Height);

                // The rect runs from the lower-left corner to the opposite corner. It is
                // transformed into crop box coordinates before it becomes the new crop box.
                Rect drawArea = new pdftron.PDF.Rect(areaLocationFromLowerLeftInPoints.X,
                    areaLocationFromLowerLeftInPoints.Y,
                    opposingPoint.X,
                    opposingPoint.Y);

                // Transform the selection to the pages cropped area
                drawArea = page.TransformPDFRectToCropBox(drawArea);

                // Keep the original box before it is replaced. It is what the finally block writes
                // back, even when rendering or rescaling throws.
                Rect originalCropBox = page.GetCropBox();
                 
                // The crop box is swapped for the requested area only while rendering, and the
                // finally block always restores the saved box. The Page belongs to the document,
                // so if the box were not restored, later renders and any later Save would use the
                // cut-down box.
                try
                {
                    // Set the current crop box to the given area
                    page.SetCropBox(drawArea);

                    // Set the PageBox to the CropBox because the CropBox defines the rendered area it may have changed
                    drawingSurface.SetPageBox(Page.Box.e_crop);

                    // Render the page cut to the given crop box as bitmap
                    image = drawingSurface.GetBitmap(page);

                    // Scale rendered image down if necessary
                    image = RescaleRenderedBitmapIfNecessary(image, formatSizeInPixel.Width, formatSizeInPixel.Height);
                }
                finally
                {
                    // In every case undo the crop box change
                    page.SetCropBox(originalCropBox);
                }
            }

            if (SdkLicense.IsLicensed(LicensedComponent.ClientSdk) == false)
            {
                UnlicensedWatermarkRenderer.RenderUnlicensedText(image, Color.Red);
            }

            return image;
        }

        /// <summary>
        /// Determines if the field name provided exists in the document.
        /// </summary>
        /// <param name="name">
        /// The name of the field that should be checked.
        /// </param>
        /// <exception cref="pdftron.Common.PDFNetException">
        /// Thrown when the underlying PDF library function returns an error.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the provided field name corresponds to an empty string.
        /// </exception>
        /// <returns>
        /// True if a field with the provided name exists in the document, otherwise false.
        /// </returns>
        public bool FieldNameExists(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Field name is empty.", "name");
            }
            return pdfDocument.GetField(name) != null;
        }
        #endregion

        #region Methods that work with fields
        /// <summary>
        /// Adds the signature fields provided for signing to the underlying PDF document.
        /// </summary>
        /// <param name="signatureFields">
        /// An arra of signature field's information to add.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown when a signatureField already exists or one contains invalid page number.
        /// </exception>
        public void AddSignatureFields(SignatureField[] signatureFields)
        {
            foreach (SignatureField signatureField in signatureFields)
            {
                this.AddSignatureField(signatureField);
            }
        }

        /// <summary>
        /// Adds the signature field provided to the underlying PDF document.
        /// </summary>
        /// <param name="signatureField">
        /// the signature field's information to add.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown when a signatureField already exists or one contains invalid page number.
        /// </exception>
        public void AddSignatureField(SignatureField signatureField)
        {
            if (signatureField == null)
            {
                throw new ArgumentNullException("signatureField");
            }

            if (String.IsNullOrEmpty(signatureField.Name))
            {
                throw new ArgumentException("Field name is empty.", "signatureField.Name");
            }

            // Page numbers are one-based and must not exceed the page count.
            if (signatureField.PositionPage < 1 || signatureField.PositionPage > this.NumberOfPages())
            {
                throw new ArgumentException(String.Format("{0} is not a valid page.", signatureField.PositionPage), "signatureField.PositionPage");
            }

            // Names must be unique. The check runs after the page check, so an invalid page is
            // reported first.
            if (FieldNameExists(signatureField.Name))
            {
                throw new ArgumentException(String.Format("Signature field with name {0} already exists.", signatureField.Name), "signatureField.Name");
            }  // if

            Page curPage = this.pdfDocument.GetPage(signatureField.PositionPage);

            Field field = this.pdfDocument.FieldCreate(signatureField.Name, Field.Type.e_signature);
            Obj tObj = field.GetSDFObj();

            foreach (String property in signatureField.PropertyNames)
            {
                // Each property is stored as UTF-8 bytes in the field dictionary.
                // GetStringFromSdfObj decodes them the same way.
                tObj.PutString(
                    property,
                    System.Text.Encoding.UTF8.GetBytes(signatureField.GetProperty(property, false))
                    );
            }// foreach

            Rect rect = new pdftron.PDF.Rect(
                                signatureField.PositionLowerLeft.X,
                                signatureField.PositionLowerLeft.Y,
                                signatureField.PositionUpperRight.X,
                                signatureField.PositionUpperRight.Y);

            // Callers give positions in upright page coordinates. They are converted to crop box
            // coordinates, which is the inverse of FindAllSignatureFields.
            rect = curPage.TransformPDFRectToCropBox(rect);

            pdftron.PDF.Annot widgetAnnot = pdftron.PDF.Annots.Widget.Create(this.pdfDocument, rect, field);
            // The print flag makes the widget appear when the document is printed, not only on
            // screen.
            widgetAnnot.SetFlag(pdftron.PDF.Annot.Flag.e_print, true);

            // The widget must be pushed onto the page's annotation list for it to appear on that
            // page.
            curPage.AnnotPushBack(widgetAnnot);
        }

        /// <summary>
        /// Updates the position (and site index) of a signature field
        /// </summary>
        /// <param name="signatureField">
        /// the signature field's information to update.
        /// </param>
        /// <exception cref="ArgumentException">
        /// Thrown when a signatureField does not exist or contains invalid page number.
        /// </exception>
        public void UpdateSignatureField(SignatureField signatureField)
        {
            if (signatureField == null)
            {
                throw new ArgumentNullException("signatureField");
            }

            if (String.IsNullOrEmpty(signatureField.Name))
            {
                throw new ArgumentException("Field name is empty.", "signatureField.Name");
            }

            if (signatureField.PositionPage < 1 || signatureField.PositionPage > this.NumberOfPages())
            {
                throw new ArgumentException(String.Format("{0} is not a valid page.", signatureField.PositionPage), "signatureField.PositionPage");
            }

            if (!FieldNameExists(signatureField.Name))
            {
                throw new ArgumentException(String.Format("Signature field with name {0} does not exist.", signatureField.Name), "signatureField.Name");
            }  // if

            Page curPage = this.pdfDocument.GetPage(signatureField.PositionPage);

            Field field = this.pdfDocument.GetField(signatureField.Name);
            // The field's own dictionary is used as its widget annotation. Rect and page are
            // updated on that same object.
            Annot widgetAnnot = new Annot(field.GetSDFObj());

            Obj tObj = field.GetSDFObj();
            DictIterator propIterator;
            foreach (String property in signatureField.PropertyNames)
            {
                propIterator = tObj.Find(property);
                if (propIterator.HasNext())
                {
                    // An existing key is erased before PutString, so each property ends up with
                    // exactly one value.
                    tObj.Erase(property);
                }
                tObj.PutString(
                    property,
                    System.Text.Encoding.UTF8.GetBytes(signatureField.GetProperty(property, false))
                    );
            }// foreach

            Rect rect = new pdftron.PDF.Rect(
                                signatureField.PositionLowerLeft.X,
                                signatureField.PositionLowerLeft.Y,
                                signatureField.PositionUpperRight.X,
                                signatureField.PositionUpperRight.Y);

            rect = curPage.TransformPDFRectToCropBox(rect);

            // Only the widget's page reference and rectangle are updated. The rectangle goes
            // through the same crop box transform as in AddSignatureField.
            widgetAnnot.SetPage(curPage);
            widgetAnnot.SetRect(rect);
        }

        /// <summary>
        /// Removes the field with the name provided.
        /// </summary>
        /// <param name="name">
        /// The field's name.
        /// </param>
        public void RemoveField(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                // Empty names and unknown fields are ignored silently rather than reported.
                return;
            }

            //Find field
            Field field = pdfDocument.GetField(name);
            if (field == null)
            {
                return;
            }

            //Get widget annot from field
            Annot widgetAnnot = new Annot(field.GetSDFObj());

            //Remove widget from page
            Page page = widgetAnnot.GetPage();
            // A widget with no page is not on any annotation list, so only the AcroForm entry is
            // removed.
            if (page != null)
            {
                page.AnnotRemove(widgetAnnot);
            }

            // remove entries from AcroForm dictionary
            pdftron.SDF.Obj acroFormDictObj = this.pdfDocument.GetAcroForm();
            if (acroFormDictObj != null && acroFormDictObj.IsDict())
            {
                // remove the entries in the Fields array (there should at least be one entry
                // related to "name")
                acroFormDictObj = acroFormDictObj.FindObj("Fields");
                if (acroFormDictObj != null && acroFormDictObj.IsArray())
                {
                    // Only top-level entries of the Fields array are searched. The first entry
                    // whose T equals the name is erased, and the search stops there.
                    for (int i = 0; i < acroFormDictObj.Size(); i++)
                    {
                        pdftron.SDF.Obj fieldSDFObj = acroFormDictObj.GetAt(i);
                        if (fieldSDFObj != null && fieldSDFObj.IsDict())
                        {
                            fieldSDFObj = fieldSDFObj.FindObj("T");
                            if (fieldSDFObj != null && fieldSDFObj.IsString() && fieldSDFObj.GetAsPDFText() == name)
                            {
                                acroFormDictObj.EraseAt(i);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets all signature fields of the PDF document
        /// </summary>
        /// <returns>An array of parsed signature fields</returns>
        public ParsedSignatureField[] FindAllSignatureFields()
        {
            List<ParsedSignatureField> temp = new List<ParsedSignatureField>();
            FieldIterator fieldIterator = this.pdfDocument.GetFieldIterator();

            // Only fields of signature type whose widget sits on a page are returned. Their
            // position stays PointD.Empty when the field has no Rect array.
            while (fieldIterator.HasNext())
            {
                if (fieldIterator.Current().GetType().Equals(Field.Type.e_signature))
                {
                    Field field = fieldIterator.Current();
                    pdftron.SDF.Obj obj = field.GetSDFObj();
                    Annot widgetAnnot = new Annot(obj);
                    Page curPage = widgetAnnot.GetPage();

                    // there might be damaged fields without page, we are not interested in these
                    if (curPage == null)
                    {
                        // Next must be called before continue, or the loop would never advance
                        // past a field without a page.
                        fieldIterator.Next();
                        continue;
                    }

                    ParsedSignatureField current = new ParsedSignatureField();
                    current.Name = field.GetName() ?? String.Empty;
                    current.Signed = false;
                    current.PositionLowerLeft = PointD.Empty;
                    current.PositionUpperRight = PointD.Empty;
                    current.PositionPage = curPage.GetIndex();

                    DictIterator itr = obj.GetDictIterator();
                    while (itr.HasNext())
                    {
                        Obj key = itr.Key();
                        if (key.IsName())
                        {
                            string keyName = key.GetName();
                            Obj value = itr.Value();

                            // A container under V marks the field as signed. Its Contents
                            // dictionary is then searched for biometric data and device
                            // properties.
                            if (value.IsContainer() && keyName.Equals("V"))
                            {
                                current.Signed = true;
                                DictIterator signatureDictionaryIterator = value.Find("Contents");
                                if (signatureDictionaryIterator.HasNext() && signatureDictionaryIterator.Value().IsDict())
                                {
                                    // BIODATA is preferred, then BIODATA1, then BIODATA2. Only the
                                    // first of these that exists is used, and only if it is a
                                    // string.
                                    DictIterator biodataIterator = signatureDictionaryIterator.Value().Find("BIODATA");
                                    if (biodataIterator == null || !biodataIterator.HasNext())
                                    {
                                        biodataIterator = signatureDictionaryIterator.Value().Find("BIODATA1");
                                        if (biodataIterator == null || !biodataIterator.HasNext())
                                        {
                                            biodataIterator = signatureDictionaryIterator.Value().Find("BIODATA2");
                                        }
                                    }
                                    if (biodataIterator != null && biodataIterator.HasNext() && biodataIterator.Value().IsString())
                                    {
                                        current.BioData = biodataIterator.Value().GetAsPDFText();

                                        // BIODATACERT is read only when a biodata string was
                                        // found. A certificate without biodata is ignored.
                                        DictIterator biodataCertificateIterator = signatureDictionaryIterator.Value().Find("BIODATACERT");
                                        if (biodataCertificateIterator != null && biodataCertificateIterator.HasNext())
                                        {
                                            current.BioDataCertificateInfo = biodataCertificateIterator.Value().GetAsPDFText();
                                        }
                                    }

                                    DictIterator deviceDictionaryIterator = signatureDictionaryIterator.Value().Find("DEVICE");
                                    if (deviceDictionaryIterator.HasNext() && deviceDictionaryIterator.Value().IsContainer())
                                    {
                                        deviceDictionaryIterator = deviceDictionaryIterator.Value().GetDictIterator();
                                        while (deviceDictionaryIterator.HasNext())
                                        {
                                            if (deviceDictionaryIterator.Value().IsString())
                                            {
                                                string devicePropertyName = deviceDictionaryIterator.Key().GetName();
                                                string devicePropertyValue = GetStringFromSdfObj(deviceDictionaryIterator.Value());
                                                // Device values are set without a HasProperty check.
                                                // They therefore win over a same-named plain string
                                                // entry of the field, whatever order the dictionary
                                                // keys come in.
                                                current.SetProperty(devicePropertyName, devicePropertyValue);
                                            }
                                            deviceDictionaryIterator.Next();
                                        }
                                    }
                                }
                            }
                            else if (value.IsArray() && keyName.Equals("Rect"))
                            {
                                // Min and max normalize the Rect array, so corners stored in
                                // either order give lower-left and upper-right. The array must
                                // hold at least four numbers.
                                pdftron.PDF.Rect rect = new pdftron.PDF.Rect(
                                                        Math.Min(value.GetAt(0).GetNumber(), value.GetAt(2).GetNumber()),
                                                        Math.Min(value.GetAt(1).GetNumber(), value.GetAt(3).GetNumber()),
                                                        Math.Max(value.GetAt(0).GetNumber(), value.GetAt(2).GetNumber()),
                                                        Math.Max(value.GetAt(1).GetNumber(), value.GetAt(3).GetNumber()));

                                // This is the inverse of the transform in AddSignatureField, so
                                // positions written there read back in the same upright
                                // coordinates.
                                pdftron.PDF.Rect uprightRect = curPage.TransformCropBoxRectToUprightPDF(rect);

                                current.PositionLowerLeft = new PointD(uprightRect.x1, uprightRect.y1);
                                current.PositionUpperRight = new PointD(uprightRect.x2, uprightRect.y2);
                            }
                            else if (value.IsString()
                                        && !SignatureField.IsDefaultProperty(keyName)
                                        && !current.HasProperty(keyName))
                            {
                                // Plain string entries become properties only if they are not
                                // default keys and not already set. An earlier value is never
                                // overwritten here.
                                current.SetProperty(keyName, GetStringFromSdfObj(value));
                            }
                        }
                        itr.Next();
                    }
                    temp.Add(current);
                }
                fieldIterator.Next();
            }
            return temp.ToArray();
        }

        private string GetStringFromSdfObj(pdftron.SDF.Obj value)
        {
            if (!String.IsNullOrEmpty(value.GetAsPDFText()))
            {
                // The raw bytes are decoded as UTF-8, matching how AddSignatureField writes
                // properties. GetAsPDFText serves only as an emptiness test, so an empty value
                // gives an empty string.
                return System.Text.Encoding.UTF8.GetString(value.GetBuffer());
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks if the PDF document has digital signatures tainted by APPROVED
        /// </summary>
        /// <returns>Returns true if the PDF document contains an Adobe signature</returns>
        public bool IsSignedWithAdobe()
        {
            FieldIterator fieldIterator = this.pdfDocument.GetFieldIterator();
            while (fieldIterator.HasNext())
            {
                if (fieldIterator.Current().GetType().Equals(Field.Type.e_signature))
                {
                    Field field = fieldIterator.Current();
                    pdftron.SDF.Obj obj = field.GetSDFObj();
                    // Any signature field with a V entry makes this return true at the first
                    // match. Unsigned signature fields are ignored.
                    DictIterator dictIterator = obj.Find("V");
                    if (dictIterator != null)
                    {
                        if (dictIterator.HasNext())
                        {
                            return true;
                        }
                    }
                }
                fieldIterator.Next();
            }
            return false;
        } // IsSignedWithAdobe
        #endregion

        #region methods that work on annotations in documents
        /// <summary>
        /// Flattens the PDF document. This means that annotations such as form fields
        /// will be transfered from an AcroForm into the page itself.
        /// </summary>
        /// <param name="removeAcroForm">
        /// Whether to remove acroform information. If set to false, 
        /// form components remain invisible, but selectable (and are selected in Text
        /// Markup annotations)
        /// </param>
        /// <param name="flattenTextAndInkAnnotations">
        /// If set to true, text markup annotations and ink annotations will be flattened.
        /// </param>
        public void Flatten(bool removeAcroForm, bool flattenTextAndInkAnnotations)
        {
            this.pdfDocument.FlattenAnnotations(true);
            if (flattenTextAndInkAnnotations)
            {
                for (int i = 1; i <= this.pdfDocument.GetPageCount(); i++)
                {
                    Page page = this.pdfDocument.GetPage(i);
                    // The loop runs backwards because flattening takes the annotation off the
                    // page. Counting downwards keeps the remaining indices valid.
                    for (int j = page.GetNumAnnots() - 1; j >= 0; j--)
                    {
                        Annot annotation = page.GetAnnot(j);
                        if (annotation.GetType() == Annot.Type.e_FreeText)
                        {
                            annotation.Flatten(page);
                        }
                        else if (annotation.GetType() == Annot.Type.e_Ink)
                        {
                            // The ink appearance is regenerated first, so that what is flattened
                            // matches the ink data.
                            annotation.RefreshAppearance();
                            annotation.Flatten(page);
                        }
                    }
                }
            }
            // AcroForm is removed only after flattening, so the form data is still there while the
            // annotations are flattened.
            if (removeAcroForm)
            {
                Obj acroformObj = this.pdfDocument.GetAcroForm();
                if (acroformObj != null)
                {
                    this.pdfDocument.GetRoot().Erase("AcroForm");
                }
            }
        }

        /// <summary>
        /// Gets the number of attachments of the PDF document
        /// </summary>
        /// <returns>Number of attachments</returns>
        public uint NumberOfAttachments()
        {
            // Returns 0 when the document has no EmbeddedFiles name tree. Otherwise every entry in
            // the tree is counted.
            NameTree fileCollection = NameTree.Find(this.pdfDocument, "EmbeddedFiles");
            if (!fileCollection.IsValid())
            {
                return 0;
            }
            uint counter = 0;
            NameTreeIterator itr = fileCollection.GetIterator();
            while (itr.HasNext())
            {
                counter++;
                itr.Next();
            }
            return counter;
        }

        /// <summary>
        /// Adds one or multiple annotations
        /// </summary>
        /// <param name="annotationConfigurations">Annotations to add</param>
        public void AddAnnotations(ICollection<AnnotationConfiguration> annotationConfigurations)
        {
            AnnotationConfiguration annotationConfiguration = null;
            foreach (AnnotationConfiguration annotation in annotationConfigurations)
            {
                annotationConfiguration = annotation;
                // Null entries in the collection are skipped. A null collection itself throws.
                if (annotationConfiguration == null)
                {
                    continue;
                }
                annotationConfiguration.AddAnnotationToPdf(this.pdfDocument);
            }
        }
        #endregion

        #region page manipulation functions
        /// <summary>
        /// Rotates a single page by a given value
        /// </summary>
        /// <param name="pageNumber">PDF page number</param>
        /// <param name="rotation">The rotation can be 1=90°, 2=180° and 3=270° clockwise. We use an enum 
        /// ClockwiseRotation to indicate these angles, which allow us to pass only these 
        /// three values in.</param>
        public void RotatePage(int pageNumber, ClockwiseRotation rotation)
        {
            // Page numbers are one-based. Failures during rotation are wrapped in
            // PdfParserException.
            if (pageNumber < 1 || pageNumber > this.pdfDocument.GetPageCount())
            {
                throw new ArgumentException("Requested page number is not valid.");
            }

            // rotate...
            try
            {
                this.RotatePageByClockwiseRotation(this.pdfDocument, pageNumber, rotation);
            }
            catch (Exception ex)
            {
                throw new PdfParserException("PDF page rotation failed.",
                    "PDF", ex);
            }
        }

        /// <summary>
        /// Rotates all pages of a PDF document by a given value
        /// </summary>
        /// <param name="rotation">The rotation can be 1=90°, 2=180° and 3=270° clockwise. We use an enum 
        /// ClockwiseRotation to indicate these angles, which allow us to pass only these 
        /// three values in.</param>
        public void RotateAllPages(ClockwiseRotation rotation)
        {
            // Unlike RotatePage, exceptions here are not wrapped. A failure partway leaves the
            // earlier pages already rotated.
            int pageCount = this.pdfDocument.GetPageCount();
            for (int pageNumber = 1; pageNumber <= pageCount; pageNumber++)
            {
                this.RotatePageByClockwiseRotation(this.pdfDocument, pageNumber, rotation);
            }
        }

        /// <summary>
        /// Rotates the page by a given value
        /// </summary>
        /// <param name="doc">PDFDoc to rotate the pages of</param>
        /// <param name="pageNumber">PDF page number</param>
        /// <param name="rotation">The rotation can be 1=90°, 2=180° and 3=270° clockwise. We use an enum 
        /// ClockwiseRotation to indicate these angles, which allow us to pass only these 
        /// three values in.</param>
        private void RotatePageByClockwiseRotation(PDFDoc doc, int pageNumber, ClockwiseRotation rotation)
        {
            Page page = doc.GetPage(pageNumber);
            Page.Rotate pdfTronRotation = ConvertPdfToolsRotationToPdfTronRotation(
                page.GetRotation(), rotation);
            page.SetRotation(pdfTronRotation);
        }

        /// <summary>
        /// Converts a PDFTools rotation to an equivalent PDFTron rotation
        /// </summary>
        /// <param name="originalRotation">PDFTron rotation</param>
        /// <param name="newRotation">PDFTools rotation</param>
        private Page.Rotate ConvertPdfToolsRotationToPdfTronRotation(Page.Rotate originalRotation,
            ClockwiseRotation newRotation)
        {
            int currentAngle = 0;
            switch (originalRotation)
            {
                case Page.Rotate.e_0: currentAngle = 0; break;
                case Page.Rotate.e_180: currentAngle = 180; break;
                case Page.Rotate.e_270: currentAngle = 270; break;
                case Page.Rotate.e_90: currentAngle = 90; break;
            }

            // The value of the ClockwiseRotation member is added to the current angle in degrees,
            // and the sum is folded back into 0 to 270. For example, a page at 270 with 180 added
            // gives 450, which maps to e_90. Sums not listed, including anything above 540, fall
            // to e_0.
            int newAngle = currentAngle + (int)newRotation;
            switch (newAngle)
            {
                case 0:
                    return Page.Rotate.e_0;
                case 90:
                    return Page.Rotate.e_90;
                case 180:
                    return Page.Rotate.e_180;
                case 270:
                    return Page.Rotate.e_270;
                case 360:
                    return Page.Rotate.e_0;
                case 450:
                    return Page.Rotate.e_90;
                case 540:
                    return Page.Rotate.e_180;
                // Any angle outside the listed cases results in an unrotated page.
                default:
                    return Page.Rotate.e_0;
            }
        }
        #endregion

        #region methods that work with forms
        private void MergeFdfDocumentInternal(FDFDoc fdfDocument)
        {
            this.pdfDocument.FDFMerge(fdfDocument);
        }

        /// <summary>
        /// Merges the form data contained in an FDF document with the PDF document represented
        /// as an instance of this class.
        /// </summary>
        /// <param name="fdfDocumentFilename">
        /// The name of the file containing the FDF document that should be merged into this PDF document.
        /// </param>
        /// <exception cref="pdftron.Common.PDFNetException">
        /// Thrown when the underlying PDF library function returns an error.
        /// </exception>
        /// <exception cref="PdfFormsMergeFdfException">
        /// Thrown when the FDF contents could not be merged into the PDF structure.
        /// </exception>
        public void MergeFdfDocument(string fdfDocumentFilename)
        {
            // The whole FDF file is read into memory before merging.
            this.MergeFdfDocument(File.ReadAllBytes(fdfDocumentFilename));
        }

        /// <summary>
        /// Merges the form data contained in an FDF document with the PDF document represented
        /// as an instance of this class.
        /// </summary>
        /// <param name="fdfDocumentRawBytes">
        /// The contents of the FDF document as byte array.
        /// </param>
        /// <exception cref="pdftron.Common.PDFNetException">
        /// Thrown when the underlying PDF library function returns an error.
        /// </exception>
        /// <exception cref="PdfFormsMergeFdfException">
        /// Thrown when the FDF contents could not be merged into the PDF structure.
        /// </exception>
        public void MergeFdfDocument(ICollection<byte> fdfDocumentRawBytes)
        {
            FDFDoc fdfDocument = null;
            pdftron.Common.PDFNetException pdfNetEx = null;

            // The FDFDoc is disposed in the finally block even when loading or merging throws.
            try
            {
                // load the FDF document
                fdfDocument = new FDFDoc(new List<byte>(fdfDocumentRawBytes).ToArray(), fdfDocumentRawBytes.Count);
                   
                this.MergeFdfDocumentInternal(fdfDocument);
            }
            catch (pdftron.Common.PDFNetException ex)
            {
                pdfNetEx = ex;

                // PDFNet errors are told apart only by their message text. Encryption-related
                // errors keep that message appended; all other PDFNet errors get a generic
                // message. Exceptions not from PDFNet pass through unchanged.
                if (pdfNetEx.Message.Contains("AESV2"))
                {
                    throw new PdfFormsMergeFdfException("AES256 encryption is not supported." + pdfNetEx.Message);
                }

                // this is also strongly related to encryption; at least one
                // (unfortunately document dependent) encryption method is not yet supported
                if (pdfNetEx.Message.Contains("AESV3") || pdfNetEx.Message.Contains("AES256"))
                {
                    throw new PdfFormsMergeFdfException("AES256 encryption is not supported." + pdfNetEx.Message);
                }

                // pass on all other exceptions
                throw new PdfFormsMergeFdfException("Merging FDF failed due to an unexpected error.");
            }
            finally
            {
                // make sure that the FDF document is disposed of in all cases
                if (fdfDocument != null)
                {
                    fdfDocument.Dispose();
                }
            } 
        }
        #endregion

        #region methods that work with PAGES and not forms/fields
        /// <summary>
        /// Creates a new page in the PDF document. 
        /// The new page will have the media box of the reference page and will be added as the last page in the
        /// document.
        /// </summary>
        /// <param name="referencePageNumber">
        /// Number of the page to use as reference for the new page. Its media box will be used for the
        /// new page.
        /// </param>
        /// <exception cref="PdfPageDoesNotExistException">
        /// Thrown when the reference page does not exist.
        /// </exception>
        public void AddNewPage(uint referencePageNumber)
        {
            Page referencePage = this.FetchPage(referencePageNumber);
            Page newPage = this.pdfDocument.PageCreate();
            // The new page copies the reference page's media box, crop box and rotation, but none
            // of its content.
            newPage.SetMediaBox(referencePage.GetMediaBox());
            newPage.SetCropBox(referencePage.GetCropBox());
            newPage.SetRotation(referencePage.GetRotation());

            // New pages always go to the end of the document.
            this.pdfDocument.PagePushBack(newPage);
        }

        /// <summary>
        /// Appends all pages of a different <see cref="PdfDocument">PDF document</see> to this
        /// PDF document.
        /// </summary>
        /// <param name="pdfDocument">
        /// The <see cref="PdfDocument">PDF document</see> whose pages should be appended to this document.
        /// </param>
        /// <exception cref="TopTeamException">
        /// Thrown when an error encountered whilst the PDFTron.NET library was accessed.
        /// </exception>
        public void AppendPdfDocument(PdfDocument pdfDocument)
        {
            try
            {
                // This reads the other instance's private PDFDoc. The parameter name shadows this
                // instance's field, so this.pdfDocument below is the target.
                PageIterator iter = pdfDocument.pdfDocument.GetPageIterator();

                ArrayList pageList = new ArrayList();
                while (iter.HasNext())
                {
                    pageList.Add(iter.Current());
                    iter.Next();
                }

                // ImportPages only copies the pages into this document. They appear in it only
                // after PagePushBack.
                ArrayList pages = this.pdfDocument.ImportPages(pageList);
                foreach (Page page in pages)
                {
                    this.pdfDocument.PagePushBack(page);
                }
            }
            catch (Exception ex)
            {
                throw new TopTeamException("Encountered exception while appending PDF document contents.", "PDF", ex);
            }
        }

        /// <summary>
        /// Appends a new page to this PDF document which contains the given image.
        /// Image will be placed maximized on the page in original resolution.
        /// </summary>
        /// <param name="image">
        /// The image that should be appended to this PDF document.
        /// </param>
        /// <exception cref="TopTeamException">
        /// Thrown when an error encountered whilst the PDFTron.NET library was accessed
        /// </exception>
        public void AppendBitmap(Bitmap image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            pdftron.PDF.ElementBuilder builder = null;
            pdftron.PDF.ElementWriter writer = null;

            try
            {
                // The document must already have a page. The last page's crop box and rotation are
                // copied, and any failure is rethrown as TopTeamException.
                Page pageBefore = this.pdfDocument.GetPage(this.pdfDocument.GetPageCount());

                Page newPage = this.pdfDocument.PageCreate(pageBefore.GetCropBox());
                newPage.SetRotation(pageBefore.GetRotation());

                float imageWidth = image.Width;
                float imageHeight = image.Height;
                float resolutionX = image.HorizontalResolution;
                float resolutionY = image.VerticalResolution;

                // convert pixels to points
                imageWidth = MetricConversion.PixelsToPoints(imageWidth, resolutionX);
                imageHeight = MetricConversion.PixelsToPoints(imageHeight, resolutionY);
                float pageWidth = (float)newPage.GetPageWidth();
                float pageHeight = (float)newPage.GetPageHeight();

                if (imageWidth > pageWidth || imageHeight > pageHeight)
                {
                    // Shrinking uses one factor for both axes, so the aspect ratio is kept, and
                    // images that already fit are never enlarged. For example, a 700 x 900 pt
                    // image on a 595 x 842 pt page gets min(0.85, 0.9356) = 0.85 and becomes 595 x
                    // 765 pt.
                    float factor = Math.Min(pageWidth / imageWidth, pageHeight / imageHeight);

                    imageWidth *= factor;
                    imageHeight *= factor;
                }

                float offsetX = 0;
                // The Matrix2D scales the unit image square to imageWidth x imageHeight. Raising
                // the origin by pageHeight - imageHeight aligns the image with the top edge. For
                // example, with 842 - 765, the image starts at y = 77.
                float offsetY = pageHeight - imageHeight;
                if (newPage.GetRotation() == Page.Rotate.e_90 || newPage.GetRotation() == Page.Rotate.e_270)
                {
                    // For pages rotated 90 or 270 degrees, both scale factors are negated, which
                    // turns the image by 180 degrees. With offsetX = pageWidth, the image spans x
                    // from pageWidth - |imageWidth| to pageWidth. The offsetY expression reduces
                    // to |imageHeight|, so the image spans y from 0 to |imageHeight|.
                    imageWidth = -imageWidth;
                    imageHeight = -imageHeight;
                    offsetX = pageWidth;
                    offsetY = pageHeight - (pageHeight - Math.Abs(imageHeight));
                }

                pdftron.Common.Matrix2D mtx = new pdftron.Common.Matrix2D(imageWidth, 0, 0, imageHeight, offsetX, offsetY);

                builder = new pdftron.PDF.ElementBuilder();
                writer = new pdftron.PDF.ElementWriter();

                // The image is written into the new page before it is pushed back, so the appended
                // page is never left empty.
                writer.Begin(newPage);

                pdftron.PDF.Image imageObj = pdftron.PDF.Image.Create(this.pdfDocument, image);
                pdftron.PDF.Element ele = builder.CreateImage(imageObj, mtx);

                writer.WritePlacedElement(ele);
                writer.End();

                this.pdfDocument.PagePushBack(newPage);
            }
            catch (Exception ex)
            {
                throw new TopTeamException("Encountered exception while appending image to PDF document contents.", "PDF", ex);
            }
            finally
            {
                // The builder and writer are disposed whether or not appending succeeded.
                if (builder != null)
                {
                    builder.Dispose();
                }
                if (writer != null)
                {
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds a new attachment to the document.
        /// </summary>
        /// <param name="filename">
        /// The filename of the attachment.
        /// </param>
        /// <param name="description">
        /// The descriptive text of the attachment. May be shown to the user when the
        /// attachment is displayed.
        /// </param>
        /// <param name="data">
        /// A raw byte structure that is used as attached file and will be saved without modifications as an
        /// attachment.
        /// </param>
        public void AddAttachment(string filename, string description, ICollection<byte> data)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }
            new AttachmentHelpers().AddAttachment(this.pdfDocument, filename, description, data);
        }

        /// <summary>
        /// Extracts attachments stored in the PDF document wrapped by this instance
        /// and provides name and contents of each as a <see cref="PdfAttachmentInformation"/> object.
        /// </summary>
        /// <returns>
        /// A list of <see cref="PdfAttachmentInformation"/> objects providing names and contents of all
        /// attachments stored in the PDF document.
        /// </returns>
        public List<PdfAttachmentInformation> ExtractAttachments()
        {
            var helper = new AttachmentHelpers();
            return helper.ExtractAttachments(this.pdfDocument);
        }
        #endregion

        #region methods that work with text/typewriter annotations
        /// <summary>
        /// Extracts freehand and text annotations, so their content
        /// can be displayed in any way.
        /// </summary>
        /// <returns>
        /// A list of <see cref="AnnotationInformation"/> built out of
        /// extracted annotation's content and properties.
        /// </returns>
        public List<AnnotationInformation> ExtractFreehandAndTextAnnotations()
        {
            List<AnnotationInformation> extractedAnnotations = new List<AnnotationInformation>();

            PageIterator pageIterator = this.pdfDocument.GetPageIterator();
            while (pageIterator.HasNext())
            {
                Page page = pageIterator.Current();

                int noOfAnnotations = page.GetNumAnnots();
                for (int i = 0; i < noOfAnnotations; i++)
                {
                    Annot annotation = page.GetAnnot(i);
                    // Only valid Ink and FreeText annotations are collected. All other types are
                    // skipped.
                    if (annotation.IsValid())
                    {
                        if (annotation.GetType() == Annot.Type.e_Ink
                            || annotation.GetType() == Annot.Type.e_FreeText)
                        {
                            // get the rect (after normalizing it) to fill the
                            // required position properties
                            pdftron.PDF.Rect baseRect = annotation.GetRect();
                            // After Normalize, x1 <= x2 and y1 <= y2, so the computed width and
                            // height are not negative.
                            baseRect.Normalize();
                            // Positions are returned in upright page coordinates, like the
                            // signature field positions.
                            baseRect = page.TransformCropBoxRectToUprightPDF(baseRect);

                            AnnotationInformation current;
                            if (annotation.GetType() == Annot.Type.e_FreeText)
                            {
                                TypewriterAnnotationInformation temp = new TypewriterAnnotationInformation();
                                // Only FreeText annotations carry text. Ink annotations get
                                // position and page only.
                                temp.Text = ((Annot)new FreeText(annotation)).GetContents();
                                current = temp;
                            }
                            else
                            {
                                current = new AnnotationInformation();
                            }

                            // fill in all common fields
                            current.PageNumber = page.GetIndex();
                            // The location is the lower-left corner, because PDF y grows upwards.
                            // It is not the top-left corner that RectangleF usually implies.
                            current.Position = new System.Drawing.RectangleF(
                                                (float)baseRect.x1, (float)baseRect.y1,
                                                (float)(baseRect.x2 - baseRect.x1),
                                                (float)(baseRect.y2 - baseRect.y1));

                            // add the filled instance
                            extractedAnnotations.Add(current);
                        }
                    }
                }
                pageIterator.Next();
            }
            return extractedAnnotations;
        }
        #endregion

        #region image drawing stuff
        /// <summary>
        /// Places an image exactly over a page from the PDF document
        /// with its original size. This function operates
        /// on a given PDF document's page and draws (without
        /// rescaling) the image passed over it. If the image exceeds
        /// the target page in x and/or y dimension it will be rescaled
        /// the minimum way to fit the target PDF page as its size. 
        /// The aspect ratio will be always kept when rescaling.
        /// </summary>
        /// <param name="pageNumber">
        /// The (PDF) page number on which the image should be placed.
        /// </param>
        /// <param name="image">
        /// The image in a Bitmap structure that will be placed
        /// over the PDF page designated by page number.
        /// </param>
        /// <exception cref="TopTeamException">
        /// Thrown when an error encountered whilst the PDFTron.NET
        /// library was accessed.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown when the image structure passed is null.
        /// </exception>
        public void PutImageOnPage(uint pageNumber, System.Drawing.Image image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            try
            {
                float imageWidth = image.Width;
                float imageHeight = image.Height;
                float resolutionX = image.HorizontalResolution;
                float resolutionY = image.VerticalResolution;

                // convert pixels to points
                imageWidth = MetricConversion.PixelsToPoints(imageWidth, resolutionX);
                imageHeight = MetricConversion.PixelsToPoints(imageHeight, resolutionY);
                // The page lookup sits inside the try block. A missing page therefore reaches the
                // caller as TopTeamException with the original exception inside.
                Page page = this.FetchPage(pageNumber);
                float pageWidth = (float)page.GetPageWidth();
                float pageHeight = (float)page.GetPageHeight();

                if (imageWidth > pageWidth || imageHeight > pageHeight)
                {
                    // The image is scaled down only, and by a single factor, to keep the aspect
                    // ratio. For example, 700 x 900 pt on 595 x 842 pt gives 0.85, so the image
                    // becomes 595 x 765 pt.
                    float factor = Math.Min(pageWidth / imageWidth, pageHeight / imageHeight);

                    imageWidth *= factor;
                    imageHeight *= factor;
                }

                float offsetX = 0;
                // The image sits flush with the top-left corner. Its lower edge is at pageHeight -
                // imageHeight, for example 842 - 765 = 77.
                float offsetY = pageHeight - imageHeight;
                if (page.GetRotation() == Page.Rotate.e_90 || page.GetRotation() == Page.Rotate.e_270)
                {
                    // Same placement as AppendBitmap. For 90 and 270 degree pages, negating both
                    // factors flips the image by 180 degrees. It then spans x from pageWidth -
                    // |imageWidth| to pageWidth, and y from 0 to |imageHeight|.
                    imageWidth = -imageWidth;
                    imageHeight = -imageHeight;
                    offsetX = pageWidth;
                    offsetY = pageHeight - (pageHeight - Math.Abs(imageHeight));
                }

                pdftron.Common.Matrix2D mtx = new pdftron.Common.Matrix2D(imageWidth, 0, 0, imageHeight, offsetX, offsetY);

                using (pdftron.PDF.ElementBuilder builder = new pdftron.PDF.ElementBuilder())
                {
                    using (pdftron.PDF.ElementWriter writer = new pdftron.PDF.ElementWriter())
                    {
                        writer.Begin(page);

                        // ensure that the given image data is contained in a Bitmap instance
                        Bitmap imageData = image as Bitmap;
                        // Image.Create needs a Bitmap, so other Image types are copied into a new
                        // Bitmap first.
                        if (imageData == null)
                        {
                            imageData = new Bitmap(image);
                        }

                        pdftron.PDF.Image imageObj = pdftron.PDF.Image.Create(this.pdfDocument, imageData);
                        pdftron.PDF.Element ele = builder.CreateImage(imageObj, mtx);

                        writer.WritePlacedElement(ele);

                        writer.End();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new TopTeamException("Encountered exception while appending image to PDF document contents.", ex);
            }
        }
        #endregion

        #region miscellaneous similar methods
        /// <summary>
        /// Gets the number of pages contained in this PDF document.
        /// </summary>
        /// <exception cref="pdftron.Common.PDFNetException">
        /// Thrown when the underlying PDF library function returns an error.
        /// </exception>
        /// <returns>
        /// The number of pages contained in this PDF document.
        /// </returns>
        public int NumberOfPages()
        {
            return this.pdfDocument.GetPageCount();
        }

        /// <summary>
        /// Returns the text of this PDF document bu cycling through all its pages and appending their 
        /// text in succession.
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            // create a text buffer to collect data into
            StringBuilder tempText = new StringBuilder();

            // iterate over all pages of the document
            for (uint i = 1; i <= this.pdfDocument.GetPageCount(); i++)
            {
                // acquire page's text and collect it
                tempText.Append(this.GetPageText(i));
            }

            // Page texts are joined with no separator. Line breaks come only from new-line
            // elements within a page.
            return tempText.ToString();            
        }

        private string GetPageText(uint pageNumber)
        {
            Page page = FetchPage(pageNumber);

            // create an element reader to iterate over page contents
            ElementReader er = new ElementReader();
            // The reader is ended in the finally block, even when extraction throws.
            er.Begin(page);
            try
            {
                // now get page text
                return RecursiveTextExtraction(er);
            }
            finally
            {
                er.End();
            }
        }

        /// <summary>
        /// gets the sizes of all pages contained in the PDF document
        /// </summary>
        /// <returns>
        /// A list of <see cref="PdfPageInformation"/> that show information about the size and rotation
        /// of all pages contained in the PDF document
        /// </returns>
        public List<PdfPageInformation> GetPageSizes()
        {
            List<PdfPageInformation> pageSizes = new List<PdfPageInformation>();
            PageIterator pgitr = this.pdfDocument.GetPageIterator();
            while (pgitr.HasNext())
            {
                pdftron.PDF.Page curPage = pgitr.Current();

                pageSizes.Add(FillInPageInformationFromPage(curPage));
                
                pgitr.Next();
            }
            return pageSizes;
        }

        private static PdfPageInformation FillInPageInformationFromPage(Page curPage)
        {
            int rotation = 0;
            switch (curPage.GetRotation())
            {
                default: rotation = 0; break;
                case pdftron.PDF.Page.Rotate.e_0:
                    rotation = 0; break;
                case pdftron.PDF.Page.Rotate.e_90:
                    rotation = 90; break;
                case pdftron.PDF.Page.Rotate.e_180:
                    rotation = 180; break;
                case pdftron.PDF.Page.Rotate.e_270:
                    rotation = 270; break;
            }

            // The media box is used when there is no crop box.
            var cropBox = curPage.GetCropBox() ?? curPage.GetMediaBox();
            var pageInformation = new PdfPageInformation();
            pageInformation.SetRotation(rotation);
            pageInformation.SetPageSizeInPoint(new SizeD(curPage.GetPageWidth(), curPage.GetPageHeight()));
            // Abs gives a positive size even if the corners are stored in reverse order.
            pageInformation.SetVisibleAreaSizeInPoint(new SizeD(Math.Abs(cropBox.x2 - cropBox.x1), Math.Abs(cropBox.y2 - cropBox.y1)));
            return pageInformation;
        }

        /// <summary>
        /// Gets page size of a page identified by number
        /// </summary>
        /// <param name="pageNumber">
        /// The requested page's number.
        /// </param>
        /// <exception cref="PdfPageDoesNotExistException">
        /// Thrown when the given page number does not exist.
        /// </exception>
        /// <returns>
        /// A <see cref="PdfPageInformation"/> instance containing information about
        /// page size (note that page size is overloaded for PDFs) and its rotation.
        /// </returns>
        public PdfPageInformation GetPageSize(uint pageNumber)
        {
            Page page = FetchPage(pageNumber);

            return FillInPageInformationFromPage(page);
        }

        /// <summary>
        /// Acquires a byte array from the PDF document after it has been saved to the
        /// return value.
        /// </summary>
        /// <returns>
        /// A byte array with PDF bytes contained in the document and no other contents.
        /// </returns>
        public byte[] GetDocumentInCompatibilityMode()
        {
            // Uses e_compatibility whatever UseIncrementalSave is set to.
            return this.pdfDocument.Save(SDFDoc.SaveOptions.e_compatibility);
        }
        #endregion

        #region validation methods
        /// <summary>
        /// Checks whether a PDF file at the given filename is PDF/A conformant.
        /// Does not change the given PDF file!
        /// </summary>
        /// <param name="filename">
        /// The filename of the PDF file to check for conformance.
        /// </param>
        /// <param name="level1A">
        /// If set to <see langword="false" />, the check is operated on PDF/A level 1B, otherwise on
        /// PDF/A level 1A.
        /// </param>
        /// <returns>
        /// True if the PDF file is conformant, false otherwise.
        /// </returns>
        public static bool IsPdfAConformant(string filename, bool level1A)
        {
            int numberOfErrors;
            bool isConformant;

            // The first argument false checks the file without converting it. This instance's
            // document is not involved.
            using (PDFACompliance pdfaChecker = new PDFACompliance(false, filename, null,
                    level1A ? PDFACompliance.Conformance.e_Level1A : PDFACompliance.Conformance.e_Level1B))
            {
                numberOfErrors = pdfaChecker.GetErrorCount();
                // The document is conformant only with zero reported errors.
                isConformant = (numberOfErrors == 0);
            }

            return isConformant;
        }

        /// <summary>
        /// Checks whether the PDF document is free of annotations forbidden by law directive001. 
        /// Does not change the document.
        /// </summary>
        /// <param name="patterns">
        /// The patterns to check for. Typically all patterns are used which is
        /// openly supported through the <see cref="ParsePattern.GetDefaultPatterns"/> method.
        /// </param>
        /// <exception cref="PdfParserException">
        /// Thrown when checking failed.
        /// </exception>
        /// <returns>
        /// The fields that could be identified if errors were found.
        /// </returns>
        public FieldInformationCollection ParseDocument(List<ParsePattern> patterns)
        {
            List<Exception> warningsCollection;
            return ParseDocument(patterns, out warningsCollection);
        }

        /// <summary>
        /// Checks whether the PDF document is free of annotations forbidden by law directive001. 
        /// Does not change the document.
        /// </summary>
        /// <param name="patterns">
        /// The patterns to check for.
        /// </param>
        /// <param name="warningsCollection">
        /// An out argument that contains all occurred errors that happened
        /// but did not endanger correctness of parse result (e.g. malformed unused
        /// tags).
        /// </param>
        /// <returns>
        /// The fields that could be identified if errors were found.
        /// </returns>
        public FieldInformationCollection ParseDocument(List<ParsePattern> patterns, out List<Exception> warningsCollection)
        {
            return new FieldParser(this.pdfDocument).ParseFields(patterns, out warningsCollection);
        }

        /// <summary>
        /// Removes fields from the document by blackening out the areas
        /// with black (original colors are not restorable). Fields must be
        /// acquired first by the appropriate functions of this class.
        /// </summary>
        /// <param name="fieldInformation">
        /// Fields to remove (black out).
        /// </param>
        public void RemoveFields(FieldInformationCollection fieldInformation)
        {
            new FieldParser(this.pdfDocument).RemoveFields(fieldInformation);
        }
        #endregion
        #endregion

        /// <summary>
        /// This function recursively extracts the text from a 
        /// <see cref="pdftron.PDF.ElementReader"/>.
        /// Basically, it parses all text elements and adds them to a string,
        /// replacing all newline elements with a Environment.NewLine escape
        /// sequence.
        /// </summary>
        /// <param name="reader">
        /// An instance of a <see cref="pdftron.PDF.ElementReader"/> that was set up 
        /// correctly to the currently processed page. This class is used to iterate
        /// over page contents.
        /// </param>
        /// <returns>
        /// The aggregated text contained on the PDF page iterated over by the reader.
        /// </returns>
        private static string RecursiveTextExtraction(ElementReader reader)
        {
            StringBuilder ret = new StringBuilder();
            Element element;
            while ((element = reader.Next()) != null)
            {
                switch (element.GetType())
                {
                    // Only text, new-line and form elements contribute. All other element types
                    // are skipped.
                    case Element.Type.e_text:
                        string temp = element.GetTextString();                        
                        ret.Append(temp);
                        break;
                    case Element.Type.e_text_new_line:
                        ret.Append(Environment.NewLine);
                        break;
                    case Element.Type.e_form:
                        // FormBegin enters the form XObject, the recursive call reads it until
                        // Next returns null, and End returns to the outer content stream. This
                        // order must be kept.
                        reader.FormBegin();
                        string formText = RecursiveTextExtraction(reader);
                        ret.Append(formText);
                        reader.End();
                        break;
                    case Element.Type.e_text_begin:
                        break;
                    case Element.Type.e_text_end:
                        break;
                    case Element.Type.e_image:
                        break;
                    case Element.Type.e_inline_image:
                        break;
                    case Element.Type.e_shading:
                        break;
                }
            }
            return ret.ToString();
        }

        private bool DocumentSupportsFillingOfFormFields()
        {
            try
            {
                // If asking the security handler throws, filling is reported as permitted.
                return this.pdfDocument.GetSecurityHandler().Authorize(SecurityHandler.Permission.e_fill_forms);
            }
            catch (Exception)
            {
                return true; // apparently no encryption/security used in document, so it's implicitly allowed
            }
        }

        /// <summary>
        /// Acquires the form fields and their values from the document represented by this class.
        /// Any kind of field can be retrieved but there's no special sorting of the found fields -
        /// you might get fields with names as "seal killed" as the first one.
        /// </summary>
        /// <returns></returns>
        public PdfFormsParserResult GetFormFields()
        {
            PdfFormsParserResult retVal = new PdfFormsParserResult();
            retVal.IsDocumentFormFillingPermitted = this.DocumentSupportsFillingOfFormFields();
            retVal.PdfForms = PdfFormsParser.ListFormFields(this.pdfDocument);
            return retVal;
        }

        public void ClearFormFields(List<string> fieldValues, bool exitOnException)
        {
            if (fieldValues == null) return;
            if (fieldValues.Count < 0) return;

            try
            {
                PdfFormFieldUpdater.ClearFormField(this.pdfDocument, fieldValues);
                // Appearances are refreshed after clearing so that the visible fields match their
                // values. With exitOnException false, any failure, including the refresh, is
                // ignored.
                this.pdfDocument.RefreshFieldAppearances();
            }
            catch (Exception)
            {
                if (exitOnException)
                {
                    throw;
                }
            }
        }

        public void SetFormFields(List<PdfFormFieldValue> fieldValues, bool exitOnException)
        {
            if (fieldValues == null) return;
            if (fieldValues.Count < 0) return;

            foreach (PdfFormFieldValue value in fieldValues)
            {
                // Each field is set in its own try block, so with exitOnException false one
                // failing field does not stop the others.
                try
                {
                    PdfFormFieldUpdater.SetFormField(this.pdfDocument, value);
                }
                catch (Exception)
                {
                    if (exitOnException)
                    {
                        throw;
                    }
                }
            }
            // The refresh runs outside the try block, so its exceptions always propagate.
            this.pdfDocument.RefreshFieldAppearances();
        }
    }
}

using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using pdftron;
using pdftron.Common;
using pdftron.FDF;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.SDF;
using quateza.Sdk.Licensing;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfAnnotation;
using quateza.Sdk.Pdf.PdfAttachment;
using quateza.Sdk.Pdf.PdfForms;
using quateza.Sdk.Pdf.PdfNavigation;
using quateza.Sdk.Pdf.PdfParser;
using quateza.Sdk.Pdf.PdfSignature;
using quateza.Sdk.Pdf.PdfSignature.Pades;
using quateza.Sdk.Pdf.PdfVerification;
using quateza.Sdk.Pdf.PdfWatermark;
using quateza.Sdk.Resource;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.Types;
using System.Xml.Linq;
using quateza.Sdk.Pdf.PdfParser.Internal;
using quateza.Sdk.ImageProcessing.Licensing.Tools;
using quateza.Sdk.ImageProcessing.Utilities;
using quateza.Sdk.Signing.Common.Verification;

namespace quateza.Sdk.Pdf
{
    /// <summary>
    /// Represents a PDF document
    /// </summary>
    public sealed class PdfDocument : System.IDisposable
    {
        #region member fields & constructors

        /// <summary>
        /// Owned by this instance, set once in the constructor, released in Dispose.
        /// </summary>
        private readonly PDFDoc _pdfDoc;
        /// <summary>
        /// Chooses between incremental and linearized saving in GetSaveMode.
        /// </summary>
        private readonly bool _useIncrementalSave;
        /// <summary>
        /// Enables the compatibility flag for PDF/A-1 and is passed on to annotations and
        /// attachments.
        /// </summary>
        private readonly bool _pdfA;

        static PdfDocument()
        {
            // The static constructor runs once before the first use of the type. PDFNet is
            // initialised here before any other PDFNet call in this class.
            ThirdPartyLicenses.InitPdfNet();

            SdkLogging.Log(
                "pdf.net using " + System.Reflection.Assembly.GetAssembly(typeof(PDFNet)).FullName +
                " version ", null);

            // PDFNet's temporary files go to the SDK's temp directory for the whole process.
            PDFNet.SetTempPath(FileUtilities.GetTempDirectory());
        }

        /// <summary>
        /// Opens the document with <see cref="PdfSaveMode.AutoDetect"/> and <see cref="PdfASaveMode.AutoDetect"/>.
        /// </summary>
        public PdfDocument(byte[] pdfDocumentRawBytes, string pdfDocumentReadPassword)
            : this(pdfDocumentRawBytes, pdfDocumentReadPassword, PdfSaveMode.AutoDetect, PdfASaveMode.AutoDetect)
        {
        }

        /// <summary>
        /// Constructor for creating a new PdfDocument instance. The rawdata is loaded into the PDFDoc object (using the PDFNet wrapper)
        /// </summary>
        /// <param name="pdfDocumentRawBytes">raw data containing the pdf document</param>
        /// <param name="pdfDocumentReadPassword">password for open the pdf document if it is encrypted, null otherwise</param>
        /// <param name="pdfSaveMode">defines how the pdf should be saved either linearized or incremental, if AutoDetect given, the mode will be choosen based on if the document is signed with Adobe Reader (by System.Security.Cryptography.Pkcs.SignedCms), if the document is signed with Adobe Reader - incremental save method will be used</param>
        /// <param name="pdfACompliant">defines how the pdf should be saved either PDF/A-1 compliant or not, if AutoDetect given, the mode will be chosen based on the documents metadata</param>
        /// <exception cref="PDFNetException">
        /// is thrown if the byte array does not represents an valid PDF document, or
        /// if the decryption for an encrypted pdf document fails
        /// </exception>
        public PdfDocument(byte[] pdfDocumentRawBytes, string pdfDocumentReadPassword, PdfSaveMode pdfSaveMode,
            PdfASaveMode pdfACompliant)
        {
            // An empty array is rejected with ArgumentNullException as well, not only null.
            if (pdfDocumentRawBytes == null || pdfDocumentRawBytes.Length == 0)
            {
                throw new System.ArgumentNullException(
                    "pdfDocumentRawBytes", "pdfDocumentRawBytes may not be null or of length 0.");
            }

            // The password may be null for unencrypted documents; loading or decryption failures
            // surface as PDFNetException.
            _pdfDoc = PdfNetUtils.CreatePdfDoc(pdfDocumentRawBytes, pdfDocumentReadPassword);

            switch (pdfSaveMode)
            {
                case PdfSaveMode.Linearized:
                    _useIncrementalSave = false;
                    break;
                case PdfSaveMode.Incremental:
                    _useIncrementalSave = true;
                    break;
                case PdfSaveMode.AutoDetect:
                    // AutoDetect inspects the loaded document, so this must run after _pdfDoc is
                    // assigned above.
                    _useIncrementalSave = IsSignedWithAdobe();
                    break;
                default:
                    throw new System.ArgumentException("pdfSaveMode");
            }

            switch (pdfACompliant)
            {
                case PdfASaveMode.PdfA:
                    _pdfA = true;
                    break;

                case PdfASaveMode.NonPdfA:
                    _pdfA = false;
                    break;

                case PdfASaveMode.AutoDetect:
                    // Reads the PDF/A version from the already loaded document; any detected
                    // version, not only version 1, sets _pdfA.
                    _pdfA = (PdfAUtils.GetPdfAVersion(_pdfDoc) != PdfAUtils.PdfAVersions.None);
                    break;

                default:
                    throw new System.ArgumentException("pdfSaveMode");
            }
        }

        #endregion

        #region basic properties

        /// <summary>
        /// Gets a value indicating if this document is set to incremental save mode (<see cref="_useIncrementalSave"/>).
        /// </summary>
        public bool UseIncrementalSave
        {
            get { return _useIncrementalSave; }
        }

        /// <summary>
        /// Gets a value indicating if this document us pdfa compliant (_pdfA)
        /// </summary>
        public bool PdfACompliant
        {
            get { return _pdfA; }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or 
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Closes and then disposes the wrapped document; after this the instance must not be
            // used.
            _pdfDoc?.Close();
            _pdfDoc?.Dispose();
        }

        #endregion

        #region font handling

        /// <summary>
        /// Adds a substitution line to the font mapping table.
        /// </summary>
        /// <param name="toFont">the new substituted font</param>
        /// <param name="ttfFilePath">the path to the TrueType font</param>
        private static void AddFontSubst(string toFont, string ttfFilePath)
        {
            if (!File.Exists(ttfFilePath))
            {
                SdkLogging.Log("Unable to load substitution font " + ttfFilePath +
                ". Font does not exist at this location.", null);
                return;
            }

            PDFNet.AddFontSubst(toFont, ttfFilePath);
        }

        /// <summary>
        /// Gets the font list.
        /// </summary>
        /// <param name="embeddedOnly">if set to <c> false </c> only embedded fonts are returned; 
        /// if <c> true </c> also fonts are returned that are not embedded.</param>
        /// <returns>the font list as string array</returns>
        public IEnumerable<string> GetFontList(bool embeddedOnly)
        {
            Obj obj;
            string subtype;
            var fonts = new List<string>();

            var sdfDoc = _pdfDoc.GetSDFDoc();
            // Scans every object number in the cross-reference table, starting at 0.
            for (var objectNumber = 0; objectNumber < sdfDoc.XRefSize(); objectNumber++)
            {
                // Each object wrapper is disposed at the end of its iteration.
                using (obj = sdfDoc.GetObj(objectNumber))
                {
                    // Free entries and objects that are neither dictionaries nor streams cannot be
                    // fonts.
                    if (obj.IsFree() || (!obj.IsDict() && !obj.IsStream()))
                    {
                        continue;
                    }

                    // Only objects whose Type is the Font name are considered.
                    using (var typeKeyVal = obj.FindObj(SdkPdfNaming.Type))
                    {
                        if (typeKeyVal == null || !typeKeyVal.IsName() ||
                            !SdkPdfNaming.Font.Equals(typeKeyVal.GetName()))
                        {
                            continue;
                        }
                    }

                    using (var subtypeKeyVal = obj.FindObj(SdkPdfNaming.Subtype))
                    {
                        if (subtypeKeyVal == null || !subtypeKeyVal.IsName())
                        {
                            continue;
                        }

                        subtype = subtypeKeyVal.GetName();
                        // Only the six subtypes named by these constants are listed; fonts with
                        // any other subtype are skipped.
                        if (string.IsNullOrEmpty(subtype) ||
                            (!subtype.Equals(SdkPdfNaming.CidFontType0) && !subtype.Equals(SdkPdfNaming.CidFontType2) &&
                             !subtype.Equals(SdkPdfNaming.MmType1) && !subtype.Equals(SdkPdfNaming.TrueTypeChar) &&
                             !subtype.Equals(SdkPdfNaming.Type0) && !subtype.Equals(SdkPdfNaming.Type1C)))
                        {
                            continue;
                        }
                    }

                    using (var font = new pdftron.PDF.Font(obj))
                    {
                        // With embeddedOnly true, non-embedded fonts are skipped; with false,
                        // every matching font is listed.
                        if (!embeddedOnly || font.IsEmbedded())
                        {
                            fonts.Add(font.GetName());
                        }
                    }
                }
            }

            // A name used by several font objects is returned once.
            return fonts.Distinct();
        }

        #endregion

        #region PDFDoc utilities

        /// <summary>
        /// Gets the PDF page with the specified page number.
        /// </summary>
        /// <param name="pageNumber">Page number (one-based index)</param>
        /// <returns></returns>
        private Page GetPage(int pageNumber)
        {
            // A missing page comes back as null and is turned into PdfPageDoesNotExistException.
            var page = _pdfDoc.GetPage(pageNumber);
            if (page == null)
            {
                throw new PdfPageDoesNotExistException(pageNumber);
            }

            return page;
        }

        /// <summary>
        /// This method adds a watermark if there is no valid license for the PDF signer
        /// </summary>
        private void ApplyLicenseWatermark()
        {
            //If the license is not valid - Apply watermark image 
            if (!SdkLicense.IsLicensed(LicensedComponent.Sdk))
            {
                // The watermark image is disposed once it has been applied.
                using (Bitmap watermarkImage = SdkResources.GetImage("Watermark.png"))
                {
                    PdfWatermarker watermarker = new PdfWatermarker(this._pdfDoc);
                    // The watermark sits 10 pt from the lower-left corner, behind the content, at
                    // half the page size, fully opaque.
                    PdfWatermarkConfiguration configuration = new PdfWatermarkConfiguration
                    {
                        Positioning = PdfWatermarkPosition.Absolute,
                        XInPoints = 10, //left
                        YInPoints = 10, //bottom
                        IsBackground = true,
                        SizeRelativeToPageSize = 0.5f,
                        Opacity = 1f
                    };

                    watermarker.AddImageWatermarkToPdf(configuration, watermarkImage);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if the repair of the corrupt xref element succeeded.
        /// </summary>
        /// <returns>
        /// <c>true</c> if pdfdoc has repaired a corrupt xref element successfully, otherwise <c>false</c> is returned. 
        /// If this method returns true, the document must be saved to store the repaired version, otherwise repairing
        /// will be done each time the document gets opened by PDFNet.
        /// </returns>
        public bool HasRepairedXRef()
        {
            return _pdfDoc.HasRepairedXRef();
        }
        #endregion

        #region watermarking support

        /// <summary>
        /// Adds an image watermark to page in PDF document.
        /// </summary>
        /// <param name="configuration">contains positioning, angle, etc..</param>
        /// <param name="image">the image watermark</param>
        public void AddImageWatermarkToPdf(PdfWatermarkConfiguration configuration, Bitmap image)
        {
            PdfWatermarker watermarker = new PdfWatermarker(_pdfDoc);
            watermarker.AddImageWatermarkToPdf(configuration, image);
        }

        /// <summary>
        /// Adds an text watermark to all pages in PDF document.
        /// </summary>
        /// <param name="configuration">contains positioning, angle, etc..</param>
        /// <param name="watermarkText">the text watermark</param>
        /// <param name="fontName">the name of used font, e.g. Arial</param>
        /// <param name="textRotation">the rotation of text in [0..360] degree</param>
        /// <param name="textColor">the color of the text as rgb-value</param>
        /// <param name="isBold">a value indicating if the text should be shown as bold font</param>
        /// <param name="isItalic">a value indicating if the text should be shown as italic</param>
        /// <param name="isFontEmbedding">a value indicating if the font file should be embedded into the watermarks annotation's appearance stream</param>
        public void AddTextWatermarkToPdf(PdfWatermarkConfiguration configuration, string watermarkText, string fontName,
            float textRotation, Color textColor, bool isBold, bool isItalic, bool isFontEmbedding)
        {
            PdfWatermarker watermarker = new PdfWatermarker(_pdfDoc);
            watermarker.AddTextWatermarkToPdf(configuration, watermarkText, fontName, textRotation, textColor, isBold,
                isItalic, isFontEmbedding);
        }

        #endregion

        #region savemode support

        /// <summary>
        /// Sets the required <see cref="SDFDoc.SaveOptions"/> depending on <see cref="_useIncrementalSave"/>.
        /// </summary>
        /// <returns></returns>
        private SDFDoc.SaveOptions GetSaveMode()
        {
            #region Save Mode

            //Save linearizely or in incremental mode
            SDFDoc.SaveOptions saveMode = _useIncrementalSave ? SDFDoc.SaveOptions.e_incremental : SDFDoc.SaveOptions.e_linearized;

            try
            {
                // The compatibility flag is added only when the document is treated as PDF/A and
                // its profile reads as version 1. A _pdfDoc that is null skips the check.
                if ((_pdfDoc != null) && _pdfA && (PdfAUtils.GetPdfAVersion(_pdfDoc) == PdfAUtils.PdfAVersions.Version1))
                {
                    // Flags are combined bitwise. For example, incremental plus compatibility is
                    // saved as both.
                    saveMode = saveMode | SDFDoc.SaveOptions.e_compatibility;
                }
            }
            catch (System.Exception e)
            {
                // If the PDF/A profile cannot be read, the failure is logged and the plain
                // incremental or linearized mode is used.
                SdkLogging.Log(string.Format("Could not get PDF/A profile of document: {0} . No compatibility save mode is applied.", e), null);
            }

            #endregion

            return saveMode;
        }

        #endregion

        #region save modes

        /// <summary>
        /// Saves the signed document.
        /// </summary>
        /// <returns>
        /// The signed PDF document as a MemoryStream
        /// </returns>
        public MemoryStream SaveToStream()
        {
            #region Watermarking

            //If the license is not valid - Apply watermark image 
            ApplyLicenseWatermark();

            #endregion

            #region Save

            // The caller owns the returned stream; on failure it is disposed here before the
            // exception is rethrown.
            MemoryStream stream = new MemoryStream();

            try
            {
                #region Save Mode

                //Save linearizely or in incremental mode
                SDFDoc.SaveOptions saveMode = GetSaveMode();

                #endregion

                _pdfDoc.Save(stream, saveMode);

                return stream;
            }
            catch
            {
                stream.Dispose();
                throw;
            }

            #endregion
        }

        /// <summary>
        /// Saves the signed document.
        /// </summary>
        /// <returns>
        /// The signed PDF document as a byte[], if the saved document should be stored as a single result,
        /// the result of <see cref="SaveToStream"/> should be preferred - it does not consume that much memory 
        /// and is internally used to save the PDF document.
        /// </returns>
        public byte[] Save()
        {
            #region Watermarking

            //If the license is not valid - Apply watermark image 
            ApplyLicenseWatermark();

            #endregion

            #region Save

            //Save linearizely or in incremental mode
            SDFDoc.SaveOptions saveMode = GetSaveMode();

            return _pdfDoc.Save(saveMode);

            #endregion
        }
        #endregion

        #region sign with seal procedure

        /// <summary>
        /// Gets a value indicating if the document is signed with seal.
        /// </summary>
        /// <returns></returns>
        public bool IsSignedWithSeal()
        {
            // Reads the trailer's ID entry; whether the document is sealed depends on the Quateza
            // entry beneath it.
            Obj trailerId = this._pdfDoc.GetTrailer().FindObj(SdkPdfNaming.Id);
            if (trailerId == null)
            {
                return false;
            }
            DictIterator quatezaDictIterator;

            try
            {
                // A failed lookup means the document is treated as not sealed.
                quatezaDictIterator = trailerId.Get(SdkPdfNaming.Quateza);
            }
            catch
            {
                return false;
            }

            // Sealed only if the entry has at least one element.
            return quatezaDictIterator.Value().Size() > 0;
        }

        #endregion

        #region rendering page or page region

        /// <summary>
        /// Scales the image to the given with and height and creats a new image in this size.
        /// The resolution is kept unchanged in order not to loose DPI-Scaling information.
        /// </summary>
        private Bitmap SetSize(Bitmap image, double width, double height)
        {
            double truncatedWidth = System.Math.Truncate(width);
            double truncatedHeight = System.Math.Truncate(height);

            var outputWidth = image.Width;
            var outputHeight = image.Height;

            // A target dimension replaces the bitmap's dimension only if it is a whole number. For
            // example, 200.0 gives 200, while 200.5 keeps the rendered width.
            if (System.Math.Abs(truncatedWidth - width) < double.Epsilon)
                outputWidth = (int)truncatedWidth;

            if (System.Math.Abs(truncatedHeight - height) < double.Epsilon)
                outputHeight = (int)truncatedHeight;

            // "Scaling to custom size" of PDFnet scales the image too much,
            // therefore we need to scale it afterwards to the correct size.
            if ((image.Width != outputWidth) || (image.Height != outputHeight))
            {
                Bitmap newImage = new Bitmap(outputWidth, outputHeight);

                try
                {
                    // Copies the source resolution so the resized bitmap keeps its DPI
                    // information.
                    newImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

                    using var graphics = Graphics.FromImage(newImage);
                    graphics.DrawImage(image, 0, 0, newImage.Width, newImage.Height);

                    // The passed bitmap is disposed and the new one returned. Callers must keep
                    // only the return value and never touch the bitmap they passed in.
                    image.Dispose();
                    image = newImage;
                }
                catch
                {
                    // On failure only the new bitmap is disposed; the input stays valid and stays
                    // owned by the caller.
                    newImage.Dispose();
                    throw;
                }
            }

            return image;
        }

        /// <summary>
        /// If either width or height of the given size is 0, the missing size will be calculated using the other size value and
        /// the output size ratio of the page/region.
        /// If both with and height are set, the output bitmap might be distorted if the sizes are not in the same ratio as the
        /// output size of the page/region.
        /// </summary>
        private System.Drawing.Size SetDrawSize(PDFDraw draw, System.Drawing.Size size, SizeD outputRegionSize)
        {
            int width = size.Width;
            int height = size.Height;

            // A width below 1 counts as missing and is derived from the height and the region's
            // aspect ratio. For example, a 595 x 842 pt region with height 400 gives 400 * 595 /
            // 842 = 282.7, rounded to 283.
            if (width < 1)
            {
                if (height < 1)
                {
                    // Only when both width and height are below 1 is there nothing to derive from.
                    throw new PdfRenderPageException("Sizes of 0 width and height are not supported.");
                }

                double outputRatio = outputRegionSize.Width / outputRegionSize.Height;
                width = (int)System.Math.Round(height * outputRatio);
            }
            else if (height < 1)
            {
                // A missing height is derived the same way. For example, width 300 on a 595 x 842
                // region gives 300 * 842 / 595 = 424.5, rounded to 425.
                double outputRatio = outputRegionSize.Height / outputRegionSize.Width;
                height = (int)System.Math.Round(width * outputRatio);
            }

            // The last argument is false, so both dimensions are taken as given; if they differ
            // from the region ratio the image is stretched.
            draw.SetImageSize(width, height, false);

            return new System.Drawing.Size(width, height);
        }

        /// <summary>
        /// Renders the page as bitmap with the specified DPI-Value. Please note that extremely high values may cause
        /// exceptions like OutOfMemoryException.
        /// </summary>
        /// <param name="pageNumber">Page number (one-based index)</param>
        /// <param name="dpi">
        /// Dots per inch (dpi) for the generated image. The highest practicable dpi-Value deppends on the 
        /// size of the PDF-Page and the available memory. If dpi = 300 and the size of the page equals A4, 
        /// the rendering may cause OutOfMemoryExceptions.
        /// </param>
        /// <param name="drawAnnotations">Configures the PDFDraw to draw or not draw the annotations within the page</param>
        /// <returns>The generated bitmap, basically where you can save it as a *.png, *.bmp or what ever you want</returns>
        public Bitmap RenderPage(int pageNumber, int dpi, bool drawAnnotations)
        {
            return Render(pageNumber, dpi, drawAnnotations, null);
        }

        /// <summary>
        /// Renders the region of a page given by a rectangle (the page is resized to fit the needed size).
        /// </summary>
        /// <param name="pageNumber">Page number (one-based index)</param>
        /// <param name="outputSizeInPixel">
        /// The widht and height of the bitmap, which will be generated. If one of the values equals 0, the missing height 
        /// or width will be calculated using the value of the other size parameter and the output size ratio of the page/region
        /// If both with and height are set, the output bitmap might be distorted if the sizes are not in the same ratio as the
        /// output size ratio of the page/region.
        /// </param>
        /// <param name="drawAnnotations">Configures the PDFDraw to draw or not draw the annotations within the page</param>
        /// <returns></returns>
        public Bitmap RenderPage(int pageNumber, System.Drawing.Size outputSizeInPixel, bool drawAnnotations)
        {
            // dpi 0 is passed because the size path never reads it.
            return Render(pageNumber, 0, drawAnnotations, outputSizeInPixel);
        }

        /// <summary>
        /// Renders the specified page with the given dpi-value or to a specified size
        /// </summary>
        /// <param name="pageNumber">Page number (one-based index)</param>
        /// <param name="dpi">
        /// Dots per inch (dpi) for the generated image. The highest practicable dpi-Value deppends on the 
        /// size of the PDF-Page and the available memory. If dpi = 300 and the size of the page equals A4, 
        /// the rendering may cause OutOfMemoryExceptions. This parameter is ignored if a valid size value is submitted
        /// </param>
        /// <param name="drawAnnotations">Configures the PDFDraw to draw or not draw the annotations within the page</param>
        /// <param name="size">
        /// The widht and height of the bitmap, which will be generated. If one of the values equals 0, the missing height or widht will be calculated
        /// using the value of the other size parameter and the output size ratio of the page/region.
        /// If both with and height are set, the output bitmap might be distorted if the sizes are not in the same ratio as the
        /// output size ratio of the page/region
        /// </param>
        /// <returns></returns>
        private Bitmap Render(int pageNumber, int dpi, bool drawAnnotations, System.Drawing.Size? size)
        {
            // Only the upper bound is checked here; page numbers below 1 are caught by GetPage.
            if (pageNumber > _pdfDoc.GetPageCount())
            {
                throw new PdfPageDoesNotExistException(pageNumber);
            }

            Bitmap bitmap = null;
            System.Drawing.Size? outputSize = null;

            using (PDFDraw draw = new PDFDraw())
            {
                Page page = GetPage(pageNumber);

                //if you want to specify the size, this must be done first
                if (size != null)
                {
                    // When a size is given, dpi is ignored and the requested size is set on the
                    // draw before rendering.
                    outputSize = SetDrawSize(draw, size.Value,
                        new SizeD(page.GetPageWidth(), page.GetPageHeight()));
                }
                //but if there's no size given, dpi must be specified
                else
                {
                    // Without a size the resolution comes from dpi alone.
                    draw.SetDPI(dpi);
                }

                //boolean parameter for controlling whether or not to draw annotations in the currently rendered image
                draw.SetDrawAnnotations(drawAnnotations);
                bitmap = draw.GetBitmap(page);

                //only used if the dpi-value is not suitable to create the bitmap exactly in the size you want
                //PdfNet scales the image but with a bad quality, therefore we have to "resize" the image afterwards
                if (outputSize != null)
                {
                    // Replaces the rendered bitmap with one of the exact requested size; the first
                    // bitmap is disposed inside SetSize.
                    bitmap = SetSize(bitmap, outputSize.Value.Width, outputSize.Value.Height);
                }
            }

            // Every rendered bitmap gets the unlicensed text when the SDK is not licensed.
            if (!SdkLicense.IsLicensed(LicensedComponent.Sdk))
            {
                //If license is not valid, update the image to contain a string saying the license is not valid
                UnlicensedWatermarkRenderer.RenderUnlicensedText(bitmap, Color.Red);
            }

            return bitmap;
        }

        /// <summary>
        /// Renders a given region of the PDF page as Bitmap.
        /// <para>This method is used if you want to capture the visual representation of a FormField (TextField, SignatureField).
        /// There you can configure a region to render a Bitmap image which will fit the desired resolution.</para>
        /// </summary>
        /// <param name="pageNumber">Page number (one-based index)</param>
        /// <param name="dpi">
        /// Dots per inch (dpi), used for rendering as bitmap.
        /// Together with the page size or the render area size in points, the pixel width and height is calculated.
        /// </param>
        /// <param name="drawAnnotations">Configures the PDFDraw to draw or not draw the annotations within the page</param>
        /// <param name="areaLocationFromLowerLeftInPoints">The offset from bottom left corner in PDF points (1/72 of an inch).</param>
        /// <param name="areaSizeInPoints">The size of output area in PDF points (1/72 of an inch). </param>
        /// <returns>The page region as Bitmap</returns>
        public Bitmap RenderPageRegion(int pageNumber, int dpi, bool drawAnnotations, PointD areaLocationFromLowerLeftInPoints, SizeD areaSizeInPoints)
        {
            return RenderPageRegion(pageNumber, dpi, drawAnnotations, areaLocationFromLowerLeftInPoints, areaSizeInPoints, null);
        }

        /// <summary>
        /// Renders a given region of the PDF page as Bitmap.
        /// <para>This method is used if you want to capture the visual representation of a FormField (TextField, SignatureField).
        /// There you can configure a region to render a Bitmap image which will fit the desired resolution.
        /// The size parameter is used to fit the output bitmap to the desired size, but the page region ration ist kept.</para>
        /// </summary>
        /// <param name="pageNumber">Page number (one-based index)</param>
        /// <param name="dpi">
        /// Dots per inch (dpi), used for rendering as bitmap.
        /// Together with the page size or the render area size in points, the pixel width and height is calculated.
        /// </param>
        /// <param name="drawAnnotations">Configures the PDFDraw to draw or not draw the annotations within the page</param>
        /// <param name="areaLocationFromLowerLeftInPoints">The offset from bottom left corner in PDF points (1/72 of an inch).</param>
        /// <param name="areaSizeInPoints">The size of output area in PDF points (1/72 of an inch). </param>
        /// <param name="size">
        /// The widht and height of the bitmap, which will be generated. If one of the values equals 0, the missing height
        /// or width will be calculated using the value of the other size parameter and the outputSize ratio of the page/region
        /// </param>
        /// <returns>The page region as Bitmap</returns>
        public Bitmap RenderPageRegion(int pageNumber, int dpi, bool drawAnnotations, PointD areaLocationFromLowerLeftInPoints, SizeD areaSizeInPoints, System.Drawing.Size? size)
        {
            if (pageNumber > this._pdfDoc.GetPageCount())
            {
                throw new PdfPageDoesNotExistException(pageNumber);
            }

            System.Drawing.Bitmap bmp;

            Page page = this.GetPage(pageNumber);

            var pageHeightInPoints = page.GetPageHeight();
            var pageWidthInPoints = page.GetPageWidth();

            // Cropping box with pageWidthInPoints and pageHeightInPoints, but in points (1/72 of an inch)
            if ((areaLocationFromLowerLeftInPoints.X < 0) || (areaLocationFromLowerLeftInPoints.Y < 0)
                || (areaSizeInPoints.Width <= 0) || (areaSizeInPoints.Height <= 0))
            {
                throw new System.ArgumentException("areaLocationFromLowerLeftInPoints and areaSizeInPoints both must be larger than zero.");
            }

            // The region must fit inside the page. For example, on a 595 pt wide page, X = 500
            // with Width = 100 ends at 600 and throws.
            if ((areaLocationFromLowerLeftInPoints.X + areaSizeInPoints.Width) > pageWidthInPoints)
            {
                throw new System.ArgumentException("areaLocationFromLowerLeftInPoints and areaSizeInPoints do exceed maximum page width.");
            }

            if ((areaLocationFromLowerLeftInPoints.Y + areaSizeInPoints.Height) > pageHeightInPoints)
            {
                throw new System.ArgumentException("areaLocationFromLowerLeftInPoints and areaSizeInPoints do exceed maximum page height.");
            }

            using (PDFDraw draw = new PDFDraw())
            {
                // Dots per inch (dpi)
                var outputSize = new System.Drawing.Size((int)(dpi * MetricConversion.PdfUnitToInch(areaSizeInPoints.Width)),
                    (int)(dpi * MetricConversion.PdfUnitToInch(areaSizeInPoints.Height)));

                if (size != null)
                {
                    outputSize = this.SetDrawSize(draw, size.Value, areaSizeInPoints);
                }
                else
                {
                    draw.SetDPI(dpi);
                }

                draw.SetDrawAnnotations(drawAnnotations);

                PointD topRight = new PointD(areaLocationFromLowerLeftInPoints.X + areaSizeInPoints.Width,
                                             areaLocationFromLowerLeftInPoints.Y + areaSizeInPoints.Height);

                // Rect takes two corners (x1, y1, x2, y2), not an origin plus a size, which is why
                // the upper-right point is computed first.
                using (Rect originalPdfPageCoordinates = new Rect(areaLocationFromLowerLeftInPoints.X, areaLocationFromLowerLeftInPoints.Y, topRight.X, topRight.Y))
                using (var rect = PdfNetUtils.GetRotationRect(page, originalPdfPageCoordinates))
                {
                    // The crop box is changed only for the time of rendering. The finally block
                    // puts the original back even if rendering or resizing throws, so the document
                    // is not left cropped.
                    var originalCropBox = page.GetCropBox();
                    try
                    {
                        // Rendering uses the crop box as the page, so the bitmap covers only the
                        // requested region.
                        page.SetCropBox(rect);

                        // Set the page box of the source page that will be considered the "page"
                        // for rendering.
                        draw.SetPageBox(Page.Box.e_crop);
                        bmp = draw.GetBitmap(page); // Rasterize the region of the PDF page.

                        // outputSize is always whole numbers here, so SetSize always forces the
                        // bitmap to exactly outputSize.
                        bmp = this.SetSize(bmp, outputSize.Width, outputSize.Height);
                    }
                    finally
                    {
                        page.SetCropBox(originalCropBox);
                    }
                }
            }

            if (!SdkLicense.IsLicensed(LicensedComponent.Sdk))
            {
                //If license is not valid, update the image to contain a string saying the license is not valid
                UnlicensedWatermarkRenderer.RenderUnlicensedText(bmp, Color.Red);
            }

            return bmp;
        }

        #endregion

        #region Form fields

        /// <summary>
        /// Checks if a PDF field name already exists (form field id).
        /// </summary>
        /// <param name="name">The PDF field name.</param>
        /// <returns>True if the field name exists.</returns>
        public bool FieldNameExists(string name)
        {
            // Null or empty names throw instead of returning false.
            if (string.IsNullOrEmpty(name))
            {
                throw new System.ArgumentException("name must not be empty.", "name");
            }

            return this._pdfDoc.GetField(name) != null;
        }

        /// <summary>
        /// Gets the PDFDoc object used internally to store PDF data.
        /// </summary>
        /// <returns>PDFDoc object.</returns>
        public PDFDoc GetPdfDoc()
        {
            // The returned PDFDoc stays owned by this instance and is closed when it is disposed.
            return this._pdfDoc;
        }

        /// <summary>
        /// Adds the signature fields to pdf document. If the given field name already exists a PdfException will be thrown.
        /// If the position is not within the documents page size,a PdfException will be thrown.
        /// The maximum signers per page is 20 and maximum events per page is 10. 
        /// If more SignatureFields are added to one page, PdfExceptions will be thrown.
        /// </summary>
        /// <param name="signatureFields">The signature fields. They can be added e.g via the method GetSignatureField
        /// of PdfSigner</param>
        public void AddSignatureFields(SignatureField[] signatureFields)
        {
            List<PdfForm> formFieldsToInsert = new List<PdfForm>();
            // All names are checked before any field is inserted, so a clash with an existing
            // field throws with the document unchanged.
            foreach (SignatureField signatureField in signatureFields)
            {
                if (this.FieldNameExists(signatureField.Name))
                {
                    throw new AddPdfFormsConfigurationException("Field name '" + signatureField.Name + "' already exists in the document. Use 'UpdateSignatureField' to update signature fields.");
                }
                formFieldsToInsert.Add(signatureField.ToPdfForm());
            }

            var fieldCreator = new PdfFormsCreator();
            fieldCreator.InsertFields(this._pdfDoc, formFieldsToInsert);
        }

        /// <summary>
        /// Adds the each signature field again in a new page
        /// </summary>
        /// <param name="signatureField">The signature field. It can be added through calling the method GetSignatureField
        /// of PdfSigner</param>
        public void AddSignatureField(SignatureField signatureField)
        {
            this.AddSignatureFields(new SignatureField[] { signatureField });
        }

        /// <summary>
        /// Updates the signature field which has the equals or a longer fieldname as the given signature field
        /// regarding position and properties
        /// </summary>
        /// <param name="signatureField">contains the fieldname and the new properties and position</param>
        /// <exception cref="System.ArgumentNullException">if the given signatureField == null</exception>
        /// <exception cref="System.ArgumentException">thrown if a pdf field with the signature field name does not exist in the doc</exception>
        /// <exception cref="System.ApplicationException">
        /// thrown if the form field is null, e.g. the corresponding 
        /// annotation can't be found
        /// </exception>
        public void UpdateSignatureField(SignatureField signatureField)
        {
            if (signatureField == null)
            {
                throw new System.ArgumentNullException("signatureField");
            }

            if (string.IsNullOrEmpty(signatureField.Name))
            {
                throw new System.ArgumentException("name must not be empty.", "signatureField");
            }

            // Page numbers are one-based and must lie between 1 and NumberOfPages().
            if ((signatureField.PositionPage < 1) || (signatureField.PositionPage > this.NumberOfPages()))
            {
                throw new System.ArgumentException(string.Format("The page at position '{0}' does not exist.", signatureField.PositionPage), "signatureField");
            }

            if (!this.FieldNameExists(signatureField.Name))
            {
                throw new System.ArgumentException("Field name '" + signatureField.Name
                    + "' does not exist.", "signatureField");
            }

            var page = this._pdfDoc.GetPage(signatureField.PositionPage);
            var field = this._pdfDoc.GetField(signatureField.Name);
            // The annotation wraps the same SDF object as the field, so the field and its widget
            // are expected to share one dictionary.
            using (Annot fieldsAnnotation = new Annot(field.GetSDFObj()))
            {
                if (!fieldsAnnotation.IsValid())
                {
                    throw new System.ApplicationException("Underlying annotation of form field is not valid.");
                }

                #region save values to underlying dictionary

                Obj objDict = field.GetSDFObj();

                // Each property key is erased if present and then written again, so the value set
                // here always replaces the old one.
                foreach (string propertyName in signatureField.PropertyNames)
                {
                    if (objDict.Find(propertyName).HasNext())
                    {
                        objDict.Erase(propertyName);
                    }

                    string propertyValue = signatureField.GetProperty(propertyName, false);
                    if (string.IsNullOrEmpty(propertyValue))
                    {
                        // A null or empty value is stored as an empty string rather than left out.
                        objDict.PutString(propertyName, string.Empty);
                    }
                    else
                    {
                        // Non-empty values are stored as their UTF-8 bytes.
                        objDict.PutString(propertyName, Encoding.UTF8.GetBytes(propertyValue));
                    }
                }

                #endregion

                // When submitting SignatureFields with equal or even longer FieldName,
                // the fields position and rect will be updated.
                // Note:
                //      When dealing with PDF documents that have been rotated,
                //      the resulting position of the visual representation of the SignatureField
                //      looks different for the user at a first glance. It is the exactly the
                //      same location in the PDF but it has to rotate its display according to the 
                //      pages rotation.
                using (Rect pdfPageRect = new Rect(signatureField.PositionLowerLeft.X, signatureField.PositionLowerLeft.Y,
                                                   signatureField.PositionUpperRight.X, signatureField.PositionUpperRight.Y))
                using (Rect fieldRect = PdfNetUtils.GetRotationRect(page, pdfPageRect))
                {
                    // The page is set before the rect, which is the rotation-adjusted form of the
                    // lower-left and upper-right corners.
                    fieldsAnnotation.SetPage(page);
                    fieldsAnnotation.SetRect(fieldRect);
                }
            }
        }

        /// <summary>
        /// Removes a single field from the acrofrom (if existing)
        /// </summary>
        /// <param name="field"></param>
        public void RemoveField(string field)
        {
            if (string.IsNullOrEmpty(field))
            {
                return;
            }

            this.RemoveFields(new List<string> { field });
        }

        /// <summary>
        /// Removes multiple fields from the acroform (if existing)
        /// </summary>
        /// <param name="fields"></param>
        public void RemoveFields(List<string> fields)
        {
            // A null list is a no-op.
            if (fields == null)
            {
                return;
            }

            // remove annotations first
            for (int p = 1; p <= _pdfDoc.GetPageCount(); p++)
            {
                var page = _pdfDoc.GetPage(p);
                // Runs from the last annotation down to the first, so removing index i never
                // shifts an annotation that has not been checked yet.
                for (int i = page.GetNumAnnots() - 1; i >= 0; --i)
                {
                    var annot = page.GetAnnot(i);
                    if (!annot.IsValid())
                    {
                        continue;
                    }

                    // The annotation dictionary is read as a field, so a widget is matched by the
                    // field name it carries.
                    var field = new Field(annot.GetSDFObj());
                    if (fields.Contains(field.GetName()))
                    {
                        page.AnnotRemove(i);
                    }
                }
            }

            // remove field references in acroform
            var acroFormsObject = _pdfDoc.GetAcroForm();
            // Without an AcroForm dictionary only the page annotations are removed.
            if (acroFormsObject == null || !acroFormsObject.IsDict())
            {
                return;
            }

            Obj fieldsObject = acroFormsObject.FindObj(PdfNaming.Fields);

            if (fieldsObject == null || !fieldsObject.IsArray())
            {
                return;
            }

            Obj fieldObj;
            // Walks the AcroForm Fields array and erases the top-level entries whose TitleField
            // string is in the list.
            for (int i = 0; i < fieldsObject.Size(); i++)
            {
                fieldObj = fieldsObject.GetAt(i);
                if (fieldObj == null || !fieldObj.IsDict())
                {
                    continue;
                }

                // Entries without a string under TitleField are left alone.
                fieldObj = fieldObj.FindObj(PdfNaming.TitleField);
                if (fieldObj == null || !fieldObj.IsString())
                {
                    continue;
                }

                if (fields.Contains(fieldObj.GetAsPDFText()))
                {
                    fieldsObject.EraseAt(i);
                    i--;
                }
            }
        }

        #endregion Acroforms

        #region PDFSignature

        /// <summary>
        /// Parse the document if it contains signatures which are filled in with signatures by PdfSigner
        /// </summary>
        /// <returns>List of parsed signature fields</returns>
        public ParsedSignatureField[] FindAllSignatureFields()
        {
            return this.FindAllSignatureFields(false);
        }

        /// <summary>
        /// Parse the document if it contains signatures which are filled in with signatures by PdfSigner
        /// </summary>
        /// <param name="extractSignatureImage">if true, the signature image will be extracted and cropped</param>
        /// <returns>List of parsed signature fields</returns>
        public ParsedSignatureField[] FindAllSignatureFields(bool extractSignatureImage)
        {
            FieldIterator fieldIterator = this._pdfDoc.GetFieldIterator();
            List<ParsedSignatureField> parsedSignatureFields = new List<ParsedSignatureField>();

            while (fieldIterator.HasNext())
            {
                Field field = fieldIterator.Current();
                if (field.IsValid() && field.GetType().Equals(Field.Type.e_signature))
                {
                    Field fld = fieldIterator.Current();
                    // Fields that cannot be parsed come back as null and are left out of the
                    // result.
                    var verificationStatus = PdfVerifier.ParseSignatureField(this._pdfDoc, fld, extractSignatureImage);

                    if (verificationStatus != null)
                    {
                        parsedSignatureFields.Add(verificationStatus);
                    }
                }

                // The iterator is advanced for every field, signature or not.
                fieldIterator.Next();
            }

            return parsedSignatureFields.ToArray();
        }

        /// <summary>
        /// Whether the document uses the adobe signature schema and therefore incremental save mode is
        /// used. 
        /// </summary>
        public bool IsSignedWithAdobe()
        {
            // Also used by the constructor for PdfSaveMode.AutoDetect.
            return PdfNetUtils.IsSignedWithAdobe(this._pdfDoc);
        }

        /// <summary>
        /// Gets a value indicating if the document is certified (pdf reference 1.7, chapter 8.7.1)
        /// </summary>
        public bool IsCertified()
        {
            return PdfNetUtils.IsCertified(this._pdfDoc);
        }

        /// <summary>
        /// Gets the painting permissions certification level of the document (pdf reference 1.7, chapter 8.7.1)
        /// </summary>
        public CertificationLevels GetCertificationLevel()
        {
            return PdfNetUtils.GetCertificationLevel(this._pdfDoc);
        }

        /// <summary>
        /// Gets the document locked state (pdf reference 1.7, chapter 8.7.5)
        /// </summary>
        public PdfSignatureLock GetDocumentLockState()
        {
            List<PdfSignatureLock> fieldLockStates = new List<PdfSignatureLock>();

            FieldIterator fieldIterator = this._pdfDoc.GetFieldIterator();
            while (fieldIterator.HasNext())
            {
                Field field = fieldIterator.Current();
                if (field.IsValid())
                {
                    if (field.GetType().Equals(Field.Type.e_signature))
                    {
                        DigitalSignatureField signatureField = new DigitalSignatureField(field);
                        // Only fields that already hold a cryptographic signature contribute a
                        // lock state.
                        if (signatureField.HasCryptographicSignature())
                        {
                            fieldLockStates.Add(PdfSignatureLock.FromExistingField(field.GetSDFObj()));
                        }
                    }
                }

                fieldIterator.Next();
            }

            // An empty list is passed on as is when no field is signed.
            return PdfSignatureLock.Combine(fieldLockStates);
        }

        /// <summary>
        /// The certification levels of a certified document (pdf reference 1.7, chapter 8.7.1)
        /// </summary>
        public enum CertificationLevels
        {
            /// <summary>
            /// No restrictions.
            /// </summary>
            Unrestricted = 0,
            /// <summary>
            /// No changes to the document are allowed.
            /// </summary>
            NoChangesAllowed = 1,
            /// <summary>
            /// Form filling and signing is allowed.
            /// </summary>
            FormFillingAndSigningAllowed = 2,
            /// <summary>
            /// Annotations, form filling and signing are allowed.
            /// </summary>
            AnnotationsFormFillingAndSigningAllowed = 3,
        }
        #endregion

        #region Annotations

        /// <summary>
        /// Flattens the document to be read only. Flattening means, that annotations -
        /// especially form fields - became read-only and will no longer be a PDF form 
        /// (not enumeratable using Adobe Reader or PDFNet FieldIterator).
        /// </summary>
        /// <param name="removeAcroForm">If true, acroform values will also be flattened and removed from the document</param>
        /// <param name="flattenTextAndInkAnnotations">If true, text and ink annotation will be flattened as they contain user data (e.g. written text or signature)</param>
        /// <param name="flattenAllOtherAnnotations">Specifies if all other annotation types should be flattened</param>
        public void Flatten(bool removeAcroForm, bool flattenTextAndInkAnnotations, bool flattenAllOtherAnnotations = false)
        {
            Annot a;
            for (int pageNumber = 1; pageNumber <= _pdfDoc.GetPageCount(); pageNumber++)
            {
                var page = _pdfDoc.GetPage(pageNumber);
                int numAnnots = page.GetNumAnnots();

                // The index only moves forward when an annotation stays on the page. When one is
                // flattened or removed, the list shrinks, so the same index now points at the next
                // annotation and numAnnots is lowered to match. The loop counts on Flatten taking
                // the annotation off the page.
                for (int i = 0; i < numAnnots;)
                {
                    a = page.GetAnnot(i);

                    if (!a.IsValid())
                    {
                        ++i;
                        continue;
                    }

                    Annot.Type a_type = a.GetType();

                    switch (a_type)
                    {
                        case Annot.Type.e_Ink:
                            // Ink annotations: must really update the appearance
                            if (flattenTextAndInkAnnotations)
                            {
                                // The appearance is regenerated before flattening so the flattened
                                // content matches the ink data.
                                a.RefreshAppearance();
                                a.Flatten(page);
                                --numAnnots;
                            }
                            else
                            {
                                ++i;
                            }
                            break;

                        case Annot.Type.e_FreeText:
                            // Free text
                            if (flattenTextAndInkAnnotations)
                            {
                                a.Flatten(page);
                                --numAnnots;
                            }
                            else
                            {
                                ++i;
                            }
                            break;

                        case Annot.Type.e_Widget:
                            // visible widget annotations are flattened, all widgets are removed
                            if (!a.GetFlag(Annot.Flag.e_no_view))
                            {
                                a.Flatten(page);
                            }

                            page.AnnotRemove(a);
                            --numAnnots;
                            break;

                        default:
                            if (flattenAllOtherAnnotations)
                            {
                                a.Flatten(page);
                                --numAnnots;
                            }
                            else
                            {
                                ++i;
                            }
                            break;
                    }
                }
            }

            // The AcroForm is erased only after the widgets are gone; fields then no longer show
            // in field enumeration.
            if (removeAcroForm && _pdfDoc.GetAcroForm() != null)
            {
                _pdfDoc.GetRoot().Erase(PdfNaming.AcroForm);
            }
        }

        #endregion

        #region PDFAttachment

        /// <summary>
        /// Gets the number of file attachments in this Pdf document.
        /// </summary>
        /// <returns></returns>
        public int NumberOfAttachments()
        {
            NameTree embeddedFilesTree = NameTree.Find(_pdfDoc, SdkPdfNaming.EmbeddedFiles);
            // No EmbeddedFiles tree means no attachments.
            if (!embeddedFilesTree.IsValid())
            {
                return 0;
            }

            int embeddedFilesCount = 0;

            NameTreeIterator it = embeddedFilesTree.GetIterator();
            while (it.HasNext())
            {
                embeddedFilesCount++;
                it.Next();
            }

            return embeddedFilesCount;
        }

        /// <summary>
        /// Add annotations to a PDF file.
        /// </summary>
        /// <param name="annotationConfigurations">configuration of the annotations to add</param>
        /// <exception cref="AnnotationVisualContentDoesOverlapException">if a file or text annotation is added on another annotation</exception>
        public void AddAnnotations(System.Collections.Generic.ICollection<AnnotationConfiguration> annotationConfigurations)
        {
            foreach (AnnotationConfiguration annotation in annotationConfigurations)
            {
                // Each annotation takes the document's PDF/A setting before it is written.
                annotation.PdfACompliant = this.PdfACompliant;
                annotation?.AddAnnotationToPdf(this._pdfDoc);
            }
        }

        /// <summary>
        /// Rotates a page by the given number of degrees relative to its current rortation
        /// </summary>
        /// <param name="pageNumber">Page number (one-based index)</param>
        /// <param name="rotation">Rotation value</param>
        public void RotatePage(int pageNumber, ClockwiseRotation rotation)
        {
            // Page numbers are one-based; anything outside 1..count throws.
            if (pageNumber < 1 || pageNumber > this._pdfDoc.GetPageCount())
            {
                throw new PdfPageDoesNotExistException(pageNumber);
            }

            this.RotatePage(this._pdfDoc, pageNumber, rotation);
        }

        /// <summary>
        /// Rotate all pages of a PDF document by the given number of degrees relative to their current orientation
        /// </summary>
        /// <param name="rotation">Rotation value</param>
        public void RotateAllPages(ClockwiseRotation rotation)
        {
            int numPages = this._pdfDoc.GetPageCount();

            for (int pageNumber = 1; pageNumber <= numPages; pageNumber++)
            {
                this.RotatePage(this._pdfDoc, pageNumber, rotation);
            }
        }

        /// <summary>
        /// Rotates a PAG by a certain number of degrees around its center
        /// </summary>
        /// <param name="pdfdoc">PDF document</param>
        /// <param name="pageNumber">Page number (one-based index)</param>
        /// <param name="rotation">Rotation clockwise about page center</param>
        private void RotatePage(PDFDoc pdfdoc, int pageNumber, ClockwiseRotation rotation)
        {
            // Get current page object
            Page page = pdfdoc.GetPage(pageNumber);

            // Get rotation of current page
            Page.Rotate newRotation = GetNewPageRotation(page.GetRotation(), rotation);

            // Set new rtotation
            page.SetRotation(newRotation);
        }

        /// <summary>
        /// Calculates the new page rotation value taking into account the current rotation of the opage
        /// </summary>
        /// <param name="pageRotation">Current page rotation</param>
        /// <param name="rotation">Clockwise rotation</param>
        /// <returns></returns>
        private Page.Rotate GetNewPageRotation(Page.Rotate pageRotation, ClockwiseRotation rotation)
        {
            // Stays 0 if the current rotation is none of the four listed values.
            int currentRotation = 0;
            switch (pageRotation)
            {
                case Page.Rotate.e_0:
                    currentRotation = 0;
                    break;
                case Page.Rotate.e_180:
                    currentRotation = 180;
                    break;
                case Page.Rotate.e_270:
                    currentRotation = 270;
                    break;
                case Page.Rotate.e_90:
                    currentRotation = 90;
                    break;
            }

            // The enum's integer value is added to the current angle; the switch maps the sum back
            // to a page rotation. For example, 270 + 180 = 450 gives e_90.
            int newRotation = ((currentRotation + ((int)rotation)));

            // Calculate new rotation
            switch (newRotation)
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
                default:
                    // Any sum not listed in the cases yields e_0.
                    return Page.Rotate.e_0;
            }
        }

        /// <summary>
        /// Merges fdf data into a pdf document. This is one option, to fill 
        /// pdf form fields with data.
        /// </summary>
        /// <param name="fdfDoc">FdfDocument (wrapper of PDFNets FDFDoc) to merge into the current document</param>
        private void MergeFdfDocument(FDFDoc fdfDoc)
        {
            this._pdfDoc.FDFMerge(fdfDoc);
        }

        /// <summary>
        /// Merges fdf data into a pdf document. This is one option, to fill 
        /// pdf form fields with data.
        /// </summary>
        /// <param name="fdfDocumentFilename">Full path to fdf file to merge into the current document</param>
        public void MergeFdfDocument(string fdfDocumentFilename)
        {
            byte[] fdfDocumentRawBytes = File.ReadAllBytes(fdfDocumentFilename);
            this.MergeFdfDocument(fdfDocumentRawBytes);
        }

        /// <summary>
        /// Merges fdf data into a pdf document. This is one option, to fill 
        /// pdf form fields with data.
        /// </summary>
        /// <param name="fdfDocumentRawBytes">Fdf document stored in a byte array</param>
        public void MergeFdfDocument(System.Collections.Generic.ICollection<byte> fdfDocumentRawBytes)
        {
            FDFDoc pdfFdfDoc = null;
            try
            {
                // FDFDoc takes an array plus a length, so the collection is copied into an array
                // first.
                pdfFdfDoc = new FDFDoc(new List<byte>(fdfDocumentRawBytes).ToArray(), fdfDocumentRawBytes.Count);
                this.MergeFdfDocument(pdfFdfDoc);
            }
            catch (PDFNetException ex)
            {
                // PDFNet errors are sorted by message text: known parse errors count as invalid
                // FDF input, and anything else is reported as unknown. Non-PDFNet exceptions pass
                // through unchanged.
                if (ex.Message.Contains("cos dictionary parse error") ||
                    ex.Message.Contains("bad cos dict key") || ex.Message.Contains("FDF catalog is invalid"))
                {
                    throw new PdfFormsMergeFdfException("The given fdf data is invalid: " + ex.Message);
                }
                else
                {
                    throw new PdfFormsMergeFdfException("Unknown error occured when merging fdf document: " + ex.Message);
                }
            }
            finally
            {
                // The FDFDoc is disposed on success and on failure.
                pdfFdfDoc?.Dispose();
            }
        }

        /// <summary>
        /// This method creates a new page (the same as the reference page) at the end of the current document
        /// </summary>
        /// <param name="referencePageNumber">Page number of reference page (one-based index)</param>
        public void AddNewPage(int referencePageNumber)
        {
            Page page = this.GetPage(referencePageNumber);
            // The new page has the reference page's media box, crop box and rotation but no
            // content, and is added at the end.
            Page newPage = this._pdfDoc.PageCreate();
            newPage.SetMediaBox(page.GetMediaBox());
            newPage.SetCropBox(page.GetCropBox());
            newPage.SetRotation(page.GetRotation());

            this._pdfDoc.PagePushBack(newPage);
        }

        /// <summary>
        /// This method appends all pages of a IPdfDocument to the current PDF document
        /// </summary>
        /// <param name="pdfDocument">IPdfDocument containing the pages to append</param>
        public void AppendPdfDocument(PdfDocument pdfDocument)
        {
            PageIterator pageIterator = pdfDocument._pdfDoc.GetPageIterator();

            var allPages = new System.Collections.ArrayList();

            while (pageIterator.HasNext())
            {
                allPages.Add(pageIterator.Current());
                pageIterator.Next();
            }

            // Pages belong to the source document and must be imported before they can be added
            // here; the source is left unchanged.
            allPages = this._pdfDoc.ImportPages(allPages);

            foreach (Page page in allPages)
            {
                // Imported pages go to the end in the source's page order.
                this._pdfDoc.PagePushBack(page);
            }
        }

        /// <summary>
        /// Appends a bitmap at the end of current document
        /// </summary>
        /// <param name="image"></param>
        public void AppendBitmap(Bitmap image)
        {
            if (image == null)
            {
                throw new System.ArgumentNullException("image");
            }

            float imageWidth = image.Width;
            float imageHeight = image.Height;

            // The new page copies the crop box and rotation of the current last page.
            Page lastPage = this._pdfDoc.GetPage(this._pdfDoc.GetPageCount());
            Page page;
            page = this._pdfDoc.PageCreate(lastPage.GetCropBox());
            page.SetRotation(lastPage.GetRotation());

            // Pixels are turned into points using the bitmap's own resolution. For example, 300 px
            // at 150 dpi is 2 in, which is 144 pt.
            imageWidth = MetricConversion.PixelsToPoints(imageWidth, image.HorizontalResolution);
            imageHeight = MetricConversion.PixelsToPoints(imageHeight, image.VerticalResolution);

            var pageWidth = (float)page.GetPageWidth();
            var pageHeight = (float)page.GetPageHeight();

            // The image is only ever scaled down, never up. The smaller ratio keeps the aspect.
            // For example, a 1190 x 842 pt image on a 595 x 842 page has ratios 0.5 and 1, so it
            // becomes 595 x 421.
            if ((pageWidth < imageWidth) || (pageHeight < imageHeight))
            {
                float ratio = pageWidth / imageWidth;
                float ratio2 = pageHeight / imageHeight;

                float resizeRation = System.Math.Min(ratio, ratio2);

                imageWidth = imageWidth * resizeRation;
                imageHeight = imageHeight * resizeRation;
            }

            float width = 0;
            // Without rotation the image is anchored at the top-left of the page: its bottom edge
            // sits at pageHeight - imageHeight.
            float height = pageHeight - imageHeight;
            if (page.GetRotation() == Page.Rotate.e_90 || page.GetRotation() == Page.Rotate.e_270)
            {
                // For 90 and 270 degree pages both scale factors are negated, and the origin moves
                // to (pageWidth, |imageHeight|), the value the next lines compute, so the image
                // still lands in the visible top corner after the page rotation.
                imageWidth = -imageWidth;
                imageHeight = -imageHeight;

                width = pageWidth;
                height = pageHeight - (pageHeight - System.Math.Abs(imageHeight));
            }

            using Matrix2D image_mtx = new Matrix2D(imageWidth, 0, 0, imageHeight, width, height);

            using ElementBuilder builder = new ElementBuilder();
            using ElementWriter writer = new ElementWriter();

            writer.Begin(page);

            byte[] byteArr = BitmapExtensions.ToByteArray(image);

            using (pdftron.PDF.Image pdftron_image = pdftron.PDF.Image.Create(this._pdfDoc, byteArr))
            {
                Element element = builder.CreateImage(pdftron_image, image_mtx);

                writer.WritePlacedElement(element);
            }

            // End must run before the page is pushed back so the written content is committed to
            // the page.
            writer.End();

            this._pdfDoc.PagePushBack(page);
        }

        /// <summary>
        /// This method adds a file to a PDF-Document as FileAttachment-Annotation.
        /// The file just exists within the document and is not visible on the desktop. It can be extracted,
        /// e.g. using Acrobat Reader and the "Attachements" Section.
        /// </summary>
        /// <param name="filename">filename under which the attached file will be identified, e.g. "Document.pdf"</param>
        /// <param name="description">the description, (clear) text describing the attachment</param>
        /// <param name="data">the attachment itself as byte array</param>
        public void AddAttachment(string filename, string description, byte[] data)
        {
            AttachmentWriter.AddAttachment(this._pdfDoc, filename, description, data);
        }

        /// <summary>
        /// This method adds a file to a pdf document. The file is visible in the content of the pdf document using its first page.
        /// The file may also be unchanged, opened by its original application by double clicking the content agent
        /// contained in the pdf with image data.
        /// It can also be extracted, e.g. using Acrobat Reader's "Attachments" Section in the navigation tab
        /// </summary>
        /// <param name="pageNumber">page of the document in which the attachment is visible</param>
        /// <param name="imageData">image/pdfdocument containing the data (e.g. a portable document may be contained as image, e,g,all file extensions imaging know, but also if the appearance of the agent should be the image in which anyway the attachment will be contained). may not be null for attachment purposes (e.g. file or graph attachments would not be possible)</param>
        /// <param name="imageLowerLeftInPoints">lower left corner of the image for icon or visible content</param>
        /// <param name="imageUpperRightInPoints">upper right corner of  the image for icon or visible content</param>
        /// <param name="attachmentFilename">filename under which the attached file will be identified, e.g. "Document.pdf"</param>
        /// <param name="attachmentDescription">the description, (clear) text describing the attachment</param>
        /// <param name="attachmentData">the attachment itself as byte array</param>
        /// <param name="pdfaCompliant">
        /// Whether the document should comply with the PDF/A (1-a) format.
        /// If the documents metadata indicate PDF/A conformity, automatic detection should be used with <see cref="PdfASaveMode.AutoDetect"/>.
        /// </param>
        /// <param name="creationDateInUtc">creation date of the file attachment (UTC) - could be necessary for PDF/A</param>
        public void AddAttachmentWithVisualElement(int pageNumber, byte[] imageData, PointD imageLowerLeftInPoints,
            PointD imageUpperRightInPoints, string attachmentFilename, string attachmentDescription, byte[] attachmentData,
            bool pdfaCompliant, System.DateTime? creationDateInUtc = null)
        {
            AttachmentWriter.AddAttachmentWithVisualElement(this._pdfDoc,
                pageNumber, imageData, null,
                imageLowerLeftInPoints, imageUpperRightInPoints, attachmentFilename, attachmentDescription,
                attachmentData, pdfaCompliant, creationDateInUtc);
        }

        /// <summary>
        /// This method adds a file to a pdf document. The file is represented by an icon that can either be from<br/>
        /// * PdfAttachmentIcons.Graph<br/>
        /// * PdfAttachmentIcons.Paperclip<br/>
        /// * PdfAttachmentIcons.PushPin<br/>
        /// * PdfAttachmentIcons.Tag<br/>
        /// In the the user's viewer program the file may also be unchanged by double clicking the annotation icon
        /// It can also be extracted, e.g. using Acrobat Reader's "Attachements" Section in the navigation tab
        /// </summary>
        /// <param name="pageNumber">page of the document in which the attachment is visible</param>
        /// <param name="iconName">Specifies the file attachment icons name, e.g. "Paperclip. For valid values <see cref="PdfAttachmentIcons"/></param>
        /// <param name="imageLowerLeftInPoints">lower left corner of the image for icon or visible content</param>
        /// <param name="imageUpperRightInPoints">upper right corner of  the image for icon or visible content</param>
        /// <param name="attachmentFilename">filename under which the attached file will be identified, e.g. "Document.pdf"</param>
        /// <param name="attachmentDescription">the description, (clear) text describing the attachment</param>
        /// <param name="attachmentData">the attachment itself as byte array</param>
        /// <param name="creationDateInUtc">creation date of the file attachment (UTC) - could be necessary for PDF/A</param>
        public void AddAttachmentWithVisualElement(int pageNumber, string iconName, PointD imageLowerLeftInPoints,
            PointD imageUpperRightInPoints, string attachmentFilename, string attachmentDescription, byte[] attachmentData,
            System.DateTime? creationDateInUtc = null)
        {
            AttachmentWriter.AddAttachmentWithVisualElement(this._pdfDoc, pageNumber, null, iconName,
                imageLowerLeftInPoints, imageUpperRightInPoints, attachmentFilename, attachmentDescription,
                attachmentData, this._pdfA, creationDateInUtc);
        }

        /// <summary>
        /// This method parses the current pdf document and returns a list of file attachment information.
        /// </summary>
        /// <returns>list of pdf file attachment information</returns>
        public System.Collections.Generic.List<PdfAttachmentInformation> ExtractAttachments()
        {
            return AttachmentWriter.GetAttachmentInformation(this._pdfDoc);
        }

        #endregion

        #region annotation handling

        /// <summary>
        /// This method parses all Freehand Annot(:FreeText), Ink Bitmaps, Textbox Annots and Highlight Annotations of a PDF Document if possible and stores the parsed results into a <see cref="List{FreehandAnnotationInformation}"/> or
        /// <see cref="List{TextboxAndInkBitmapAnnotationInformation}"/>.
        /// </summary>
        public List<AnnotationInformation> ExtractFreehandAndTextAnnotations(bool parseHighlightAnnotation = false)
        {
            Annot annot;
            Rect bbox;
            AnnotationInformation annotInfo;

            var annotationInformation = new List<AnnotationInformation>();

            PageIterator pageIterator = this._pdfDoc.GetPageIterator();
            while (pageIterator.HasNext())
            {
                Page page = pageIterator.Current();
                int l = page.GetNumAnnots();
                for (int i = 0; i < l; i++)
                {
                    annot = page.GetAnnot(i);
                    if (annot.IsValid())
                    {
                        if ((annot.GetType() == Annot.Type.e_FreeText) || (annot.GetType() == Annot.Type.e_Ink) || (annot.GetType() == Annot.Type.e_Highlight))
                        {
                            if (annot.GetType() == Annot.Type.e_FreeText || (parseHighlightAnnotation && annot.GetType() == Annot.Type.e_Highlight))
                            {
                                string itName = null;

                                var itKeyVal = annot.GetSDFObj().Find(SdkPdfNaming.IT);

                                if ((itKeyVal != null) && itKeyVal.HasNext())
                                {
                                    itName = itKeyVal.Value().GetAsPDFText();
                                }

                                var ftAnnot = new FreeText(annot);
                                string content = ftAnnot.GetContents();

                                if (annot.GetType() != Annot.Type.e_FreeText)
                                {
                                    annotInfo = new HighlightAnnotationInformation
                                    {
                                        Text = content.Trim(),
                                        Name = itName,
                                        Title = ftAnnot.GetTitle(),
                                    };
                                }
                                else
                                {
                                    annotInfo = new TypewriterAnnotationInformation
                                    {
                                        Text = content,
                                        Name = itName
                                    };
                                }
                            }
                            else
                            {
                                annotInfo = new AnnotationInformation();
                            }

                            annotInfo.PageNumber = page.GetIndex();

                            bbox = annot.GetRect();

                            // x1 = left, y1 = bottom, x2 = right and y2 = top
                            bbox.Normalize();

                            // the bounding box gets calculated after any applied page rotation.
                            // For instance, if a document has a 90° page rotation, the annot bounding box
                            // will be swapped so that its width and height will be the other way around.
                            using (var unrotatedBbox = PdfNetUtils.GetUnrotatedBboxRect(bbox, page))
                            {
                                annotInfo.Position = new RectangleF((float)unrotatedBbox.x1, (float)unrotatedBbox.y1,
                                    (float)(unrotatedBbox.x2 - unrotatedBbox.x1), (float)(unrotatedBbox.y2 - unrotatedBbox.y1));

                                Markup markup = new Markup(annot);
                                var creationDateInUtc = PdfNetUtils.GetDateInUtc(markup.GetCreationDates());

                                if (creationDateInUtc != null)
                                {
                                    annotInfo.CreationDateInUtc = creationDateInUtc.Value;
                                }
                            }

                            annotationInformation.Add(annotInfo);
                        }
                    }
                }
                pageIterator.Next();
            }

            return annotationInformation;
        }

        #endregion

        #region image handling

        /// <summary>
        /// Gets the number of images contained in this pdf document
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfImages()
        {
            int numberOfImages = 0;

            using ElementReader reader = new ElementReader();
            PageIterator pageIterator = this._pdfDoc.GetPageIterator();
            while (pageIterator.HasNext())
            {
                reader.Begin(pageIterator.Current());
                Element element;

                while ((element = reader.Next()) != null)
                {
                    if (element.GetType() == Element.Type.e_inline_image ||
                        element.GetType() == Element.Type.e_image)
                    {
                        numberOfImages++;
                    }
                }

                reader.End();
                pageIterator.Next();
            }

            return numberOfImages;
        }

        /// <summary>
        /// Put the given image stored in a bitmap onto the given page at the given position (in points)
        /// </summary>
        /// <param name="pageNumber">Page number (one-based index)</param>
        /// <param name="image">Image to put at specified position</param>
        /// <param name="lowerLeftInPoints">Lower left corner of image in PDF points (1/72 of an inch)</param>
        /// <param name="upperRightInPoints">Upper right corner of image in PDF points (1/72 of an inch)</param>
        /// <exception cref="PDFNetException">is thrown if the given image can not be added to the page</exception>
        public void PutImageOnPage(int pageNumber, Bitmap image, PointD lowerLeftInPoints,
            PointD upperRightInPoints)
        {
            if (image == null)
            {
                throw new System.ArgumentNullException("image");
            }

            // The box must have positive width and height; equal coordinates throw too.
            if ((upperRightInPoints.X <= lowerLeftInPoints.X) || (upperRightInPoints.Y <= lowerLeftInPoints.Y))
            {
                throw new System.ArgumentException("Points are invalid.");
            }

            Page page = this.GetPage(pageNumber);

            using ElementBuilder builder = new ElementBuilder();
            using ElementWriter writer = new ElementWriter();

            writer.Begin(page);

            using pdftron.PDF.Image pdftronImage = pdftron.PDF.Image.Create(this._pdfDoc, BitmapExtensions.ToByteArray(image));

            using Matrix2D mtx = new Matrix2D(upperRightInPoints.X - lowerLeftInPoints.X, 0, 0,
                upperRightInPoints.Y - lowerLeftInPoints.Y,
                lowerLeftInPoints.X, lowerLeftInPoints.Y);

            Element img = builder.CreateImage(pdftronImage, mtx);
            writer.WritePlacedElement(img);

            // End must be called to finish writing the page content.
            writer.End();
        }

        #endregion

        #region document information

        /// <summary>
        /// Gets the number of pages of this PDF document
        /// </summary>
        /// <returns></returns>
        public int NumberOfPages()
        {
            return this._pdfDoc.GetPageCount();
        }

        /// <summary>
        /// Gets the text from all pages
        /// </summary>
        /// <returns>Text as string from all pages</returns>
        public string GetText()
        {
            StringBuilder extractorText = new StringBuilder();
            // Page texts are concatenated with no separator between pages.
            for (int pageindex = 1; pageindex <= this._pdfDoc.GetPageCount(); pageindex++)
            {
                extractorText.Append(this.GetText(pageindex));
            }

            return extractorText.ToString();
        }

        /// <summary>
        /// Gets the text from a page
        /// </summary>
        /// <param name="pageIndex">Page number (one-based index)</param>
        /// <returns>Text as string from the given page</returns>
        private string GetText(int pageIndex)
        {
            Page page = this.GetPage(pageIndex);

            using TextExtractor extractor = new TextExtractor();
            extractor.Begin(page);
            return extractor.GetAsText(false);
        }

        /// <summary>
        /// Gets the sizes of all pages in the document.
        /// </summary>
        /// <returns></returns>
        public List<PdfPageInformation> GetPageSizes()
        {
            List<PdfPageInformation> pageInformations = new List<PdfPageInformation>();
            PageIterator pageIterator = this._pdfDoc.GetPageIterator();

            while (pageIterator.HasNext())
            {
                Page page = pageIterator.Current();
                pageInformations.Add(this.GetPageInformation(page));
                pageIterator.Next();
            }

            return pageInformations;
        }

        /// <summary>
        /// Gets the page information for a specific page
        /// </summary>
        /// <param name="page"></param>
        /// <returns>page rotation, page size, crop box</returns>
        private PdfPageInformation GetPageInformation(Page page)
        {
            // Stays 0 for any rotation value not listed.
            int pageRotation = 0;

            switch (page.GetRotation())
            {
                case Page.Rotate.e_0:
                    pageRotation = 0;
                    break;

                case Page.Rotate.e_90:
                    pageRotation = 90;
                    break;

                case Page.Rotate.e_180:
                    pageRotation = 180;
                    break;

                case Page.Rotate.e_270:
                    pageRotation = 270;
                    break;
            }

            // Falls back to the media box when there is no crop box; Abs keeps the size positive
            // for inverted corners.
            Rect cropBox = page.GetCropBox() ?? page.GetMediaBox();

            return new PdfPageInformation
            {
                PageRotationInDegrees = pageRotation,
                PageSizeInPoints = new SizeD(page.GetPageWidth(), page.GetPageHeight()),
                CropBoxSizeInPoints = new SizeD(System.Math.Abs(cropBox.x2 - cropBox.x1), System.Math.Abs(cropBox.y2 - cropBox.y1))
            };
        }

        /// <summary>
        /// Gets information about a pages (page as the on in the range 1 to <see cref="NumberOfPages()"/>)
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public PdfPageInformation GetPageSize(int pageNumber)
        {
            Page page = this.GetPage(pageNumber);

            return this.GetPageInformation(page);
        }

        /// <summary>
        /// Gets a pdf document saved as 1.4 openoffice compatible document
        /// </summary>
        /// <returns></returns>
        public byte[] GetDocumentInCompatibilityMode()
        {
            // Saved with the compatibility flag alone, not through GetSaveMode, so the incremental
            // and linearized settings do not apply.
            return this._pdfDoc.Save(SDFDoc.SaveOptions.e_compatibility);
        }

        #endregion

        #region parsing

        /// <summary>
        /// Iterats over a pdf document, extracting pattern like string from pdf forms and other pdf text.
        /// </summary>
        /// <param name="patterns">collection of <see cref="ParsePattern"/></param>
        /// <param name="warningsCollection">
        /// Optional, collection to which warnings (e.g. if texts overlap) will be added.
        /// Can be used to provide relevant feedback for potential misconfigurations.
        /// </param>
        /// <returns>
        /// extracted strings grouped by pattern name. Match are returned in the midst of the matched prefix/suffix strings.
        /// To be able to reference the field again, the page must be adressed by PdfDocument.GetPages(pageNumber) given by <see cref="ParseResult"/>.PageNumber
        /// </returns>
        public ParseResultCollection<ParseResult> ParseDocument(List<ParsePattern> patterns, List<System.Exception> warningsCollection = null)
        {
            var fp = new FieldParser(this._pdfDoc);
            return fp.ParseDocument(patterns, warningsCollection);
        }

        /// <summary>
        /// This method removes all strings stored in parseResult. In other words inserted placeholders are removed
        /// by replacing them by empty strings. Create place holders using [PLACE_FOR_MY_SIGNATURE]
        /// </summary>
        /// <param name="parseResult">containing list of results as extracted signature placeholders to remove</param>
        /// <param name="warningsCollection">
        /// Optional, collection to which warnings (e.g. if texts overlap) will be added.
        /// Can be used to provide relevant feedback for potential misconfigurations.
        /// </param>
        /// <exception cref="NotSupportedException">is thrown, if a FieldType is used, which is not supported.</exception>
        public void RemoveParsedStrings<T>(ParseResultCollection<T> parseResult, List<System.Exception> warningsCollection = null) where T : ParseResult
        {
            var fieldRemover = new FieldRemover<T>(this._pdfDoc);
            fieldRemover.RemoveFields(parseResult, warningsCollection);
        }

        #endregion

        #region forms

        /// <summary>
        /// Checks if the passed pdf document is encrypted and the document security restricts the filling of form fields
        /// </summary>
        private bool IsDocumentFormFillingPermitted()
        {
            try
            {
                // If no security handler can be set up, form filling counts as permitted.
                if (this._pdfDoc.InitSecurityHandler())
                {
                    // A null handler also counts as permitted; otherwise the handler decides on
                    // e_fill_forms.
                    return this._pdfDoc.GetSecurityHandler()?.Authorize(SecurityHandler.Permission.e_fill_forms) ?? true;
                }
                else
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                // Any failure while checking yields true.
                return true;
            }
        }


        /// <summary>
        /// Gets the form fields of a the given PDF document
        /// </summary>
        /// <returns><see cref="PdfFormsParserResult"/> combining the finding results</returns>
        public PdfFormsParserResult GetFormFields()
        {
            var result = new PdfFormsParserResult();

            // Need to check this before calling PdfFormsParser.ParsePdfDocument(). Otherwise the fields are not present anymore
            result.IsDocumentFormFillingPermitted = this.IsDocumentFormFillingPermitted();

            result.PdfForms = PdfFormsParser.ParsePdfDocument(this._pdfDoc);
            return result;
        }

        /// <summary>
        /// This method clears readonly-acrofields in a pdf document
        /// </summary>
        /// <param name="fieldValues">list of field names of fields, that should be cleared</param>
        /// <param name="exitOnException">whether parsing should be cancelled as soon as any error happens</param>
        public void ClearFormFields(List<string> fieldValues, bool exitOnException)
        {
            if (fieldValues == null || fieldValues.Count < 1)
            {
                return;
            }

            try
            {
                var filler = new PdfFormsFiller(this._pdfDoc);
                filler.ClearFields(fieldValues);

                // Appearances are regenerated so cleared values are also cleared visibly.
                this._pdfDoc.RefreshFieldAppearances();
            }
            catch (System.Exception)
            {
                // With exitOnException false, errors are swallowed and the method returns
                // normally.
                if (exitOnException)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Tries to set the value of the passed form fieldsthe form fields.
        /// </summary>
        /// <param name="fieldValues">Collection of fieldnames and the value to set.</param>
        /// <param name="exitOnException">If an error occurs while parsing, the parsing will stop immediately if this parameter is set to true.</param>
        public void SetFormFields(List<PdfFormFieldValue> fieldValues, bool exitOnException)
        {
            if (fieldValues == null || fieldValues.Count < 1)
            {
                return;
            }

            var filler = new PdfFormsFiller(this._pdfDoc);
            filler.SetFormFields(fieldValues, exitOnException);
        }

        #endregion

        #region exraction methods

        /// <summary>
        /// This method extracts the xmp meta data from a given PDF document and checks if its valid xml.
        /// </summary>
        /// <returns>the XMP metadata (xml) or null if no one is stored in the PDF document</returns>
        /// <exception cref="InvalidXmpDataException">if the data extracted from the PDF is not valid XML data</exception>
        public byte[] GetXmpMetaData()
        {
            byte[] rawBytes = PdfNetUtils.GetXmpMetaData(this._pdfDoc);

            try
            {
                if (rawBytes != null)
                {
                    using MemoryStream xmlStream = new MemoryStream(rawBytes);
                    // The XML is parsed only to validate it; the parsed result is discarded and
                    // the raw bytes are returned. Null skips validation.
                    XElement.Load(xmlStream);
                }
            }
            catch (System.Exception xmlException)
            {
                // Any parse failure is wrapped, so callers see only InvalidXmpDataException.
                throw new InvalidXmpDataException(xmlException);
            }

            return rawBytes;
        }

        #endregion

        #region navigation

        /// <summary>
        /// This method parses all links contained in a PDF document and returns a list of links in the document
        /// containing some information around the information
        /// </summary>
        /// <param name="parseGoToLinks">whether or not to parse GoTo links</param>
        /// <param name="parseHyperlinks">whether or not to parse (simple) hyperlinks</param>
        /// <param name="extractHyperlinksFromText">whether or not to extract hyperlinks from text contained in the pdf document</param>
        /// <returns>List of <see cref="PdfLink"/></returns>
        public List<PdfLink> ParseLinks(bool parseGoToLinks, bool parseHyperlinks, bool extractHyperlinksFromText)
        {
            var links = LinkParser.ParseLinks(this._pdfDoc, parseGoToLinks, parseHyperlinks);

            if (extractHyperlinksFromText)
            {
                var fp = new FieldParser(this._pdfDoc);

                var hyperlinksFound = fp.ParseForHyperlinks(null).ToHyperlinkCollection(null);
                var newLinks = new List<PdfLink>();
                foreach (var webSiteLink in hyperlinksFound)
                {
                    // A hyperlink found in the text is added only if no parsed link on the same
                    // page already covers its position, so the same link is not reported twice.
                    if (!links.Any(a => a.LinkOrigin.PageNumber == webSiteLink.LinkOrigin.PageNumber
                                        &&
                                        a.LinkOrigin.Position.Contains(webSiteLink.LinkOrigin.Position)))
                    {
                        newLinks.Add(webSiteLink);
                    }
                }

                // Union also drops entries that compare equal.
                links = links.Union(newLinks).ToList();
            }

            return links;
        }

        /// <summary>
        /// Parses the named destinations of the current pdf
        /// </summary>
        /// <returns>list of named destinations of the current pdf document</returns>
        public List<NamedDestination> ParseNamedDestinations()
        {
            return NamedDestinationsParser.ParseNamedDestinations(this._pdfDoc);
        }

        #endregion

        #region color

        /// <summary>
        /// Sets the color of a form fields background and border
        /// </summary>
        /// <param name="formFieldIds">list of formfield ids for which the colors shall be set</param>
        /// <param name="setBackground">whether or not the background shall be filled with the given backgroundColor</param>
        /// <param name="backgroundColor">content of backgroundColor is used to fill the background, if setBackground is true</param>
        /// <param name="setBorder">whether ot not the border shall be set to the given borderColor</param>
        /// <param name="borderColor">content of borderColor is used to set the border, if setBorder is true</param>
        /// <param name="width">width in points of the border if setBorder is true</param>
        public void SetFormFieldBackgroundAndBorderColor(List<string> formFieldIds, bool setBackground, Color backgroundColor, bool setBorder, Color borderColor, double width)
        {
            if (formFieldIds == null || formFieldIds.Count < 1)
            {
                return;
            }

            // The PDF/A version is looked up only for documents treated as PDF/A; otherwise None
            // is passed.
            var pdfAVersion = PdfAUtils.PdfAVersions.None;
            if (this._pdfA)
            {
                pdfAVersion = PdfAUtils.GetPdfAVersion(this._pdfDoc);
            }

            var filler = new PdfFormsFiller(this._pdfDoc);
            filler.SetFieldBackgroundAndBorderColor(formFieldIds, setBackground, backgroundColor, setBorder, borderColor, width, pdfAVersion);
        }
        #endregion

        #region Readonly

        /// <summary>
        /// Sets all acro form fields in the document readonly. Belongs to the pdf form filling scenario.
        /// </summary>
        public void SetAllFormFieldsReadonly()
        {
            var pdfFormsFiller = new PdfFormsFiller(this._pdfDoc);
            pdfFormsFiller.SetAllFieldsReadonly();
        }

        #endregion

        #region SignedPDFs

        /// <summary>
        /// Attempts to extract all revisions from the given rawPdfdata. For non-signed PDFs, the
        /// list will contain only one byte[] of the document.
        /// </summary>
        /// <param name="rawPdfBytes"></param>
        /// <param name="pdfDocumentReadPassword"></param>
        /// <returns></returns>
        /// <exception cref="ApplicationException">if the PDF documents acro form field dictionary could not be found</exception>
        public static List<byte[]> ExtractRevisions(byte[] rawPdfBytes, string pdfDocumentReadPassword)
        {
            var documentRevisions = new List<byte[]>();

            // Works on its own PDFDoc built from the given bytes, disposed at the end of the
            // method; no PdfDocument instance is involved. A document with no signature field on a
            // page gives an empty list.
            using var pdfDoc = PdfNetUtils.CreatePdfDoc(rawPdfBytes, pdfDocumentReadPassword);
            var fieldIterator = pdfDoc.GetFieldIterator();

            while (fieldIterator.HasNext())
            {
                Field field = fieldIterator.Current();

                if (field.IsValid() && field.GetType().Equals(Field.Type.e_signature))
                {
                    var annotationObject = fieldIterator.Current().GetSDFObj();

                    using var annot = new Annot(annotationObject);
                    // check if field is part of the pdf document
                    if (PdfNetUtils.FindPageForAnnot(pdfDoc, annot) == null)
                    {
                        fieldIterator.Next();
                        continue;
                    }

                    // Get signatures of document and search for timeserverresponse
                    var dictIter = annotationObject.GetDictIterator();
                    while (dictIter.HasNext())
                    {
                        Obj signatureObj = dictIter.Key();
                        if (signatureObj.IsName())
                        {
                            string signatureObjName = signatureObj.GetName();

                            Obj subFilterObject = dictIter.Value();
                            // Only the V entry that holds a container is read; every other key of
                            // the field dictionary is stepped over.
                            if (subFilterObject.IsContainer() && signatureObjName.Equals("V"))
                            {
                                var byteRange = subFilterObject.Find("ByteRange");
                                if (!byteRange.HasNext())
                                {
                                    throw new System.ApplicationException("Can't find byte range on found signature field value");
                                }

                                var byteRangeObjCounts = byteRange.Value().Size();
                                if (byteRangeObjCounts >= 2)
                                {
                                    // A revision ends at the last ByteRange offset plus the last
                                    // length. For example, [0 840 960 240] gives 960 + 240 = 1200,
                                    // so the revision is the first 1200 bytes of the file.
                                    double revisionEnd = byteRange.Value().GetAt(byteRangeObjCounts - 1).GetNumber() + byteRange.Value().GetAt(byteRangeObjCounts - 2).GetNumber();
                                    // The end must fall between 0 and the length of the input
                                    // before it is used as a copy length. Otherwise a ByteRange
                                    // that runs past the data throws here instead of inside
                                    // Array.Copy.
                                    if (!(revisionEnd >= 0 && revisionEnd <= rawPdfBytes.Length))
                                    {
                                        throw new System.ApplicationException("Byte range of signature field value exceeds the document length: " + revisionEnd);
                                    }

                                    // The cast truncates any fractional number taken from the
                                    // ByteRange array.
                                    var revisionLength = (int)revisionEnd;
                                    var singleRevision = new byte[revisionLength];

                                    // Each revision is a prefix of the original bytes starting at
                                    // offset 0. Revisions are added in field iteration order, not
                                    // sorted by length.
                                    System.Array.Copy(rawPdfBytes, 0, singleRevision, 0, revisionLength);

                                    documentRevisions.Add(singleRevision);
                                }
                                else
                                {
                                    throw new System.ApplicationException("Byte range array counts to few elements: " + byteRangeObjCounts);
                                }
                            }

                        }

                        dictIter.Next();
                    }
                }

                fieldIterator.Next();
            }

            return documentRevisions;
        }

        /// <summary>
        /// This method password protects a PDF document with an old and new password.
        /// </summary>
        /// <returns>PDF file with new password or may be excpetions if old password did not match or any other problems</returns>
        public static byte[] PasswordProtectPdf(byte[] rawPdfBytes, string oldPassword, string newPassword)
        {
            using pdftron.PDF.PDFDoc document = PdfNetUtils.CreatePdfDoc(rawPdfBytes, oldPassword);

            // The new handler sets only the user password and replaces the document's security
            // handler.
            using (pdftron.SDF.SecurityHandler securityHandler = new pdftron.SDF.SecurityHandler())
            {
                securityHandler.ChangeUserPassword(newPassword);

                document.SetSecurityHandler(securityHandler);
            }

            // Always saved linearized, regardless of any PdfDocument save mode.
            return document.Save(pdftron.SDF.SDFDoc.SaveOptions.e_linearized);
        }

        /// <summary>
        /// This method gets the signature certificate information for the specified signature field contained in the specified document bytes<br/>
        /// which was signed using the x5c header or cades ESS signing certificate attribute.
        /// </summary>
        /// <param name="rawPdfBytes">raw file bytes</param>
        /// <param name="pdfDocumentReadPassword">optional pdf read password or null</param>
        /// <param name="fieldId">the pdf field id</param>
        /// <returns>collection of SignatureCertificateInformation</returns>
        /// <exception cref="System.ApplicationException">if no acro form is found</exception>
        public static SignatureCertificateInformation GetSignatureCertificateInformation(byte[] rawPdfBytes,
            string pdfDocumentReadPassword, string fieldId)
        {
            return PdfVerifier.GetSignatureCertificateInformation(rawPdfBytes, pdfDocumentReadPassword,
                                                                        fieldId);
        }


        /// <summary>
        /// This method verifies the signature in a pdf document.
        /// </summary>
        /// <param name="rawPdfBytes">raw file bytes</param>
        /// <param name="pdfDocumentReadPassword">optional pdf read password or null</param>
        /// <param name="fieldId">the pdf field id</param>
        /// <returns>pdf verification result and other relevant data</returns>
        /// <exception cref="System.ApplicationException">if no acro form is found</exception>
        public static PdfVerificationResult VerifySignature(byte[] rawPdfBytes, string pdfDocumentReadPassword,
            string fieldId)
        {
            return PdfVerifier.VerifySignature(rawPdfBytes, pdfDocumentReadPassword, fieldId);
        }

        /// <summary>
        /// This method verifies all present signatures in a signed pdf document.
        /// </summary>
        /// <param name="rawPdfBytes">the raw pdf file data (of the signed pdf to check)</param>
        /// <param name="pdfDocumentReadPassword">optional read password (empty string or null) - or the password used to decrypt an encrypted pdf document.</param>
        /// <returns>a list of pdf verification result and other relevant data</returns>
        /// <exception cref="System.ApplicationException">Acroform could not be found</exception>
        public static List<PdfVerificationResult> VerifySignatures(byte[] rawPdfBytes, string pdfDocumentReadPassword)
        {
            return PdfVerifier.VerifySignatures(rawPdfBytes, pdfDocumentReadPassword);
        }

        /// <summary>
        /// Returns if the pdf was signed using pkcs7 detached signatures.
        /// </summary>
        public static bool IsSignedWithPkcs7(byte[] data)
        {
            return PdfVerifier.IsSignedWithPkcs7(data);
        }

        /// <summary>
        /// Provides the PAdES level of a signature or None if the signature is not one of the PAdES profiles.
        /// <para>
        /// Pay attention that the distinction between PAdES STANDARD and BASELINE_LTA is enabled only if
        /// the  /Type/DocTimeStamp entry in the last  timestamp  has not expired of revoked.
        /// </para>
        /// </summary>
        /// <param name="rawPdfBytes">the pdf input</param>
        /// <param name="pdfDocumentReadPassword">optional pdf read password or null</param>
        /// <param name="signatureId">the Field name in the ACropFOrm</param>
        public static PadesLevels GetPadesLevel(byte[] rawPdfBytes, string pdfDocumentReadPassword, string signatureId)
        {
            return PdfVerifier.GetPadesLevel(rawPdfBytes, pdfDocumentReadPassword, signatureId);
        }

        /// <summary>
        /// The PAdES levels as defined by ETSI. None if the document is not conform with any PAdES levels.
        /// </summary>
        public enum PadesLevels
        {
            /// <summary>
            /// No pades detected.
            /// </summary>
            None,
            /// <summary>
            /// PAdES LTA supporting level (incomplete setup).
            /// </summary>
            LTA_Enabled,
            /// <summary>
            /// PAdES BASELINE_B.
            /// </summary>
            PAdES_BASELINE_B,
            /// <summary>
            /// PAdES BASELINE_T.
            /// </summary>
            PAdES_BASELINE_T,
            /// <summary>
            /// PAdES BASELINE_LT.
            /// </summary>
            PAdES_BASELINE_LT,
            /// <summary>
            /// PAdES BASELINE_LTA.
            /// </summary>
            PAdES_BASELINE_LTA,
        }

        #endregion

        #region PDF/A

        /// <summary>
        /// Saving mode for the pdf document.
        /// </summary>
        public enum PdfASaveMode
        {
            /// <summary>
            /// Saves document in PDF/A-1 
            /// </summary>
            PdfA,

            /// <summary>
            /// Saves document in non PDF/A format
            /// </summary>
            NonPdfA,

            /// <summary>
            /// This parameter triggers auto detection in the pdf document.
            ///  - PDF/A = true: If the VersionID in the metadata node is 1 and Conformance ID is set = 'A'
            ///  - PDF/A = false: If the VersionID in the metadata node is 1 and Conformance ID is not set or not = 'A' or VersionID in the metadata node is != 1
            /// </summary>
            AutoDetect
        }

        #region Pdf Save mode enumeration

        /// <summary>
        /// Saving mode for the pdf document.
        /// </summary>
        public enum PdfSaveMode
        {
            /// <summary>
            /// This saving mode uses the linearizsation algorithm in PDFNet. It is important to use it, if a pdf's
            /// form fields should be filled with PDFNet, as the incremental save would produce wrong results.
            /// </summary>
            Linearized,

            /// <summary>
            /// This saving mode uses the incremental save mode. It has to be used, if signature fields are filled
            /// with adobe signature data.
            /// </summary>
            Incremental,

            /// <summary>
            /// This parameter triggers auto detection in the pdf document.
            /// Documents signed using the Adobe signature schema are always signed incrementally, while documents signed
            /// using Adobe request an incremental save to avoid an invalidation of the signature form previous revisions.
            /// </summary>
            AutoDetect
        }

        #endregion

        #endregion

        #region DSS-dictionary

        /// <summary>
        /// Adds a DSS-Dictionary containing the given certificates, CRLs and OCSP responses to the PdfDocument.
        /// </summary>
        public void AddDSSDictionary(List<X509Certificate2> certificates, List<byte[]> crls, List<byte[]> ocspResponses)
        {
            PadesLtv ltv = new PadesLtv(this._pdfDoc);
            ltv.AddDSSDictionary(certificates, crls, ocspResponses);
        }

        #endregion

        #region high level helpers

        /// <summary>
        /// High level wrapper for creating multiple fillable pdf forms at once. For instance, fields
        /// can be created with <see cref="SignatureField.ToPdfForm()"/> and those forms can be inserted
        /// within the PDF document. Please refer to the test project for an extended example.
        /// </summary>
        /// <param name="forms">names of the fields to create</param>
        public void AddFormFieldsToDocument(List<PdfForm> forms)
        {
            if (forms != null)
            {
                // Existing-name and duplicate checks cover only signature forms; other form types
                // are inserted without them.
                var signatureForms = forms.Where(a => a is PdfFormSignatureField).ToArray();
                foreach (var signatureForm in signatureForms)
                {
                    if (this.FieldNameExists(signatureForm.Id))
                    {
                        throw new System.ArgumentException("Field name '" + signatureForm.Id + "' already exists in the current pdf document.", "forms");
                    }
                }

                // Rejects the same id appearing twice in the input itself, which the existing-name
                // check above cannot catch.
                var duplicateCheck = signatureForms.GroupBy(a => a.Id).FirstOrDefault(a => a.Count() > 1);
                if (duplicateCheck != null)
                {
                    throw new System.ArgumentException("Field name '" + duplicateCheck.Key + "' appears multiple times in the given form fields");
                }

                // Documents signed with the Adobe schema accept only signature fields here.
                if (this.IsSignedWithAdobe())
                {
                    // As it is not possible to insert multiple signature fields, insertion of any other pdf form field should not be permitted
                    if (forms.Any(a => !(a is PdfFormSignatureField)))
                    {
                        throw new AddPdfFormsToSignedDocumentException("Can not insert additional pdf form fields to an already signed document. As indicated by the used signature schema, the document must be saved incrementally.");
                    }
                }
            }

            var fieldCreator = new PdfFormsCreator();
            fieldCreator.InsertFields(this._pdfDoc, forms);
        }
        #endregion
    }
}

/*
 * Converts document bytes to PDF with the pdftron library, keyed by file extension. The static
 * constructor runs once, before either public method. It sets up PDFNet, detects the optional CAD
 * and advanced-image DLLs and builds the registry of extension handlers. Each public method first
 * checks the SDK licence. ConvertDocument maps the extension to a handler, then converts the bytes
 * either in memory or through a temporary file, as the handler asks.
 */
using quateza.Sdk.Pdf.Exceptions;
using quateza.sdk.pdf.PdfConversion.FileExtensions;
using quateza.sdk.pdf.PdfConversion.FileExtensions.OfficeFileExtensions;
using quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions;
using quateza.sdk.pdf.PdfConversion.FileExtensions.TextFileExtensions;
using quateza.sdk.pdf.PdfConversion.FileExtensions.XmlFileExtensions;
using quateza.sdk.pdf.PdfConversion.FileExtensions.CadFileExtensions;
using quateza.sdk.pdf.PdfConversion.FileExtensions.ImageFileExtensions.AdvancedImageFileExtensions;
using pdftron.Filters;
using pdftron.PDF;

namespace quateza.Sdk.Pdf.PdfConversion
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using quateza.Sdk.Licensing;
    using quateza.Sdk.Licensing.Components;
    using pdftron;

    public static class DocumentConversion
    {
        /// <summary>
        /// Registry of one instance per concrete AbstractFileExtension type, built once in the
        /// static constructor and never changed afterwards.
        /// </summary>
        private static readonly IReadOnlyCollection<AbstractFileExtension> _fileExtensions;

        /// <summary>
        /// Starts false; the static constructor sets it from whether the CAD DLL is present.
        /// ConvertDocument reads it only to word the error for an unavailable CAD extension.
        /// </summary>
        internal static readonly Boolean CADConversionEnabled = false;
        internal static readonly Boolean AdvancedImageConversionEnabled = false;

        internal static Boolean XpsConversionEnabled;

        /// <summary>
        /// Runs once per process, before the first use of any member. A failure that escapes it
        /// makes the whole type unusable.
        /// </summary>
        static DocumentConversion()
        {
            try
            {
                // Licence setup errors are swallowed here, so a later pdftron call may fail
                // instead.
                ThirdPartyLicenses.InitPdfNet();
            }
            catch
            {
                // do not do anything at this point,
                // because it might be to early to throw or log errors
            }

            // Paths are resolved from the folder of the executing assembly, not the current
            // working directory.
            var solutionDirectory = Path.
                GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            var libraryDirectory = Path
                .Combine(solutionDirectory, "library");
            PDFNet.AddResourceSearchPath(libraryDirectory);

            var libraryCADDirectory = Path
                .Combine(solutionDirectory, "library", "CAD");
            // The CAD folder is registered even if it does not exist.
            PDFNet.AddResourceSearchPath(libraryCADDirectory);

            // Each flag only becomes true when its DLL file is found in library/CAD. A missing
            // folder leaves both false.
            if (Directory.Exists(libraryCADDirectory))
            {
                CADConversionEnabled = File.Exists(Path.Combine(
                    libraryCADDirectory, "pdftron_cad_win.dll"));
                AdvancedImageConversionEnabled = File.Exists(Path.Combine(
                    libraryCADDirectory, "PTAdvancedImageLibrary.dll"));
            }

            try
            {
                // Reflection finds every concrete subclass in this assembly and creates it with
                // its parameterless constructor. A new handler therefore needs no registration,
                // but it must have such a constructor.
                _fileExtensions = new ReadOnlyCollection<AbstractFileExtension>(
                    Assembly.GetExecutingAssembly()
                        .GetTypes()
                        .Where(
                            t => t.IsClass &&
                                !t.IsAbstract &&
                                t.IsSubclassOf(typeof(AbstractFileExtension)))
                        .Select(t => (AbstractFileExtension)Activator.CreateInstance(t))
                        .ToList());
            }
            catch
            {
                // Fallback used if scanning or creating any handler throws. Handlers added later
                // must also be listed here to work in this case.
                _fileExtensions = new ReadOnlyCollection<AbstractFileExtension>(
                    new List<AbstractFileExtension>
                    {
                        // Microsoft Office
                        new MsWordLegacyFileExtension(),
                        new MsWordFileExtension(),
                        new OpenOfficeTextFileExtension(),
                        new MsExcelLegacyFileExtension(),
                        new MsExcelFileExtension(),
                        new OpenOfficeSheetsFileExtension(),
                        new MsPowerPointLegacyFileExtension(),
                        new MsPowerPointFileExtension(),
                        new OpenOfficePresentationFileExtension(),
                        new MsOutlookMessageFileExtension(),
                        new MsPublisherFileExtension(),
                        // Image
                        new PngImageFileExtension(),
                        new JpegImageFileExtension(),
                        new BmpImageFileExtension(),
                        new GifImageFileExtension(),
                        new Jpeg2000ImageFileExtension(),
                        new JpegCodeStreamImageFileExtension(),
                        new TifImageFileExtension(),
                        new WindowsMetafileImageFileExtension(),
                        new ScalableVectorGraphicsFileExtension(),
                        new EnhancedMetadataImageFileExtension(),
                        new MicrosoftHdPhotoImageFileExtension(),
                        // Text
                        new TxtTextFileExtension(),
                        new MdTextFileExtension(),
                        new RichTextFormatFileExtension(),
                        // XML
                        new XmlTextFileExtension(),
                        new XmlPaperSpecificationFileExtension(),
                        new OpenXmlPaperSpecificationFileExtension(),
                        new XodPaperSpecificationFileExtension(),
                        new XamlTextFileExtension(),
                        // CAD
                        new DgnCadFileExtension(),
                        new DwfCadFileExtension(),
                        new DwgCadFileExtension(),
                        new DxfCadFileExtension(),
                        new RvtCadFileExtension(),
                        // Advanced Imaging
                        new DicomAdvancedImageFileExtension(),
                        new AaiAdvancedImageFileExtension(),
                        new SonyRawAdvancedImageFileExtension(),
                        new KodakDcrAdvancedImageFileExtension(),
                        new FujifilmRafAdvancedImageFileExtension(),
                    });
            }
        }

        /// <summary>
        /// Throws when the licence lacks PdfConversion, even though this method only lists
        /// extensions.
        /// </summary>
        public static IEnumerable<AbstractFileExtension> GetSupportedFileExtensions()
        {
            if (!SdkLicense.IsLicensed(LicensedComponent.PdfConversion))
            {
                throw new PdfConversionNotAllowedBySdkLicenseException(
                    "PDF-Conversion is not allowed by your current License");
            }

            // Where is deferred, so IsSupported is evaluated again each time the result is
            // enumerated, not once here.
            return _fileExtensions?
                .Where(extension => extension != null && extension.IsSupported()) ??
                    new List<AbstractFileExtension>(0);
        }

        /// <summary>
        /// conversionTimeoutInMillis and the optional token are passed through unchanged to the
        /// awaited conversion call.
        /// </summary>
        public static async Task<byte[]> ConvertDocument(
            byte[] documentContent,
            string fileExtensionAsString,
            int conversionTimeoutInMillis = 15000,
            CancellationToken? requestAbortedCancellationToken = null)
        {
            if (!SdkLicense.IsLicensed(LicensedComponent.PdfConversion))
            {
                throw new PdfConversionNotAllowedBySdkLicenseException(
                    "PDF-Conversion is not allowed by your current License");
            }
            // Keeps only the text after the last dot. "report.docx" gives "docx", and "docx" stays
            // whole because LastIndexOf returns -1. Null stays null and then fails the TryParse
            // below.
            fileExtensionAsString = fileExtensionAsString?
                .Substring(fileExtensionAsString.LastIndexOf('.') + 1);

            SdkLogging.Log(
                $"start conversion (extension=: {fileExtensionAsString}");

            // The parse ignores case, so "DOCX" and "docx" match the same enum member.
            if (!Enum.TryParse(
                fileExtensionAsString,
                true,
                out FileExtensionEnum fileExtensionEnum))
            {
                throw new DocumentConversionUnsupportedExtensionException(fileExtensionAsString);
            }

            // A null result means the enum knows the extension but no handler is available. The
            // branches below only choose the error message.
            var fileExtension2 = fileExtensionEnum.ToFileExtension();

            if (fileExtension2 == null)
            {
                if (fileExtensionEnum.IsCADFileExtension())
                {
                    // The message depends on both the flag set at startup and a runtime check of
                    // the module.
                    var cadmodulemessage = CADConversionEnabled
                        ? (CADModule.IsModuleAvailable()
                            ? "CAD conversion is not possible in this editions"
                            : "*** CAD-Conversion is enabled but the CAD-Module is not found - please copy the CAD Library (§PDFTronCAD) to the library folder of your application")
                        : "CAD conversion is not enabled";

                    throw new DocumentConversionUnsupportedExtensionException(
                            fileExtensionAsString,
                            cadmodulemessage);
                }
                else if (fileExtensionEnum.IsAdvancedImageConversionFileExtension())
                {
                    string advancedImageModuleMessage = AdvancedImageConversionEnabled
                        ? (AdvancedImagingModule.IsModuleAvailable()
                            ? "CAD conversion is not possible in this editions"
                            : "*** AdvancedImage-Conversion enabled but the AdvancedImage-Module is not found - please copy the AdvancedImage Library (§When on the License survey, choose PDFTron AdvancedImageSupport capability) to the library folder of your application")
                        : "AdvancedImage conversion is not enabled";

                    throw new DocumentConversionUnsupportedExtensionException(
                            fileExtensionAsString,
                            advancedImageModuleMessage);
                }
                else
                {
                    throw new DocumentConversionUnsupportedExtensionException(
                        fileExtensionAsString);
                }
            }

            // Key means the content must be written to a file first. Value then chooses the
            // handler's own direct conversion over pdftron streaming from that file.
            var ftuple = fileExtension2.ConvertWrittenFile();
            // Stays empty unless a file is written. The finally block relies on this to skip
            // deletion.
            var temporaryFilePath = string.Empty;

            try
            {
                // The options object is disposed when conversion ends, including on early return
                // or exception.
                using (var passwordOptions = fileExtension2.GetConversionOptions())
                {
                    // If the options are not ConversionOptions, the cast gives null.
                    // SetFileExtension is then skipped, and the streaming calls receive null
                    // options.
                    var conversionOptions = passwordOptions as ConversionOptions;
                    conversionOptions?.SetFileExtension(fileExtensionAsString);

                    if (ftuple.Key)
                    {
                        // A shared folder under the system temp path. It is created on first use.
                        var tempDocPath = Path.Combine(
                            Path.GetTempPath(),
                            "xyzmosignature",
                            "temporaryDocument"
                        );
                        if (!Directory.Exists(tempDocPath))
                        {
                            SdkLogging.Log(
                                $"direkt conversion folder does not exists, base filepath {tempDocPath}"
                            );
                            Directory.CreateDirectory(tempDocPath);
                        }

                        // A GUID file name keeps concurrent conversions from overwriting each
                        // other. The extension is kept so the converter can see the file type.
                        temporaryFilePath = Path.Combine(tempDocPath,
                            $"{Guid.NewGuid()}.{fileExtensionAsString}");
                        // Null content fails here or at Length below. The catch block logs and
                        // rethrows the error.
                        File.WriteAllBytes(temporaryFilePath, documentContent);
                        SdkLogging.Log($"filepath for direct conversion {temporaryFilePath}");

                        if (ftuple.Value)
                        {
                            return await fileExtension2.AwaitDirectConversion(
                                temporaryFilePath,
                                passwordOptions,
                                conversionTimeoutInMillis,
                                requestAbortedCancellationToken);
                        }
                        else
                        {
                            using (var doc = pdftron.PDF.Convert.StreamingPDFConversion(
                                temporaryFilePath,
                                passwordOptions as ConversionOptions))
                            {
                                return await doc.AwaitConversion(
                                    conversionTimeoutInMillis,
                                    requestAbortedCancellationToken);
                            }
                        }
                    }

                    // In-memory path: the bytes are copied into a pdftron memory filter sized to
                    // the content, and no file is written.
                    using (var memFilter = new MemoryFilter(documentContent.Length, true))
                    using (var writer = new FilterWriter(memFilter))
                    {
                        // The buffer must be written before the conversion reads the filter.
                        writer.WriteBuffer(documentContent);
                        using (var doc = pdftron.PDF.Convert.StreamingPDFConversion(
                            memFilter,
                            passwordOptions as ConversionOptions))
                        {
                            return await doc.AwaitConversion(
                                conversionTimeoutInMillis,
                                requestAbortedCancellationToken);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logs, then rethrows with a bare throw, so callers get the original exception and
                // stack trace.
                SdkLogging.Log("document conversion failed", e);
                throw;
            }
            finally
            {
                // Runs after the awaited conversion completes or fails, so the file is never
                // deleted while still in use.
                if (ftuple.Key && !string.IsNullOrEmpty(temporaryFilePath))
                {
                    try
                    {
                        File.Delete(temporaryFilePath);
                    }
                    catch (Exception e)
                    {
                        // A failed delete is only logged, so it neither hides the conversion
                        // result nor replaces an earlier exception.
                        SdkLogging.Log("temporary file can not be deleted", e);
                    }
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using pdftron.Common;
using pdftron.Filters;
using pdftron.PDF;
using pdftron.PDF.PDFA;
using pdftron.SDF;
using quateza.Sdk;
using quateza.Sdk.ImageProcessing.Licensing.Tools;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Pdf;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Utilities.Types;

using DigitalSignatureField = pdftron.PDF.DigitalSignatureField;
using Font = pdftron.PDF.Font;
using Image = pdftron.PDF.Image;
using Page = pdftron.PDF.Page;
using Point = pdftron.PDF.Point;

/// <summary>
/// Stateless extension helpers over PDFNet documents, pages, annotations and objects.
/// </summary>
internal static class PdfUtilities
{
    /// <summary>
    /// The PDF/A part a document declares conformance to.
    /// </summary>
    internal enum PdfALevel
    {
        None = 0,
        PdfA1 = 1,
        PdfA2 = 2,
        PdfA3 = 3
    }

    private static Font.StandardType1Font GetStandardType1Font(string fontName, bool isBold, bool isItalic)
    {
        // Only these three names, compared case-insensitively, map to built-in fonts. Any other
        // name, for example "Arial" or "Times New Roman", yields e_null and goes through the
        // system-font path.
        if ("courier".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
        {
            if (isBold && isItalic)
                return Font.StandardType1Font.e_courier_bold_oblique;
            if (isBold)
                return Font.StandardType1Font.e_courier_bold;
            return isItalic ? Font.StandardType1Font.e_courier_oblique : Font.StandardType1Font.e_courier;
        }
        if ("times".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
        {
            if (isBold && isItalic)
                return Font.StandardType1Font.e_times_bold_italic;
            if (isBold)
                return Font.StandardType1Font.e_times_bold;
            return isItalic ? Font.StandardType1Font.e_times_italic : Font.StandardType1Font.e_times_roman;
        }
        if ("helvetica".Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
        {
            if (isBold && isItalic)
                return Font.StandardType1Font.e_helvetica_bold_oblique;
            if (isBold)
                return Font.StandardType1Font.e_helvetica_bold;
            return isItalic ? Font.StandardType1Font.e_helvetica_oblique : Font.StandardType1Font.e_helvetica;
        }
        return Font.StandardType1Font.e_null;
    }

    /// <summary>
    /// Converts a <see cref="T:pdftron.PDF.Date" /> to a <see cref="T:System.DateTime" />.
    /// </summary>
    /// <param name="pdfDate">
    ///  The <see cref="T:pdftron.PDF.Date" /> that should be converted to a <see cref="T:System.DateTime" />.
    /// </param>
    /// <returns>The converted/parsed <see cref="T:pdftron.PDF.Date" />.</returns>
    public static DateTime? ParsePdfDate(this Date pdfDate)
    {
        // Fields the DateTime constructor rejects, such as month 0 or day 31 in a 30-day month,
        // throw ArgumentOutOfRangeException. That exception yields null instead of escaping to the
        // caller.
        try
        {
            var converted = new DateTime(pdfDate.year, pdfDate.month, pdfDate.day, pdfDate.hour, pdfDate.minute, pdfDate.second, DateTimeKind.Utc);
            {
                // A '+' offset means local time runs ahead of UT, so the offset is subtracted to
                // reach UTC. 10:00 with +02'00 becomes 08:00 UTC, and 10:00 with -05'30 becomes
                // 15:30 UTC.
                if (pdfDate.UT == (byte)'+')
                {
                    converted = converted.Subtract(new TimeSpan(0, pdfDate.UT_hour, pdfDate.UT_minutes, 0));
                }
                else if (pdfDate.UT == (byte)'-')
                {
                    converted = converted.Add(new TimeSpan(0, pdfDate.UT_hour, pdfDate.UT_minutes, 0));
                }
                return converted;
            }
        }
        catch (ArgumentOutOfRangeException)
        {
            return null;
        }
    }

    /// <summary>
    /// Creates a <see cref="T:pdftron.PDF.Font" /> from a specified <paramref name="fontName" />.
    /// </summary>
    /// <param name="doc">The <see cref="T:pdftron.PDF.PDFDoc" /> where this font should be used on.</param>
    /// <param name="fontName">The font name.</param>
    /// <param name="isBold">if set to <c>true</c> the font style is set to bold.</param>
    /// <param name="isItalic">if set to <c>true</c> the font style is set to italic.</param>
    /// <param name="embed">if set to <c>true</c> the font is going to be embedded, if possible.</param>
    /// <param name="createcidfont">
    /// if set to <c>true</c> then non standard type 1 fonts will be created and used as cid fonts.
    /// </param>
    /// <param name="setFontNameToFontDescriptor">if set to <c>true</c> [set font name to font descriptor].</param>
    /// <returns>The instance of the created font.</returns>
    /// <exception cref="T:quateza.Sdk.Pdf.Exceptions.InvalidFontNameException">
    /// fontName is invalid or cannot be found.
    /// </exception>
    public static Font CreateFont(
        this PDFDoc doc,
        string fontName,
        bool isBold,
        bool isItalic,
        bool embed,
        bool createcidfont,
        bool setFontNameToFontDescriptor
    )
    {
        Font.StandardType1Font standardType1font = GetStandardType1Font(fontName, isBold, isItalic);
        if (standardType1font != Font.StandardType1Font.e_null)
        {
            return Font.Create(doc, standardType1font, embed);
        }
        var fontstyle = FontStyle.Regular;
        if (isBold)
        {
            fontstyle = isItalic ? FontStyle.Bold | FontStyle.Italic : FontStyle.Bold;
        }
        else if (isItalic)
        {
            fontstyle = FontStyle.Italic;
        }
        using var systemFont = new System.Drawing.Font(fontName, 12f, fontstyle);
        // System.Drawing substitutes a fallback family for an unknown name instead of throwing, so
        // a differing Name means the requested font is not installed. The comparison is ordinal
        // and case-sensitive, so the name must match the installed family's spelling exactly.
        if (systemFont.Name != fontName)
        {
            throw new InvalidFontNameException(fontName);
        }
        return createcidfont
            ? doc.CreateCIDTrueTypeFont(systemFont, embed, true, setFontNameToFontDescriptor)
            : doc.CreateTrueTypeFont(systemFont, embed, true, setFontNameToFontDescriptor);
    }

    private static Font CreateTrueTypeFont(this PDFDoc doc, System.Drawing.Font systemFont, bool embed, bool isBold, bool setFontNameToFontDescriptor)
    {
        Font font = Font.CreateTrueTypeFont(doc, systemFont, embed, (embed & isBold));
        if (setFontNameToFontDescriptor)
        {
            SetFontNameToFontDescriptor(systemFont, font);
        }
        return font;
    }

    /// <summary>
    /// Sets the name of the font to font descriptor member if its not set,
    /// although Foxit Reader and some other PDF parsers are using it
    /// </summary>
    /// <param name="systemFont">The <see cref="System.Drawing.Font" />.</param>
    /// <param name="font">The <see cref="Font" />.</param>
    private static void SetFontNameToFontDescriptor(System.Drawing.Font systemFont, Font font)
    {
        // Does nothing when the family name is empty. An existing FontFamily entry is never
        // overwritten.
        if (String.IsNullOrEmpty(systemFont.FontFamily?.Name)) return;
        Obj fontDescriptorTwo = font.GetDescriptor();
        if (fontDescriptorTwo.FindObj("FontFamily") == null)
        {
            fontDescriptorTwo.PutString("FontFamily", systemFont.FontFamily.Name);
        }
    }

    /// <summary>
    /// Creates the CID true type font.
    /// </summary>
    /// <param name="doc">The doc.</param>
    /// <param name="systemFont">The system font.</param>
    /// <param name="embed">if set to <c>true</c> [embed].</param>
    /// <param name="isBold">if set to <c>true</c> [isBold].</param>
    /// <param name="setFontNameToFontDescriptor">
    /// if set to <c>true</c> the font name is also added inside the FontDescriptor as PDFTron never
    /// adds it, but other software supports reading it.
    /// </param>
    /// <returns></returns>
    private static Font CreateCIDTrueTypeFont(this PDFDoc doc, System.Drawing.Font systemFont, bool embed, bool isBold, bool setFontNameToFontDescriptor)
    {
        Font font = Font.CreateCIDTrueTypeFont(doc, systemFont, embed, (embed & isBold));
        if (setFontNameToFontDescriptor)
        {
            SetFontNameToFontDescriptor(systemFont, font);
        }
        return font;
    }

    /// <summary>
    /// Converts a <see cref="T:System.DateTime" /> to a string.
    /// </summary>
    /// <param name="dateTime">
    /// The <see cref="T:System.DateTime" /> that should be converted to a string.
    /// </param>
    /// <returns>The converted <see cref="T:System.DateTime" />.</returns>
    public static string FormatPdfDate(this DateTime dateTime)
    {
        // ToLocalTime treats an Unspecified value as UTC and leaves a Local value unchanged. The
        // written digits are therefore local wall-clock time, matched by the offset that follows
        // them.
        dateTime = dateTime.ToLocalTime();
        string dateString = dateTime.ToString("yyyyMMddHHmmss", DateTimeFormatInfo.InvariantInfo);
        string timeZoneString = dateTime.ToString("zzz", DateTimeFormatInfo.InvariantInfo);
        // The "zzz" offset, such as "+02:00", becomes "+02'00", and a closing apostrophe is then
        // appended. The result takes the form yyyyMMddHHmmss+02'00'.
        string colonSeparatedTimeZone = timeZoneString.Replace(':', '\'');

        return $"{dateString}{colonSeparatedTimeZone}'";
    }

    /// <summary>
    ///  Sets the date to a <see cref="T:pdftron.SDF.Obj" /> in ModDate and CreationDate format.
    /// </summary>
    /// <param name="obj">The <see cref="T:pdftron.SDF.Obj" /> where the date should be added to..</param>
    /// <param name="dateTime">The <see cref="T:System.DateTime" /> that should be set.</param>
    public static void WriteDateProperties(this Obj obj, DateTime? dateTime)
    {
        // Does nothing for a null date or a null obj. Both keys receive the same string.
        if (dateTime.HasValue && obj != null)
        {
            string dateString = dateTime.Value.FormatPdfDate();
            obj.PutString("ModDate", dateString);
            obj.PutString("CreationDate", dateString);
        }
    }

    /// <summary>
    /// Read into a buffer full-sized chunks of data from a <see cref="Stream"/> into a <see cref="MemoryStream"/>.
    /// If we read less bytes than are asked for in a single read, we still need to make sure we got everything.
    /// </summary>
    /// <param name="from">The source <see cref="Stream"/> to read all bytes from.</param>
    /// <returns>A <see cref="byte"/>[] with all the bytes of the source <see cref="Stream"/>.</returns>
    public static byte[] ReadStreamToBytes(this Stream from)
    {
        var buffer = new byte[16 * 1024];
        using (var memoryStream = new MemoryStream())
        {
            var read = 0;
            while (true)
            {
                // Read may return fewer bytes than requested before the end, so only 0 ends the
                // loop. Reading starts at the stream's current position; the stream is not
                // rewound.
                if ((read = from.Read(buffer, 0, buffer.Length)) <= 0)
                    return memoryStream.ToArray();

                memoryStream.Write(buffer, 0, read);
            }
        }
    }

    /// <summary>
    /// Create a <see cref="ColorSpace"/> from an ICC profile.
    /// </summary>
    /// <param name="doc">The <see cref="PDFDoc"/> for which to create the <see cref="ColorSpace"/>.</param>
    /// <returns>A <see cref="ColorSpace"/>.</returns>
    public static ColorSpace LoadIccColorSpace(this PDFDoc doc)
    {
        using (var stream = SdkResources.Get("srgb.icc"))
        {
            return ColorSpace.CreateICCFromBuffer(doc, stream.ReadStreamToBytes());
        }
    }

    /// <summary>
    /// Gets a <see cref="Bitmap"/> rendered from an <paramref name="annot"/>.
    /// </summary>
    /// <param name="doc">The <see cref="PDFDoc"/> to which the <paramref name="annot"/> is from.</param>
    /// <param name="annot">The <see cref="Annot"/> for which to render the <see cref="Bitmap"/>.</param>
    /// <returns>A <see cref="Bitmap"/>.</returns>
    public static Bitmap RenderAnnotToBitmap(this PDFDoc doc, Annot annot)
    {
        // This page is never inserted into the document's page sequence; it only hosts the
        // annotation for rendering.
        var convertPage = doc.PageCreate();
        convertPage.AnnotPushBack(annot);
        // The media box equals the annotation rect, so the bitmap covers just the annotation. At
        // 300 DPI, a 72-point-wide rect renders 300 pixels wide.
        using (var rect = annot.GetRect()) convertPage.SetMediaBox(rect);
        using (var pdfDraw = new PDFDraw())
        {
            pdfDraw.SetDPI(300);
            return pdfDraw.GetBitmap(convertPage);
        }
    }

    /// <summary>
    /// Creates an image stamp.
    /// </summary>
    /// <param name="doc">The <see cref="PDFDoc"/> in which to add the image stamp annotation.</param>
    /// <param name="rotation">To determine how to translate/scale the <paramref name="bmp"/> if the page is rotated.</param>
    /// <param name="bmp">The bitmap that is to be used for the annotations appearance.</param>
    /// <param name="includeMetadata"><see cref="bool"/> passed on to the image creation.</param>
    /// <param name="highResolution"><see cref="bool"/> passed on to the image creation to select its encoder hints.</param>
    /// <param name="width">The width of the stamp annotation.</param>
    /// <param name="height">The height of the stamp annotation.</param>
    /// <param name="tempAssetDirectory">The <see cref="DirectoryInfo"/> where temporary files should be saved to.</param>
    /// <param name="positionX">The <see cref="double"/> value used to determine the X-position of the image stamp annotation.</param>
    /// <param name="positionY">The <see cref="double"/> value used to determine the Y-position of the image stamp annotation.</param>
    /// <param name="signFieldWidth">The horizontal factor the image is scaled by.</param>
    /// <param name="signFieldHeight">The vertical factor the image is scaled by.</param>
    /// <returns>The created stamp annotation object</returns>
    public static Obj CreateImageAppearance(
        this PDFDoc doc, Page.Rotate rotation,
        Bitmap bmp, bool includeMetadata, bool highResolution,
        double width, double height, DirectoryInfo tempAssetDirectory,
        double positionX, double positionY, double signFieldWidth, double signFieldHeight)
    {
        if (bmp.PixelFormat == PixelFormat.Format8bppIndexed ||
            bmp.PixelFormat == PixelFormat.Format4bppIndexed ||
            bmp.PixelFormat == PixelFormat.Format1bppIndexed)
        {
            using var bmpStream = new MemoryStream();
            bmp.Save(bmpStream, ImageFormat.Png);
            bmp = new Bitmap(bmpStream);
        }
        // The watermark is drawn onto the bitmap in place. Without the license, the caller's own
        // bitmap is altered unless it was replaced by the indexed-format copy above.
        if (!SdkLicense.IsLicensed(LicensedComponent.PAdES))
            UnlicensedWatermarkRenderer.RenderUnlicensedText(bmp, Color.Red);

        using var eb = new ElementBuilder();
        using var writer = new ElementWriter();
        writer.Begin(doc);
        // The base matrix maps the unit image square to width by height points placed at
        // positionX, positionY. The signField factors then scale that result again.
        using (var matrix = new Matrix2D((width), (0), (0), (height), (positionX), (positionY)))
        {
            Matrix2D scaledMatrix = matrix;
            try
            {
                scaledMatrix = matrix.Scale(signFieldWidth, signFieldHeight);
                // The rotation angles are -π/2, -π and -3π/2 radians, the negative of the page
                // rotation. Any rotation value other than the four right angles throws.
                switch (rotation)
                {
                    case Page.Rotate.e_0:
                        break;
                    case Page.Rotate.e_90:
                        matrix.Translate(width * signFieldWidth, (0));
                        scaledMatrix *= Matrix2D.RotationMatrix(-1.57079632675);
                        break;
                    case Page.Rotate.e_180:
                        matrix.Translate(width * signFieldWidth, height * signFieldHeight);
                        scaledMatrix *= Matrix2D.RotationMatrix(-3.1415926535);
                        break;
                    case Page.Rotate.e_270:
                        matrix.Translate(0, height * signFieldHeight);
                        scaledMatrix *= Matrix2D.RotationMatrix(-4.71238898025);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(rotation));
                }
                using (var image = doc.CreatePdfImage(bmp, includeMetadata, highResolution, tempAssetDirectory))
                {
                    var element = eb.CreateImage(image, scaledMatrix);
                    writer.WriteElement(element);
                }
            }
            finally
            {
                scaledMatrix?.Dispose();
            }
        }
        var imageStamp = writer.End();
        // The BBox uses the unscaled width and height, not the signField-scaled size.
        imageStamp.PutRect("BBox", 0, 0, width, height);
        imageStamp.PutName("Type", "XObject");
        return imageStamp;
    }

    /// <summary>
    /// Creates an empty appearance object.
    /// </summary>
    /// <param name="doc">The <see cref="PDFDoc"/> in which to create the appearance.</param>
    /// <returns>The created appearance object.</returns>
    public static Obj CreateEmptyAppearance(this PDFDoc doc)
    {
        using var writer = new ElementWriter();
        writer.Begin(doc);
        var appearance = writer.End();
        // A zero-size BBox, so the appearance draws nothing.
        appearance.PutRect("BBox", 0, 0, 0, 0);
        appearance.PutName("Type", "XObject");
        return appearance;
    }

    /// <summary>
    /// Creates a <see cref="pdftron.PDF.Image"/> from a <see cref="Bitmap"/>.
    /// </summary>
    /// <param name="doc">The <see cref="PDFDoc"/> in which to add the image stamp annotation.</param>
    /// <param name="bmp">The bitmap that is to be used for the return <see cref="pdftron.PDF.Image"/>.</param>
    /// <param name="includeMetadata"><see cref="bool"/> false to create the image directly with encoder hints only.</param>
    /// <param name="highResolution"><see cref="bool"/> selects the encoder hints used when <paramref name="includeMetadata"/> is false.</param>
    /// <param name="tempAssetDirectory">The <see cref="DirectoryInfo"/> where temporary files should be saved to.</param>
    /// <returns>The created <see cref="pdftron.PDF.Image"/>.</returns>
    internal static Image CreatePdfImage(this PDFDoc doc, Bitmap bmp, bool includeMetadata, bool highResolution, DirectoryInfo tempAssetDirectory)
    {
        Obj metadata;
        // Without metadata, the image is created straight from the bitmap with these hints. It
        // gets no ICC color space, no PDF/A handling and no separate soft-mask copy.
        if (!includeMetadata)
        {
            using var objSet = new ObjSet();
            metadata = objSet.CreateArray();
            if (highResolution)
            {
                metadata.PushBackName("FlateDecode");
                metadata.PushBackName("Predictor");
                metadata.PushBackNumber(9);
            }
            else
            {
                metadata.PushBackName("FlateDecode");
                metadata.PushBackName("Predictor");
                metadata.PushBackNumber(90);
            }
            return Image.Create(doc.GetSDFDoc(), bmp, metadata);
        }
        var transparentCompliance = false;
        Color transparentChangeColor = Color.White;
        // PDF/A-1 does not permit transparency. The bitmap is therefore flattened onto white and
        // round-tripped through JPEG, which carries no alpha channel, before the PDF image is
        // built.
        if (GetPdfALevel(doc) == PdfALevel.PdfA1)
        {
            using var stream = new MemoryStream();
            bmp = bmp.WithoutTransparentLayer(transparentChangeColor);
            bmp.Save(stream, ImageFormat.Jpeg);
            bmp = new Bitmap(stream);
            transparentCompliance = true;
        }

        using var set = new ObjSet();
        var options = set.CreateArray();
        options.PushBackName("FlateDecode");
        options.PushBackName("Predictor");
        options.PushBackNumber(9);

        // This intermediate image only supplies the compressed samples, dimensions, bit depth and
        // soft mask. The returned image is rebuilt from its raw stream with the sRGB ICC color
        // space.
        using var image = Image.Create(doc.GetSDFDoc(), bmp, options);
        // GetRawStream(true) yields the still-compressed data, and e_flate tells Image.Create to
        // take it as is. The samples are therefore not encoded a second time.
        using (var rdr = new FilterReader(image.GetSDFObj().GetRawStream(true)))
        using (var colorSpace = doc.LoadIccColorSpace())
        {
            var newImage = Image.Create(doc, rdr, image.GetImageWidth(), image.GetImageHeight(),
                image.GetBitsPerComponent(), colorSpace, Image.InputFilter.e_flate);

            if (transparentCompliance)
            {
                var objMatte = newImage.GetSDFObj().PutArray("Matte");
                // With white as the fill color, the array holds 235, 255, 235, 255, 235, 255.
                byte change = 20;
                objMatte.PushBackNumber(transparentChangeColor.R - change);
                objMatte.PushBackNumber(transparentChangeColor.R);
                objMatte.PushBackNumber(transparentChangeColor.G - change);
                objMatte.PushBackNumber(transparentChangeColor.G);
                objMatte.PushBackNumber(transparentChangeColor.B - change);
                objMatte.PushBackNumber(transparentChangeColor.B);
            }
            else
            {
                // The rebuilt image has no soft mask of its own. The one produced for the
                // intermediate image is attached here, so transparency survives whenever the
                // PDF/A-1 path was not taken.
                Obj mask = image.GetSoftMask();
                if (mask != null)
                {
                    using var softMask = new Image(mask);
                    newImage.SetSoftMask(softMask);
                }
            }
            return newImage;
        }
    }

    /// <summary>
    /// Reads the decoded stream of an <see cref="Obj"/>.
    /// </summary>
    /// <param name="obj">The <see cref="Obj"/> that points to a compressed stream.</param>
    /// <returns>The read <see cref="byte"/>[].</returns>
    internal static byte[] DecodeStreamToBytes(this Obj obj)
    {
        using var stream = new MemoryStream();
        using var metadata = obj.GetDecodedStream();
        using var cmpReader = new FilterReader(metadata);

        var buffer = new byte[1024];
        int count;
        // Only a zero count marks the end of the decoded data; short reads keep the loop going.
        while ((count = cmpReader.Read(buffer)) != 0)
        {
            stream.Write(buffer, 0, count);
        }

        stream.Position = 0;
        return stream.ToArray();
    }

    /// <summary>
    /// Adds a screenshot of a CheckBox or RadioButton
    /// </summary>
    /// <param name="doc">The PDFDoc.</param>
    /// <param name="page">Page where the CheckBox is located.</param>
    /// <param name="annot">Annotation of CheckBox to add appearance to.</param>
    /// <param name="stream">FileStream that contains the screenshot</param>
    /// <param name="state">State of the screenshot</param>
    /// <param name="annotationState">To which state to apply</param>
    /// <param name="height">Height of the form field</param>
    /// <param name="width">Width of the form field</param>
    public static void SetAnnotAppearance(this PDFDoc doc, Page page, Annot annot, Stream stream, Annot.AnnotationState annotationState, string state, int width, int height)
    {
        // The stream is read from its current position and stored flate-compressed as a new
        // indirect stream.
        using (var fc = new FlateEncode(null))
        {
            annot.SetAppearance(doc.CreateIndirectStream(stream.ReadStreamToBytes(), fc), annotationState, state);
        }
        var annotAppearance = annot.GetAppearance(annotationState, state);
        // The BBox is set on the appearance fetched back after SetAppearance, using the unrotated
        // field size.
        annotAppearance.PutRect("BBox", 0, 0, width, height);
        // The identity matrix, turned by the page rotation, makes the appearance draw rotated to
        // match the page.
        var matrix = new Matrix2D(1, 0, 0, 1, 0, 0);
        try
        {
            page.ApplyRotationToMatrix(ref matrix);
            annotAppearance.PutMatrix("Matrix", matrix);
        }
        finally
        {
            matrix.Dispose();
        }
        // These entries mark the stored stream as a form XObject that can be drawn as an
        // appearance.
        annotAppearance.PutNumber("FormType", 1);
        annotAppearance.PutName("Subtype", "Form");
        annotAppearance.PutName("Type", "XObject");
    }

    /// <summary>
    /// Reads a <see cref="Stream"/> from a <see cref="PDFDoc"/>'s root object.
    /// </summary>
    /// <param name="doc">The <see cref="PDFDoc"/> to read a <see cref="Stream"/> from.</param>
    /// <returns>The <see cref="byte"/>[] if it exists, <c>null</c> if it doesn't exist.</returns>
    internal static byte[] ReadRootStreamBytes(this PDFDoc doc)
    {
        // Reads the catalog's "Stream" entry; the method returns null when it is absent.
        using var rootStream = doc.GetRoot().FindObj("Stream");
        if (rootStream != null)
        {
            using var stream = new MemoryStream();
            using var metadata = rootStream.GetDecodedStream();
            using var cmpReader = new FilterReader(metadata);

            var buffer = new byte[1024];
            int count;
            while ((count = cmpReader.Read(buffer)) != 0)
            {
                stream.Write(buffer, 0, count);
            }

            return stream.ToArray();
        }
        return null;
    }

    internal static PdfALevel GetPdfALevel(this PDFDoc doc)
    {
        try
        {
            // Any failure reading the declared conformance yields None, so such a document gets no
            // PDF/A-1 treatment. The A, B and U variants collapse to their part number.
            var result = PDFACompliance.GetDeclaredConformance(doc);
            switch (result)
            {
                case PDFACompliance.Conformance.e_NoConformance:
                    return PdfALevel.None;
                case PDFACompliance.Conformance.e_Level1A:
                    return PdfALevel.PdfA1;
                case PDFACompliance.Conformance.e_Level1B:
                    return PdfALevel.PdfA1;
                case PDFACompliance.Conformance.e_Level2A:
                    return PdfALevel.PdfA2;
                case PDFACompliance.Conformance.e_Level2B:
                    return PdfALevel.PdfA2;
                case PDFACompliance.Conformance.e_Level2U:
                    return PdfALevel.PdfA2;
                case PDFACompliance.Conformance.e_Level3A:
                    return PdfALevel.PdfA3;
                case PDFACompliance.Conformance.e_Level3B:
                    return PdfALevel.PdfA3;
                case PDFACompliance.Conformance.e_Level3U:
                    return PdfALevel.PdfA3;
                default:
                    return PdfALevel.None;
            }
        }
        catch (Exception)
        {
            return PdfALevel.None;
        }
    }

    private static Bitmap WithoutTransparentLayer(this Bitmap bmp, Color transparentChangeColor)
    {
        var toReturn = new Bitmap(bmp.Width, bmp.Height);
        using var g = Graphics.FromImage(toReturn);
        using var brush = new SolidBrush(transparentChangeColor);
        // The fill is drawn first and the image second, so transparent and partly transparent
        // pixels blend against the fill color and the result is opaque. The source bitmap is left
        // undisposed.
        g.FillRectangle(brush, 0, 0, bmp.Width, bmp.Height);
        g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
        return toReturn;
    }

    /// <summary>
    /// Rotates a rectangle depending on the PDF page's rotation before saving to its CropBox.
    /// </summary>
    /// <param name="rect">The <see cref="Rect"/> to rotate.</param>
    /// <param name="page">The <see cref="Page"/> with the rotation.</param>
    /// <returns>A new <see cref="Rect"/> with the correct points.</returns>
    public static Rect ToUnrotatedRect(this Rect rect, Page page)
    {
        var width = page.GetPageWidth();
        var height = page.GetPageHeight();

        // Normalizing makes x1 <= x2 and y1 <= y2, and it changes the caller's rect as well.
        rect.Normalize();

        Rect resultRect;
        var rotation = page.GetRotation();
        switch (rotation)
        {
            case Page.Rotate.e_0:
                resultRect = new Rect(rect.x1, rect.y1, rect.x2, rect.y2);
                break;
            case Page.Rotate.e_90:
                resultRect = new Rect(Math.Min(rect.y1, rect.y2),
                    height - Math.Max(rect.x1, rect.x2),
                    Math.Max(rect.y1, rect.y2),
                    height - Math.Min(rect.x1, rect.x2));
                break;
            // Example for a 600 by 800 page rotated 180: (10, 20, 110, 70) becomes (490, 730, 590,
            // 780) before the crop-box offset is removed.
            case Page.Rotate.e_180:
                resultRect = new Rect(
                    width - Math.Max(rect.x1, rect.x2),
                    height - Math.Max(rect.y1, rect.y2),
                    width - Math.Min(rect.x1, rect.x2),
                    height - Math.Min(rect.y1, rect.y2));
                break;
            case Page.Rotate.e_270:
                resultRect = new Rect(
                   width - Math.Max(rect.y1, rect.y2),
                   Math.Min(rect.x1, rect.x2),
                   width - Math.Min(rect.y1, rect.y2),
                   Math.Max(rect.x1, rect.x2));
                break;
            default:
                throw new ApplicationException($@"Unknown rotation for page specified! {rotation}");
        }
        // The crop-box origin is subtracted after rotating, so the result is measured from the
        // crop box's lower-left corner.
        page.RemoveCropBoxOffset(ref resultRect);
        return resultRect;
    }


    /// <summary>
    /// Rotates a Rectangle into the correct orientation depending on the page orientation.
    /// </summary>
    /// <param name="page">The <see cref="Page" /> page.</param>
    /// <param name="rect">The <see cref="Rect"/>.</param>
    /// <returns>
    /// A new <see cref="Rect" /> with the values rotated depending on the page orientation.
    /// </returns>
    public static Rect ToRotatedRect(this Page page, Rect rect)
    {
        var width = page.GetPageWidth();
        var height = page.GetPageHeight();
        // There is no normalization here, so x1 and y1 must already be the smaller values;
        // otherwise the result comes out with swapped edges.
        Rect resultRect;
        var rotation = page.GetRotation();
        switch (rotation)
        {
            case Page.Rotate.e_0:
                resultRect = new Rect(rect.x1, rect.y1, rect.x2, rect.y2);
                break;
            case Page.Rotate.e_90:
                resultRect = new Rect(height - rect.y2, rect.x1, height - rect.y1, rect.x2);
                break;
            case Page.Rotate.e_180:
                resultRect = new Rect(width - rect.x2, height - rect.y2, width - rect.x1, height - rect.y1);
                break;
            case Page.Rotate.e_270:
                // Example on a page of width 600 rotated 270: (10, 20, 110, 70) becomes (20, 490,
                // 70, 590) before the crop-box offset is added.
                resultRect = new Rect(rect.y1, width - rect.x2, rect.y2, width - rect.x1);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // The offset is added after rotating, moving the result from crop-box-relative to document
        // coordinates.
        page.OffsetRectByCropBox(ref resultRect);
        return resultRect;
    }

    /// <summary>
    /// Adds CropBox rect properties to onto a Rect.
    /// </summary>
    /// <param name="page">The <see cref="Page" /> page.</param>
    /// <param name="rect">The <see cref="Rect"/>.</param>
    public static void OffsetRectByCropBox(this Page page, ref Rect rect)
    {
        var box = page.GetCropBox();
        rect.x1 += box.x1;
        rect.x2 += box.x1;
        rect.y1 += box.y1;
        rect.y2 += box.y1;
    }

    /// <summary>
    /// Subtracts CropBox rect properties from a Rect.
    /// </summary>
    /// <param name="page">The page.</param>
    /// <param name="rect">The rect.</param>
    public static void RemoveCropBoxOffset(this Page page, ref Rect rect)
    {
        Rect box = page.GetCropBox();
        rect.x1 -= box.x1;
        rect.x2 -= box.x1;
        rect.y1 -= box.y1;
        rect.y2 -= box.y1;
    }

    /// <summary>
    /// Adds CropBox point properties onto a point.
    /// </summary>
    /// <param name="page">The page.</param>
    /// <param name="point">The point.</param>
    public static void OffsetPointByCropBox(this Page page, ref Point point)
    {
        Rect box = page.GetCropBox();
        point.x += box.x1;
        point.y += box.y1;
    }

    /// <summary>
    /// Returns a rotated Point into the correct orientation depending on the page orientation.
    /// </summary>
    /// <param name="page">The page.</param>
    /// <param name="point">The point.</param>
    /// <returns></returns>
    public static Point ToPdfPoint(this Page page, PointD point)
    {
        var width = page.GetPageWidth();
        var height = page.GetPageHeight();
        Point resultPoint;
        var rotation = page.GetRotation();
        switch (rotation)
        {
            case Page.Rotate.e_0:
                resultPoint = new Point(point.X, point.Y);
                break;
            case Page.Rotate.e_90:
                // Example with height 800: the point (100, 50) becomes (750, 100).
                resultPoint = new Point(height - point.Y, point.X);
                break;
            case Page.Rotate.e_180:
                resultPoint = new Point(width - point.X, height - point.Y);
                break;
            case Page.Rotate.e_270:
                resultPoint = new Point(point.Y, width - point.X);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        page.OffsetPointByCropBox(ref resultPoint);
        return resultPoint;
    }

    /// <summary>
    /// Applies a page's rotation to the specified transformation matrix.
    /// </summary>
    /// <param name="page">The <see cref="Page"/>.</param>
    /// <param name="matrix">The <see cref="Matrix2D"/> reference to update.</param>
    public static void ApplyRotationToMatrix(this Page page, ref Matrix2D matrix)
    {
        // Any rotation value outside the four right angles leaves the matrix unchanged. The
        // multiplication reassigns the variable, which is why the matrix is passed by ref.
        switch (page.GetRotation())
        {
            case Page.Rotate.e_0:
                break;
            case Page.Rotate.e_90:
                matrix *= Matrix2D.RotationMatrix(-1.57079632675);
                break;
            case Page.Rotate.e_180:
                matrix *= Matrix2D.RotationMatrix(-3.1415926535);
                break;
            case Page.Rotate.e_270:
                matrix *= Matrix2D.RotationMatrix(-4.71238898025);
                break;
        }
    }

    public static Field CreateFormField(this PDFDoc doc, string fieldName, bool needsNeedAppearances)
    {
        Field field;
        try
        {
            // FieldCreate can fail on a form dictionary that has no Fields array, so the retry
            // runs after adding an empty one. If there is no AcroForm, or it already has Fields,
            // the retry fails the same way and its exception propagates.
            field = doc.FieldCreate(fieldName, Field.Type.e_signature);
        }
        catch
        {
            Obj acroForm = doc.GetAcroForm();
            if (acroForm != null && acroForm.FindObj("Fields") == null)
            {
                acroForm.PutArray("Fields");
            }

            field = doc.FieldCreate(fieldName, Field.Type.e_signature);
        }

        // Runs on both paths, and only once the field has been created.
        doc.SetSignatureFlags(needsNeedAppearances);
        return field;
    }

    public static void SetSignatureFlags(this PDFDoc doc, bool set)
    {
        using (Obj acroForm = doc.GetAcroForm())
        {
            if (acroForm != null)
            {
                // The number written is 3 when set is true and 1 otherwise, unless the stored
                // number is larger.
                int needAppearancesInteger = set ? 3 : 1;

                using (Obj currentNeedAppearances = acroForm.FindObj("SigFlags"))
                {
                    if (currentNeedAppearances is not null && currentNeedAppearances.IsNumber())
                    {
                        // An existing larger number is never lowered. With 2 already stored and
                        // set false, Max gives 2, which equals the stored value, so nothing is
                        // written. A non-numeric entry is always overwritten.
                        int currentValue = (int)currentNeedAppearances.GetNumber();
                        needAppearancesInteger = Math.Max(needAppearancesInteger, (int)currentNeedAppearances.GetNumber());

                        if (currentValue == needAppearancesInteger)
                        {
                            return;
                        }
                    }
                }
                acroForm.PutNumber("SigFlags", needAppearancesInteger);
            }
        }
    }

    /// <summary>
    /// Determines whether the given doc has a valid signature field whose dictionary holds a non-empty entry.
    /// </summary>
    public static bool HasSignatureFieldWithValue(this PDFDoc doc)
    {
        var fieldIter = doc.GetFieldIterator();
        while (fieldIter.HasNext())
        {
            var field = fieldIter.Current();
            // Find returns an iterator whose HasNext is true when the Kids key exists. The method
            // returns at the first valid signature field that carries Kids and looks no further.
            if (field.IsValid() && field.GetType().Equals(Field.Type.e_signature))
            {
                var kids = fieldIter.Current().GetSDFObj().Find("Kids");
                if (kids != null && kids.HasNext())
                    return true;
            }
            fieldIter.Next();
        }
        return false;
    }

    /// <summary>
    /// Reads the first existent <see cref="Page"/> of an <see cref="Annot"/>.
    /// </summary>
    /// <param name="doc">The <see cref="PDFDoc"/>.</param>
    /// <param name="annot">The <see cref="Annot"/>.</param>
    /// <returns>The found <see cref="Page"/> if it exists, <c>null</c> if it doesn't exist.</returns>
    public static Page GetAnnotationPage(this PDFDoc doc, Annot annot)
    {
        if (!annot.IsValid()) return null;
        Page page = annot.GetPage();

        // Assume that a page with index 0 is invalid
        if (page == null || (page.GetIndex() < 1))
        {
            // If the scan finds nothing, the original page is returned, which may be null or have
            // index 0.
            return GetPageFromDoc(doc, annot) ?? page;
        }
        return page;
    }


    /// <summary>
    /// Reads the first existent <see cref="Page"/> from an <see cref="Annot"/> from a <see cref="PDFDoc"/>.
    /// </summary>
    /// <param name="doc">The <see cref="PDFDoc"/>.</param>
    /// <param name="annot">The <see cref="Annot"/>.</param>
    /// <returns>The found <see cref="Page"/> if it exists, <c>null</c> if it doesn't exist.</returns>
    private static Page GetPageFromDoc(PDFDoc doc, Annot annot)
    {
        // Loop through all pages until the page holding the annotation is found.
        for (int i = 1; i <= doc.GetPageCount(); ++i)
        {
            Page currentPage = doc.GetPage(i);
            int numAnnotations = currentPage.GetNumAnnots();
            for (int j = 0; j < numAnnotations; ++j)
            {
                Annot currentPageAnnotation = currentPage.GetAnnot(j);
                // Matching is by the annotation's dictionary object. The scan may visit every
                // annotation on every page and stops at the first match.
                if (currentPageAnnotation.IsValid() && currentPageAnnotation.GetSDFObj() == annot.GetSDFObj())
                {
                    return currentPage;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Calls RefreshAppearance on all Form Fields of a <see cref="PDFDoc"/>.
    /// </summary>
    /// <param name="doc">The <see cref="PDFDoc"/>.</param>
    public static void RefreshAllFieldAppearances(this PDFDoc doc)
    {
        var fieldIter = doc.GetFieldIterator();

        while (fieldIter.HasNext())
        {
            var field = fieldIter.Current();

            // Invalid fields are skipped. The iterator advances on every path, so the loop always
            // ends.
            if (field.IsValid())
            {
                field.RefreshAppearance();
            }

            fieldIter.Next();
        }
    }

    internal static PDFDoc OpenPdfDocument(this ICollection<byte> pdfBytes, string openPassword)
    {
        // An empty collection is rejected with the same ArgumentNullException as null.
        if (pdfBytes == null || pdfBytes.Count <= 0) throw new ArgumentNullException(nameof(pdfBytes), "The PDF document must not be null or empty.");

        // The bytes are copied into a fresh array because PDFDoc takes a byte[] with a length, not
        // a collection.
        var doc = new PDFDoc(new List<byte>(pdfBytes).ToArray(), pdfBytes.Count);
        try
        {
            doc.InitPasswordSecurity(openPassword);
        }
        catch
        {
            // The document is disposed on failure, so a document that cannot be opened is not left
            // open. The exception is rethrown unchanged.
            doc.Dispose();
            throw;
        }

        return doc;
    }

    internal static void InitPasswordSecurity(this PDFDoc doc, string openPassword)
    {
        // A null password is tried as an empty string. A false result with no password given means
        // one is required; with a password given, it was wrong.
        if (!doc.InitStdSecurityHandler(openPassword ?? string.Empty))
        {
            if (string.IsNullOrEmpty(openPassword))
            {
                throw new PdfReadPasswordIsRequiredException();
            }

            throw new PdfReadPasswordIsInvalidException();
        }
    }

    internal static ColorPt ToColorPt(this System.Drawing.Color color)
    {
        // Channels scale from 0–255 to 0–1, so 128 becomes about 0.502. Alpha is dropped.
        return new ColorPt(color.R / 255.0, color.G / 255.0, color.B / 255.0);
    }

    internal static void ValidateSignPermissions(this PDFDoc doc, string fieldName, bool contains)
    {
        // With no changes allowed, signing is always rejected, whether or not the field exists.
        // With form filling and signing allowed, an existing field may be signed but a new one may
        // not be created. Other permission levels pass.
        DigitalSignatureField.DocumentPermissions permissionType = doc.GetDigitalSignaturePermissions();
        if (permissionType == DigitalSignatureField.DocumentPermissions.e_no_changes_allowed)
        {
            throw new ArgumentException($@"{nameof(SignatureField)} {fieldName} " +
                $@"{(contains ? "is present" : "cannot be created")} but the " +
                $@"document {nameof(permissionType)} does not allow signing."
            );
        }
        else if (permissionType == DigitalSignatureField.DocumentPermissions.e_formfilling_signing_allowed && !contains)
        {
            throw new ArgumentException($@"{nameof(SignatureField)} {fieldName} " +
                $@"cannot be created but the document {nameof(permissionType)} does not " +
                $@"allow creating new {nameof(SignatureField)}."
            );
        }
    }

    internal static PdfDocument.CertificationLevels GetCertificationLevel(this PDFDoc doc)
    {
        Obj permissions = doc.GetRoot().FindObj("Perms");
        // Follows Perms, DocMDP, Reference[0], TransformParams and P; a missing link anywhere
        // gives the default, 0. P is cast straight to the enum, so numbers with no named member
        // pass through unchanged.
        if (permissions?.FindObj("DocMDP")?.FindObj("Reference")?.GetAt(0)?.FindObj("TransformParams")?.FindObj("P") is { } pNumber)
        {
            return (PdfDocument.CertificationLevels)(int)pNumber.GetNumber();
        }
        return default;
    }

    internal static bool IsDocumentCertified(this PDFDoc doc)
    {
        // Unrestricted permissions count as not certified, whatever P holds.
        if (doc.GetDigitalSignaturePermissions() == DigitalSignatureField.DocumentPermissions.e_unrestricted)
            return false;
        return (int)doc.GetCertificationLevel() != 0;
    }

    internal static void ValidateFieldForSigning(this PDFDoc doc, string fieldName, string paramName)
    {
        var field = doc.GetField(fieldName);
        if (field is not null)
        {
            var parsedSignatureField = PdfSignatureReader.ParseSignatureField(doc, field, false);
            // A field of another type, a signature field that does not parse, and a signed one all
            // get the "already present and signed" message. The lock check is reached only for an
            // unsigned signature field.
            if (field.GetType() != Field.Type.e_signature ||
            (parsedSignatureField is null || parsedSignatureField.Signed))
            {
                throw new ArgumentException($@"{nameof(SignatureField)} ""{fieldName}"" is already present and signed!", paramName);
            }
            else if (field.IsLockedByDigitalSignature())
            {
                throw new ArgumentException($@"{nameof(SignatureField)} ""{fieldName}"" is already present and locked by a DocMDP Certification!", paramName);
            }
        }
        // Runs whether or not the field exists; a missing field is checked as one to be created.
        doc.ValidateSignPermissions(fieldName, field is not null);
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using pdftron;
using pdftron.Common;
using pdftron.Filters;
using pdftron.PDF;
using pdftron.SDF;
using quateza.Sdk.Certificate;
using quateza.Sdk.ImageProcessing.Licensing.Tools;
using quateza.Sdk.ImageProcessing.Utilities;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfSignature;
using quateza.Sdk.Pdf.PdfVerification;
using quateza.Sdk.Resource;
using quateza.Sdk.Utilities.Font;
using quateza.Sdk.Utilities.Types;
using ColorPt = pdftron.PDF.ColorPt;
using Font = System.Drawing.Font;
using PdfFont = pdftron.PDF.Font;
using Image = pdftron.PDF.Image;
using Point = pdftron.PDF.Point;

namespace quateza.Sdk.Pdf
{
   internal class PdfNetUtils
   {
      #region Fonts

      #region Constants

      /// <summary>
      /// Key of the id each file attachment annotation gets; the annotation name of ISO 32000-1, 12.5.2.
      /// </summary>
      internal const string AnnotAttachmentIdKey = PdfConstants.PdfNameName;

      /// <summary>
      /// The helvetica standard font.
      /// </summary>
      public const string StandardFontHelvetica = "builtin:helvetica";

      /// <summary>
      /// The courier standard font.
      /// </summary>
      public const string StandardFontCourier = "builtin:courier";

      /// <summary>
      /// The times standard font.
      /// </summary>
      public const string StandardFontTimes = "builtin:times";

      #endregion

      private static PdfFont.StandardType1Font GetBuiltinFontType(string fontName, bool bold, bool italic)
      {
         if (StandardFontHelvetica.Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
         {
            if (bold && italic)
            {
               return PdfFont.StandardType1Font.e_helvetica_bold_italic;
            }
            if (bold)
            {
               return PdfFont.StandardType1Font.e_helvetica_bold;
            }
            return italic ? PdfFont.StandardType1Font.e_helvetica_oblique : PdfFont.StandardType1Font.e_helvetica;
         }
         if (StandardFontTimes.Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
         {
            if (bold && italic)
            {
               return PdfFont.StandardType1Font.e_times_bold_italic;
            }
            if (bold)
            {
               return PdfFont.StandardType1Font.e_times_bold;
            }
            return italic ? PdfFont.StandardType1Font.e_times_italic : PdfFont.StandardType1Font.e_times_roman;
         }
         if (StandardFontCourier.Equals(fontName, StringComparison.InvariantCultureIgnoreCase))
         {
            if (bold && italic)
            {
               return PdfFont.StandardType1Font.e_courier_bold_italic;
            }
            if (bold)
            {
               return PdfFont.StandardType1Font.e_courier_bold;
            }
            return italic ? PdfFont.StandardType1Font.e_courier_oblique : PdfFont.StandardType1Font.e_courier;
         }
         return PdfFont.StandardType1Font.e_null;
      }

      #endregion

      public static DateTime? GetDateInUtc(Date date)
      {
         DateTime convertedDate;
         try
         {
            convertedDate = new DateTime(date.year, date.month, date.day, date.hour, date.minute, date.second, DateTimeKind.Utc);
         }
         catch (ArgumentOutOfRangeException)
         {
            return null;
         }
         if (date.UT == '+') // if there is an offset to UTC, we have to subtract it 
         {
            convertedDate = convertedDate.Subtract(new TimeSpan(0, date.UT_hour, date.UT_minutes, 0));
         }
         else if (date.UT == '-') // if there is an offset to the UTC, we have to add it  
         {
            convertedDate = convertedDate.Add(new TimeSpan(0, date.UT_hour, date.UT_minutes, 0));
         }
         return convertedDate;
      }

      /// <summary>
      /// Gets the font.
      /// </summary>
      /// <param name="document">The document.</param>
      /// <param name="fontName">Name of the font.</param>
      /// <param name="bold">if set to <c>true</c> when bold font is needed.</param>
      /// <param name="italic">if set to <c>true</c> when italic font is needed.</param>
      /// <param name="embed">if set to <c>true</c> to embed the font.</param>
      /// <param name="subset">if set to <c>true</c> a CID TrueType font is created, otherwise a simple TrueType font.</param>
      /// <param name="addFamilyNameToDescriptor">if set to <c>true</c> when the family name of the font should be added to the descriptor.</param>
      /// <returns>A pdfnet font.</returns>
      /// <exception cref="InvalidFontNameException"></exception>
      public static PdfFont GetFont(PDFDoc document, string fontName, bool bold, bool italic, bool embed, bool subset, bool addFamilyNameToDescriptor)
      {
         // try builtin
         var builtinFont = GetBuiltinFontType(fontName, bold, italic);
         if (builtinFont != PdfFont.StandardType1Font.e_null)
         {
            return PdfFont.Create(document, builtinFont, embed);
         }

         FontStyle style = FontStyle.Regular;
         if (bold)
         {
            style = italic ? FontStyle.Bold | FontStyle.Italic : FontStyle.Bold;
         }
         else
         {
            if (italic)
            {
               style = FontStyle.Italic;
            }
         }

         // find with detected style
         using (var font = new Font(fontName, 12 /*size does not matter for name and path */, style))
         {
            if (font.Name != fontName)
            {
               throw new InvalidFontNameException(fontName);
            }
            return subset ? CreateCidTrueTypeFont(document, font, embed, true, addFamilyNameToDescriptor) : CreateTrueTypeFont(document, font, embed, true, addFamilyNameToDescriptor);
         }
      }

      private static PdfFont CreateTrueTypeFont(PDFDoc document, Font font, bool embed, bool subset, bool addFamilyNameToDescriptor)
      {
         PdfFont pdfFont = PdfFont.CreateTrueTypeFont(document, font.GetPath(), embed, embed && subset);
         if (addFamilyNameToDescriptor)
         {
            AddFamilyNameToFontDescriptor(font, pdfFont);
         }
         return pdfFont;
      }

      /// <summary>
      /// Adds the family name to font descriptor if not already set
      /// </summary>
      /// <param name="font"></param>
      /// <param name="pdfFont"></param>
      private static void AddFamilyNameToFontDescriptor(Font font, PdfFont pdfFont)
      {
         if (!string.IsNullOrEmpty(font.FontFamily?.Name))
         {
            Obj descriptor = pdfFont.GetDescriptor();
            if (descriptor.FindObj("FontFamily") == null) // do not change the value if it is already set
            {
               descriptor.PutString("FontFamily", font.FontFamily.Name);
            }
         }
      }

      private static PdfFont CreateCidTrueTypeFont(PDFDoc document, Font font, bool embed, bool subset, bool addFamilyNameToDescriptor)
      {
         PdfFont pdfFont = PdfFont.CreateCIDTrueTypeFont(document, font.GetPath(), embed, embed && subset);
         if (addFamilyNameToDescriptor)
         {
            AddFamilyNameToFontDescriptor(font, pdfFont);
         }
         return pdfFont;
      }

      public static string FormatDateTimeForPdf(DateTime dateTime)
      {
         dateTime = dateTime.ToLocalTime();
         // the time zone part of the date string uses ' instead of ':' as separator
         string timeZoneOffsetString = dateTime.ToString("zzz", System.Globalization.DateTimeFormatInfo.InvariantInfo);
         string formattedDateString = dateTime.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo); // culture does not matter for these patterns

         var timeZoneOffsetString2 = timeZoneOffsetString.Replace(':', '\'');
         string formattedDateTimeString = formattedDateString + timeZoneOffsetString2 + "'";

         return formattedDateTimeString;
      }

      public static void AddCreationAndModifiedDate(Obj obj, DateTime? date)
      {
         if (date.HasValue && (obj != null))
         {
            var dateString = FormatDateTimeForPdf(date.Value);
            obj.PutString("CreationDate", dateString);
            obj.PutString("ModDate", dateString);
         }
      }

      public static byte[] ReadFully(Stream input)
      {
         byte[] buffer = new byte[16 * 1024];
         using (var ms = new MemoryStream())
         {
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
               ms.Write(buffer, 0, read);
            }
            return ms.ToArray();
         }
      }

      public static ColorSpace GetRgbColorSpace(PDFDoc document)
      {
         using (var profile = SdkResources.Get("sRGB_v4_ICC_preference.icc"))
         {
            return ColorSpace.CreateICCFromBuffer(document, ReadFully(profile));
         }
      }

      public static Bitmap GetAppearanceImageFromSignature(PDFDoc document, Annot annotation)
      {
         var page = document.PageCreate();
         page.AnnotPushBack(annotation);
         using (var rect = annotation.GetRect())
         {
            page.SetMediaBox(rect);
         }
         using (var pdfDraw = new PDFDraw())
         {
            pdfDraw.SetDPI(300);
            var signatureAppearanceFromAcroForm = pdfDraw.GetBitmap(page);
            return signatureAppearanceFromAcroForm;
         }
      }

      private static byte[] ConvertIndexedImageToPng(byte[] imageBytes)
      {
         using (MemoryStream stream = new MemoryStream(imageBytes))
         {
            using (Bitmap bitmap = new Bitmap(stream))
            {
               if (bitmap.PixelFormat == PixelFormat.Format8bppIndexed
                   || bitmap.PixelFormat == PixelFormat.Format4bppIndexed
                   || bitmap.PixelFormat == PixelFormat.Format1bppIndexed)
               {
                  using (MemoryStream ms = new MemoryStream())
                  {
                     bitmap.Save(ms, ImageFormat.Png);
                     return ms.ToArray();
                  }
               }
               return imageBytes;
            }
         }
      }

      #region Image Helpers

      public static Obj CreateImageAppearance(PDFDoc document, Page.Rotate rotation, byte[] imageBytes, bool filterAllWhite, bool removeBorder, double width, double height,
         DirectoryInfo tempDir, double translateX = 0, double translateY = 0, double scaleX = 1, double scaleY = 1)
      {
         imageBytes = ConvertIndexedImageToPng(imageBytes);

         using (var memoryStream = new MemoryStream(imageBytes))
         {
            using (var bitmap = new Bitmap(memoryStream))
            {
               if (!SdkLicense.IsLicensed(LicensedComponent.Bitmap))
               {
                  UnlicensedWatermarkRenderer.RenderUnlicensedText(bitmap, Color.Red);
               }

               using (var builder = new ElementBuilder())
               {
                  using (var writer = new ElementWriter())
                  {
                     writer.Begin(document);

                     using (var baseTransformation = new Matrix2D(width, 0, 0, height, translateX, translateY))
                     {
                        Matrix2D transformation = baseTransformation;
                        try
                        {
                           transformation = baseTransformation.Scale(scaleX, scaleY);

                           switch (rotation)
                           {
                              case Page.Rotate.e_90:
                                 transformation = transformation.Translate(width * scaleX, 0);
                                 transformation = transformation * Matrix2D.RotationMatrix(-1.57079632675);
                                 break;
                              case Page.Rotate.e_180:
                                 transformation = transformation.Translate(width * scaleX, height * scaleY);
                                 transformation = transformation * Matrix2D.RotationMatrix(-3.1415926535);
                                 break;
                              case Page.Rotate.e_270:
                                 transformation = transformation.Translate(0, height * scaleY);
                                 transformation = transformation * Matrix2D.RotationMatrix(-4.71238898025);
                                 break;
                              case Page.Rotate.e_0:
                                 break;
                              default:
                                 throw new ArgumentOutOfRangeException("rotation");
                           }

                           using (Image image = BitmapToImage(document, bitmap, filterAllWhite, removeBorder, tempDir))
                           {
                              Element imageElement = builder.CreateImage(image, transformation);
                              writer.WriteElement(imageElement);
                           }
                        }
                        finally
                        {
                           transformation?.Dispose();
                        }
                     }

                     Obj obj = writer.End();
                     obj.PutRect("BBox", 0, 0, width, height);
                     obj.PutName("Subtype", "Form");
                     return obj;
                  }
               }
            }
         }
      }

      public static Obj CreateInvisibleImageAppearance(PDFDoc document)
      {
         using (var writer = new ElementWriter())
         {
            writer.Begin(document);
            Obj obj = writer.End();
            obj.PutRect("BBox", 0, 0, 0, 0);
            obj.PutName("Subtype", "Form");
            return obj;
         }
      }

      /// <summary>
      /// Converts a System.Drawing.Bitmap to a pdftron.Image. If white is not filtered and the document is not PdfA version 1, a SMask is added. Otherwise, it is converted using an ICC based RGB colour space and a declared Matte colour.
      /// </summary>
      /// <param name="doc">The document.</param>
      /// <param name="bitmap">The bitmap.</param>
      /// <param name="filterWhite">Defines if white should to be filtered.</param>
      /// <param name="removeBorder">if set to <c>true</c> [remove the border of the image, use carefully !].</param>
      /// <returns></returns>
      internal static Image BitmapToImage(PDFDoc doc, Bitmap bitmap, bool filterWhite, bool removeBorder, DirectoryInfo tmpDir)
      {
         Image resultImage;

         if (!filterWhite)
         {
            Obj decodeObj2;
            using (var set = new ObjSet())
            {
               decodeObj2 = set.CreateArray();
               if (removeBorder)
               {
                  decodeObj2.PushBackName("Decode");
                  decodeObj2.PushBackName("DeviceRGB");
                  decodeObj2.PushBackNumber(9);
               }
               else
               {
                  decodeObj2.PushBackName("Decode");
                  decodeObj2.PushBackName("DeviceGray");
                  decodeObj2.PushBackNumber(90);
               }

               Image decodeImage2 = Image.Create(doc.GetSDFDoc(),
                  BitmapExtensions.ToByteArray(bitmap),
                  decodeObj2);

               resultImage = decodeImage2;
            }
            return resultImage;
         }

         bool convertedFromArgb = false;
         byte[] bytes;
         var background = Color.White;
         if (PdfAUtils.GetPdfAVersion(doc) == PdfAUtils.PdfAVersions.Version1)
         {
            using (var ms = new MemoryStream())
            {
               using (var srcBitmap = AddBitmapBorder(bitmap, background))
               {
                  srcBitmap.Save(ms, ImageFormat.Png);
               }
               bytes = ms.ToArray();
            }
            convertedFromArgb = true;
         }
         else
         {
            bytes = BitmapExtensions.ToByteArray(bitmap);
         }

         using (var set = new ObjSet())
         {
            Obj decodeObj = set.CreateArray();
            decodeObj.PushBackName("Decode");
            decodeObj.PushBackName("DeviceRGB");
            decodeObj.PushBackNumber(9);

            using (var dummyPdfDoc = new PDFDoc())
            {
               using (var image = Image.Create(dummyPdfDoc.GetSDFDoc(), bytes, decodeObj))
               {
                  using (var reader = new FilterReader(image.GetSDFObj().GetRawStream(true)))
                  {
                     using (var cS = GetRgbColorSpace(doc))
                     {
                        var decodeImage = Image.Create(doc, reader, image.GetImageWidth(),
                           image.GetImageHeight(), image.GetBitsPerComponent(), cS,
                           Image.InputFilter.e_flate);
                        if (convertedFromArgb)
                        {
                           Obj matteObj = decodeImage.GetSDFObj().PutArray("Matte");
                        int factor = 20;
                        matteObj.PushBackNumber(background.R - factor);
                        matteObj.PushBackNumber(background.R);
                        matteObj.PushBackNumber(background.G - factor);
                        matteObj.PushBackNumber(background.G);
                        matteObj.PushBackNumber(background.B - factor);
                        matteObj.PushBackNumber(background.B);
                     }
                     else
                        {
                           Obj skipObj = image.GetSoftMask();
                           if (skipObj != null)
                           {
                              skipObj = doc.GetSDFDoc().ImportObj(skipObj, true);
                              using (var skipImage = new Image(skipObj))
                              {
                                 decodeImage.SetSoftMask(skipImage);
                              }
                           }
                        }

                        resultImage = decodeImage;
                     }
                  }
               }
            }
         }

         return resultImage;
      }

      internal static byte[] GetDecodedStream(Obj obj)
      {
         using (MemoryStream memoryStream = new MemoryStream())
         {
            using (var filter = obj.GetDecodedStream())
            {
               using (FilterReader filterReader = new FilterReader(filter))
               {
                  byte[] buf = new byte[1024];
                  int bytesRead;
                  while ((bytesRead = filterReader.Read(buf)) != 0)
                  {
                     memoryStream.Write(buf, 0, bytesRead);
                  }
               }
            }
            memoryStream.Position = 0;
            return memoryStream.ToArray();
         }
      }

      public static void SetAppearance(PDFDoc document, Page page, Annot annot,
         Stream annotAppearance, Annot.AnnotationState annotStatus, string annotAppearanceState,
         int width, int height)
      {
         byte[] annotAppearanceByteArray = ReadFully(annotAppearance);
         using (var flateEncode = new FlateEncode(null))
         {
            annot.SetAppearance(
               document.CreateIndirectStream(annotAppearanceByteArray, flateEncode),
               annotStatus, annotAppearanceState);
         }
         Obj normalObj = annot.GetAppearance(annotStatus, annotAppearanceState);
         normalObj.PutRect("BBox", 0, 0, width, height);
         var matrix = new Matrix2D(1, 0, 0, 1, 0, 0);
         try
         {
            UpdateRotationMatrix(page, ref matrix);
            normalObj.PutMatrix("Matrix", matrix);
         }
         finally
         {
            matrix.Dispose();
         }
         normalObj.PutNumber("FormType", 1);
         normalObj.PutName("BM", "Multiply");
         normalObj.PutName("Subtype", "Form");
      }

      /// <summary>
      /// Gets a byte array from the xmp metadata
      /// </summary>
      /// <param name="document"></param>
      /// <returns>null if the document has no xmp metadata</returns>
      internal static byte[] GetXmpMetaData(PDFDoc document)
      {
         using (Obj metadataObj = document.GetRoot().FindObj("Metadata"))
         {
            if (metadataObj != null)
            {
               using (var memoryStream = new MemoryStream())
               {
                  using (var filter = metadataObj.GetDecodedStream())
                  {
                     using (var filterReader = new FilterReader(filter))
                     {
                        byte[] buf = new byte[1024];
                        int bytesRead;
                        while ((bytesRead = filterReader.Read(buf)) != 0)
                        {
                           memoryStream.Write(buf, 0, bytesRead);
                        }
                     }
                  }

                  return memoryStream.ToArray();
               }
            }
         }
         return null;
      }

      private static Bitmap AddBitmapBorder(Bitmap srcBitmap, Color backgroundColor)
      {
         Bitmap result = new Bitmap(srcBitmap.Width * 2, srcBitmap.Height * 2);
         using (Graphics graphics = Graphics.FromImage(result))
         {
            using (SolidBrush solidBrush = new SolidBrush(backgroundColor))
            {
               graphics.FillRectangle(solidBrush, 0, 0, result.Width, result.Height);
               graphics.DrawImage(srcBitmap, 0, 0, result.Width, result.Height);
            }
         }
         return result;
      }

      #endregion

      # region Rectangle Helpers

      public static Rect GetUnrotatedBboxRect(Rect rect, Page page)
      {
         Rect result;
         double pageWidth = page.GetPageWidth();
         double pageHeight = page.GetPageHeight();
         rect.Normalize();
         Page.Rotate rotation = page.GetRotation();
         switch (rotation)
         {
            case Page.Rotate.e_0:
               result = new Rect(rect.x1, rect.y1, rect.x2, rect.y2);
               break;
            case Page.Rotate.e_90:
               result = new Rect(Math.Min(rect.y1, rect.y2),
                  pageHeight - Math.Max(rect.x1, rect.x2),
                  Math.Max(rect.y1, rect.y2),
                  pageHeight - Math.Min(rect.x1, rect.x2));
               break;
            case Page.Rotate.e_180:
               result = new Rect(pageWidth - Math.Max(rect.x1, rect.x2),
                  pageHeight - Math.Max(rect.y1, rect.y2),
                  pageWidth - Math.Min(rect.x1, rect.x2),
                  pageHeight - Math.Min(rect.y1, rect.y2));
               break;
            case Page.Rotate.e_270:
               result = new Rect(pageWidth - Math.Max(rect.y1, rect.y2), Math.Min(rect.x1, rect.x2),
                  pageWidth - Math.Min(rect.y1, rect.y2), Math.Max(rect.x1, rect.x2));
               break;
            default:
               throw new ApplicationException(string.Format("Unexpected rotation {0}.", rotation));
         }
         ResetPositionAccordingToCropBox(page, ref result);
         return result;
      }

      public static Rect GetRotationRect(Page page, Rect unrotatedRect)
      {
         double pageWidth = page.GetPageWidth();
         double pageHeight = page.GetPageHeight();
         Rect rect;
         switch (page.GetRotation())
         {
            case Page.Rotate.e_270:
               rect = new Rect(unrotatedRect.y1, pageWidth - unrotatedRect.x2, unrotatedRect.y2, pageWidth - unrotatedRect.x1);
               break;
            case Page.Rotate.e_180:
               rect = new Rect(pageWidth - unrotatedRect.x2, pageHeight - unrotatedRect.y2,
                  pageWidth - unrotatedRect.x1, pageHeight - unrotatedRect.y1);
               break;
            case Page.Rotate.e_90:
               rect = new Rect(
                  pageHeight - unrotatedRect.y2,
                  unrotatedRect.x1,
                  pageHeight - unrotatedRect.y1,
                  unrotatedRect.x2);
               break;
            case Page.Rotate.e_0:
               rect = new Rect(unrotatedRect.x1, unrotatedRect.y1, unrotatedRect.x2, unrotatedRect.y2);
               break;
            default:
               throw new ArgumentOutOfRangeException();
         }
         SetPositionAccordingToCropBox(page, ref rect);
         return rect;
      }

      public static void SetPositionAccordingToCropBox(Page page, ref Rect rect)
      {
         Rect cropBox = page.GetCropBox();
         rect.x1 += cropBox.x1;
         rect.x2 += cropBox.x1;
         rect.y1 += cropBox.y1;
         rect.y2 += cropBox.y1;
      }

      public static void ResetPositionAccordingToCropBox(Page page, ref Rect rect)
      {
         Rect cropBox = page.GetCropBox();
         rect.x1 -= cropBox.x1;
         rect.x2 -= cropBox.x1;
         rect.y1 -= cropBox.y1;
         rect.y2 -= cropBox.y1;
      }

      public static void SetPositionAccordingToCropBox(Page page, ref Point point)
      {
         Rect cropBox = page.GetCropBox();
         point.x += cropBox.x1;
         point.y += cropBox.y1;
      }

      public static Point GetRotationPoint(Page page, PointD unrotatedPoint)
      {
         double pageWidth = page.GetPageWidth();
         double pageHeight = page.GetPageHeight();
         Point point;
         switch (page.GetRotation())
         {
            case Page.Rotate.e_270:
               point = new Point(unrotatedPoint.Y, pageWidth - unrotatedPoint.X);
               break;
            case Page.Rotate.e_180:
               point = new Point(pageWidth - unrotatedPoint.X, pageHeight - unrotatedPoint.Y);
               break;
            case Page.Rotate.e_90:
               point = new Point(pageHeight - unrotatedPoint.Y, unrotatedPoint.X);
               break;
            case Page.Rotate.e_0:
               point = new Point(unrotatedPoint.X, unrotatedPoint.Y);
               break;
            default:
               throw new ArgumentOutOfRangeException();
         }
         SetPositionAccordingToCropBox(page, ref point);
         return point;
      }

      public static void UpdateRotationMatrix(Page page, ref Matrix2D matrix)
      {
         switch (page.GetRotation())
         {
            case Page.Rotate.e_90:
               matrix = matrix * Matrix2D.RotationMatrix(-1.57079632675);
               return;
            case Page.Rotate.e_180:
               matrix = matrix * Matrix2D.RotationMatrix(-3.1415926535);
               return;
            case Page.Rotate.e_270:
               matrix = matrix * Matrix2D.RotationMatrix(-4.71238898025);
               return;
            case Page.Rotate.e_0:
               break;
            default:
               return;
         }
      }
      
      #endregion

      #region Signature Fields

      public static Field CreateSigField(PDFDoc document, string fieldName, bool signatureVerificationEnabled)
      {
         // a) Create most basic form
         Field field;
         try
         {
            field = document.FieldCreate(fieldName, Field.Type.e_signature);
         }
         catch
         {
            Obj acroForm = document.GetAcroForm();
            if (acroForm != null)
            {
               if (acroForm.FindObj("Fields") == null)
               {
                  acroForm.PutArray("Fields"); // actrobat create always an array
               }
            }
            field = document.FieldCreate(fieldName, Field.Type.e_signature);
         }
         SetSigFlags(document, signatureVerificationEnabled);
         return field;
      }

      /// <summary>
      /// Ensures that when there are any signature fields in the document, the value of AcroForm/SigFlags is set to 3
      /// This tells Adobe Reader to show signature fields as signed, even when there is no corresponding widget.
      /// Otherwise, adobe will recognize signature fields as unsigned when the field has no widget annotation
      /// coupled with it. (Adobe reader v9, v10 does this. Foxit does not, but shows it nonetheless as signed, also
      /// when there is no corresponding annotation.)
      ///
      /// we want to ensure that SigFlags is set, even if a document did contain signatures with SigFlags single-file
      /// (2), if we would set it to 1, the others would now shows as unsigned.
      /// </summary>
      /// <param name="document">The document</param>
      /// <param name="signatureVerificationEnabled">If true adjust value for newer verification framework (single-file documents support).</param>
      public static void SetSigFlags(PDFDoc document, bool signatureVerificationEnabled)
      {
         int signatureFlagsValue = signatureVerificationEnabled ? 3 : 1;

         using (Obj catalog = document.GetAcroForm())
         {
            if (catalog != null)
            {
               using (Obj sigFlags = catalog.FindObj("SigFlags"))
               {
                  if (sigFlags != null)
                  {
                     if (sigFlags.IsNumber())
                     {
                        int currentFlags = (int)sigFlags.GetNumber();
                        signatureFlagsValue = Math.Max(signatureFlagsValue, (int)sigFlags.GetNumber());
                        if (currentFlags == signatureFlagsValue)
                        {
                           return; // do not edit flags
                        }
                     }
                  }
               }
               catalog.PutNumber("SigFlags", signatureFlagsValue);
            }
         }
      }

      public static bool IsSignedWithAdobe(PDFDoc document)
      {
         var fieldIterator = document.GetFieldIterator();
         while (fieldIterator.HasNext())
         {
            var field = fieldIterator.Current();
            if (field.IsValid())
            {
               var fieldType = field.GetType();
               if (fieldType.Equals(Field.Type.e_signature))
               {
                  var digitalSignatureField = new DigitalSignatureField(field);
                  var isSignedWithAdobe = digitalSignatureField.HasCryptographicSignature();
                  if (isSignedWithAdobe)
                  {
                     return true;
                  }
               }
            }
            fieldIterator.Next();
         }
         return false;
      }

      #endregion Signature Fields

      public static Page FindPageForAnnot(PDFDoc pdfDocument, Annot annot)
      {
         if (!annot.IsValid())
         {
            return null;
         }
         var page = annot.GetPage();
         if (page != null)
         {
            return page.GetIndex() < 1 ? GetPageForAnnotAlt(pdfDocument, annot) ?? page : page;
         }

         // usually the annotation is valid but it does not have a valid page -> adobe does show those annotations :/
         return GetPageForAnnotAlt(pdfDocument, annot);
      }

      private static Page GetPageForAnnotAlt(PDFDoc pdfDocument, Annot annot)
      {
         // search the whole pdf for the corresponding annotation
         for (int pageNo = 1; pageNo <= pdfDocument.GetPageCount(); pageNo++)
         {
            var page = pdfDocument.GetPage(pageNo);
            var annotationCount = page.GetNumAnnots();
            for (int i = 0; i < annotationCount; i++)
            {
               Annot pageAnnot = page.GetAnnot(i);
               if (pageAnnot.IsValid())
               {
                  if (pageAnnot.GetSDFObj() == annot.GetSDFObj())
                  {
                     return page;
                  }
               }
            }
         }
         return null;
      }

      public static void RefreshValidFieldAppearances(PDFDoc document)
      {
         var fieldIterator = document.GetFieldIterator();
         while (fieldIterator.HasNext())
         {
            var field = fieldIterator.Current();
            if (field.IsValid())
            {
               field.RefreshAppearance();
            }
            fieldIterator.Next();
         }
      }

      internal static PDFDoc CreatePdfDoc(ICollection<byte> document, string readPassword)
      {
         if (document == null || document.Count <= 0)
         {
            throw new ArgumentNullException("document", "The document must not be null or empty.");
         }
         var pdfDocument = new PDFDoc(new List<byte>(document).ToArray(), document.Count);
         try
         {
            ApplyReadPassword(pdfDocument, readPassword);
            return pdfDocument;
         }
         catch
         {
            pdfDocument.Dispose();
            throw; // let the outer exception handler handle this exception
         }
      }

      internal static void ApplyReadPassword(PDFDoc pdfDocument, string readPassword)
      {
         if (!pdfDocument.InitStdSecurityHandler(readPassword ?? String.Empty))
         {
            if (String.IsNullOrEmpty(readPassword))
            {
               throw new PdfReadPasswordIsRequiredException();
            }
            throw new PdfReadPasswordIsInvalidException();
         }
      }

      internal static ColorPt ToColorPt(Color color)
      {
         return new ColorPt(color.R / 255.0, color.G / 255.0, color.B / 255.0);
      }

      #region Validation related

      /// <summary>
      /// Checks the document permissions for signing the pdf document. Eager evaluated, throws exception immediately.
      /// </summary>
      /// <param name="doc">The document.</param>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="fieldAlreadyExists">if set to <c>true</c> if the field already exists.</param>
      /// <param name="ignoreLockedDocument">if set to <c>true</c> the locked document check is skipped.</param>
      internal static void CheckDocumentPermissionsForAddingSignatureField(PDFDoc doc, string fieldName, bool fieldAlreadyExists, bool ignoreLockedDocument)
      {
         DigitalSignatureField.DocumentPermissions dsPerms = doc.GetDigitalSignaturePermissions();

         // check per policy to not new add fields
         if (dsPerms == DigitalSignatureField.DocumentPermissions.e_no_changes_allowed)
         {
            throw new ArgumentException("Add or change signature field " + fieldName + ". FieldTransform permissions="
                                        + (fieldAlreadyExists ? "only sign" : "add and sign") + ". No changes are allowed.");
         }
         if ((dsPerms == DigitalSignatureField.DocumentPermissions.e_formfilling_signing_allowed))
         {
            if (!fieldAlreadyExists)
            {
               throw new ArgumentException("Add or change signature field " + fieldName + " with only sign perm=adding ether disabled");
            }
         }

         if (!ignoreLockedDocument)
         {
            // check per field lock point of view
            var fieldIterator = doc.GetFieldIterator();
            while (fieldIterator.HasNext())
            {
               var field = fieldIterator.Current();
               if (field.IsValid())
               {
                  var fieldType = field.GetType();
                  if (fieldType.Equals(Field.Type.e_signature))
                  {
                     var digitalSignatureField = new DigitalSignatureField(field);
                     var isSignedWithAdobe = digitalSignatureField.HasCryptographicSignature();
                     if (isSignedWithAdobe)
                     {
                        var signatureLock = PdfSignatureLock.FromExistingField(field.GetSDFObj());
                        if (signatureLock != null)
                        {
                           switch (signatureLock.LockAction)
                           {
                              case PdfSignatureLock.LockActions.All:
                                 throw new LockedDocumentException("Add or change signature field " + fieldName +
                                                                   ". FieldTransform permissions="
                                                                   + (fieldAlreadyExists ? "only sign" : "add and sign") +
                                                                   ". While signed " + field.GetName() + " exists.");
                              case PdfSignatureLock.LockActions.Include:
                                 if (!string.IsNullOrWhiteSpace(fieldName))
                                 {
                                    if (signatureLock.Fields.Any(f => fieldName.Equals(f, StringComparison.InvariantCultureIgnoreCase)))
                                    {
                                       throw new LockedDocumentException("Add or change signature field " + fieldName +
                                                                         ". FieldTransform permissions="
                                                                         + (fieldAlreadyExists ? "only sign" : "add and sign") +
                                                                         ". While signed " + field.GetName() + " exists.");
                                    }
                                 }
                                 break;
                              case PdfSignatureLock.LockActions.Exclude:
                                 if (string.IsNullOrWhiteSpace(fieldName) || !signatureLock.Fields.Any(f => fieldName.Equals(f, StringComparison.InvariantCultureIgnoreCase)))
                                 {
                                    throw new LockedDocumentException("Add or change signature field " + fieldName +
                                                                      ". FieldTransform permissions="
                                                                      + (fieldAlreadyExists ? "only sign" : "add and sign") +
                                                                      ". While signed " + field.GetName() + " exists.");
                                 }
                                 break;
                           }
                        }
                     }
                  }
               }
               fieldIterator.Next();
            }
         }
      }

      internal static PdfDocument.CertificationLevels GetCertificationLevel(PDFDoc document)
      {
         var pdfP = document.GetRoot().FindObj("Perms")?.FindObj("DocMDP")?.FindObj("Reference")?.GetAt(0)?.FindObj("TransformParams")?.FindObj("P")?.GetNumber();
         return (PdfDocument.CertificationLevels)(pdfP ?? 0);
      }

      /// <summary>
      ///  Checks the document if it is certified
      /// </summary>
      /// <param name="document"></param>
      /// <returns></returns>
      internal static bool IsCertified(PDFDoc document)
      {
         if (document.GetDigitalSignaturePermissions() != DigitalSignatureField.DocumentPermissions.e_unrestricted)
         {
            return GetCertificationLevel(document) != 0;
         }
         return false;
      }

      // now here the field names Get verified
      internal static void CheckPreExistingSignatureFieldName(PDFDoc doc, string fieldName, string fieldNameArg, bool ignoreLockedDoc)
      {
         Field existingField = null;
         if (!string.IsNullOrWhiteSpace(fieldName))
         {
            existingField = doc.GetField(fieldName);
            if (existingField != null)
            {
               ParsedSignatureField parsedField = PdfVerifier.ParseSignatureField(doc, existingField, false);
               if (existingField.GetType() != Field.Type.e_signature
                   || parsedField == null || parsedField.Signed)
               {
                  throw new ArgumentException("The provided signature field name " + fieldName +
                                              " already exists in the document and is taken by a non-signature field or a signature was already performed " +
                                              "refusing to create now this new signature", fieldNameArg);
               }
               if (existingField.IsLockedByDigitalSignature()) // just a small additional check
               {
                  throw new LockedDocumentException("Add or change signature field " + fieldName + " while such a signature already exists.");
               }
            }
         }
         CheckDocumentPermissionsForAddingSignatureField(doc, fieldName, existingField != null, ignoreLockedDoc);
      }

      #endregion
   }
}

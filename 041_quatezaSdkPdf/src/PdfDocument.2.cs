using pdftron;
using pdftron.Common;
using pdftron.FDF;
using pdftron.PDF;
using pdftron.PDF.Annots;
using pdftron.PDF.PDFA;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.ImageProcessing.Licensing.Tools;
using quateza.Sdk.Pdf.Exceptions;
using quateza.Sdk.Pdf.PdfAnnotation;
using quateza.Sdk.Pdf.PdfAttachment;
using quateza.Sdk.Pdf.PdfForms;
using quateza.Sdk.Pdf.PdfNavigation;
using quateza.Sdk.Pdf.PdfParser;
using quateza.Sdk.Pdf.PdfSignature.Pades;
using quateza.Sdk.Pdf.PdfVerification;
using quateza.Sdk.Pdf.PdfWatermark;
using quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf
{
	/// <summary>
	/// Wrapper for thirdparty components that act on PdfDocuments
	/// </summary>
	public sealed class PdfDocument : IDisposable
	{
		#region Constructor, Destructor

		#region Properties

		/// <summary>
		/// Property that determines, if the pdf should be saved in incremental mode (true) or not (false)
		/// </summary>
		public bool UseIncrementalSave
		{
			get { return this.useIncrementalSave; }
		}

		/// <summary>
		/// Determines if the PDF document is PDF-A compliant
		/// </summary>
		public bool PdfACompliant
		{
			get { return this.pdfACompliant; }
		}

		#endregion

		#region Member variables

		private readonly pdftron.PDF.PDFDoc pdfDoc;
		private readonly bool useIncrementalSave;
		private readonly bool pdfACompliant;

		#endregion

		#region Enumerations

		/// <summary>
		/// Enumeration that represents PDF saving options
		/// </summary>
		public enum PdfSaveMode
		{
			/// <summary>
			/// Non incremental saving, enables potential optimization
			/// </summary>
			Linearized = 0,

			/// <summary>
			/// Incremental saving, preserving ensures Adobe compatibility
			/// </summary>
			Incremental,

			/// <summary>
			/// Autodetect, incremental saving if the document is already signed
			/// </summary>
			AutoDetect
		}

		/// <summary>
		/// Enumeration that represents PDF/A save options.
		/// </summary>
		public enum PdfASaveMode
		{
			/// <summary>
			/// PDF/A save.
			/// </summary>
			PdfA = 0,

			/// <summary>
			/// Regular save.
			/// </summary>
			NonPdfA,

			/// <summary>
			/// Autodetect PDF/A
			/// </summary>
			AutoDetect
		}

		#region Certification

		/// <summary>
		/// Enumeration that represents all certification configurations a PDF document can have
		/// </summary>
		public enum CertificationLevels
		{
			/// <summary>
			/// Represents a PDF document that has no certification applied
			/// </summary>
			Unrestricted = 0,

			/// <summary>
			/// Represents a PDF document certification level 1, no changes allowed
			/// </summary>
			NoChangesAllowed = 1,

			/// <summary>
			/// Represents a PDF document certification level 2, only form fields and signatures allowed
			/// </summary>
			FormFillingAndSigningAllowed = 2,

			/// <summary>
			/// Represents a PDF document certification level 3, all changes except creating new pages allowed
			/// </summary>
			AnnotationsFormFillingAndSigningAllowed = 3
		}

		#endregion

		/// <summary>
		/// Represents all different PAdES levels a signature can have
		/// </summary>
		public enum PadesLevels
		{
			/// <summary>
			/// No PAdES level detected or possible
			/// </summary>
			None = 0,

			/// <summary>
			/// Document timestamp detected
			/// </summary>
			LTA_Enabled = 1,

			/// <summary>
			/// PAdES-B Level
			/// </summary>
			PAdES_BASELINE_B = 2,

			/// <summary>
			/// PAdES-T Level
			/// </summary>
			PAdES_BASELINE_T = 3,

			/// <summary>
			/// PAdES-LT Level
			/// </summary>
			PAdES_BASELINE_LT = 4,

			/// <summary>
			/// PAdES-LTA Level
			/// </summary>
			PAdES_BASELINE_LTA = 5
		}

		#endregion

		static PdfDocument()
		{
			// Runs once before the first use of the type, so the engine is initialized before any
			// document is opened.
			ThirdPartyLicenses.InitPdfNet();

			SdkLogging.Log("Loaded assembly " +
						   Assembly.GetAssembly(typeof(PDFNet)).FullName, null);
			PDFNet.SetTempPath(@"%temp%");
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pdfDocumentRawBytes">pdf document raw bytes</param>
		/// <param name="pdfDocumentReadPassword">pdf document read password</param>
		/// <param name="pdfSaveMode">pdf save mode to use (see PdfDocument.PdfSaveMode)</param>
		/// <param name="pdfACompliant">pdfa compliance to use (see PdfDocument.PdfASaveMode)</param>
		public PdfDocument(byte[] pdfDocumentRawBytes, string pdfDocumentReadPassword,
			PdfSaveMode pdfSaveMode, PdfASaveMode pdfACompliant)
		{
			// An empty array is rejected with the same exception as null.
			if (pdfDocumentRawBytes == null || pdfDocumentRawBytes.Length == 0)
				throw new System.ArgumentNullException("pdfDocumentRawBytes");

			pdfDoc = PdfUtilities.OpenPdfDocument(pdfDocumentRawBytes, pdfDocumentReadPassword);

			switch (pdfSaveMode)
			{
				case PdfSaveMode.Linearized:
					this.useIncrementalSave = false;
					break;
				case PdfSaveMode.Incremental:
					this.useIncrementalSave = true;
					break;
				case PdfSaveMode.AutoDetect:
					// AutoDetect inspects the document that is already open, so pdfDoc must be
					// assigned before this switch.
					this.useIncrementalSave = this.IsSignedWithAdobe();
					break;
				default:
					throw new System.ArgumentException("Invalid Pdf Save Mode!");
			}

			switch (pdfACompliant)
			{
				case PdfASaveMode.PdfA:
					this.pdfACompliant = true;
					break;
				case PdfASaveMode.NonPdfA:
					this.pdfACompliant = false;
					break;
				case PdfASaveMode.AutoDetect:
					// Any PDF/A level other than 0 marks the document as PDF/A for later saves,
					// annotations and widget styling.
					this.pdfACompliant = PdfUtilities.GetPdfALevel(pdfDoc) != 0;
					break;
				default:
					throw new System.ArgumentException("Invalid Pdf Save Mode!");
			}
		}

		/// <summary>
		/// Uninitializes all resources
		/// </summary>
		public void Dispose()
		{
			// Close is called before Dispose on the same engine document.
			this.pdfDoc?.Close();
			this.pdfDoc?.Dispose();
		}

		private static void addFontSubst(string fontName, string fontPath)
		{
			// A missing font file is logged and skipped instead of raising an error.
			if (System.IO.File.Exists(fontPath))
			{
				PDFNet.AddFontSubst(fontName, fontPath);
			}
			else
			{
				SdkLogging.Log("unable to add fontSubst - fonty:" + fontPath +
							   " not found!!", null);
			}
		}

		#endregion

		#region Fonts

		/// <summary>
		/// Gets the various Font names used on a PDF document.
		/// </summary>
		/// <param name="embeddedOnly">If true, only return the embedded Fonts. Otherwise, all Fonts will be returned.</param>
		/// <returns>An IEnumerable containing the Font names.</returns>
		public IEnumerable<string> GetFontList(bool embeddedOnly)
		{
			var fontList = new List<string>();

			using (var sDoc = this.pdfDoc.GetSDFDoc())
			{
				for (var i = 0; i < sDoc.XRefSize(); ++i)
				{
					using (var objItem = sDoc.GetObj(i))
					{
						// Every object in the cross-reference table is examined, so fonts that no
						// page uses are listed as well. Free entries and objects that are neither
						// dictionaries nor streams are skipped.
						if (!objItem.IsFree() && (objItem.IsDict() || objItem.IsStream()))
						{
							using (var objTypeItem = objItem.FindObj("Type"))
							{
								if (objTypeItem == null || !objTypeItem.IsName() || !"Font".Equals(objTypeItem.GetName()))
									continue;
							}
							using (var objSubtypeItem = objItem.FindObj("Subtype"))
							{
								if (objSubtypeItem == null || !objSubtypeItem.IsName())
									continue;

								var type1SubType = objSubtypeItem.GetName();
								// Only these font subtypes are accepted. Any other object with
								// Type Font is ignored.
								if (string.IsNullOrEmpty(type1SubType) ||
									!(type1SubType.Equals("Type0") || type1SubType.Equals("Type1") ||
									  type1SubType.Equals("MMType1") || type1SubType.Equals("Type3") ||
									  type1SubType.Equals("TrueType") || type1SubType.Equals("CIDFontType0") ||
									  type1SubType.Equals("CIDFontType2")))
									continue;
							}
							using (var fnt = new pdftron.PDF.Font(objItem))
							{
								if (!embeddedOnly || fnt.IsEmbedded())
									fontList.Add(fnt.GetName());
							}
						}
					}
				}
			}
			// Several font objects can carry the same name, so duplicate names are removed.
			return fontList.Distinct();
		}

		#endregion

		private Page getPdfPage(int pageNumber)
		{
			var page = this.pdfDoc.GetPage(pageNumber);
			if (page == null)
				throw new PdfPageDoesNotExistException(pageNumber);
			return page;
		}

		private void addWatermark()
		{
			// When unlicensed, the logo is placed in the background at 10,10 points with half the
			// page size.
			if (!SdkLicense.IsLicensed(LicensedComponent.SignaturePad))
				using (var logo = SdkResources.GetImage("logo"))
				{
					var watermarker = new PdfWatermarker(this.pdfDoc);
					var conf = new PdfWatermarkConfiguration
					{
						Positioning = PdfWatermarkPosition.Absolute,
						XInPoints = 10,
						YInPoints = 10,
						IsBackground = true,
						SizeRelativeToPageSize = 0.5f,
						Opacity = 1.0f
					};
					watermarker.AddImageWatermarkToPdf(conf, logo);
				}
		}

		/// <summary>
		/// Returns whether the document had a corrupted xref table
		/// </summary>
		/// <returns>True if the document had corrupted xref table</returns>
		public bool HasRepairedXRef()
		{
			return this.pdfDoc.HasRepairedXRef();
		}

		/// <summary>
		/// Adds watermark image to all pages of given PDF
		/// </summary>
		/// <param name="configuration">Watermark configuration</param>
		/// <param name="image">Watermark image</param>
		public void AddImageWatermarkToPdf(PdfWatermarkConfiguration configuration, Bitmap image)
		{
			var watermarker = new PdfWatermarker(this.pdfDoc);
			watermarker.AddImageWatermarkToPdf(configuration, image);
		}

		/// <summary>
		/// Adds watermark text to all pages of given PDF
		/// </summary>
		/// <param name="configuration">Watermark configuration</param>
		/// <param name="watermarkText">The text to put as watermark</param>
		/// <param name="fontName">The font to use</param>
		/// <param name="textRotation">The rotation of the text in degrees</param>
		/// <param name="textColor">The color of the text</param>
		/// <param name="isBold">Whether the text shall be bold</param>
		/// <param name="isItalic">Whether the text shall be italic</param>
		/// <param name="isFontEmbedding">Whether the font shall be embedded within the pdf file</param>
		public void AddTextWatermarkToPdf(PdfWatermarkConfiguration configuration, string watermarkText,
			string fontName, float textRotation, Color textColor, bool isBold, bool isItalic, bool isFontEmbedding)
		{
			var watermarker = new PdfWatermarker(this.pdfDoc);
			watermarker.AddTextWatermarkToPdf(configuration, watermarkText, fontName, textRotation, textColor,
				isBold, isItalic, isFontEmbedding);
		}

		private SDFDoc.SaveOptions getSaveOptions()
		{
			// Incremental saving appends changes after the original bytes, which leaves the byte
			// ranges of existing signatures untouched. Otherwise the file is rewritten and unused
			// objects are dropped.
			var saveMode = this.useIncrementalSave
				? SDFDoc.SaveOptions.e_incremental
				: SDFDoc.SaveOptions.e_remove_unused;

			if (this.pdfACompliant)
			{
				// If the PDF/A level cannot be read, the save still goes ahead without the
				// compatibility flag, and only a log entry is written.
				try
				{
					// PDF/A-1 documents are saved in compatibility mode
					if (PdfUtilities.GetPdfALevel(this.pdfDoc) == PdfUtilities.PdfALevel.PdfA1)
						saveMode |= SDFDoc.SaveOptions.e_compatibility;
				}
				catch (Exception ex)
				{
					SdkLogging.Log($"Could not set PDF/A save mode: {ex}", null);
				}
			}

			return saveMode;
		}

		/// <summary>
		/// Saves the PDF document in memory
		/// </summary>
		/// <returns>A MemoryStream containing all data</returns>
		public System.IO.MemoryStream SaveToStream()
		{
			// The logo is written into the document itself before the bytes are produced, so it is
			// part of the saved output.
			this.addWatermark();

			var pdfBytesStream = new System.IO.MemoryStream();
			this.pdfDoc.Save(pdfBytesStream, this.getSaveOptions());
			return pdfBytesStream;
		}

		/// <summary>
		/// Saves the PDF document
		/// </summary>
		/// <returns>the file as byte array</returns>
		public byte[] Save()
		{
			this.addWatermark();

			return this.pdfDoc.Save(this.getSaveOptions());
		}

		/// <summary>
		/// Determines whether a PDF document is signed with a STU signature or without one
		/// </summary>
		/// <returns>whether the document is signed with STU or not</returns>
		public bool IsSignedWithSeal()
		{
			var sigDictIt = this.pdfDoc.GetTrailer().Find("SigDict");
			if (!sigDictIt.HasNext())
				return false;
			var sigDict = sigDictIt.Value();
			DictIterator stuSig;
			try
			{
				// The STU_1 lookup is guarded. A failure there counts as not sealed, and so
				// does a missing STU_1 entry or one of size 0.
				stuSig = sigDict.Get("STU_1");
			}
			catch
			{
				return false;
			}

			if (!stuSig.HasNext())
				return false;

			return stuSig.Value().Size() > 0;
		}

		/// <summary>
		/// Redraws src at the requested size when its pixel size differs, so the caller receives
		/// exactly the size it asked for. In that case src is disposed and the new bitmap is
		/// returned, so callers must use only the returned object. A fractional requested width or
		/// height leaves that dimension at the size of src.
		/// </summary>
		private Bitmap expandBitmapIfNecessary(Bitmap src, double width, double height)
		{
			// calculate bitmap expanded dimensions
			var newWidth = Math.Truncate(width);
			var newHeight = Math.Truncate(height);
			var expandedBitmapWidth = src.Width;
			var expandedBitmapHeight = src.Height;
			// Only a whole-number request is applied. 772.0 becomes 772, while 772.4 keeps the
			// width of src.
			if (Math.Abs(newWidth - width) < Double.Epsilon)
				expandedBitmapWidth = (int)newWidth;
			if (Math.Abs(newHeight - height) < Double.Epsilon)
				expandedBitmapHeight = (int)newHeight;

			// expand image if required
			if (src.Width != expandedBitmapWidth || src.Height != expandedBitmapHeight)
			{
				// expand image & center content
				var expandedBitmap = new Bitmap(expandedBitmapWidth, expandedBitmapHeight);
				expandedBitmap.SetResolution(src.HorizontalResolution, src.VerticalResolution);

				// expand bitmap
				using (var g = Graphics.FromImage(expandedBitmap))
					g.DrawImage(src, 0, 0, expandedBitmap.Width, expandedBitmap.Height);

				// replace bitmap with its content and size
				src.Dispose();
				src = expandedBitmap;
			}

			return src;
		}

		private Size setRenderDimensions(PDFDraw pdfDraw, Size requestedSizeInPixel, SizeD wholePageSizeInPoints)
		{
			// Fills in a missing dimension from the aspect ratio of the given size in points,
			// where a value below 1 counts as missing. For a 612 x 792 point page and a requested
			// height of 1000 pixels, the width becomes round(1000 * 612 / 792) = 773. The draw
			// object receives this exact size with aspect-ratio preservation turned off. The
			// returned size is what callers later pass to expandBitmapIfNecessary.
			var width = requestedSizeInPixel.Width;
			var height = requestedSizeInPixel.Height;

			// recalculate missing value to keep ratio
			if (width < 1)
			{
				// With neither width nor height there is nothing to derive the other from, so
				// rendering is refused.
				if (height < 1)
					throw new PdfRenderPageException(
						"Can not render a pdf page because no dimensions were given!");

				// resolution per point
				var resPerPoint = wholePageSizeInPoints.Width / wholePageSizeInPoints.Height;

				// calculate width in pixel
				width = (int)Math.Round(height * resPerPoint);
			}
			else if (height < 1)
			{
				// resolution per point
				var resPerPoint = wholePageSizeInPoints.Height / wholePageSizeInPoints.Width;

				// calculate height in pixel
				height = (int)Math.Round(width * resPerPoint);
			}

			// render & return to client
			pdfDraw.SetImageSize(width, height, false);
			return new Size(width, height);
		}

		/// <summary>
		/// Renders given page within PDF to a Bitmap
		/// </summary>
		/// <param name="pageNumber">Page number to render, beginning with 1</param>
		/// <param name="dpi">DPI value for render process</param>
		/// <param name="drawAnnotations">Whether annotations shall be rendered or not</param>
		/// <returns>Bitmap object with rendered page</returns>
		public Bitmap RenderPage(int pageNumber, int dpi, bool drawAnnotations)
		{
			return this.renderPage(pageNumber, dpi, drawAnnotations);
		}

		/// <summary>
		/// Renders given page within PDF to a Bitmap
		/// </summary>
		/// <param name="pageNumber">Page number to render, beginning with 1</param>
		/// <param name="outputSizeInPixel">Desired output size of image in pixels</param>
		/// <param name="drawAnnotations">Whether annotations shall be rendered or not</param>
		/// <returns>Bitmap object with rendered page</returns>
		public Bitmap RenderPage(int pageNumber, Size outputSizeInPixel, bool drawAnnotations)
		{
			return this.renderPage(pageNumber, 0, drawAnnotations, outputSizeInPixel);
		}

		private Bitmap renderPage(int pageNumber, int dpi, bool drawAnnotations, Size? outputSizeInPixel = null)
		{
			Bitmap tmpBitmap = null;

			// Only the upper bound is checked here. Numbers below 1 are left to getPdfPage, which
			// throws when no page is returned.
			if (pageNumber > this.pdfDoc.GetPageCount())
				throw new PdfPageDoesNotExistException(pageNumber);

			using (var pdfDraw = new PDFDraw())
			{
				var page = this.getPdfPage(pageNumber);

				Size? adaptedSize = null;
				if (outputSizeInPixel != null)
				{
					adaptedSize = this.setRenderDimensions(pdfDraw, outputSizeInPixel.Value,
						new SizeD(page.GetPageWidth(), page.GetPageHeight()));
				}
				else
				{
					pdfDraw.SetDPI(dpi);
				}

				pdfDraw.SetDrawAnnotations(drawAnnotations);
				tmpBitmap = pdfDraw.GetBitmap(page);

				// Only the size-based path is redrawn to the computed size. With a dpi value the
				// bitmap keeps the size the engine renders.
				if (adaptedSize != null)
				{
					tmpBitmap = this.expandBitmapIfNecessary(tmpBitmap, adaptedSize.Value.Width,
						adaptedSize.Value.Height);
				}
			}

			// The unlicensed text is drawn only onto the returned bitmap, not into the document.
			if (!SdkLicense.IsLicensed(LicensedComponent.SignaturePad))
			{
				UnlicensedWatermarkRenderer.RenderUnlicensedText(tmpBitmap, Color.Red);
			}

			return tmpBitmap;
		}

		/// <summary>
		/// Renders given page region within PDF to a Bitmap
		/// </summary>
		/// <param name="pageNumber">Page number to render, beginning with 1</param>
		/// <param name="areaLocationFromLowerLeftInPoints">Location of the rendered area</param>
		/// <param name="areaSizeInPoints">Size of the rendered area</param>
		/// <param name="drawAnnotations">Whether annotations shall be rendered or not</param>
		/// <param name="dpi">DPI value for render process</param>
		/// <returns>Bitmap object with rendered page</returns>
		public Bitmap RenderPageRegion(int pageNumber, int dpi, bool drawAnnotations,
			PointD areaLocationFromLowerLeftInPoints, SizeD areaSizeInPoints)
		{
			return this.RenderPageRegion(pageNumber, dpi, drawAnnotations, areaLocationFromLowerLeftInPoints,
				areaSizeInPoints, null);
		}

		/// <summary>
		/// Renders given page region within PDF to a Bitmap
		/// </summary>
		/// <param name="pageNumber">Page number to render, beginning with 1</param>
		/// <param name="dpi">DPI value for render process</param>
		/// <param name="drawAnnotations">Whether annotations shall be rendered or not</param>
		/// <param name="areaLocationFromLowerLeftInPoints">Location of the rendered area</param>
		/// <param name="areaSizeInPoints">Size of the rendered area</param>
		/// <param name="size">Desired output size of image </param>
		/// <returns>Bitmap object with rendered page</returns>
		public Bitmap RenderPageRegion(int pageNumber, int dpi, bool drawAnnotations,
			PointD areaLocationFromLowerLeftInPoints, SizeD areaSizeInPoints,
			Size? size)
		{
			if (pageNumber > this.pdfDoc.GetPageCount())
				throw new PdfPageDoesNotExistException(pageNumber);

			var pdfPage = this.getPdfPage(pageNumber);
			var pageHeight = pdfPage.GetPageHeight();
			var pageWidth = pdfPage.GetPageWidth();

			// check if the parameters are falid
			if (areaLocationFromLowerLeftInPoints.X < 0 || areaLocationFromLowerLeftInPoints.Y < 0 ||
				areaSizeInPoints.Width <= 0 || areaSizeInPoints.Height <= 0)
				throw new ArgumentException("Invalid area location / size!");

			// The region is checked against the width and height reported by the page, in points
			// measured from the lower left corner.
			if (areaLocationFromLowerLeftInPoints.X + areaSizeInPoints.Width > pageWidth)
				throw new ArgumentException("Area region is too wide!");

			if (areaLocationFromLowerLeftInPoints.Y + areaSizeInPoints.Height > pageHeight)
				throw new ArgumentException("Area region is too high!");

			// The region size in pixels is the size in points converted to inches, times dpi. At
			// 72 points per inch, a 144-point wide region at 150 dpi gives 300 pixels. The cast
			// truncates, and the rendered bitmap is later redrawn to that truncated size. A
			// requested size replaces both values.
			using (var pdfDraw = new PDFDraw())
			{
				// need to convert points into inches before calculating with it
				var wInPixel = (int)(dpi * MetricConversion.PdfUnitToInch(areaSizeInPoints.Width));
				var hInPixel = (int)(dpi * MetricConversion.PdfUnitToInch(areaSizeInPoints.Height));

				// set dimension manually if requested
				if (size != null)
				{
					var adaptedSize = this.setRenderDimensions(pdfDraw, size.Value, areaSizeInPoints);
					wInPixel = adaptedSize.Width;
					hInPixel = adaptedSize.Height;
				}
				else
					pdfDraw.SetDPI(dpi);

				pdfDraw.SetDrawAnnotations(drawAnnotations);

				// define region to view
				var areaPoint =
					new PointD(areaLocationFromLowerLeftInPoints.X + areaSizeInPoints.Width,
						areaLocationFromLowerLeftInPoints.Y + areaSizeInPoints.Height);
				// Rect takes two corners, so the upper right corner is the location plus the size.
				using (var viewRegion = new Rect(areaLocationFromLowerLeftInPoints.X,
					areaLocationFromLowerLeftInPoints.Y, areaPoint.X, areaPoint.Y))
				{
					using (var pageNew = PdfUtilities.ToRotatedRect(pdfPage, viewRegion))
					{
						var oldCropBox = pdfPage.GetCropBox();
						Bitmap bitmap;
						try
						{
							// The crop box is set to the requested region only for this render. It
							// is restored in finally, so the page keeps its original crop box even
							// when GetBitmap throws.
							pdfPage.SetCropBox(pageNew);
							pdfDraw.SetPageBox(Page.Box.e_crop);
							bitmap = pdfDraw.GetBitmap(pdfPage);
							bitmap = this.expandBitmapIfNecessary(bitmap, wInPixel, hInPixel);
						}
						finally
						{
							pdfPage.SetCropBox(oldCropBox);
						}

						if (!SdkLicense.IsLicensed(LicensedComponent.SignaturePad))
						{
							UnlicensedWatermarkRenderer.RenderUnlicensedText(bitmap, Color.Red);
						}

						return bitmap;
					}
				}
			}
		}

		/// <summary>
		/// Determines whether a field (used for annotation or form filling) exists within the PDF document
		/// </summary>
		/// <param name="name">the name to check</param>
		/// <returns>true if it exists, false otherwise</returns>
		public bool FieldNameExists(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Invalid field name!", nameof(name));

			// A null or empty name throws instead of returning false.
			return this.pdfDoc.GetField(name) != null;
		}

		/// <summary>
		/// Gets the underlying pdftron PDFDoc object.
		/// </summary>
		/// <returns>the underlying pdftron PDFDoc object</returns>
		public PDFDoc GetPdfDoc()
		{
			return this.pdfDoc;
		}

		/// <summary>
		/// Adds a signature field within the PDF document.
		/// </summary>
		/// <param name="signatureFields">The SignatureFields to be created within this PDF document.</param>
		public void AddSignatureFields(SignatureField[] signatureFields)
		{
			var pdfForms = new List<PdfForm>();
			foreach (var sigField in signatureFields)
			{
				// Fields are applied only after every name has been checked, so a single clash
				// leaves the document unchanged.
				if (this.FieldNameExists(sigField.Name))
				{
					throw new AddPdfFormsConfigurationException($"The field with the id '{sigField.Name}' already " +
						"exists in this document, overriding is not supported!");
				}
				else
				{
					pdfForms.Add(sigField.ToFormField());
				}
			}

			new PdfFormFiller().ApplyFormValues(this.pdfDoc, pdfForms);
		}

		/// <summary>
		/// Adds a signature field within the PDF document.
		/// </summary>
		/// <param name="signatureField">The parameters for the SignatureField creation</param>
		public void AddSignatureField(SignatureField signatureField)
		{
			this.AddSignatureFields(new SignatureField[] { signatureField });
		}

		/// <summary>
		/// Updates the signature field within the PDF document.
		/// </summary>
		/// <param name="signatureField">The updated parameters for the SignatureField creation</param>
		public void UpdateSignatureField(SignatureField signatureField)
		{
			if (signatureField == null)
				throw new ArgumentNullException("signatureField");
			if (string.IsNullOrEmpty(signatureField.Name))
				throw new ArgumentException("Invalid field name!", "signatureField.Name");
			if (signatureField.PositionPage < 1 || signatureField.PositionPage > this.NumberOfPages())
				throw new ArgumentException(
					$"The pageNumber {signatureField.PositionPage} does not exist in this PDF document",
					"signatureField");
			if (!this.FieldNameExists(signatureField.Name))
				throw new ArgumentException("The field with the id '" +
											signatureField.Name +
											"' does not exist in this document, overriding is not supported!",
					"signatureField.Name");

			var pdfPage = this.pdfDoc.GetPage(signatureField.PositionPage);
			var field = this.pdfDoc.GetField(signatureField.Name);
			using (var annot = new Annot(field.GetSDFObj()))
			{
				if (!annot.IsValid())
					throw new ApplicationException("Unable to add banner!");

				var fieldSdfObj = field.GetSDFObj();
				foreach (var fieldId in signatureField.PropertyNames)
				{
					// Each listed property is erased and written again, so keys not listed in
					// PropertyNames keep their values. Empty values are stored as empty strings
					// rather than removed, and other values are stored as UTF-8 bytes.
					if (fieldSdfObj.Find(fieldId).HasNext())
						fieldSdfObj.Erase(fieldId);
					var fieldvalue = signatureField.GetProperty(fieldId, false);
					if (string.IsNullOrEmpty(fieldvalue))
						fieldSdfObj.PutString(fieldId, string.Empty);
					else
						fieldSdfObj.PutString(fieldId, System.Text.Encoding.UTF8.GetBytes(fieldvalue));
				}

				// The given corners are converted to the page's rotated coordinates before the
				// widget is moved to that page and rectangle.
				using (var oldEcs = new Rect(
					signatureField.PositionLowerLeft.X, signatureField.PositionLowerLeft.Y,
					signatureField.PositionUpperRight.X, signatureField.PositionUpperRight.Y))
				using (var newEcs = PdfUtilities.ToRotatedRect(pdfPage, oldEcs))
				{
					annot.SetPage(pdfPage);
					annot.SetRect(newEcs);
				}
			}
		}

		/// <summary>
		/// Removes a form field from the PDF document
		/// </summary>
		/// <param name="name">the name of the form field to be removed</param>
		public void RemoveField(string name)
		{
			if (string.IsNullOrEmpty(name))
				return;

			// find form field
			var field = this.pdfDoc.GetField(name);
			if (field == null)
				return;

			// remove widget annotation from page
			using (var annot = new Annot(field.GetSDFObj()))
			{
				if (!annot.IsValid())
					throw new ApplicationException("Unable to add banner!");
				// The widget is removed from the page that holds it. If no page holds it, only the
				// form entry below is removed.
				var page = PdfUtilities.GetAnnotationPage(this.pdfDoc, annot);
				page?.AnnotRemove(annot);
			}

			// remove form field from document
			var acroForm = this.pdfDoc.GetAcroForm();
			if (acroForm != null && acroForm.IsDict())
			{
				// Only direct entries of /Fields are compared, and only the first entry whose /T
				// matches name is erased.
				acroForm = acroForm.FindObj("Fields");
				if (acroForm != null && acroForm.IsArray())
				{
					for (var i = 0; i < acroForm.Size(); i++)
					{
						var container = acroForm.GetAt(i);
						if (container != null && container.IsDict())
						{
							container = container.FindObj("T");
							if (container != null && container.IsString() && container.GetAsPDFText() == name)
							{
								acroForm.EraseAt(i);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds all signature fields within this document.
		/// Also sets the SignatureInformation.CertificateInformation.PositionPage property of each
		/// detected signature to the correct page number.
		/// </summary>
		/// <returns>Returns all SignatureFields</returns>
		public ParsedSignatureField[] FindAllSignatureFields()
		{
			return this.FindAllSignatureFields(false);
		}

		/// <summary>
		/// Finds all signature fields within this document.
		/// Also sets the SignatureInformation.CertificateInformation.PositionPage property of each
		/// detected signature to the correct page number.
		/// </summary>
		/// <param name="extractSignatureImage">True to extract signature images</param>
		/// <returns>Returns all SignatureFields</returns>
		public ParsedSignatureField[] FindAllSignatureFields(bool extractSignatureImage)
		{
			var signatures = new List<ParsedSignatureField>();

			// search for pdf form fields within the document
			var fieldIterator = this.pdfDoc.GetFieldIterator();
			while (fieldIterator.HasNext())
			{
				// each form field potentially contains a signature image within its widget annotation
				var lastSignature = fieldIterator.Current();
				if (lastSignature.IsValid())
				{
					// is this a signature field?
					if (lastSignature.GetType().Equals(Field.Type.e_signature))
					{
						var field = fieldIterator.Current();
						var pdfSignature =
							PdfSignatureReader.ParseSignatureField(this.pdfDoc, field, extractSignatureImage);
						// Fields the reader cannot turn into a signature are skipped.
						if (pdfSignature != null)
							signatures.Add(pdfSignature);
					}
				}

				fieldIterator.Next();
			}

			return signatures.ToArray();
		}

		/// <summary>
		/// Determines whether a PDF document is signed with Adobe standard settings or
		/// not.
		/// </summary>
		/// <returns>wether the document is adobe signed or not</returns>
		public bool IsSignedWithAdobe()
		{
			return PdfUtilities.HasSignatureFieldWithValue(this.pdfDoc);
		}

		/// <summary>
		/// Determines whether a PDF document is certified or not.
		/// </summary>
		/// <returns>whether the document is certified or not</returns>
		public bool IsCertified()
		{
			return PdfUtilities.IsDocumentCertified(this.pdfDoc);
		}

		/// <summary>
		/// Returns the certification level if the document is certified
		/// </summary>
		/// <returns>returns the certification level if the document is certified</returns>
		public CertificationLevels GetCertificationLevel()
		{
			return PdfUtilities.GetCertificationLevel(this.pdfDoc);
		}

		/// <summary>
		/// Flattens the Document to prevent further changes
		/// </summary>
		/// <param name="removeAcroForm">Remove document form information</param>
		/// <param name="flattenTextAndInkAnnotations">Flatten free text and ink annotations by
		/// releasing its normal appearance</param>
		/// <param name="flattenAllOtherAnnotations">Flatten all other annotations which have not been
		/// considered by <paramref name="flattenTextAndInkAnnotations"/></param>
		public void Flatten(bool removeAcroForm, bool flattenTextAndInkAnnotations,
			bool flattenAllOtherAnnotations = false)
		{
			// Handle annotations
			for (var i = 1; i <= this.pdfDoc.GetPageCount(); i++)
			{
				var page = this.pdfDoc.GetPage(i);
				var annotCount = page.GetNumAnnots();
				// Index j is advanced only when the annotation stays on the page. After Flatten or
				// AnnotRemove the count is lowered instead and the same index is read again,
				// because the loop relies on the next annotation having moved into slot j. With
				// three annotations where the first is flattened, the next pass reads index 0
				// again with a count of 2. Invalid annotations are stepped over and left in place.
				for (var j = 0; j < annotCount;)
				{
					var annot = page.GetAnnot(j);
					if (!annot.IsValid())
					{
						j++;
						continue;
					}

					var type = annot.GetType();
					switch (type)
					{
						case Annot.Type.e_Ink when flattenTextAndInkAnnotations:
							// The ink appearance is regenerated before flattening. Free text below
							// is flattened with its existing appearance.
							annot.RefreshAppearance();
							annot.Flatten(page);
							annotCount--;
							break;
						case Annot.Type.e_Ink:
							j++;
							break;

						case Annot.Type.e_FreeText when flattenTextAndInkAnnotations:
							annot.Flatten(page);
							annotCount--;
							break;
						case Annot.Type.e_FreeText:
							j++;
							break;

						case Annot.Type.e_Widget:
							// widgets are removed, visible ones keep their appearance on the page
							if (!annot.GetFlag(Annot.Flag.e_no_view))
								annot.Flatten(page);
							page.AnnotRemove(annot);
							annotCount--;
							break;

						default:
							if (flattenAllOtherAnnotations)
							{
								annot.Flatten(page);
								annotCount--;
							}
							else
								j++;

							break;
					}
				}
			}

			// remove AcroForms!
			if (removeAcroForm && this.pdfDoc.GetAcroForm() != null)
			{
				// Widgets were removed from the pages above regardless of this flag. When
				// removeAcroForm is false, the fields stay in the form dictionary.
				this.pdfDoc.GetRoot().Erase("AcroForm");
			}
		}

		/// <summary>
		/// Determines the number of attachments within the PDF file
		/// </summary>
		/// <returns>the number of attachments</returns>
		public int NumberOfAttachments()
		{
			var fileAttachments = NameTree.Find(this.pdfDoc, "EmbeddedFiles");
			if (!fileAttachments.IsValid())
				return 0;

			// Counts the entries in the EmbeddedFiles name tree. A document without that tree has
			// 0.
			var numberOfAttachments = 0;
			var it = fileAttachments.GetIterator();
			while (it.HasNext())
			{
				numberOfAttachments++;
				it.Next();
			}

			return numberOfAttachments;
		}

		/// <summary>
		/// Adds a number of annotations to this pdf document - nothing will happen if the configurations collection is empty
		/// </summary>
		/// <param name="annotationConfigurations">a collection of annotation configurations to add to this pdf</param>
		public void AddAnnotations(ICollection<AnnotationConfiguration> annotationConfigurations)
		{
			foreach (var conf in annotationConfigurations)
			{
				// pass the PDF/A compliance of this document to the configuration
				conf.SetPdfACompliant(this.PdfACompliant);

				// The PDF/A flag is set before each configuration is applied so that the
				// configuration can take it into account.
				conf.ApplyToDocument(this.pdfDoc);
			}
		}

		/// <summary>
		/// Sets the rotation of a page within this pdf
		/// </summary>
		/// <param name="pageNumber">The 1-based number of the page to rotate</param>
		/// <param name="rotation">The rotation to apply to the specified page</param>
		public void RotatePage(int pageNumber, ClockwiseRotation rotation)
		{
			if (pageNumber < 1 || pageNumber > this.pdfDoc.GetPageCount())
				throw new PdfPageDoesNotExistException(pageNumber);

			// The rotation is added to the page's current rotation rather than replacing it, so
			// rotating a page at 90 by 90 gives 180.
			rotateThisPage(this.pdfDoc, pageNumber, rotation);
		}

		/// <summary>
		/// Sets the rotation of every page of this pdf to the given orientation
		/// </summary>
		/// <param name="rotation">The ClockwiseRotation that will be applied to every page</param>
		public void RotateAllPages(ClockwiseRotation rotation)
		{
			var totalPages = this.pdfDoc.GetPageCount();
			for (int i = 1; i <= totalPages; i++)
			{
				rotateThisPage(this.pdfDoc, i, rotation);
			}
		}

		private void rotateThisPage(PDFDoc pdfDoc, int pageNumber, ClockwiseRotation newRotation)
		{
			var pageToRotate = pdfDoc.GetPage(pageNumber);
			var rotatedPageRotation = rotatePdfRotation(pageToRotate.GetRotation(), newRotation);
			pageToRotate.SetRotation(rotatedPageRotation);
		}

		/// <summary>
		/// Adds the requested clockwise rotation to the page's current one and maps the degree sum
		/// back to a page rotation. A page at 270 turned by 180 gives 450, which becomes e_90. Sums
		/// from 360 to 540 are reduced by 360, and any sum not listed here yields e_0.
		/// </summary>
		private Page.Rotate rotatePdfRotation(Page.Rotate oldRotation, ClockwiseRotation newRotation)
		{
			var oldRotationDegrees = 0;
			switch (oldRotation)
			{
				case Page.Rotate.e_0:
					oldRotationDegrees = 0;
					break;
				case Page.Rotate.e_180:
					oldRotationDegrees = 180;
					break;
				case Page.Rotate.e_270:
					oldRotationDegrees = 270;
					break;
				case Page.Rotate.e_90:
					oldRotationDegrees = 90;
					break;
			}

			var finalRotationDegrees = oldRotationDegrees + (int)newRotation;
			switch (finalRotationDegrees)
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
					return Page.Rotate.e_0;
			}
		}

		/// <summary>
		/// Merges all VALIDATED form fields from the FdfDocument Collection with a PdfDocument form fields
		/// </summary>
		/// <param name="fdfDocument">FdfDocument Object which contains all form fields</param>
		private void mergeAndFillExportFormFields(FDFDoc fdfDocument)
		{
			pdfDoc.FDFMerge(fdfDocument);
		}

		/// <summary>
		/// Merges all VALIDATED form fields from the FdfDocument Collection with a PdfDocument form fields
		/// </summary>
		/// <param name="fdfDocumentFilename">Filename of the FDF file</param>
		public void MergeFdfDocument(string fdfDocumentFilename)
		{
			this.MergeFdfDocument(System.IO.File.ReadAllBytes(fdfDocumentFilename));
		}

		/// <summary>
		/// Merges all VALIDATED form fields from the FdfDocument Collection with a PdfDocument form fields
		/// </summary>
		/// <param name="fdfDocumentRawBytes">Raw bytes of the FDF document</param>
		public void MergeFdfDocument(ICollection<byte> fdfDocumentRawBytes)
		{
			FDFDoc fdfDoc = null;
			try
			{
				// The collection is copied into a new array because the engine constructor takes
				// an array and its length.
				fdfDoc = new FDFDoc(new System.Collections.Generic.List<byte>(fdfDocumentRawBytes).ToArray(),
					fdfDocumentRawBytes.Count);
				this.mergeAndFillExportFormFields(fdfDoc);
			}
			catch (PDFNetException e)
			{
				// Header and trailer errors are reported as an invalid FDF together with the
				// engine message, and every other engine error becomes a generic message.
				// Exceptions other than PDFNetException pass through unchanged, and the FDF
				// document is disposed in every case.
				if (e.Message.Contains("Missing startxref")
					|| e.Message.Contains("Corrupted version/header/eof info")
					|| e.Message.Contains("Invalid header"))
				{
					throw new PdfFormsMergeFdfException("Unable to merge the FDF document to PDF: The FDF " +
														"document is invalid, " + e.Message);
				}

				throw new PdfFormsMergeFdfException(
					"Unable to merge the FDF document to PDF: Unknown error");
			}
			finally
			{
				fdfDoc?.Dispose();
			}
		}

		/// <summary>
		/// Adds a new (empty) page that uses the same size and rotation as the specified page
		/// </summary>
		/// <param name="referencePageNumber">Page number which defines size and orientation of created page</param>
		public void AddNewPage(int referencePageNumber)
		{
			var referencePage = this.getPdfPage(referencePageNumber);

			// The reference page must exist, since getPdfPage throws otherwise. The new page is
			// appended after the last page, not after the reference page.
			var page = this.pdfDoc.PageCreate();
			page.SetMediaBox(referencePage.GetMediaBox());
			page.SetCropBox(referencePage.GetCropBox());
			page.SetRotation(referencePage.GetRotation());

			this.pdfDoc.PagePushBack(page);
		}

		/// <summary>
		/// Appends the given PDF file to this one
		/// </summary>
		/// <param name="pdfDocument">PDF file to merge with</param>
		public void AppendPdfDocument(PdfDocument pdfDocument)
		{
			var pageIterator = pdfDocument.pdfDoc.GetPageIterator();
			var pages = new System.Collections.ArrayList();
			while (pageIterator.HasNext())
			{
				pages.Add(pageIterator.Current());
				pageIterator.Next();
			}

			// The pages of the other document are imported in one call and then appended in their
			// original order. The imported copies belong to this document.
			pages = this.pdfDoc.ImportPages(pages);
			foreach (Page pg in pages)
				this.pdfDoc.PagePushBack(pg);
		}

		/// <summary>
		/// Appends a bitmap to this pdf document - a new page will
		/// be created, containing the bitmap as image
		/// </summary>
		/// <param name="image">the image to append</param>
		public void AppendBitmap(Bitmap image)
		{
			if (image == null)
				throw new System.ArgumentNullException(nameof(image));

			// The new page copies the crop box and rotation of the current last page, so appended
			// images follow its format.
			var referencePage = this.pdfDoc.GetPage(this.pdfDoc.GetPageCount());
			var page = this.pdfDoc.PageCreate(referencePage.GetCropBox());
			page.SetRotation(referencePage.GetRotation());

			var width = (float)image.Width;
			var height = (float)image.Height;
			// Pixels become points through the image's own resolution. 300 pixels at 150 dpi are 2
			// inches, which is 144 points.
			width = MetricConversion.PixelsToPoints(width, image.HorizontalResolution);
			height = MetricConversion.PixelsToPoints(height, image.VerticalResolution);
			var c_pageWidth = (float)page.GetPageWidth();
			var c_pageHeight = (float)page.GetPageHeight();
			// Oversized images are scaled by the smaller of the two factors, which keeps the
			// aspect ratio. A 1200 x 600 point image on a 600 x 800 point page gives factors 0.5
			// and 1.33, so it is placed at 600 x 300. Images that fit keep their natural size and
			// are never scaled up.
			if (c_pageWidth < width || c_pageHeight < height)
			{
				// the image is wider or higher than our
				// page, so shrink it until it fits...
				var cAimForWidthFactor = c_pageWidth / width;
				var cAimForHeightFactor = c_pageHeight / height;
				var cAimForFactorToUse = Math.Min(cAimForWidthFactor, cAimForHeightFactor);
				width *= cAimForFactorToUse;
				height *= cAimForFactorToUse;
			}

			double xOrigin = 0;
			// The image is anchored at the top left: its lower edge sits height points below the
			// top of the page.
			double yOrigin = c_pageHeight - height;

			if (page.GetRotation() == Page.Rotate.e_90 || page.GetRotation() == Page.Rotate.e_270)
			{
				// when rotating a page, X and Y are being exchanged and rotated around (0,0) 
				// after rotation, so X without rotation must be -X, and width -width
				// since the image is positioned with the left lower point though, we need to 
				// compensate the fact that the rotated image will extend backwards up and
				// leftwards, so we need to add its width and height to the offset
				width = -width;
				height = -height;

				// since rotation also is performed after shifting the image start point to 0/0, we do not
				// need to compensate the shift when rotating, meaning our X or Y position if set will be
				// relative to the image start point, so if we would set 0/0 rotated, we want to set the
				// image shift to 0 (which was previous translated to page width, or up before rotation)
				xOrigin = c_pageWidth; // before rotating, this is the x position of our image
				// This reduces to the absolute image height. On a 600 x 800 page with a 600 x 300
				// image, the placement matrix gets scales -600 and -300 with origin (600, 300).
				yOrigin = c_pageHeight - (c_pageHeight - Math.Abs(height));
			}

			// Define the size of the image
			using (var mtx = new Matrix2D(width, 0, 0, height, xOrigin, yOrigin))
			{
				using (var eb = new ElementBuilder()) //Create element builder
				using (var writer = new ElementWriter()) //Create ElementWriter
				{
					writer.Begin(page); //starts writing to the current page
					using (var img = pdftron.PDF.Image.Create(this.pdfDoc, image))
					{
						var element = eb.CreateImage(img, mtx);
						writer.WritePlacedElement(element);
					}

					//Remember to call End when you are done writing to the page
					writer.End();
				}
			}


			this.pdfDoc.PagePushBack(page);
		}

		/// <summary>
		/// Adds the given file as attachment to this pdf file
		/// </summary>
		/// <param name="filename">the filename of the attached data within this pdf</param>
		/// <param name="description">the description of the attached data within this pdf</param>
		/// <param name="data">the attachment data bytes</param>
		public void AddAttachment(string filename, string description, byte[] data)
		{
			AttachmentWriter.AddAttachment(this.pdfDoc, filename, description, data);
		}

		/// <summary>
		/// Adds an attachment into this PDF document along with a symbolic image on its first page
		/// </summary>
		/// <param name="pageNumber">The 1-based number of the page where to put the visual element</param>
		/// <param name="image">The visual element in form of an image</param>
		/// <param name="imageLowerLeftInPoints">The desired position of its lower left point in points</param>
		/// <param name="imageUpperRightInPoints">The desired position of its upper right point in points</param>
		/// <param name="attachmentFilename">The filename of the attachment</param>
		/// <param name="attachmentDescription">The description of the attachment</param>
		/// <param name="attachmentData">The content bytes of the attachment</param>
		/// <param name="pdfaCompliant">Whether the result shall be PDF/A compliant (setting the FileAttachment icon
		/// does not work, it will always default to the paperclip icon)</param>
		/// <param name="creationDateInUtc">the datetime in universal time (than local TZ), if set null the actual datetime will be applied.</param>
		public void AddAttachmentWithVisualElement(int pageNumber, Bitmap image, PointD imageLowerLeftInPoints,
			PointD imageUpperRightInPoints, string attachmentFilename, string attachmentDescription,
			byte[] attachmentData, bool pdfaCompliant, DateTime? creationDateInUtc = null)
		{
			AttachmentWriter.AddAttachmentWithVisualElement(this.pdfDoc, pageNumber, image, null,
				imageLowerLeftInPoints, imageUpperRightInPoints, attachmentFilename, attachmentDescription,
				attachmentData, pdfaCompliant, creationDateInUtc);
		}

		/// <summary>
		/// Adds an attachment into this PDF document along with a symbolic image on its first page
		/// </summary>
		/// <param name="pageNumber">The 1-based number of the page where to put the visual element</param>
		/// <param name="iconName">One of the symbolic icons shipped with the PDF specification (Graph,Paperclip,PushPin,Tag)</param>
		/// <param name="imageLowerLeftInPoints">The desired position of its lower left point in points</param>
		/// <param name="imageUpperRightInPoints">The desired position of its upper right point in points</param>
		/// <param name="attachmentFilename">The filename of the attachment</param>
		/// <param name="attachmentDescription">The description of the attachment</param>
		/// <param name="attachmentData">The content bytes of the attachment</param>
		/// <param name="creationDateInUtc">the datetime in universal time (than local TZ), if set null the actual datetime will be applied.</param>
		public void AddAttachmentWithVisualElement(int pageNumber, string iconName, PointD imageLowerLeftInPoints, PointD imageUpperRightInPoints, string attachmentFilename, string attachmentDescription, byte[] attachmentData, DateTime? creationDateInUtc = null)
		{
			// This overload takes the PDF/A setting from the document, while the bitmap overload
			// uses its pdfaCompliant argument.
			AttachmentWriter.AddAttachmentWithVisualElement(this.pdfDoc, pageNumber, null, iconName,
				imageLowerLeftInPoints, imageUpperRightInPoints, attachmentFilename, attachmentDescription,
				attachmentData, this.pdfACompliant, creationDateInUtc);
		}

		/// <summary>
		/// Extracts all attachments from this document
		/// </summary>
		/// <returns>a collection of all attachments in this document</returns>
		public List<PdfAttachmentInformation> ExtractAttachments()
		{
			return AttachmentWriter.GetAttachments(this.pdfDoc);
		}

		/// <summary>
		/// Extracts all annotations from a PDF.
		/// Extracts Adobe Freehand, Typewriter and Highlight annotations.
		/// </summary>
		/// <returns>A collection containing of all annotations within this PDF document</returns>
		public List<AnnotationInformation> ExtractFreehandAndTextAnnotations()
		{
			var result = new List<AnnotationInformation>();
			var pageIterator = this.pdfDoc.GetPageIterator();
			while (pageIterator.HasNext())
			{
				var currentPage = pageIterator.Current();
				var totalAnnotations = currentPage.GetNumAnnots();
				for (var i = 0; i < totalAnnotations; i++)
				{
					var annot = currentPage.GetAnnot(i);
					if (annot.IsValid())
					{
						if (annot.GetType() == Annot.Type.e_Ink ||
							annot.GetType() == Annot.Type.e_FreeText ||
							annot.GetType() == Annot.Type.e_Highlight)
						{
							AnnotationInformation info = null;
							if (annot.GetType() == Annot.Type.e_FreeText) // text annotation
							{
								string name = null;
								var ecs = annot.GetSDFObj().Find("NM");
								// A name is read only for free text annotations that have an NM
								// entry. Otherwise Name stays null.
								if (ecs != null && ecs.HasNext())
								{
									name = ecs.Value().GetAsPDFText();
								}

								using (var typeWriter = new FreeText(annot))
								{
									info = new TypewriterAnnotationInformation
									{
										Text = typeWriter.GetContents(),
										Name = name
									};
								} // typeWriter
							} // annot.GetType() == Annot.Type.e_FreeText
							else
							{
								info = new AnnotationInformation();
							}

							info.PageNumber = currentPage.GetIndex();

							// The rectangle is normalized so that x1,y1 is the lower left corner
							// before it is converted to unrotated page coordinates. Width and
							// height therefore come out positive.
							using (var pos = annot.GetRect())
							{
								pos.Normalize();
								using (var rect = PdfUtilities.ToUnrotatedRect(pos, currentPage))
								{
									info.Position = new RectangleF((float)rect.x1, (float)rect.y1,
										(float)(rect.x2 - rect.x1),
										(float)(rect.y2 - rect.y1));
								}
							} // pos

							using (var mup = new Markup(annot))
							{
								// CreationDateInUtc is set only when the date string parses.
								// Otherwise it keeps its default value.
								var creationDate = PdfUtilities.ParsePdfDate(mup.GetCreationDates());
								if (creationDate.HasValue)
								{
									info.CreationDateInUtc = creationDate.Value;
								}
							} // mup

							result.Add(info);
						}
					}
				}

				pageIterator.Next();
			}

			return result;
		}

		/// <summary>
		/// Puts the specified image on the given page of the PDF.
		/// If an instance of a visual element (such as an image) configured as an annotation
		/// already exists, do not use this method - the existing instance will be overridden!
		/// </summary>
		/// <param name="pageNumber">1-based number of the page to put the annotation on</param>
		/// <param name="image">the image to be put on the page</param>
		/// <param name="lowerLeftInPoints">the anchor position of the image, where the bitmap 
		/// shall start in points, relative to the lower left hand corner of the page</param>
		/// <param name="upperRightInPoints">the anchor position of the image, where the bitmap
		/// shall start in points, relative to the lower left hand corner of the page</param>
		public void PutImageOnPage(int pageNumber, Bitmap image, PointD lowerLeftInPoints,
			PointD upperRightInPoints)
		{
			if (image == null)
				throw new System.ArgumentNullException(nameof(image));

			// Equal coordinates are refused as well, so the image always has a positive width and
			// height.
			if (upperRightInPoints.X <= lowerLeftInPoints.X || upperRightInPoints.Y <= lowerLeftInPoints.Y)
				throw new System.ArgumentException("Lower left point must not be left of or above upper right point!");

			var page = this.getPdfPage(pageNumber);

			using (var eb = new ElementBuilder()) //Create element builder
			using (var writer = new ElementWriter()) //Create ElementWriter
			{
				writer.Begin(page); //starts writing to the current page
				// The matrix scales the image's unit square to the target rectangle, so the image
				// is stretched to fit whatever its aspect ratio. For example, (100,100) to
				// (300,150) gives a 200 x 50 point image.
				using (var img = pdftron.PDF.Image.Create(this.pdfDoc, image))
				using (var mtx = new Matrix2D(upperRightInPoints.X - lowerLeftInPoints.X, 0, 0,
					upperRightInPoints.Y - lowerLeftInPoints.Y, lowerLeftInPoints.X, lowerLeftInPoints.Y))
				{
					var element = eb.CreateImage(img, mtx);
					writer.WritePlacedElement(element);
				}

				//Remember to call End when you are done writing to the page
				writer.End();
			}
		}

		/// <summary>
		/// Gets the number of pages in this pdf.
		/// </summary>
		/// <returns>the number of pages in this pdf</returns>
		public int NumberOfPages()
		{
			return this.pdfDoc.GetPageCount();
		}

		/// <summary>
		/// Gets the complete text of this PDF document
		/// </summary>
		/// <returns>the complete PDF document text</returns>
		public string GetText()
		{
			var result = new System.Text.StringBuilder();

			for (var i = 1; i <= this.pdfDoc.GetPageCount(); i++)
			{
				// Page texts are concatenated with no separator between pages.
				result.Append(this.getTextForPage(i));
			}

			return result.ToString();
		}

		private string getTextForPage(int pageNumber)
		{
			var result = string.Empty;
			var page = this.getPdfPage(pageNumber);
			using (var reader = new ElementReader())
			{
				reader.Begin(page);
				try
				{
					result = extractElementText(reader);
				}
				finally
				{
					// End runs in finally so the reader is ended even when extraction throws.
					reader.End();
				}
			}
			return result;
		}

		/// <summary>
		/// Retrieves the size of every page of the pdf including
		/// its orientation in degrees
		/// </summary>
		/// <returns>the page sizes of every page, including its orientation in degrees</returns>
		public List<PdfPageInformation> GetPageSizes()
		{
			var result = new List<PdfPageInformation>();

			var pageIterator = this.pdfDoc.GetPageIterator();
			while (pageIterator.HasNext())
			{
				var page = pageIterator.Current();

				result.Add(getPdfPageInfo(page));

				pageIterator.Next();
			}

			return result;
		}

		private PdfPageInformation getPdfPageInfo(Page page)
		{
			var orientationInDegrees = 0;
			switch (page.GetRotation())
			{
				case Page.Rotate.e_0:
					orientationInDegrees = 0;
					break;
				case Page.Rotate.e_90:
					orientationInDegrees = 90;
					break;
				case Page.Rotate.e_180:
					orientationInDegrees = 180;
					break;
				case Page.Rotate.e_270:
					orientationInDegrees = 270;
					break;
			}

			// create final dimensions scaled down to the cropped area
			var croppedArea = page.GetCropBox() ?? page.GetMediaBox();

			var pageInfo = new PdfPageInformation();
			pageInfo.SetPageRotationInDegrees(orientationInDegrees);
			pageInfo.SetPageSizeInPoints(new SizeD(page.GetPageWidth(), page.GetPageHeight()));
			// Abs keeps the size positive when the crop box corners are stored in reverse order.
			// Page size and crop box size are reported separately because they can differ.
			pageInfo.SetCropBoxSizeInPoints(
				new SizeD(Math.Abs(croppedArea.x2 - croppedArea.x1), Math.Abs(croppedArea.y2 - croppedArea.y1)));
			return pageInfo;
		}

		/// <summary>
		/// Retrieves the size of one page of the pdf including
		/// its orientation in degrees
		/// </summary>
		/// <returns>the page size, including its orientation in degrees</returns>
		public PdfPageInformation GetPageSize(int pageNumber)
		{
			var page = this.getPdfPage(pageNumber);

			return getPdfPageInfo(page);
		}

		/// <summary>
		/// Save the PDF document in compatibility mode with Adobe PDF Reader 5.0.
		/// 
		/// This method produces excessively large PDFs and must only be used if needed.
		/// </summary>
		/// <returns>a PDF file that ensures compatibility with Adobe PDF Reader 5.0</returns>
		public byte[] GetDocumentInCompatibilityMode()
		{
			return this.pdfDoc.Save(SDFDoc.SaveOptions.e_compatibility);
		}

		/// <summary>
		/// Determines if a PDF file content is PDF/A conformant
		/// </summary>
		/// <param name="filename">the filename of the PDF document</param>
		/// <param name="level1A">Wether to check for level 1A or level 1B PDF/A compliance</param>
		/// <returns>whether the document is PDF/A conformant</returns>
		public static bool IsPdfAConformant(string filename, bool level1A)
		{
			// The first argument, false, means the file is only checked, not converted. The
			// document counts as conformant only with zero errors.
			using (var pdfaCompliance = new PDFACompliance(false, filename, null,
				(level1A ? PDFACompliance.Conformance.e_Level1A : PDFACompliance.Conformance.e_Level1B), null,
				10, false))
			{
				return pdfaCompliance.GetErrorCount() == 0;
			}
		}

		/// <summary>
		/// Parses a given PDF document (first the field IDs, if any, then fields within text), using the patterns specified.
		/// Strings with escape characters are not parsed at the moment.
		/// </summary>
		/// <param name="patterns">the patterns to search for, sorted by priority</param>
		/// <param name="warningsCollection">a collection of exceptions through which warnings that occurred while parsing the document can be surfaced</param>
		/// <returns>a result collection containing all matches including match positions</returns>
		public ParseResultCollection<ParseResult> ParseDocument(List<ParsePattern> patterns,
			List<Exception> warningsCollection = null)
		{
			var parser = new FieldParser(this.pdfDoc);

			return parser.ParsePatterns(patterns, warningsCollection);
		}

		/// <summary>
		/// Removes all strings identified within the given ParseResultCollection within this PDF document
		/// </summary>
		/// <param name="parseResult">The ParseResultCollection to remove from the PDF document</param>
		/// <param name="warningsCollection">a collection of exceptions through which warnings that occurred while
		/// removing strings from the document can be surfaced</param>
		public void RemoveParsedStrings<T>(ParseResultCollection<T> parseResult,
			List<Exception> warningsCollection = null) where T : ParseResult
		{
			new PatternRedactor<T>(this.pdfDoc).Redact(parseResult, warningsCollection);
		}

		private static string extractElementText(ElementReader reader)
		{
			var retString = new System.Text.StringBuilder();
			Element element;
			while ((element = reader.Next()) != null)
			{
				// Only text runs and line breaks produce output, and text runs are appended
				// without separators. Form XObjects are read recursively. Each FormBegin is paired
				// with End so that the reader returns to the enclosing content.
				switch (element.GetType())
				{
					case Element.Type.e_text:
						var autoWrappedText = element.GetTextString();

						retString.Append(autoWrappedText);
						break;
					case Element.Type.e_text_new_line:
						retString.Append(Environment.NewLine);
						break;
					case Element.Type.e_form:
						reader.FormBegin();
						var text = extractElementText(reader);
						retString.Append(text);
						reader.End();
						break;
				}
			}

			return retString.ToString();
		}

		private bool checkAuthorization()
		{
			bool retVal;
			try
			{
				// Form filling counts as permitted unless a security handler exists and explicitly
				// refuses e_fill_forms. A document without security, a missing handler and any
				// exception all yield true.
				if (this.pdfDoc.InitSecurityHandler())
				{
					var securityHandler = this.pdfDoc.GetSecurityHandler();
					var permssmFormFill = securityHandler?.Authorize(SecurityHandler.Permission.e_fill_forms);

					retVal = permssmFormFill ?? true;
				}
				else
				{
					retVal = true;
				}
			}
			catch (Exception)
			{
				retVal = true;
			}

			return retVal;
		}

		/// <summary>
		/// Reads all content of the form, if no content available empty arrays are returned
		/// </summary>
		/// <returns>all content of the form</returns>
		public PdfFormsParserResult GetFormFields()
		{
			var retVal = new PdfFormsParserResult();
			retVal.IsDocumentFormFillingPermitted = this.checkAuthorization();
			retVal.PdfForms = FormReader.GetFormFields(this.pdfDoc);
			return retVal;
		}

		/// <summary>
		/// Iterates through the widgets of all form fields and clears their values.
		/// </summary>
		/// <param name="fieldValues">List of the field ids which should get cleared</param>
		/// <param name="exitOnException">A value indicating whether the method rethrows an exception that occurred while clearing.</param>
		public void ClearFormFields(List<string> fieldValues, bool exitOnException)
		{
			if (fieldValues == null || fieldValues.Count < 1)
				return;
			try
			{
				var clearer = new PdfFormFiller2(this.pdfDoc);
				clearer.ClearFields(fieldValues);

				// Appearances are refreshed only after all fields were cleared. When clearing
				// throws and exitOnException is false, the error is dropped and no refresh
				// happens.
				this.pdfDoc.RefreshFieldAppearances();
			}
			catch (Exception)
			{
				if (exitOnException)
					throw;
			}
		}

		/// <summary>
		/// Iterates through the form field widgets of the form and sets the values.
		/// </summary>
		/// <param name="fieldValues">a container holding the form field values keyed by their field id</param>
		/// <param name="exitOnException">A value indicating whether the method exits as soon as one error occurred while reading or validating.</param>
		public void SetFormFields(List<PdfFormFieldValue> fieldValues, bool exitOnException)
		{
			if (fieldValues == null || fieldValues.Count < 1)
				return;

			var configurator = new PdfFormFiller2(this.pdfDoc);
			configurator.ApplyValues(fieldValues, exitOnException);
		}

		/// <summary>
		/// Extract Xmp Metadata from PDF document
		/// </summary>
		/// <returns>extracted Xmp Metadata from the PDF document as raw bytes</returns>
		public byte[] GetXmpMetaData()
		{
			var metadata = PdfUtilities.ReadRootStreamBytes(this.pdfDoc);

			try
			{
				if (metadata != null)
				{
					// The bytes are parsed only to prove they are well-formed XML, and the
					// unchanged bytes are returned. Missing metadata returns null without error.
					// Any parse failure is wrapped in InvalidXmpDataException.
					using (var mStream = new System.IO.MemoryStream(metadata))
						// by reading the bytes into an XElement we can be sure that
						// we're working with XML
						XElement.Load(mStream);
				}
			}
			catch (Exception e)
			{
				throw new InvalidXmpDataException(e);
			}

			return metadata;
		}

		/// <summary>
		/// Parses links from this pdf
		/// </summary>
		/// <param name="parseGoToLinks">set to true to parse go-to-links</param>
		/// <param name="parseHyperlinks">set to true to parse hyperlinks (uri-links with embedded annotations)</param>
		/// <param name="extractHyperlinksFromText">set to true to also extract hyperlinks in visible text. Note that this is not perfect and may always have an impact on performance, especially with large amounts of hyperlinks inside of this pdf.</param>
		/// <returns>a list of parsed links</returns>
		public List<PdfLink> ParseLinks(bool parseGoToLinks, bool parseHyperlinks, bool extractHyperlinksFromText)
		{
			var resultList = PdfLinkReader.CollectLinks(this.pdfDoc, parseGoToLinks, parseHyperlinks);

			if (extractHyperlinksFromText)
			{
				var textLinks = new FieldParser(this.pdfDoc).ParseHyperlinks(null).ToHyperlinkCollection(null);

				// expensive operation - remove all links which have already been added as hyperlink annotation
				var cleanedTextList = new List<PdfLink>();
				foreach (var textLink in textLinks)
				{
					// A text link is dropped when an annotation link on the same page fully
					// contains its position. Each text link is compared with every annotation
					// link, so the cost grows with the product of both counts.
					if (!resultList.Any(a =>
						a.LinkOrigin.PageNumber == textLink.LinkOrigin.PageNumber &&
						a.LinkOrigin.Position.Contains(textLink.LinkOrigin.Position)))
						cleanedTextList.Add(textLink);
				}

				// no need to sort since the result will be in the same order as textLinks
				resultList = resultList.Union(cleanedTextList).ToList();
			}

			return resultList;
		}

		/// <summary>
		/// Parses all named destinations defined within this pdf document
		/// </summary>
		/// <returns>a list of named destinations defined within this pdf</returns>
		public List<NamedDestination> ParseNamedDestinations()
		{
			return NamedDestinationReader.GetNamedDestinations(this.pdfDoc);
		}


		/// <summary>
		/// Sets form field background or border color
		/// </summary>
		/// <param name="formFieldIds">List of form field ids</param>
		/// <param name="setBackground">Whether to set background or not</param>
		/// <param name="backgroundColor">the color</param>
		/// <param name="setBorder">Whether to set border or not</param>
		/// <param name="borderColor">the border color</param>
		/// <param name="width">the border width</param>
		public void SetFormFieldBackgroundAndBorderColor(List<string> formFieldIds, bool setBackground,
			Color backgroundColor, bool setBorder, Color borderColor, double width)
		{
			if (formFieldIds == null || formFieldIds.Count < 1)
				return;

			// 0 is the level the constructor treats as not PDF/A. It is passed unchanged when this
			// document is not flagged as PDF/A.
			PdfUtilities.PdfALevel pdfALevel = 0;
			if (this.pdfACompliant)
				pdfALevel = PdfUtilities.GetPdfALevel(this.pdfDoc);
			var configurator = new PdfFormFiller2(this.pdfDoc);
			configurator.ApplyWidgetStyle(formFieldIds, setBackground, backgroundColor,
				setBorder, borderColor, width, pdfALevel);
		}

		/// <summary>
		/// Sets all form fields to readonly
		/// </summary>
		public void SetAllFormFieldsReadonly()
		{
			var configurator = new PdfFormFiller2(this.pdfDoc);
			configurator.LockFieldsForEditing();
		}

		/// <summary>
		/// Extracts the PDF revisions from a given byte array (will extract the actual PDF file since already a revised PDF can
		/// contain more revisions within).
		/// Important: This method does not check the given PDF array in detail - the PDF list must be purely containing
		/// revisions, no incremental updates etc. may occur. If the number of ByteRanges gathered from a detected /SigFields
		/// is less than two, this method will throw an exception.
		/// </summary>
		/// <param name="rawPdfBytes">the raw PDF bytes container signature infos</param>
		/// <param name="pdfDocumentReadPassword">The user password of the PDF</param>
		/// <returns>the distinct PDF documents (= revisions)</returns>
		public static List<byte[]> ExtractRevisions(byte[] rawPdfBytes, string pdfDocumentReadPassword)
		{
			// One revision is collected for each signature field whose widget sits on a page.
			// Revisions follow the order of the field iterator, not their position in the file. If
			// a V dictionary has no ByteRange, or its ByteRange has fewer than two numbers, the
			// whole extraction stops with an exception.
			var revisions = new List<byte[]>();

			using (var pdfDoc = PdfUtilities.OpenPdfDocument(rawPdfBytes, pdfDocumentReadPassword))
			{
				var itr = pdfDoc.GetFieldIterator();
				while (itr.HasNext())
				{
					// if we have signature fields that are invisible widget annotations we need to check
					// whether we find the last one, since there may be same fields with no annotation
					// on this revision, however, they already existed on the PDF we are extracting from.
					var lastSignature = itr.Current();

					// check if the field is a form field and an annotation was found
					if (!lastSignature.IsValid() || !lastSignature.GetType().Equals(Field.Type.e_signature))
					{
						itr.Next();
						continue;
					}

					// check if found signature field is the last one from the document holding all annotations
					var fieldSdfObj = itr.Current().GetSDFObj();
					using (var annot = new Annot(fieldSdfObj))
					{
						if (PdfUtilities.GetAnnotationPage(pdfDoc, annot) == null)
						{
							itr.Next();
							continue;
						}
					}

					// retrieve the signature dictionary
					var fieldDictIterator = fieldSdfObj.GetDictIterator();

					// iterate through all entries of the signature dictionary ...
					while (fieldDictIterator.HasNext())
					{
						var fieldNameObject = fieldDictIterator.Key();
						if (fieldNameObject.IsName())
						{
							var fieldName = fieldNameObject.GetName();
							var fieldValue = fieldDictIterator.Value();

							// ... searching for the sig dictionary
							if (!fieldValue.IsContainer() || !fieldName.Equals("V"))
							{
								fieldDictIterator.Next();
								continue;
							}

							// ... searching for the byte range
							var byteRanges = fieldValue.Find("ByteRange");
							if (!byteRanges.HasNext())
							{
								throw new System.ApplicationException("No ByteRanges found!");
							}

							// ... containing 4 parameters 
							// if the size is 2, we can extract this revision, since it is finished
							// every revision ends with the "/ByteRange[ x x x x ]"
							var byteRangeSize = byteRanges.Value().Size();
							if (byteRangeSize >= 2)
							{
								// `byteRangeSize - 2` and `byteRangeSize - 1` is the length of the revision
								var revisionEnd = byteRanges.Value().GetAt(byteRangeSize - 1).GetNumber()
												  + byteRanges.Value().GetAt(byteRangeSize - 2)
													  .GetNumber();
								// The end of a revision is the offset plus the length of the last
								// ByteRange pair, which is where the signed bytes stop. For a
								// ByteRange of [0 840 9040 1200] the revision is the first 10240
								// bytes. The end must lie within rawPdfBytes before anything is
								// copied.
								if (!(revisionEnd >= 0 && revisionEnd <= rawPdfBytes.Length))
								{
									throw new System.ApplicationException(
										"ByteRanges exceed the document length: " + revisionEnd);
								}

								// The cast cannot leave int range because revisionEnd was just
								// checked against the array length.
								var byteLength = (int)revisionEnd;

								var revision = new byte[byteLength];
								Array.Copy(rawPdfBytes, 0, revision, 0, byteLength);

								revisions.Add(revision);
							}
							else
							{
								throw new System.ApplicationException(
									"Unexpected ByteRanges size of " + byteRangeSize);
							}
						}

						fieldDictIterator.Next();
					} // fieldDictIterator.HasNext

					itr.Next();
				} // itr.HasNext
			}

			return revisions;
		}

		/// <summary>
		/// Password protects given PDF content.
		/// </summary>
		/// <param name="rawPdfBytes">raw PDF data</param>
		/// <param name="oldPassword">the old PDF password</param>
		/// <param name="newPassword">the new PDF password</param>
		/// <returns>password protected new PDF data</returns>
		public static byte[] PasswordProtectPdf(byte[] rawPdfBytes, string oldPassword, string newPassword)
		{
			using (var pdfDoc = PdfUtilities.OpenPdfDocument(rawPdfBytes, oldPassword))
			{
				using (var passwordHandler = new StdSecurityHandler())
				{
					passwordHandler.ChangeUserPassword(newPassword);
					pdfDoc.SetSecurityHandler(passwordHandler);
				}

				// The document is written out completely in linearized form with the new user
				// password, and no incremental update is used.
				var finalPdfData = pdfDoc.Save(SDFDoc.SaveOptions.e_linearized);
				return finalPdfData;
			}
		}

		/// <summary>
		/// Parses given PDF file and provides certificate informations of given PDF signature, identified by its field id
		/// </summary>
		/// <param name="rawPdfBytes">raw PDF document</param>
		/// <param name="pdfDocumentReadPassword">the PDF document read password</param>
		/// <param name="fieldId">the field identifier to search for</param>
		/// <returns>the certificate information contained within the signature</returns>
		public static SignatureCertificateInformation GetSignatureCertificateInformation(byte[] rawPdfBytes,
			string pdfDocumentReadPassword, string fieldId)
		{
			return PdfSignatureReader.GetSignerCertificateInfo(rawPdfBytes, pdfDocumentReadPassword, fieldId);
		}

		/// <summary>
		/// Verifies the given PDF file, if it is signed with Adobe standard PKCS#7
		/// </summary>
		/// <param name="rawPdfBytes">raw PDF data</param>
		/// <param name="pdfDocumentReadPassword">the pdf document read password</param>
		/// <param name="fieldId">the field id of the signature to verify</param>
		/// <returns>the verification result</returns>
		public static PdfVerificationResult VerifySignature(byte[] rawPdfBytes, string pdfDocumentReadPassword,
			string fieldId)
		{
			return PdfSignatureReader.VerifySignatureField(rawPdfBytes, pdfDocumentReadPassword, fieldId);
		}

		/// <summary>
		/// Verifies the given (raw) PDF file for any signatures existing within the file
		/// </summary>
		/// <param name="rawPdfBytes">raw PDF data</param>
		/// <param name="pdfDocumentReadPassword">the pdf document read password</param>
		/// <returns>the verification result</returns>
		public static List<PdfVerificationResult> VerifySignatures(byte[] rawPdfBytes, string pdfDocumentReadPassword)
		{
			return PdfSignatureReader.VerifyAllSignatures(rawPdfBytes, pdfDocumentReadPassword);
		}

		/// <summary>
		/// Determines if a PDF is signed with a detached PKCS#7 signature
		/// </summary>
		/// <param name="data">the file data</param>
		/// <returns>whether the document is signed with PKCS#7</returns>
		public static bool IsSignedWithPkcs7(byte[] data)
		{
			return PdfSignatureReader.IsSigned(data);
		}

		/// <summary>
		/// Determines the PAdES level a given PKCS#7 signature has
		/// Calculation is base on the information from http://www.etsi.org/deliver/etsi_ts/102700_102799/
		/// 102778/01.01.01_60/ts_102778-4v010101p.pdf Page 15
		/// </summary>
		/// <param name="rawPdfBytes">raw PDF data</param>
		/// <param name="pdfDocumentReadPassword">the PDF read password</param>
		/// <param name="signatureId">the signature id to check</param>
		/// <returns>the PAdES level</returns>
		public static PadesLevels GetPadesLevel(byte[] rawPdfBytes, string pdfDocumentReadPassword,
			string signatureId)
		{
			return PdfSignatureReader.GetPadesLevel(rawPdfBytes, pdfDocumentReadPassword, signatureId);
		}

		/// <summary>
		/// Extends the signature with a VRI dictionary and some arrays with certificates, CRLs and OCSP responses.
		/// Respetively the CERT(ifcate), CRL(CertificateRevocationList) and OCSP (OnlineCertificateStatusProtocol) array.
		/// The VRI consists of all these three arrays.
		/// </summary>
		/// <param name="certificates">Certificate Chain of the Certificate that is using for the signature</param>
		/// <param name="crls">CRLs of the certificate and the certificate chain</param>
		/// <param name="ocspResponses">OCSP responses of the certificate and the certificate chain</param>
		public void AddDSSDictionary(List<System.Security.Cryptography.X509Certificates.X509Certificate2> certificates,
			List<byte[]> crls, List<byte[]> ocspResponses)
		{
			var adder = new PadesLtv(this.pdfDoc);

			adder.AddDSSDictionary(certificates, crls, ocspResponses);
		}

		/// <summary>
		/// Adds form fields to PDF document 
		/// </summary> 
		/// <param name="forms">Form fields to be added to PDF document</param>
		public void AddFormFieldsToDocument(List<PdfForm> forms)
		{
			if (forms != null)
			{
				// Only signature fields are checked for name clashes and duplicate ids. All checks
				// run before anything is written, so any failure leaves the document unchanged.
				var sigFields =
					forms.Where(a => a is PdfFormSignatureField).ToArray();

				foreach (var sigField in sigFields)
				{
					if (this.FieldNameExists(sigField.Id))
					{
						throw new System.ArgumentException(
							$"The field with the id '{sigField.Id}' already " +
							"exists in this document, overriding is not supported!", nameof(forms));
					}
				}

				// check for equal ids
				var equalIdsGroup = sigFields.GroupBy(a => a.Id).FirstOrDefault(a => a.Count() > 1);
				if (equalIdsGroup != null)
				{
					throw new System.ArgumentException(
						$"The field with the id '{equalIdsGroup.Key}' already exists within the given FormFields!");
				}

				// determine whether this pdf is already signed with adobe - when it is we do not want to allow
				// adding any other form fields than signature fields if we want to remain compliant
				var isSignedWithAdobe = this.IsSignedWithAdobe();
				if (isSignedWithAdobe)
				{
					if (forms.Any(a => !(a is PdfFormSignatureField)))
					{
						throw new AddPdfFormsToSignedDocumentException(
							"It is not allowed to add non-signature form fields to a " +
							"PDF document that is already signed with Adobe (left due to Adobe Acrobat compatibility). " +
							"Adding signature fields is still allowed.");
					}
				}
			}

			new PdfFormFiller().ApplyFormValues(this.pdfDoc, forms);
		}
	}
}

/*
 * Data types for a workstep's XML configuration: page images of the documents, per-document
 * envelope details, error details, workstep exceptions and expire options. The outer configuration
 * types each offer a static FromXElement that returns null for a null element. They are written
 * back through AppendToDocument, where OutputDefinition decides whether explanatory XML comments
 * are emitted and whether manager-only or client-only attributes appear. DocumentImagesInformation
 * and EnvelopeInformation keep a LazyElement in _value and reach their data only through its
 * Value, a DocumentImagesInformationImplementation or EnvelopeInformationImplementation.
 * GeneralWorkstepException carries a support id and extra parameters that pass from an inner
 * GeneralWorkstepException to the outer one.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;
using quatevio.Sdk.Log4Net;
using quatevio.Sdk.Log4Net.DefaultSource;
using System.Drawing;
using quatevio.Sdk.Log4Net.ToLogExtension;
using System.Reflection;
using Quatevio.Ssp.Common;
using Quatevio.Ssp.Common.Log;
using quatevio.Plugin.GenericSigning.Types.Common;
using quateza.eSigner.LogHelpers;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.SupportTypes;
using System.Collections.ObjectModel;

namespace quateza.WorkstepController.Types {
	/// <summary>
	/// Every property and AddOrUpdate go through _value.Value to a
	/// DocumentImagesInformationImplementation, while AppendToDocument hands the writer to _value
	/// itself.
	/// </summary>
	public class DocumentImagesInformation: ConfigElement {
		public DocumentImagesInformation() {
			this._value = new LazyElement<DocumentImagesInformationImplementation>();
		}

		public DocumentImagesInformation(IEnumerable<DocumentPage> pages) {
			this._value = new LazyElement<DocumentImagesInformationImplementation>(pages);
		}

		/// <summary>
		/// Same element name as the implementation's XmlRoot, which is the name actually written.
		/// </summary>
		public const string XmlRoot = "documentPages";

		private LazyElement<DocumentImagesInformationImplementation> _value;

		public Int32 Dpi {
			get {
				return _value.Value.Dpi;
			}
			set {
				_value.Value.Dpi = value;
			}
		}

		public Int32 Compression {
			get {
				return _value.Value.Compression;
			}
			set {
				_value.Value.Compression = value;
			}
		}

		public Pdf2ImageConfigurationBase.ImageFormats ImageFormat {
			get {
				return _value.Value.ImageFormat;
			}
			set {
				_value.Value.ImageFormat = value;
			}
		}

		public ReadOnlyCollection<DocumentPage> DocumentImages {
			get {
				return _value.Value.DocumentImages;
			}
		}

		public Size? ImageOutputSizeInPixel {
			get {
				return _value.Value.ImageOutputSizeInPixel;
			}
			set {
				_value.Value.ImageOutputSizeInPixel = value;
			}
		}
		public Enums.ColorDepths ColorDepth {
			get {
				return _value.Value.ColorDepth;
			}
			set {
				_value.Value.ColorDepth = value;
			}
		}

		/// <summary>
		/// Returns null for a null element, so callers can pass an optional child element straight
		/// in; otherwise the element goes into a new LazyElement that replaces the one created by
		/// the parameterless constructor.
		/// </summary>
		public static DocumentImagesInformation FromXElement(XElement root, Boolean allowUpdatingFromDocumentField = false) {
			if (root == null) {
				return null;
			}
			var dst = new DocumentImagesInformation();
			dst._value = new LazyElement<DocumentImagesInformationImplementation>(root);
			return dst;
		}
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
			this._value.AppendToDocument(writer, outputDefinition);
		}

		/// <summary>
		/// Pages are keyed by document reference number and page number, so adding a page for an
		/// existing pair replaces it and reports the replaced page's DocumentId to the callback.
		/// </summary>
		public void AddOrUpdate(DocumentPage page, Action<String> callbackForReplacedDocumentId) {
			this._value.Value.AddOrUpdate(page, callbackForReplacedDocumentId);
		}
	}

	/// <summary>
	/// Holds the image settings and the pages, the latter in a ConcurrentDictionary keyed by
	/// getDictionaryKey so that each (document, page) pair appears once.
	/// </summary>
	public class DocumentImagesInformationImplementation: LazyConfigElement {
		public DocumentImagesInformationImplementation() {
		}
		public DocumentImagesInformationImplementation(IEnumerable<DocumentPage> pages)
			: base() {
			// Replaces the field initializer's dictionary; if two pages share both DocRefNumber
			// and PageNumber, the ConcurrentDictionary constructor throws ArgumentException for
			// the repeated key.
			this._images = new System.Collections.Concurrent.ConcurrentDictionary<String, DocumentPage>(
				pages.Select(_ => new KeyValuePair<String, DocumentPage>(getDictionaryKey(_), _)));
		}

		public DocumentImagesInformationImplementation(XElement root)
			: base(root) {
			// A null root leaves every setting at its default and keeps the empty dictionary from
			// the field initializer.
			if (root != null) {
				this.Dpi = XmlUtils.GetAttributeIntValue(root, "dpi");
				this.Compression = XmlUtils.GetAttributeIntValue(root, "compression");
				// Each page child goes through DocumentPage.FromXElement; the same repeated-key
				// rule applies as in the page-list constructor.
				this._images = new System.Collections.Concurrent.ConcurrentDictionary<String, DocumentPage>(
					root.Elements(DocumentPage.XmlRoot)
						.Select(DocumentPage.FromXElement)
						.Select((_) => new KeyValuePair<String, DocumentPage>(getDictionaryKey(_), _)));
				// The imageFormat attribute is matched ignoring case, which lets the lower-case
				// value written by AppendToDocument be read back.
				this.ImageFormat = (Pdf2ImageConfigurationBase.ImageFormats)XmlUtils.EnumParse(typeof(Pdf2ImageConfigurationBase.ImageFormats), XmlUtils.GetAttributeValue(root, "imageFormat"), ignoreCase: true);
				// A missing or empty colorDepth attribute falls back to SDK_DEFAULT instead of
				// being parsed.
				if (!String.IsNullOrEmpty(XmlUtils.GetAttributeValue(root, "colorDepth"))) {
					this.ColorDepth = (Enums.ColorDepths)XmlUtils.EnumParse(typeof(Enums.ColorDepths), XmlUtils.GetAttributeValue(root, "colorDepth"), ignoreCase: true);
				} else {
					this.ColorDepth = Enums.ColorDepths.SDK_DEFAULT;
				}
				var outputSize = root.Element("imageOutputSizeInPixel");
				if (outputSize != null) {
					// A missing width or height element yields -1, and the size is set only when
					// both are zero or greater; for example, width 800 with no height element
					// leaves ImageOutputSizeInPixel null.
					var w = XmlUtils.GetIntValue(outputSize.Element("width"), -1);
					var h = XmlUtils.GetIntValue(outputSize.Element("height"), -1);
					if (w > -1 && h > -1) {
						this.ImageOutputSizeInPixel = new Size(w, h);
					}
				}
			}
		}


		public const string XmlRoot = "documentPages";

		private Int32 _dpi;
		private Int32 _compression;
		private Pdf2ImageConfigurationBase.ImageFormats _imageFormat;
		private Size? _imageOutputSize;
		private Enums.ColorDepths _colorDepth;
		/// <summary>
		/// The initializer gives the parameterless constructor an empty dictionary; the other
		/// constructors assign their own.
		/// </summary>
		private readonly System.Collections.Concurrent.ConcurrentDictionary<String, DocumentPage> _images = new System.Collections.Concurrent.ConcurrentDictionary<String, DocumentPage>();

		public Int32 Dpi {
			get {
				return _dpi;
			}
			set {
				_dpi = value;
			}
		}

		public Int32 Compression {
			get {
				return _compression;
			}
			set {
				_compression = value;
			}
		}

		public Pdf2ImageConfigurationBase.ImageFormats ImageFormat {
			get {
				return _imageFormat;
			}
			set {
				_imageFormat = value;
			}
		}

		/// <summary>
		/// Builds a fresh sorted snapshot on each read, since the dictionary keeps no order:
		/// ordered by DocRefNumber, then PageNumber, so (document, page) pairs (2,1), (1,3), (1,1)
		/// come out as (1,1), (1,3), (2,1). Pages added later do not appear in a list already
		/// returned.
		/// </summary>
		public ReadOnlyCollection<DocumentPage> DocumentImages {
			get {
				var result = _images.Values.ToList();
				result.Sort((_, __) => {
					var res = _.DocRefNumber.CompareTo(__.DocRefNumber);
					if (res != 0) {
						return res;
					}
					return _.PageNumber.CompareTo(__.PageNumber);
				});
				return result.AsReadOnly();
			}
		}

		public Size? ImageOutputSizeInPixel {
			get {
				return _imageOutputSize;
			}
			set {
				_imageOutputSize = value;
			}
		}

		public Enums.ColorDepths ColorDepth {
			get {
				return _colorDepth;
			}
			set {
				_colorDepth = value;
			}
		}

		/// <summary>
		/// For example, document 1 page 3 gives "1-3"; the hyphen keeps document 1 page 23 ("1-23")
		/// apart from document 12 page 3 ("12-3").
		/// </summary>
		private static String getDictionaryKey(DocumentPage page) {
			return String.Format("{0}-{1}", page.DocRefNumber, page.PageNumber);
		}

		/// <summary>
		/// A new key is added without calling the callback; for an existing key the update delegate
		/// passes the old page's DocumentId to the callback, if one is given, and stores the new
		/// page in its place.
		/// </summary>
		public void AddOrUpdate(DocumentPage page, Action<String> callbackForReplacedDocumentId) {
			var key = getDictionaryKey(page);
			this._images.AddOrUpdate(key, page, (_, oldVal) => {
				callbackForReplacedDocumentId?.Invoke(oldVal.DocumentId);
				return page;
			});
		}

		/// <summary>
		/// Writes the comments ahead of the element, then the settings as attributes formatted in
		/// invariant culture so the XML constructor can parse them back.
		/// </summary>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
			if (outputDefinition.AddXmlComments) {
				writer.WriteComment("Dots per inch used when creating document images from pdf");
				writer.WriteComment("Multiplier used to calculate the actual pixel count in images created by eSigner");
				writer.WriteComment("RGB or GRAYSCALE");
				writer.WriteComment("INDEXED, RGB, RGB24, GRAYSCALE, BLACKWHITE");
				writer.WriteComment("Defines maximum extensions of the document pages images in pixels. imageOutputSizeInPixel only affects how many pixel are used the final output images");
			}
			writer.WriteStartElement(XmlRoot);
			writer.WriteAttributeString("dpi", Dpi.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("compression", Compression.ToString(System.Globalization.CultureInfo.InvariantCulture));
			// Lower-cased here and read back with ignoreCase in the XML constructor.
			writer.WriteAttributeString("imageFormat", this.ImageFormat.ToString().ToLower());
			// The enum member name, which is the form the XML constructor parses.
			writer.WriteAttributeString("colorDepth", Enum.GetName(typeof(Enums.ColorDepths), this.ColorDepth));
			// The size element is written only for manager output and only when a size is set, so
			// client output never contains it.
			if (outputDefinition.IsManager == true && this.ImageOutputSizeInPixel != null) {
				if (outputDefinition.AddXmlComments) {
					writer.WriteComment("Currently removed in api's response, only returned if AdditionalInformation = true is set.");
				}
				writer.WriteStartElement("imageOutputSizeInPixel");
				XmlUtils.WriteElement(writer, "width", this.ImageOutputSizeInPixel.Value.Width);
				XmlUtils.WriteElement(writer, "height", this.ImageOutputSizeInPixel.Value.Height);
				writer.WriteEndElement();
			}

			// Pages come out in DocumentImages order: by document reference number, then page
			// number.
			foreach (var image in DocumentImages) {
				image.AppendToDocument(writer, outputDefinition);
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// One page image: the element text is its document id, its position is DocRefNumber plus
	/// PageNumber, and manager and client output carry different attribute sets.
	/// </summary>
	public class DocumentPage: ConfigElement {
		/// <summary>
		/// A page built in code starts as new and belonging to document 1.
		/// </summary>
		public DocumentPage() {
			this.IsNew = true;
			this.DocRefNumber = 1;
		}

		internal const String XmlRoot = "page";
		internal const String XmlAttrPageNumber = "number";

		private Int32 _pageNumber;
		private Int32 _docRefNumber;
		private String _documentId;
		private Boolean _isNew;
		private Single _width;
		private Single _height;
		private Boolean _isCleared;
		private DateTime _expiresAt;

		public Int32 PageNumber {
			get {
				return _pageNumber;
			}
			set {
				_pageNumber = value;
			}
		}

		public Int32 DocRefNumber {
			get {
				return _docRefNumber;
			}
			set {
				_docRefNumber = value;
			}
		}

		public String DocumentId {
			get {
				return _documentId;
			}
			set {
				_documentId = value;
			}
		}

		public Boolean IsNew {
			get {
				return _isNew;
			}
			set {
				_isNew = value;
			}
		}

		public Single Width {
			get {
				return _width;
			}
			set {
				_width = value;
			}
		}

		public Single Height {
			get {
				return _height;
			}
			set {
				_height = value;
			}
		}

		public Boolean IsCleared {
			get {
				return _isCleared;
			}
			set {
				_isCleared = value;
			}
		}

		public DateTime ExpiresAt {
			get {
				return _expiresAt;
			}
			set {
				_expiresAt = value;
			}
		}

		/// <summary>
		/// Starts from the parameterless constructor but overwrites every property, so a page read
		/// without isNew gets false rather than the constructor's true; a missing docRefNumber
		/// gives 1, missing width or height 0, and a missing expiresAt DateTime.MaxValue.
		/// </summary>
		internal static DocumentPage FromXElement(XElement root) {
			if (root == null) {
				return null;
			}

			var dp = new DocumentPage();
			dp.DocumentId = root.Value;
			dp.PageNumber = XmlUtils.GetAttributeIntValue(root, "number");
			dp.DocRefNumber = XmlUtils.GetAttributeIntValue(root, "docRefNumber", defaultValue: 1);
			dp.IsNew = XmlUtils.GetAttributeBoolValue(root, "isNew", defaultValue: false);
			dp.Width = XmlUtils.GetAttributeFloatValue(root, "width", defaultValue: 0);
			dp.Height = XmlUtils.GetAttributeFloatValue(root, "height", defaultValue: 0);
			dp.IsCleared = XmlUtils.GetAttributeBoolValue(root, "cleared", defaultValue: false);
			dp.ExpiresAt = XmlUtils.GetAttributeDateTimeValue(root, "expiresAt", defaultValue: DateTime.MaxValue);
			return dp;
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
			if (outputDefinition.AddXmlComments) {
				writer.WriteComment("A DocReferenceNumber of 1 always refers to the main document which should be signed");
				writer.WriteComment("Width and height are required for ReturnFileType: StructXML");
				writer.WriteComment("If this flag is set to true, the history-element contains the signature from the last signing-process (add, delete or update)");
				writer.WriteComment("Only available with AdditionalInformation = true");
				writer.WriteComment("Only available with AdditionalInformation = true");
			}
			writer.WriteStartElement(XmlRoot);
			writer.WriteAttributeString("docRefNumber", DocRefNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("number", PageNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
			// Client output carries only width and height, and manager output only isNew, cleared
			// and expiresAt. Reading client output back therefore gives IsNew false and ExpiresAt
			// DateTime.MaxValue, and reading manager output back gives width and height 0.
			if (!outputDefinition.IsManager) {
				writer.WriteAttributeString("width", Width.ToString(System.Globalization.CultureInfo.InvariantCulture));
				writer.WriteAttributeString("height", Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			if (outputDefinition.IsManager) {
				writer.WriteAttributeString("isNew", this.IsNew ? "true" : "false");
				writer.WriteAttributeString("cleared", this.IsCleared ? "true" : "false");
				XmlUtils.WriteDateTimeAttribute(writer, "expiresAt", this.ExpiresAt);
			}
			// The document id becomes the element text that FromXElement reads back through
			// root.Value.
			writer.WriteString(this.DocumentId);
			writer.WriteEndElement();
		}
	}
}

namespace quateza.WorkstepController.Types {
	/// <summary>
	/// Per-document details for the envelope, stored by EnvelopeInformationImplementation under
	/// their DocRefNumber.
	/// </summary>
	public class EnvelopeDocumentInformation: ConfigElement {
		public EnvelopeDocumentInformation() {
			this.PageSizes = new List<SizeF>();
			this.IsOptionalDocument = false;
			this.Enabled = true;
		}

		/// <summary>
		/// Unlike the parameterless constructor, this one leaves PageSizes null.
		/// </summary>
		public EnvelopeDocumentInformation(Int32 docRefNumber, String name) {
			this.DocRefNumber = docRefNumber;
			this.Name = name;
			this.IsOptionalDocument = false;
			this.Enabled = true;
		}

		public const string XmlRoot = "EnvelopeDocumentInformation";

		private Int32 _docRefNumber;
		private Int32 _numberOfPages;
		private List<SizeF> _pageSizes;
		private String _name;
		private Boolean _isOptional;
		private Boolean _enabled;
		private Boolean _isPkcs7;
		
		public Int32 DocRefNumber {
			get {
				return _docRefNumber;
			}
			set {
				_docRefNumber = value;
			}
		}

		public Int32 NumberOfPages {
			get {
				return _numberOfPages;
			}
			set {
				_numberOfPages = value;
			}
		}

		/// <summary>
		/// PageSizes is neither read by FromXElement nor written by AppendToDocument, so it does
		/// not survive an XML round trip.
		/// </summary>
		public List<SizeF> PageSizes {
			get {
				return _pageSizes;
			}
			set {
				_pageSizes = value;
			}
		}

		public String Name {
			get {
				return _name;
			}
			set {
				_name = value;
			}
		}

		public Boolean IsOptionalDocument {
			get {
				return _isOptional;
			}
			set {
				_isOptional = value;
			}
		}

		public Boolean Enabled {
			get {
				return _enabled;
			}
			set {
				_enabled = value;
			}
		}

		public Boolean IsPkcs7 {
			get {
				return _isPkcs7;
			}
			set {
				_isPkcs7 = value;
			}
		}

		/// <summary>
		/// Missing attributes take defaults: docRefNumber 1, an empty name, isOptional and isPkcs7
		/// false, and enabled true; a null element gives null.
		/// </summary>
		public static EnvelopeDocumentInformation FromXElement(XElement root) {
			if (root != null) {
				var info = new EnvelopeDocumentInformation
				{
					DocRefNumber = XmlUtils.GetAttributeIntValue(root, "docRefNumber", defaultValue: 1),
					NumberOfPages = XmlUtils.GetAttributeIntValue(root, "numberOfPages"),
					Name = XmlUtils.GetAttributeValue(root, "name", string.Empty),
					IsOptionalDocument = XmlUtils.GetAttributeBoolValue(root, "isOptional", defaultValue: false),
					IsPkcs7 = XmlUtils.GetAttributeBoolValue(root, "isPkcs7", defaultValue: false),
					Enabled = XmlUtils.GetAttributeBoolValue(root, "enabled", defaultValue: true)
				};
				return info;
			}
			return null;
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
			if (outputDefinition.AddXmlComments) {
				writer.WriteComment("Name of the document provided from the kernel");
				writer.WriteComment("Can be defined in the storagerequest and will be added to the document name if inSigningnameExt=true and outputXty=DOC");
				writer.WriteComment("PKCS#7 flag of the document");
				writer.WriteComment("Enabled flag of the document given in the kernel");
			}

			// The element is named "Document" rather than XmlRoot, and
			// EnvelopeInformationImplementation reads its children by that same name.
			writer.WriteStartElement("Document");
			writer.WriteAttributeString("numberOfPages", this.NumberOfPages.ToString());
			writer.WriteAttributeString("docRefNumber", DocRefNumber.ToString());
			writer.WriteAttributeString("name", this.Name);
			XmlUtils.WriteAttribute(writer, "isOptional", this.IsOptionalDocument);
			XmlUtils.WriteAttribute(writer, "isPkcs7", this.IsPkcs7);
			XmlUtils.WriteAttribute(writer, "enabled", this.Enabled);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Documents and output both go through _value to an EnvelopeInformationImplementation.
	/// </summary>
	public class EnvelopeInformation: ConfigElement {
		public EnvelopeInformation() {
			this._value = new LazyElement<EnvelopeInformationImplementation>();
		}

		public SupportTypes.EnvelopeDocumentDictionary Documents {
			get {
				return _value.Value.Documents;
			}
			set {
				_value.Value.Documents = value;
			}
		}

		/// <summary>
		/// Returns null for a null element; otherwise the element goes into a new LazyElement that
		/// replaces the one made by the constructor.
		/// </summary>
		public static EnvelopeInformation FromXElement(XElement root, Boolean allowUpdatingFromDocumentField = false) {
			if (root == null) {
				return null;
			}

			var dst = new EnvelopeInformation();
			dst._value = new LazyElement<EnvelopeInformationImplementation>(root);

			return dst;
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
			_value.AppendToDocument(writer, outputDefinition);
		}

		public const string XmlRoot = "EnvelopeInformation";

		private LazyElement<EnvelopeInformationImplementation> _value;
	}

	/// <summary>
	/// Keeps the envelope's documents in an EnvelopeDocumentDictionary keyed by DocRefNumber.
	/// </summary>
	public class EnvelopeInformationImplementation: LazyConfigElement {
		public EnvelopeInformationImplementation() {
			this.newDocument();
		}

		public EnvelopeInformationImplementation(XElement root)
			: base(root) {
			// With a null root newDocument is never called, so Documents stays null; otherwise
			// each Document child is added under its DocRefNumber, which is 1 when the attribute
			// is missing.
			if (root != null) {
				this.newDocument();
				foreach (var envelopeInformationElement in root.Elements("Document")) {
					var docInfo = EnvelopeDocumentInformation.FromXElement(envelopeInformationElement);
					this.Documents.Add(docInfo.DocRefNumber, docInfo);
				}
			}
		}

		private void newDocument() {
			this.Documents = new SupportTypes.EnvelopeDocumentDictionary();
		}

		public const string XmlRoot = "EnvelopeInformation";

		private EnvelopeDocumentDictionary _documents;

		public EnvelopeDocumentDictionary Documents {
			get {
				return _documents;
			}
			set {
				_documents = value;
			}
		}

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
			if (outputDefinition.AddXmlComments) {
				writer.WriteComment("Some information that is NOT required on the server side but helpful for rendering e.g. a signing page");
			}
			// Writes one Document element per entry, in the order the dictionary yields its keys,
			// inside a tdoc_EnvelopeInformation element.
			writer.WriteStartElement("tdoc_EnvelopeInformation");
			foreach (var docId in this.Documents.Keys) {
				var envelopeDocumentInformation = this.Documents[docId];
				envelopeDocumentInformation.AppendToDocument(writer, outputDefinition);
			}
			writer.WriteEndElement();
		}
	}
}

namespace quateza.WorkstepController.Types {
	public partial class ErrorInfo {
		public ErrorInfo() {
		}

		private String _errorId;
		private String _supportId;
		private String _errorMessage;
		/// <summary>
		/// Starts empty so callers can add entries at once; the setter can replace it with any
		/// dictionary, null included.
		/// </summary>
		private IDictionary<String, String> _aditionalParameters = new Dictionary<string, string>();

		public String ErrorID {
			get {
				return _errorId;
			}
			set {
				_errorId = value;
			}
		}

		public String SupportId {
			get {
				return _supportId;
			}
			set {
				_supportId = value;
			}
		}

		public String ErrorMessage {
			get {
				return _errorMessage;
			}
			set {
				_errorMessage = value;
			}
		}

		public IDictionary<String, String> AdditionalParameters {
			get {
				return _aditionalParameters;
			}
			set {
				_aditionalParameters = value;
			}
		}
	}
}

namespace quateza.WorkstepController.Types.Exceptions {
	/// <summary>
	/// Exception thrown when a workstep encounters a problem
	/// </summary>
	public class GeneralWorkstepException: ApplicationException {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the GeneralWorkstepException class
		/// </summary>
		public GeneralWorkstepException(QuatevioLogMessage logMessage)
			:base(logMessage.ToString()) {
			// The base message here is the plain log text, while the other constructors pass it
			// XML-encoded.
			_quatevioLogMessage = logMessage;
			// No inner exception exists in this constructor, so a fresh support id and an empty
			// parameter dictionary are created.
			this.setSupportIdAndAdditionalParameters(logMessage.ErrorId, logMessage.ToString(), null);
			this.AddQuatevioLogMessage(logMessage);
		}

		public GeneralWorkstepException(QuatevioLogMessage logMessage, IDictionary<string, string> additionalParameters)
			:base(logMessage.ToString().XmlEncoded()) {
			_quatevioLogMessage = logMessage;
			// The given parameters are merged after the support id and dictionary have been
			// chosen.
			this.setSupportIdAndAdditionalParameters(logMessage.ErrorId, logMessage.ToString(), additionalParameters);
			this.AddQuatevioLogMessage(logMessage);
		}

		public GeneralWorkstepException(QuatevioLogMessage logMessage, Exception innerException)
			:base(logMessage.ToString().XmlEncoded(), innerException) {
			_quatevioLogMessage = logMessage;
			// Runs after the base constructor has stored innerException, so an inner
			// GeneralWorkstepException's support id and parameters carry over.
			this.setSupportIdAndAdditionalParameters(logMessage.ErrorId, logMessage.ToString(), null);
			this.AddQuatevioLogMessage(logMessage);
		}

		public GeneralWorkstepException(QuatevioLogMessage logMessage, Exception innerException, IDictionary<string, string> additionalParameters)
			:base(logMessage.ToString().XmlEncoded(), innerException) {
			_quatevioLogMessage = logMessage;
			this.setSupportIdAndAdditionalParameters(logMessage.ErrorId, logMessage.ToString(), additionalParameters);
			this.AddQuatevioLogMessage(logMessage);
		}

		public QuatevioLogMessage QuatevioLogMessage {
			get {
				return _quatevioLogMessage;
			}
		}

		public string ErrorId {
			get {
				return _errorId;
			}
			set {
				this._errorId = value;
			}
		}

		public string ErrorMessage {
			get {
				return this._errorMessage;
			}
			set {
				// Stores the XML-encoded text, so reading ErrorMessage gives the encoded form;
				// null stays null.
				this._errorMessage = value != null ? value.XmlEncoded() : null;
			}
		}

		public string AuditTrailMarker {
			get {
				return _auditTrailMarker;
			}
			set {
				this._auditTrailMarker = value;
			}
		}

		/// <summary>
		/// The unique support id which is also used in the error logs
		/// </summary>
		public string SupportId {
			// Set only through setSupportId during construction.
			get {
				return this._supportId;
			}
		}

		private void setSupportId(string value) {
			this._supportId = value;
		}

		/// <summary>
		/// A dictionary of aditional error information which should be returned to the client
		/// </summary>
		public IDictionary<string, string> AdditionalParameters {
			get {
				return this._additionalParameters;
			}
		}

		private void setAdditionalParameters(IDictionary<string, string> value) {
			this._additionalParameters = value;
		}

		/// <summary>
		/// Takes the support id and the very same dictionary object from an inner
		/// GeneralWorkstepException, so entries merged here also show on the inner exception.
		/// Otherwise it creates a new id and dictionary. The given parameters then go through
		/// AddOrUpdate, and ErrorId and the encoded ErrorMessage are set. Only after that are
		/// SupportId and ErrorId handed to LogHelper.SetErrorProperties.
		/// </summary>
		private void setSupportIdAndAdditionalParameters(String errorId, String errorMessage, IDictionary<string, string> additionalParameters) {
			if (this.InnerException is GeneralWorkstepException) {
				var workstepEx = (GeneralWorkstepException) this.InnerException;
				this.setSupportId(workstepEx.SupportId);
				this.setAdditionalParameters(workstepEx.AdditionalParameters);
			} else {
				this.setSupportId(SupportIdGenerator.GenerateSupportId());
				this.setAdditionalParameters(new Dictionary<string, string>());
			}
			// A null dictionary merges nothing and leaves the chosen dictionary as it is.
			if (additionalParameters != null) {
				foreach (var p in additionalParameters) {
					this.AdditionalParameters.AddOrUpdate(p.Key, p.Value);
				}
			}
			this.ErrorId = errorId;
			this.ErrorMessage = errorMessage;
			LogHelper.SetErrorProperties(this.SupportId, this.ErrorId);
		}

		private bool isCurrentError(FieldInfo _) {
			return _.GetValue(null).Equals(this.ErrorId);
		}

		#endregion

		private string _errorMessage;
		private readonly QuatevioLogMessage _quatevioLogMessage;
		private string _errorId;
		private string _auditTrailMarker;
		private string _supportId;
		private IDictionary<string, string> _additionalParameters;
	}

	public class WorkstepConfigurationException: GeneralWorkstepException {
		/// <summary>
		/// Chains with a null inner exception, so a new support id is always generated.
		/// </summary>
		public WorkstepConfigurationException(QuatevioLogMessage logMessage)
			:this(logMessage, null) {
		}

		public WorkstepConfigurationException(QuatevioLogMessage logMessage, Exception innerException)
			: base(logMessage, innerException) {
		}
	}
}

namespace quateza.WorkstepController.Types {
	/// <summary>
	/// Expire options read from and written to one element, using the same static names for the
	/// child elements both ways.
	/// </summary>
	public class ExpireWorkstepConfiguration: ConfigElementRoot {
		/// <summary>
		/// These names are static but not readonly, so assigning one changes both reading and
		/// writing for every instance.
		/// </summary>
		public static string XmlRoot = "expireWorkstepConfiguration";
		public static string XmlAcceptMissingWorkstep = "acceptMissingWorkstep";

		public bool AcceptMissingWorkstep { get; set; }

		public static string XmlAcceptWrongState = "acceptWrongState";

		public bool AcceptWrongState { get; set; }

		public ExpireWorkstepConfiguration() {
		}

		/// <summary>
		/// Each explanatory comment is written just before what it describes; the first one comes
		/// ahead of the enclosing element.
		/// </summary>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition) {
			if (outputDefinition.AddXmlComments) {
				writer.WriteComment("Do not fail, but do NOT invoke the expire workstep if the workstep does not exist");
			}

			writer.WriteStartElement(XmlRoot);
			if (outputDefinition.AddXmlComments) {
				writer.WriteComment("Do not perform checks if input documents are the same");
			}
			XmlUtils.WriteElement(writer, XmlAcceptMissingWorkstep, AcceptMissingWorkstep);
			if (outputDefinition.AddXmlComments) {
				writer.WriteComment("Do not perform checks if the enclosing workstep state is EXPIRED");
			}
			XmlUtils.WriteElement(writer, XmlAcceptWrongState, AcceptWrongState);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Private, so instances from XML come through FromXElement, which handles a null element;
		/// missing child elements read as false.
		/// </summary>
		private ExpireWorkstepConfiguration(XElement root)
			: base(root) {
			AcceptMissingWorkstep = XmlUtils.GetBoolValue(root, XmlAcceptMissingWorkstep, false);
			AcceptWrongState = XmlUtils.GetBoolValue(root, XmlAcceptWrongState, false);
		}

		public static ExpireWorkstepConfiguration FromXElement(XElement root) {
			if (root == null) {
				return null;
			}

			return new ExpireWorkstepConfiguration(root);
		}
	}
}

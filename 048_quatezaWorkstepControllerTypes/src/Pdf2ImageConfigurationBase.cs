/*
 * Common image-output settings for PDF rendering: resolution, image format, color depth,
 * compression level and an optional pixel size. The XElement constructor reads each setting from
 * its own element. AppendInnerElementsToDocument writes them back without opening an element of
 * its own, so a derived type must call it after starting its root element and before closing it.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Comment;

namespace quateza.WorkstepController.Types
{
	public abstract partial class Pdf2ImageConfigurationBase : ConfigElementRoot
	{
		#region enums


		/// <summary>
		/// Written in lower case, so Png appears as png in the output; the reader has to accept
		/// that form for a round trip to work.
		/// </summary>
		public enum ImageFormats
		{
			Jpg,
			Png
		}

		#endregion

		#region constants

		public const string XmlDpi = "dpi";
		public const string XmlImageFormat = "imageFormat";
		internal const string XmlColorDepth = "colorDepth";
        internal const string XmlImageOutputSizeInPixel = "imageOutputSizeInPixel";
		internal const string XmlWidth = "width";
		internal const string XmlHeight = "height";

		#endregion

		#region fields

		private int m_Dpi;
		private ImageFormats m_ImageFormat;
	    private Enums.ColorDepths m_ColorDepths;
		private int m_CompressionLevel;
		private Size? m_ImageOutputSizeInPixel;

		#endregion

		#region constructors

		/// <summary>
		/// The parameterless constructor sets Color16M. The XElement constructor does not chain to
		/// it, so with a null root ColorDepth stays at the enum's default value.
		/// </summary>
		protected Pdf2ImageConfigurationBase()
		{
			ColorDepth = Enums.ColorDepths.Color16M;
		}

		protected Pdf2ImageConfigurationBase(XElement root) : base(root)
		{
			if (root != null)
			{
				Dpi = root.GetPositiveIntValue(XmlDpi, null);

				ImageFormat = (ImageFormats)XmlUtils.EnumParse(typeof(ImageFormats), root.GetValue(XmlImageFormat, false), true);
			    
			    // A missing or empty color depth falls back to Color16M, the same default the
			    // parameterless constructor uses.
			    string colDepthStr = root.GetValue(XmlColorDepth, string.Empty);
                if (!String.IsNullOrEmpty(colDepthStr))
                {
                    ColorDepth = (Enums.ColorDepths)XmlUtils.EnumParse(typeof(Enums.ColorDepths), colDepthStr, true);
                }
                else
                {
                    ColorDepth = Enums.ColorDepths.Color16M;
                }
				
                // 0 and 100 are passed as the allowed bounds for the compression level.
                CompressionLevel = root.GetIntValueInBetween(XmlCompressionLevel, 0, 100);

                var imageOutputSizeInPixelXElement = root.Element(XmlImageOutputSizeInPixel);
                if (imageOutputSizeInPixelXElement != null)
                {
                    // -1 is supplied as the default for both values, and the size is set only when
                    // both are at least 0. For example, width 800 with no height gives -1 for
                    // height, so ImageOutputSizeInPixel stays null, while width 0 and height 0
                    // still yield a Size of 0 by 0.
                    int width = imageOutputSizeInPixelXElement.Element(XmlWidth).GetIntValue(-1);
                    int height = imageOutputSizeInPixelXElement.Element(XmlHeight).GetIntValue(-1);

                    if (width > -1 && height > -1)
                    {
                        ImageOutputSizeInPixel = new Size
						(
							width,
							height
						);
                    }
                }
            }
		}

		#endregion

		#region properties

		public int Dpi
		{
			get { return m_Dpi; }
			set { m_Dpi = value; }
		}

		public ImageFormats ImageFormat
		{
			get { return m_ImageFormat; }
			set { m_ImageFormat = value; }
		}

		public Enums.ColorDepths ColorDepth
		{
		    get { return m_ColorDepths; }
		    set { m_ColorDepths = value; }
		}

		public int CompressionLevel
		{
			get { return m_CompressionLevel; }
			set { m_CompressionLevel = value; }
		}

		public Size? ImageOutputSizeInPixel
		{
			get { return m_ImageOutputSizeInPixel; }
			set { m_ImageOutputSizeInPixel = value; }
		}

		#endregion

        protected void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(ImageConfigurationComments.DpiComment);
            }
            XmlUtils.WriteElement(writer, XmlDpi, Dpi);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(ImageConfigurationComments.ImageFormatComment);
            }
            XmlUtils.WriteElement(writer, XmlImageFormat, ImageFormat.ToString().ToLower());

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(ImageConfigurationComments.CompressionLevelComment);
            }
            XmlUtils.WriteElement(writer, XmlCompressionLevel, CompressionLevel);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(ImageConfigurationComments.ColorDepthComment);
            }
            // Enum.GetName writes the member name of ColorDepth, such as Color16M, which the
            // constructor parses back through EnumParse.
            XmlUtils.WriteElement(writer, XmlColorDepth, Enum.GetName(typeof(Enums.ColorDepths), ColorDepth));

            // The size element is written only when a size is set, and the constructor leaves the
            // size null when the element is absent, so a null size survives a round trip.
            if (ImageOutputSizeInPixel.HasValue)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment(ImageConfigurationComments.ImageOutputComment);
                }

                writer.WriteStartElement(XmlImageOutputSizeInPixel);

                XmlUtils.WriteElement(writer, XmlWidth, ImageOutputSizeInPixel.Value.Width);
                XmlUtils.WriteElement(writer, XmlHeight, ImageOutputSizeInPixel.Value.Height);

                writer.WriteEndElement();
            }
        }
	}
}

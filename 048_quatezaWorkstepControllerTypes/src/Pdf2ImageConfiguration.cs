/*
 * Extends the shared image settings with a document reference number, two rendering flags and an
 * optional list of per-page settings for turning a PDF into images. The XElement constructor lets
 * the base read dpi, format, compression, color depth and output size, then reads its own values
 * and builds one PageConfiguration per page element. AppendToDocument writes the base values
 * through AppendInnerElementsToDocument inside its own root, followed by the pages, the flags and
 * the reference number.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Comment;

namespace quateza.WorkstepController.Types
{
    public partial class Pdf2ImageConfiguration : Pdf2ImageConfigurationBase
    {
        #region constants
        public const string XmlRoot = "Pdf2ImageConfiguration";
        internal const string XmlClearForms = "clearForms";
        internal const string XmlEnforceReRender = "enforceReRender";
        #endregion

        #region fields

        private int m_DocRefNumber;
        private bool m_ClearForms;
        private bool m_EnforceReRendering;

        private List<PageConfiguration> m_Pages;

        #endregion

        #region constructors

		public Pdf2ImageConfiguration()
		{
            Pages = new List<PageConfiguration>();
            DocRefNumber = 1;
		}

		/// <summary>
		/// This constructor does not chain to the parameterless one. With a null root, Pages
		/// therefore stays null and DocRefNumber is 0, instead of an empty list and 1.
		/// </summary>
		public Pdf2ImageConfiguration(XElement root) : base(root)
		{
			if (root != null)
			{
                // 1 is supplied as the default, matching the parameterless constructor.
                DocRefNumber = XmlUtils.GetIntValue(root, XmlDocRefNumber, 1);
                ClearForms = XmlUtils.GetBoolValue(root.Element(XmlClearForms), false);
                EnforceReRendering = XmlUtils.GetBoolValue(root.Element(XmlEnforceReRender), false);
                Pages = new List<PageConfiguration>();

				// Only page elements directly under the pages element are read. Without a pages
				// element, Pages remains the empty list created above.
				var pages = root.Element(XmlPages);
				if (pages != null)
				{
				    foreach (var pageConfigElement in pages.Elements(PageConfiguration.XmlRoot))
				    {
				        if (pageConfigElement != null)
				        {
				            Pages.Add(PageConfiguration.FromXElement(pageConfigElement));
				        }
				    }
				}
			}
		}

        #endregion

        #region properties

        public int DocRefNumber
        {
            get { return m_DocRefNumber; }
            set { m_DocRefNumber = value; }
        }

        public bool ClearForms
        {
            get { return m_ClearForms; }
            set { m_ClearForms = value; }
        }

        public bool EnforceReRendering
        {
            get { return m_EnforceReRendering; }
            set { m_EnforceReRendering = value; }
        }

        public List<PageConfiguration> Pages
        {
            get { return m_Pages; }
            set { m_Pages = value; }
        }

        #endregion

        #region Overrides

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // This comment is written before WriteStartElement, so it lands ahead of and outside
            // the root element rather than inside it.
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(Pdf2ImageConfigurationComments.DocRefComment);
            }
            writer.WriteStartElement(XmlRoot);

            AppendInnerElementsToDocument(writer, outputDefinition);

            // An empty list writes no pages element at all. The constructor reads that back as an
            // empty list, so the round trip holds.
            if (Pages != null && Pages.Count > 0)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment(Pdf2ImageConfigurationComments.PagesComment);
                }
                writer.WriteStartElement(XmlPages);

                foreach (var pageConfiguration in Pages)
                {
                    pageConfiguration.AppendToDocument(writer, outputDefinition);
                }

                writer.WriteEndElement();
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(Pdf2ImageConfigurationComments.ClearFormsComment);
            }
            // ClearForms and EnforceReRendering are written every time, even when false, unlike
            // the pages element, which is skipped when empty.
            XmlUtils.WriteElement(writer, XmlClearForms, ClearForms);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(Pdf2ImageConfigurationComments.EnforceReRenderComment);
            }
            XmlUtils.WriteElement(writer, XmlEnforceReRender, EnforceReRendering);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment(Pdf2ImageConfigurationComments.DocRefNumberComment);
            }
            XmlUtils.WriteElement(writer, XmlDocRefNumber, DocRefNumber);

            writer.WriteEndElement();
        }


        #endregion
    }
}

using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

using quatevio.Sdk.Log4Net;

using quateza.WorkstepController.Types.Extensions;
using quateza.WorkstepController.Types.Log;

namespace quateza.WorkstepController.Types
{
	/// <summary>
	/// Selects one page with Number, or a range with RangeFrom and RangeTo, in the document given
	/// by DocRefNumber.
	/// </summary>
	public partial class PageConfiguration : ConfigElement
	{
		internal const string XmlPage = "Page";

		public PageConfiguration()
		{
			// The document reference defaults to the first document, matching the XML default of
			// 1.
			this.DocRefNumber = 1;
		}

		/// <summary>
		/// Gets or sets the doc reference number.
		/// </summary>
		/// <value>
		/// The doc reference number.
		/// </value>
		public int DocRefNumber { get; set; }

		/// <summary>
		/// Gets or sets the number.
		/// </summary>
		/// <value>
		/// The number.
		/// </value>
		public int Number { get; set; }

		/// <summary>
		/// Gets or sets the range from.
		/// </summary>
		/// <value>
		/// The range from.
		/// </value>
		public int RangeFrom { get; set; }

		/// <summary>
		/// Gets or sets the range to.
		/// </summary>
		/// <value>
		/// The range to.
		/// </value>
		public int RangeTo { get; set; }



		// Static methods
		// --------------

		/// <exclude/>
		public static PageConfiguration FromXElement(XElement root)
		{
			if(root != null)
			{
				// A missing number or range attribute reads as -1, meaning unset. A missing
				// docRefNumber reads as 1.
				var page = new PageConfiguration()
				{
					DocRefNumber = root.GetAttributeIntValue("docRefNumber", 1),
					Number = root.GetAttributeIntValue("number", -1),
					RangeFrom = root.GetAttributeIntValue("rangeFrom", -1),
					RangeTo = root.GetAttributeIntValue("rangeTo", -1)
				};

				return page;
			}

			return null;
		}

		/// <inheritdoc/>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Select a specific page, or use the Range selection.");
				writer.WriteComment("Use only ONE of these two options at a time!");
				writer.WriteComment("You can set both to the same value to use a single-page range.");
				writer.WriteComment("^See the PageRange section below.");
				writer.WriteComment("You can have 'Page' nodes for multiple documents with a same range configuration. ");
			}
			writer.WriteStartElement(XmlPage);
			writer.WriteAttributeString("docRefNumber", XmlConvert.ToString(this.DocRefNumber));
			// Only positive values are written, so 0 and -1 are treated as unset. A page read back
			// from this output gets -1 for the values left out.
			if (this.Number > 0)
			{
				writer.WriteAttributeString("number", XmlConvert.ToString(this.Number));
			}

			if (this.RangeFrom > 0)
			{
				writer.WriteAttributeString("rangeFrom", XmlConvert.ToString(this.RangeFrom));
			}

			if (this.RangeTo > 0)
			{
				writer.WriteAttributeString("rangeTo", XmlConvert.ToString(this.RangeTo));
			}

			writer.WriteEndElement();
		}
	}
}

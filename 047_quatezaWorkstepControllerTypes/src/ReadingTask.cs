/*
 * Represents one reading task: a page, a whole document or all documents that must be read,
 * optionally narrowed to a rectangle. FromXElement reads the attributes with defaults, parses the
 * optional Position child through ParsePosition, and then checks that some scope was given.
 * AppendToDocument writes the same attributes and, through AppendInnerElements, the Position
 * element. Booleans are written as "1" or "0".
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
	public class ReadingTask: ConfigElement
	{
		public const string XmlRoot = "ReadingTask";
        public const string XmlAttrAllPages = "AllPages";
		public const string XmlAttrAllDocuments = "AllDocuments";
		private const string XmlElemPosition = "Position";

		#region Properties

		public string Id { get; set; }
		/// <summary>
		/// Defaults to 1 both here and when the attribute is missing during parsing.
		/// </summary>
		public int DocRefNumber { get; set; } = 1;
		public RectangleFloat Position { get; set; }
		public int PageNumber { get; set; }
		public bool AllPages { get; set; }
        public bool AllDocuments { get; set; }
        #endregion Properties

        /// <summary>
        /// Writes nothing when Position is null, so a task without a rectangle round-trips without
        /// a Position element. The four coordinates are written through XmlConvert without regard
        /// to culture, for example 12.5 and not 12,5.
        /// </summary>
        protected void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
	        if (Position != null)
	        {
		        if (outputDefinition.AddXmlComments)
		        {
			        writer.WriteComment("Optional tag. If present only this section is part of the reading task, otherwise the whole page is the reading task. Workstep controller always sets this element, so it is present for the client");
			        writer.WriteComment("Attribute: 'positionX' The elements lower left x coordinate relative to the lower left corner of the page in points");
			        writer.WriteComment("Attribute: 'positionY' The elements lower left y coordinate relative to the lower left corner of the page in points");
			        writer.WriteComment("Attribute: 'width' The elements width in points");
			        writer.WriteComment("Attribute: 'height' The elements height in points");
		        }
		        writer.WriteStartElement(XmlElemPosition);
				writer.WriteAttributeString("positionX", System.Xml.XmlConvert.ToString(Position.X));
				writer.WriteAttributeString("positionY", System.Xml.XmlConvert.ToString(Position.Y));
				writer.WriteAttributeString("width", System.Xml.XmlConvert.ToString(Position.Width));
		        writer.WriteAttributeString("height", System.Xml.XmlConvert.ToString(Position.Height));
		        writer.WriteEndElement();
	        }
        }

		#region Methods

		/// <summary>
		/// Adds to document.
		/// </summary>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("Defines a single reading task. ReadingTask requires a pageNumber. This tag can be present more than once.");
				writer.WriteComment("Attribute 'id': The id of the reading task. If a task for this reading task exists, the taskId has to be the same");
				writer.WriteComment("Attribute 'pageNumber': The page number this element is refers to");
				writer.WriteComment("Attribute 'DocRefNumber': The document number this element refers to");
				writer.WriteComment("Attribute 'AllPages': If set to '1' the whole document is covered by the reading task. pageNumber is ignored when AllPages is set to '1'.");
				writer.WriteComment("Attribute 'AllDocuments': If set to '1' all documents in the envelope should be covered by the reading task. If the reading task is for the whole envelope, the task has to be required and the first task. pageNumber and DocRefNumber are ignored when AllDocuments is set to '1'.");
            }
            writer.WriteStartElement(XmlRoot);
			writer.WriteAttributeString("id", Id);
			// PageNumber is written even when AllPages or AllDocuments is set, so a whole-document
			// task goes out with pageNumber 0 if none was given.
			writer.WriteAttributeString("pageNumber", System.Xml.XmlConvert.ToString(PageNumber));
			writer.WriteAttributeString("DocRefNumber", System.Xml.XmlConvert.ToString(DocRefNumber));
			writer.WriteAttributeString(XmlAttrAllPages, (AllPages == true ? "1" : "0"));
			writer.WriteAttributeString(XmlAttrAllDocuments, AllDocuments == true ? "1" : "0");
            AppendInnerElements(writer, outputDefinition);
            writer.WriteEndElement();
		}

        public static ReadingTask FromXElement(XElement root)
        {
            if (root != null)
            {
				// Missing attributes fall back to pageNumber 0, DocRefNumber 1 and false for both
				// flags.
				var result = new ReadingTask
				{
					Id = WorkstepConfigurationParser.GetAttributeValue(root, "id"),
					PageNumber = WorkstepConfigurationParser.GetAttributeIntValue(root, "pageNumber", 0),
					DocRefNumber = WorkstepConfigurationParser.GetAttributeIntValue(root, "DocRefNumber", 1),
					AllPages = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttrAllPages, false),
					AllDocuments = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttrAllDocuments, false)


				};

				// Position is parsed before validation, so the rectangle is read even for a task
				// that is then rejected.
				ParsePosition(root, result);

				// A task must name something to read: with AllPages and AllDocuments both false,
				// pageNumber must be non-zero. For example, pageNumber="0" AllPages="0"
				// AllDocuments="0" throws, while pageNumber="0" AllPages="1" passes.
				if (!result.AllDocuments && !result.AllPages && result.PageNumber == 0)
				{
					throw WorkstepConfigurationParser.Exceptions.PageNumberHasToBePresentWhenAllPagesAndAllDocumentsAreFalse();
				}

				return result;
            }
            // A null element yields null, not an empty task.
            return null;
        }

        /// <summary>
        /// Leaves Position null when there is no Position child. Otherwise all four attributes are
        /// read as floats into a new RectangleFloat.
        /// </summary>
        protected static void ParsePosition(XElement root, ReadingTask result)
        {
	        var positionElement = root.Element(XmlElemPosition);
	        if (positionElement != null)
	        {
		        result.Position = new RectangleFloat
		        {
			        X =  WorkstepConfigurationParser.GetAttributeFloatValue(positionElement, "positionX"),
			        Y = WorkstepConfigurationParser.GetAttributeFloatValue(positionElement, "positionY"),
			        Width = WorkstepConfigurationParser.GetAttributeFloatValue(positionElement, "width"),
			        Height = WorkstepConfigurationParser.GetAttributeFloatValue(positionElement, "height")
		        };
	        }
        }
    }
    #endregion
}

namespace quateza.WorkstepController.Types
{
    using System;
	using System.Collections.Generic;
	using System.Xml.Linq;
	using System.Xml;

	/// <summary>
	/// One freehand annotation: target document and page, pen width, ARGB colour, strokes and an
	/// optional UTC creation time.
	/// </summary>
	public class FreehandAnnotation : ConfigElement
	{
		// root element name
		public new const string XmlRoot = "freeHandAnnotation";

		public FreehandAnnotation()
			: base()
		{
			// Document references start at 1, so a new annotation targets the first document
			// unless changed.
			this.DocRefNumber = 1;
		}

		#region Properties

		/// <summary>
		/// Which PDF document should be the target for the annotation (subscript starting with 1)
		/// </summary>
		public int DocRefNumber { get; set; }

		/// <summary>
		/// Which page shall be annotated
		/// </summary>
		public int PageNumber { get; set; }

		/// <summary>
		/// The width of the annotation stroke in points: 1.0 is standard
		/// </summary>
		public float PenWidth { get; set; }

		/// <summary>
		/// the alpha transparency value [0-255]
		/// </summary>
		public int ColorA { get; set; }

		/// <summary>
		/// the red value [0-255]
		/// </summary>
		public int ColorR { get; set; }

		/// <summary>
		/// the green value [0-255]
		/// </summary>
		public int ColorG { get; set; }

		/// <summary>
		/// the blue value [0-255]
		/// </summary>
		public int ColorB { get; set; }

		/// <summary>
		/// A list of strokes printed on the annotation
		/// </summary>
		public List<Stroke> Strokes { get; set; }

		/// <summary>
		/// Time of the signature creation in UTC Dateformat
		/// </summary>
		public DateTime? LocalTimeInUtc { get; set; }
		#endregion


		#region Document Manipulation

		public static FreehandAnnotation FromXElement(XElement root)
		{
			if (root == null)
				return null;

			FreehandAnnotation freehandAnnotation = new FreehandAnnotation
			{
				PageNumber = XmlUtils.GetIntValue(root,"PageNumber"),
				DocRefNumber = XmlUtils.GetIntValue(root,"DocRefNumber",1)
			};

			#region Color

			XElement color = root.Element("Color");
			// Without a Color element all four channels stay 0.
			if (color != null)
			{
				freehandAnnotation.ColorA = XmlUtils.GetIntValue(color,"A");
				freehandAnnotation.ColorR = XmlUtils.GetIntValue(color, "R");
				freehandAnnotation.ColorG = XmlUtils.GetIntValue(color, "G");
				freehandAnnotation.ColorB = XmlUtils.GetIntValue(color, "B");
			}

			#endregion


			freehandAnnotation.PenWidth = XmlUtils.GetFloatValue(root,"PenWidth");

			// Strokes is always a list after parsing, possibly empty, and strokes that parse to
			// null are dropped.
			freehandAnnotation.Strokes = new List<Stroke>();
			foreach (XElement strokeElement in root.Elements("Stroke"))
			{
				Stroke stroke = Stroke.FromXElement(strokeElement);
				if (stroke != null)
				{
					freehandAnnotation.Strokes.Add(stroke);
				}
			}

			var localTimeString = XmlUtils.GetValue(root,"LocalTimeInUtc");
			// An absent or empty time leaves LocalTimeInUtc null. Any other text must be a valid
			// XML date-time, or XmlConvert throws.
			if (!string.IsNullOrEmpty(localTimeString))
			{
				freehandAnnotation.LocalTimeInUtc = XmlConvert.ToDateTime(localTimeString, XmlDateTimeSerializationMode.Utc);
			}

			return freehandAnnotation;
		}

		/// <summary>
		/// Writes the elements in the fixed order DocRefNumber, PageNumber, PenWidth, Color,
		/// strokes, then the optional time.
		/// </summary>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element contains data about a single freehand annotation");
			}

			writer.WriteStartElement(FreehandAnnotation.XmlRoot);


			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element defines to which PDF document (DocRefNumber) the annotation should be appended.");
			}

			XmlUtils.WriteElement(writer, "DocRefNumber", this.DocRefNumber);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element defines on which page of the PDF document the annotation should be appended.");
			}
			XmlUtils.WriteElement(writer, "PageNumber", this.PageNumber);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element defines the pen width of the strokes in this annotation in point (1.0 is standard).");
			}
			XmlUtils.WriteElement(writer, "PenWidth", this.PenWidth);

			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element defines the pen color as ARGB (alpha red green blue).");
			}
			writer.WriteStartElement("Color");
			XmlUtils.WriteElement(writer, "A", this.ColorA);
			XmlUtils.WriteElement(writer, "R", this.ColorR);
			XmlUtils.WriteElement(writer, "G", this.ColorG);
			XmlUtils.WriteElement(writer, "B", this.ColorB);
			writer.WriteEndElement();

			// Strokes may be null here. Objects built by the parameterless constructor have
			// no list until one is assigned, and then no strokes are written.
			if (this.Strokes != null)
			{
				foreach (Stroke stroke in this.Strokes)
				{
					stroke.AppendToDocument(writer, outputDefinition);
				}
			}

			// The time element is written only when a value is set, which mirrors how reading
			// treats an absent time.
			if (this.LocalTimeInUtc != null)
			{
				this.WriteElement(writer,outputDefinition.AddXmlComments,"LocalTimeInUtc",this.LocalTimeInUtc.Value,
					"the time of the annotation creation (according to the devices has given) in UTC");
			}
			writer.WriteEndElement();
		}

		#endregion
	}
}

namespace quateza.WorkstepController.Types
{
	using System.Collections.Generic;
	using System.Xml.Linq;
	using System.Xml;

	/// <summary>
	/// Root configuration holding a list of freehand annotations.
	/// </summary>
	public class FreehandAnnotationConfiguration : ConfigElementRoot
	{

		public FreehandAnnotationConfiguration()
			: base()
		{
		}

		public FreehandAnnotationConfiguration(XElement root)
			: base(root)
		{
			if (root != null)
			{
				// The list is created only when a root element is given. Otherwise it stays null
				// until assigned, and AppendToDocument then writes an empty wrapper element.
				this.FreehandAnnotations = new List<FreehandAnnotation>();
				foreach(XElement faElement in root.Elements(FreehandAnnotation.XmlRoot))
				{
					FreehandAnnotation fa = FreehandAnnotation.FromXElement(faElement);
					if (fa != null)
					{
						this.FreehandAnnotations.Add(fa);
					}
				}
			}
		}

		#region Properties
		/// <summary>
		/// Contains all Freehand Annotations
		/// </summary>
		public List<FreehandAnnotation> FreehandAnnotations { get; set; }
		#endregion


		#region Document Manipulation

		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			if (outputDefinition.AddXmlComments)
			{
				writer.WriteComment("This element contains Freehand Annotations in WSC format");
			}

            // The wrapper name "FreeHandAnnotations" differs in case from the child name
            // "freeHandAnnotation".
            writer.WriteStartElement("FreeHandAnnotations");

            foreach (FreehandAnnotation annotation in this.FreehandAnnotations ?? new List<FreehandAnnotation>())
			{
				annotation.AppendToDocument(writer, outputDefinition);
			}

            writer.WriteEndElement();
		}

        #endregion
    }
}

/*
 * Writes Id as the text of a workstepID element, with no XML comment or attributes.
 */
namespace quateza.WorkstepController.Types
{
	public class WorkstepId : ConfigElement
	{
		public string Id { get; set; }

		public WorkstepId()
		{
		}

		public override void AppendToDocument(System.Xml.XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement("workstepID");
			writer.WriteString(Id);
			writer.WriteEndElement();
		}
	}
}

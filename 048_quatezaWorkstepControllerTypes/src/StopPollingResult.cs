using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{
	/// <summary>
	/// Marks a result that tells the client to stop polling. The element has no attributes or
	/// children; its presence alone is the signal.
	/// </summary>
	public class StopPollingResult : ConfigElement
	{
		public const string XmlRoot = "StopPollingResult";

		public StopPollingResult()
		{
		}

		/// <summary>
		/// Returns null when root is null or has another local name, and never throws. Callers can
		/// therefore try this parser on any result element.
		/// </summary>
		public static StopPollingResult FromXElement(XElement root)
		{
			if (null == root)
			{
				return null;
			}

			// Only the local name is compared, so an element named StopPollingResult matches
			// whatever namespace it is in.
			if (!root.Name.LocalName.Equals(XmlRoot))
			{
				// We don't want to throw an exception here, because in the WorkstepController
				// configuration one can mix different Steps and Results. The result parsing
				// logic tries it's best and sees what comes along later. Here the root element
				// Just doesn't match.
				return null;
			}

			return new StopPollingResult();
		}

		/// <summary>
		/// The element is written with no namespace, attributes or content, so the output is always
		/// an empty StopPollingResult element, whatever outputDefinition holds.
		/// </summary>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement(XmlRoot);
			writer.WriteEndElement();
		}
	}
}

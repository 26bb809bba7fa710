/*
 * Wraps the base status-information content in an element named
 * "GetGenericSigningPluginAuthenticationInformation". Both parsing and writing reuse the base
 * class, and this class adds only the outer name and a check on that name.
 */
namespace quateza.WorkstepController.Types
{
	using System.Xml;
	using System.Xml.Linq;

	public class GetGenericSigningPluginAuthenticationInformation : GetStatusInformation
	{
		public new const string XmlRoot = "GetGenericSigningPluginAuthenticationInformation";

		public GetGenericSigningPluginAuthenticationInformation(XElement root)
			: base(root)
		{
		}

		/// <summary>
		/// ctor of GetGenericSigningPluginAuthenticationInformation
		/// </summary>
		public GetGenericSigningPluginAuthenticationInformation()
		{

		}

		public static GetGenericSigningPluginAuthenticationInformation FromXElement(XElement root)
		{
			// Only the local name is compared, so the element's namespace is ignored. Any other
			// name returns null.
			if (root == null || !root.Name.LocalName.Equals("GetGenericSigningPluginAuthenticationInformation"))
			{
				return null;
			}
			return new GetGenericSigningPluginAuthenticationInformation(root);
		}

		/// <summary>
		/// Document Manipulation
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="outputDefinition"></param>
		public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			writer.WriteStartElement(GetGenericSigningPluginAuthenticationInformation.XmlRoot);
			// The base content is written inside this class's own element.
			base.AppendToDocument(writer, outputDefinition);
			writer.WriteEndElement();
		}
	}
}

/*
 * Reads plugin settings from an XML element, using the injected utilities to find each child node
 * and the injected parser to convert its value. The child node names are the public constants
 * below, plus "Settings", which is written inline.
 */
using quatevio.Common.Xml;
using quatevio.Common.Xml.Parsing;
using System.Xml.Linq;

namespace quatevio.Plugin.Internal
{
    public class PluginSettingsXmlParser : IPluginSettingsXmlParser
	{
		public const string AssemblyPathNodeName = "PluginAssembly";
		public const string PluginFullNameNodeName = "PluginType";
		public const string AssemblyEnabledNodeName = "Enabled";

		private readonly IXmlUtilities _xmlUtils;
		private readonly IXElementParser _xElementParser;

		public PluginSettingsXmlParser(IXmlUtilities xmlUtils, IXElementParser xElementParser)
		{
			_xmlUtils = xmlUtils;
			_xElementParser = xElementParser;
		}

		public PluginSettings GetSettingsFromXml(XElement root)
		{
			// Settings is stored as the raw node and is not parsed further, so its contents stay
			// as XML.
			return new PluginSettings()
			{
				Assembly = _xElementParser.GetStringOrDefault(_xmlUtils.GetNode(root, AssemblyPathNodeName), true),
				Type = _xElementParser.GetStringOrDefault(_xmlUtils.GetNode(root, PluginFullNameNodeName), true),
				Enabled = _xElementParser.GetBool(_xmlUtils.GetNode(root, AssemblyEnabledNodeName), false),
				Settings = _xmlUtils.GetNode(root, "Settings")
			};
		}
	}
}

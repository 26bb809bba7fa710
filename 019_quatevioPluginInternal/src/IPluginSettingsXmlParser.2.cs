/*
 * Contract for building plugin settings from an XML element.
 */
using System.Xml.Linq;

namespace quatevio.Plugin.Internal
{
    public interface IPluginSettingsXmlParser
	{
		PluginSettings GetSettingsFromXml(XElement root);
	}
}

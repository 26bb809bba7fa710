/*
 * A contract that turns a plugin configuration XML element into PluginSettings.
 */
using System.Xml.Linq;

namespace quatevio.Plugin.Internal
{
    public interface IPluginSettingsXmlParser
    {
        PluginSettings GetSettingsFromXml(XElement root);
    }
}

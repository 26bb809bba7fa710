/*
 * Reads PluginSettings from a plugin configuration element. Each field comes from a named child
 * node found through IXmlUtilities.GetNode, and IXElementParser turns the node into a string or a
 * bool.
 */
using System.Xml.Linq;
using quatevio.Common.Xml;
using quatevio.Common.Xml.Parsing;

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
            this._xmlUtils = xmlUtils;
            this._xElementParser = xElementParser;
        }

        /// <summary>
        /// The fallback arguments give null for Assembly and Type and false for Enabled.
        /// PluginLoader then treats a null name as misconfigured and false as disabled. Settings is
        /// the config node as GetNode returns it, and PluginLoader may later rewrite its child
        /// values in place.
        /// </summary>
        public PluginSettings GetSettingsFromXml(XElement root)
        {
            return new PluginSettings()
            {
                Assembly = this._xElementParser.GetStringOrDefault( this._xmlUtils.GetNode( root, AssemblyPathNodeName, true ), true, null ),
                Type = this._xElementParser.GetStringOrDefault( this._xmlUtils.GetNode( root, PluginFullNameNodeName, true ), true, null ),
                Enabled = this._xElementParser.GetBool( this._xmlUtils.GetNode( root, AssemblyEnabledNodeName, true ),
                            false ),
                Settings = this._xmlUtils.GetNode( root, ConfigXmlConstants.NodeName, true )
            };
        }
    }
}

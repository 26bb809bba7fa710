/*
 * Holds one plugin's configuration: where to load it from, whether it is enabled, and its raw
 * settings XML.
 */
using System;
using System.Xml.Linq;

namespace quatevio.Plugin.Internal
{
    public class PluginSettings : IEquatable<PluginSettings>
    {
		public string Assembly { get; set; }
		public string Type { get; set; }
		public bool Enabled { get; set; }
		public XElement Settings { get; set; }

        public bool Equals(PluginSettings other)
        {
            if (other is null)
            {
                return false;
            }

            // Only Assembly and Type take part, so two entries for the same plugin are equal even
            // if Enabled or Settings differ.
            return Assembly == other.Assembly && Type == other.Type;
        }
	}
}

/*
 * Holds one plugin's configuration: the assembly, the type name, an enabled flag and an optional
 * settings element that PluginLoader may rewrite in place.
 */
using System;
using System.Xml.Linq;

namespace quatevio.Plugin.Internal
{
    public class PluginSettings : IEquatable<PluginSettings>
    {
        private string _assembly = null;
        private string _type = null;
        private bool _enabled = false;
        private XElement _settings = null;

        public string Assembly { get => this._assembly; set => this._assembly = value; }
        public string Type { get => this._type; set => this._type = value; }
        public bool Enabled { get => this._enabled; set => this._enabled = value; }
        public XElement Settings { get => this._settings; set => this._settings = value; }

        /// <summary>
        /// Only Assembly and Type are compared, with ordinal, case-sensitive string equality, so
        /// entries that differ only in Enabled or Settings count as equal.
        /// </summary>
        public bool Equals(PluginSettings other)
        {
            if ( other == null )
                return false;
            return this.Assembly == other.Assembly && this.Type == other.Type;
        }
    }
}

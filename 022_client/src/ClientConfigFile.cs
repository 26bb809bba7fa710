/*
 * Exposes an XML configuration document as a tree of named sections and nodes, built on the
 * ConfigFile and ConfigBase types from the quateza SDK. The file object is built with the
 * XmlDocument and a section name from StringResolver. ReloadActions then builds one GlobalConfig
 * under that same name. GlobalConfig's constructor creates every child node and an AdvancedConfig
 * subsection, all tied to the same document. Callers reach values through the getter chain, for
 * example GetGlobalConfig().GetLayoutSection().GetFontNode().
 */
using System.Xml;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;

public class ClientConfigFile : ConfigFile
{
    /// <summary>
    /// Holds null until ReloadActions has run. After that it is replaced with a new instance on
    /// each reload.
    /// </summary>
    private ClientConfigFile.GlobalConfig globalConfig;

    public ClientConfigFile(XmlDocument xml) : base(xml, StringResolver.GetString(-378119233))
    {
    }

    /// <summary>
    /// Hands the base class the current root section, so it sees whatever ReloadActions last built.
    /// </summary>
    protected override ConfigBase ___ConfigBase
    {
        get { return GetGlobalConfig(); }
    }

    public virtual ClientConfigFile.GlobalConfig GetGlobalConfig()
    {
        return globalConfig;
    }

    /// <summary>
    /// The root section gets a null parent and the same name string that the constructor passed to
    /// the base. This keeps the file's name and its root section's name identical.
    /// </summary>
    protected override void ReloadActions()
    {
        globalConfig = new ClientConfigFile.GlobalConfig(null, StringResolver.GetString(-378119233), Xml);
    }

    /// <summary>
    /// The root section. Each node is created once in the constructor with this section as its
    /// parent, so every getter returns the same instance until the section is rebuilt.
    /// </summary>
    public sealed class GlobalConfig : ConfigBase
    {
        private ConfigNode serverNode;
        private ConfigNode timeoutNode;
        private ConfigNode logNode;
        private ConfigNode optionsNode;
        private ConfigNode userNode;
        private ConfigNode passwordNode;
        private ConfigNode certificateNode;
        private ConfigNode cacheNode;
        private ConfigNode retryNode;
        private ConfigNode pathNode;
        /// <summary>
        /// A nested section rather than a plain node. It carries its own set of child nodes, built
        /// in AdvancedConfig's constructor.
        /// </summary>
        private ClientConfigFile.GlobalConfig.AdvancedConfig layoutSection;
        private ConfigNode extraNode;

        /// <summary>
        /// The nodes are created in declaration order, each with a name from StringResolver and the
        /// Xml document inherited from the base.
        /// </summary>
        public GlobalConfig(ConfigBase parent, string name, XmlDocument xml) : base(parent, name, xml)
        {
            serverNode = new ConfigNode(this, StringResolver.GetString(-378123264), Xml);
            timeoutNode = new ConfigNode(this, StringResolver.GetString(-378123204), Xml);
            logNode = new ConfigNode(this, StringResolver.GetString(-378123041), Xml);
            optionsNode = new ConfigNode(this, StringResolver.GetString(-378124436), Xml);
            userNode = new ConfigNode(this, StringResolver.GetString(-378124445), Xml);
            passwordNode = new ConfigNode(this, StringResolver.GetString(-378124507), Xml);
            certificateNode = new ConfigNode(this, StringResolver.GetString(-378125645), Xml);
            cacheNode = new ConfigNode(this, StringResolver.GetString(-378123034), Xml);
            retryNode = new ConfigNode(this, StringResolver.GetString(-378124596), Xml);
            pathNode = new ConfigNode(this, StringResolver.GetString(-378123130), Xml);
            // The subsection gets this section as its parent, so its nodes sit one level below the
            // root section's nodes.
            layoutSection = new ClientConfigFile.GlobalConfig.AdvancedConfig(this, StringResolver.GetString(-378123096), Xml);
            extraNode = new ConfigNode(this, StringResolver.GetString(-378122418), Xml);
        }

        public ConfigNode GetServerNode()
        {
            return serverNode;
        }

        public ConfigNode GetTimeoutNode()
        {
            return timeoutNode;
        }

        public ConfigNode GetLogNode()
        {
            return logNode;
        }

        public ConfigNode GetOptionsNode()
        {
            return optionsNode;
        }

        public ConfigNode GetUserNode()
        {
            return userNode;
        }

        public ConfigNode GetPasswordNode()
        {
            return passwordNode;
        }

        public ConfigNode GetCertificateNode()
        {
            return certificateNode;
        }

        public ConfigNode GetCacheNode()
        {
            return cacheNode;
        }

        public ConfigNode GetRetryNode()
        {
            return retryNode;
        }

        public ConfigNode GetPathNode()
        {
            return pathNode;
        }

        public ClientConfigFile.GlobalConfig.AdvancedConfig GetLayoutSection()
        {
            return layoutSection;
        }

        public ConfigNode GetExtraNode()
        {
            return extraNode;
        }

        /// <summary>
        /// A subsection holding eight nodes. Like the root, it builds all of them in its
        /// constructor and only returns them afterwards.
        /// </summary>
        public sealed class AdvancedConfig : ConfigBase
        {
            private ConfigNode themeNode;
            private ConfigNode fontNode;
            private ConfigNode sizeNode;
            private ConfigNode colorNode;
            private ConfigNode borderNode;
            private ConfigNode paddingNode;
            private ConfigNode marginNode;
            private ConfigNode alignNode;

            /// <summary>
            /// All eight nodes take this subsection as parent and share the same document.
            /// </summary>
            public AdvancedConfig(ConfigBase parent, string name, XmlDocument xml) : base(parent, name, xml)
            {
                themeNode = new ConfigNode(this, StringResolver.GetString(-378122848), Xml);
                fontNode = new ConfigNode(this, StringResolver.GetString(-378122827), Xml);
                sizeNode = new ConfigNode(this, StringResolver.GetString(-378123190), Xml);
                colorNode = new ConfigNode(this, StringResolver.GetString(-378123176), Xml);
                borderNode = new ConfigNode(this, StringResolver.GetString(-378123153), Xml);
                paddingNode = new ConfigNode(this, StringResolver.GetString(-378123167), Xml);
                marginNode = new ConfigNode(this, StringResolver.GetString(-378123141), Xml);
                alignNode = new ConfigNode(this, StringResolver.GetString(-378123251), Xml);
            }

            public ConfigNode GetThemeNode()
            {
                return themeNode;
            }

            public ConfigNode GetFontNode()
            {
                return fontNode;
            }

            public ConfigNode GetSizeNode()
            {
                return sizeNode;
            }

            public ConfigNode GetColorNode()
            {
                return colorNode;
            }

            public ConfigNode GetBorderNode()
            {
                return borderNode;
            }

            public ConfigNode GetPaddingNode()
            {
                return paddingNode;
            }

            public ConfigNode GetMarginNode()
            {
                return marginNode;
            }

            public ConfigNode GetAlignNode()
            {
                return alignNode;
            }
        }
    }
}

/*
 * Maps an XML configuration document onto a fixed tree of typed sections and nodes, each named by
 * a string that StringResolver returns for a numeric key. AppConfigFile passes the document and a
 * root name to ConfigFile. ReloadActions builds the root AppConfigSection over that document, and
 * the protected ___ConfigBase property exposes the root to the base class. Each section
 * constructor creates all its ConfigNode children and nested sections at once, passing itself as
 * parent and sharing one XmlDocument, so the whole tree exists as soon as the root is built.
 * Callers walk the tree through parameterless getters that return the stored children without any
 * further lookup.
 */
using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;
using System.Xml;
using quateza.Sdk.Utilities.Xml.ConfigWrapper;
using System.Xml.XPath;

public partial class AppConfigFile : ConfigFile
{
    /// <summary>
    /// Root of the section tree. ReloadActions assigns it, and until then it holds the default
    /// null, which GetRootSection and ___ConfigBase return as-is.
    /// </summary>
    private AppConfigSection _userConfigData;
    /// <summary>
    /// Passes the document through unchanged and names the file with the same StringResolver key
    /// that ReloadActions later gives the root section, so the file and its root section carry one
    /// name; changing one key without the other would split them.
    /// </summary>
    public AppConfigFile(XmlDocument iXmlDocument)
        : base(iXmlDocument, StringResolver.GetString(-378119334))
    { }
    /// <summary>
    /// Hands the base class whatever GetRootSection returns rather than reading the field directly,
    /// so a subclass that overrides that virtual method also changes the root ConfigFile works
    /// with.
    /// </summary>
    protected override ConfigBase ___ConfigBase
    {
        get
        {
            return GetRootSection();
        }
    }
    /// <summary>
    /// Virtual, so a subclass can supply a different root. The default creates nothing and only
    /// returns the field, so it yields null until ReloadActions has run at least once.
    /// </summary>
    public virtual AppConfigSection GetRootSection()
    {
        return this._userConfigData;
    }
    /// <summary>
    /// Each call discards the current tree and builds a new AppConfigSection over the current Xml,
    /// which cascades through every nested constructor below. Sections or nodes a caller fetched
    /// before the reload stay attached to the old tree and do not pick up the new objects.
    /// </summary>
    protected override void ReloadActions()
    {
        // The null parent marks this section as the top of the ConfigBase hierarchy. Every other
        // section and node in the tree gets its enclosing section as parent instead.
        this._userConfigData = new AppConfigSection(null, StringResolver.GetString(-378119334), Xml);
    }

    public sealed partial class AppConfigSection : ConfigBase
    {
        /// <summary>
        /// Direct ConfigNode children of the root section. The numbers in these field names run on
        /// across the nested section fields declared between them, so _node16 is the first node
        /// after _featureSettings, not the first after _node15's group.
        /// </summary>
        ConfigNode _node1;
        ConfigNode _node2;
        ConfigNode _node3;
        ConfigNode _node4;
        ConfigNode _node5;
        ConfigNode _node6;
        ConfigNode _node7;
        ConfigNode _node8;
        ConfigNode _node9;
        ConfigNode _node10;
        ConfigNode _node11;
        ConfigNode _node12;
        ConfigNode _node13;
        ConfigNode _node14;
        ConfigNode _node15;
        /// <summary>
        /// Nested sections are ConfigBase subclasses, not ConfigNode, and each builds its own fixed
        /// set of child nodes in its constructor.
        /// </summary>
        TimingSettings _timingSettings;
        DisplaySettings _displaySettings;
        LoggingSettings _loggingSettings;
        FeatureSettings _featureSettings;
        ConfigNode _node16;
        ConfigNode _node17;
        ConfigNode _node18;
        ConfigNode _node19;
        ConfigNode _node20;
        ConfigNode _node21;
        ConfigNode _node22;
        ConfigNode _node23;
        ConfigNode _node24;
        ConfigNode _node25;
        LimitSettings _limitSettings;
        ConfigNode _node26;
        ConfigNode _node27;
        ConfigNode _node28;
        NetworkSettings _networkSettings;
        ConfigNode _node29;
        ConfigNode _node30;
        ServiceSettings _serviceSettings;
        /// <summary>
        /// Builds every child eagerly, in field order. Each ConfigNode and nested section receives
        /// this section as parent and base.Xml, the document the base constructor received, so the
        /// whole subtree shares one XmlDocument. Each child's name comes from StringResolver, so
        /// changing a key changes the name that child is created with while its getter stays the
        /// same.
        /// </summary>
        public AppConfigSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
            : base(iParent, iName, iXmlDocument)
        {
            // The children are created in the constructor body because they need this and
            // base.Xml, and C# field initializers cannot reference the instance being built.
            this._node1 = new ConfigNode(this, StringResolver.GetString(-378125920), base.Xml);
            this._node2 = new ConfigNode(this, StringResolver.GetString(-378126270), base.Xml);
            this._node3 = new ConfigNode(this, StringResolver.GetString(-378126227), base.Xml);
            this._node4 = new ConfigNode(this, StringResolver.GetString(-378126221), base.Xml);
            this._node5 = new ConfigNode(this, StringResolver.GetString(-378126303), base.Xml);
            this._node6 = new ConfigNode(this, StringResolver.GetString(-378126139), base.Xml);
            this._node7 = new ConfigNode(this, StringResolver.GetString(-378126097), base.Xml);
            this._node8 = new ConfigNode(this, StringResolver.GetString(-378126195), base.Xml);
            this._node9 = new ConfigNode(this, StringResolver.GetString(-378126192), base.Xml);
            this._node10 = new ConfigNode(this, StringResolver.GetString(-378126152), base.Xml);
            this._node11 = new ConfigNode(this, StringResolver.GetString(-378125503), base.Xml);
            this._node12 = new ConfigNode(this, StringResolver.GetString(-378125462), base.Xml);
            this._node13 = new ConfigNode(this, StringResolver.GetString(-378125564), base.Xml);
            this._node14 = new ConfigNode(this, StringResolver.GetString(-378125530), base.Xml);
            this._node15 = new ConfigNode(this, StringResolver.GetString(-378125372), base.Xml);
            // The four nested sections are built in the middle of the node list. By the time
            // _node16 is created, TimingSettings, DisplaySettings, LoggingSettings and
            // FeatureSettings already exist with all of their own nodes.
            this._timingSettings = new TimingSettings(this, StringResolver.GetString(-378125341), base.Xml);
            this._displaySettings = new DisplaySettings(this, StringResolver.GetString(-378125425), base.Xml);
            this._loggingSettings = new LoggingSettings(this, StringResolver.GetString(-378125419), base.Xml);
            this._featureSettings = new FeatureSettings(this, StringResolver.GetString(-378125379), base.Xml);
            this._node16 = new ConfigNode(this, StringResolver.GetString(-378125753), base.Xml);
            this._node17 = new ConfigNode(this, StringResolver.GetString(-378125742), base.Xml);
            this._node18 = new ConfigNode(this, StringResolver.GetString(-378125809), base.Xml);
            this._node19 = new ConfigNode(this, StringResolver.GetString(-378125806), base.Xml);
            this._node20 = new ConfigNode(this, StringResolver.GetString(-378125775), base.Xml);
            this._node21 = new ConfigNode(this, StringResolver.GetString(-378125615), base.Xml);
            this._node22 = new ConfigNode(this, StringResolver.GetString(-378125683), base.Xml);
            this._node23 = new ConfigNode(this, StringResolver.GetString(-378125680), base.Xml);
            this._node24 = new ConfigNode(this, StringResolver.GetString(-378125645), base.Xml);
            this._node25 = new ConfigNode(this, StringResolver.GetString(-378122900), base.Xml);
            // This LimitSettings is a separate class from ServiceLimitSettings under
            // ServiceSettings. It uses its own name keys and has the root, not ServiceSettings, as
            // parent.
            this._limitSettings = new LimitSettings(this, StringResolver.GetString(-378122909), base.Xml);
            this._node26 = new ConfigNode(this, StringResolver.GetString(-378123004), base.Xml);
            this._node27 = new ConfigNode(this, StringResolver.GetString(-378122981), base.Xml);
            this._node28 = new ConfigNode(this, StringResolver.GetString(-378122956), base.Xml);
            // NetworkSettings holds only two nodes. It is created before _node29 and _node30,
            // matching the order of its getter among the root's getters.
            this._networkSettings = new NetworkSettings(this, StringResolver.GetString(-378122814), base.Xml);
            this._node29 = new ConfigNode(this, StringResolver.GetString(-378122781), base.Xml);
            this._node30 = new ConfigNode(this, StringResolver.GetString(-378122868), base.Xml);
            // ServiceSettings is built last and itself builds three more sections. That makes it
            // the deepest branch: root, then ServiceSettings, then EndpointSettings,
            // ServiceLimitSettings and RetrySettings.
            this._serviceSettings = new ServiceSettings(this, StringResolver.GetString(-378122860), base.Xml);
        }
        /// <summary>
        /// Returns the stored node with no lookup or allocation. For a given section instance the
        /// result is the same object on every call, so callers can hold on to it until the next
        /// reload replaces the tree.
        /// </summary>
        public ConfigNode GetNode1()
        {
            return _node1;
        }
        public ConfigNode GetNode2()
        {
            return _node2;
        }
        public ConfigNode GetNode3()
        {
            return _node3;
        }
        public ConfigNode GetNode4()
        {
            return _node4;
        }
        public ConfigNode GetNode5()
        {
            return _node5;
        }
        public ConfigNode GetNode6()
        {
            return _node6;
        }
        public ConfigNode GetNode7()
        {
            return _node7;
        }
        public ConfigNode GetNode8()
        {
            return _node8;
        }
        public ConfigNode GetNode9()
        {
            return _node9;
        }
        public ConfigNode GetNode10()
        {
            return _node10;
        }
        public ConfigNode GetNode11()
        {
            return _node11;
        }
        public ConfigNode GetNode12()
        {
            return _node12;
        }
        public ConfigNode GetNode13()
        {
            return _node13;
        }
        public ConfigNode GetNode14()
        {
            return _node14;
        }
        public ConfigNode GetNode15()
        {
            return _node15;
        }
        /// <summary>
        /// Returns the nested section, whose own GetNode methods reach its nodes. Like the node
        /// getters, it neither re-reads the document nor rebuilds anything.
        /// </summary>
        public TimingSettings GetTimingSettings()
        {
            return _timingSettings;
        }
        public DisplaySettings GetDisplaySettings()
        {
            return _displaySettings;
        }
        public LoggingSettings GetLoggingSettings()
        {
            return _loggingSettings;
        }
        public FeatureSettings GetFeatureSettings()
        {
            return _featureSettings;
        }
        /// <summary>
        /// The node numbering resumes here after the four nested sections. GetNode16 returns the
        /// first node the constructor builds after FeatureSettings.
        /// </summary>
        public ConfigNode GetNode16()
        {
            return _node16;
        }
        public ConfigNode GetNode17()
        {
            return _node17;
        }
        public ConfigNode GetNode18()
        {
            return _node18;
        }
        public ConfigNode GetNode19()
        {
            return _node19;
        }
        public ConfigNode GetNode20()
        {
            return _node20;
        }
        public ConfigNode GetNode21()
        {
            return _node21;
        }
        public ConfigNode GetNode22()
        {
            return _node22;
        }
        public ConfigNode GetNode23()
        {
            return _node23;
        }
        public ConfigNode GetNode24()
        {
            return _node24;
        }
        public ConfigNode GetNode25()
        {
            return _node25;
        }
        /// <summary>
        /// Sits between GetNode25 and GetNode26, the same position LimitSettings has in the
        /// constructor's build order.
        /// </summary>
        public LimitSettings GetLimitSettings()
        {
            return _limitSettings;
        }
        public ConfigNode GetNode26()
        {
            return _node26;
        }
        public ConfigNode GetNode27()
        {
            return _node27;
        }
        public ConfigNode GetNode28()
        {
            return _node28;
        }
        /// <summary>
        /// Returns the two-node network section created between _node28 and _node29.
        /// </summary>
        public NetworkSettings GetNetworkSettings()
        {
            return _networkSettings;
        }
        public ConfigNode GetNode29()
        {
            return _node29;
        }
        public ConfigNode GetNode30()
        {
            return _node30;
        }
        /// <summary>
        /// The entry point to the deepest branch. Its getters lead to the three sections nested
        /// inside ServiceSettings.
        /// </summary>
        public ServiceSettings GetServiceSettings()
        {
            return _serviceSettings;
        }

        public sealed partial class TimingSettings : ConfigBase
        {
            /// <summary>
            /// TimingSettings has ten nodes and no nested sections. Its numbering restarts at 1, so
            /// its _node1 has nothing to do with the root's _node1.
            /// </summary>
            ConfigNode _node1;
            ConfigNode _node2;
            ConfigNode _node3;
            ConfigNode _node4;
            ConfigNode _node5;
            ConfigNode _node6;
            ConfigNode _node7;
            ConfigNode _node8;
            ConfigNode _node9;
            ConfigNode _node10;
            /// <summary>
            /// Receives the root section as parent. Each node is parented to this section and built
            /// over the XmlDocument the base constructor stored.
            /// </summary>
            public TimingSettings(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            {
                this._node1 = new ConfigNode(this, StringResolver.GetString(-378124980), base.Xml);
                this._node2 = new ConfigNode(this, StringResolver.GetString(-378124971), base.Xml);
                this._node3 = new ConfigNode(this, StringResolver.GetString(-378124956), base.Xml);
                this._node4 = new ConfigNode(this, StringResolver.GetString(-378124940), base.Xml);
                this._node5 = new ConfigNode(this, StringResolver.GetString(-378125052), base.Xml);
                this._node6 = new ConfigNode(this, StringResolver.GetString(-378125019), base.Xml);
                this._node7 = new ConfigNode(this, StringResolver.GetString(-378124854), base.Xml);
                this._node8 = new ConfigNode(this, StringResolver.GetString(-378124819), base.Xml);
                this._node9 = new ConfigNode(this, StringResolver.GetString(-378124916), base.Xml);
                this._node10 = new ConfigNode(this, StringResolver.GetString(-378124905), base.Xml);
            }
            /// <summary>
            /// Returns the first timing node. The same instance comes back on every call while this
            /// TimingSettings object is part of the current tree.
            /// </summary>
            public ConfigNode GetNode1()
            {
                return _node1;
            }
            public ConfigNode GetNode2()
            {
                return _node2;
            }
            public ConfigNode GetNode3()
            {
                return _node3;
            }
            public ConfigNode GetNode4()
            {
                return _node4;
            }
            public ConfigNode GetNode5()
            {
                return _node5;
            }
            public ConfigNode GetNode6()
            {
                return _node6;
            }
            public ConfigNode GetNode7()
            {
                return _node7;
            }
            public ConfigNode GetNode8()
            {
                return _node8;
            }
            public ConfigNode GetNode9()
            {
                return _node9;
            }
            /// <summary>
            /// The last of the ten timing nodes. TimingSettings has no GetNode11, so any new node
            /// needs its own field, constructor line and getter.
            /// </summary>
            public ConfigNode GetNode10()
            {
                return _node10;
            }
        }

        public sealed partial class LimitSettings : ConfigBase
        {
            /// <summary>
            /// LimitSettings holds three nodes directly under the root.
            /// </summary>
            ConfigNode _node1;
            ConfigNode _node2;
            ConfigNode _node3;
            /// <summary>
            /// Builds its three nodes with this section as parent. None of its name keys is reused
            /// by another section shown here.
            /// </summary>
            public LimitSettings(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            {
                this._node1 = new ConfigNode(this, StringResolver.GetString(-378126056), base.Xml);
                this._node2 = new ConfigNode(this, StringResolver.GetString(-378126020), base.Xml);
                this._node3 = new ConfigNode(this, StringResolver.GetString(-378125861), base.Xml);
            }
            public ConfigNode GetNode1()
            {
                return _node1;
            }
            public ConfigNode GetNode2()
            {
                return _node2;
            }
            public ConfigNode GetNode3()
            {
                return _node3;
            }
        }

        public sealed partial class ServiceSettings : ConfigBase
        {
            /// <summary>
            /// ServiceSettings combines twenty-two nodes with three nested sections. It is the
            /// largest section in the tree.
            /// </summary>
            ConfigNode _node1;
            ConfigNode _node2;
            ConfigNode _node3;
            ConfigNode _node4;
            ConfigNode _node5;
            ConfigNode _node6;
            ConfigNode _node7;
            ConfigNode _node8;
            ConfigNode _node9;
            ConfigNode _node10;
            ConfigNode _node11;
            ConfigNode _node12;
            ConfigNode _node13;
            ConfigNode _node14;
            ConfigNode _node15;
            ConfigNode _node16;
            ConfigNode _node17;
            ConfigNode _node18;
            ConfigNode _node19;
            ConfigNode _node20;
            ConfigNode _node21;
            ConfigNode _node22;
            /// <summary>
            /// The nested fields are declared in the order endpoint, service limit, retry, and the
            /// constructor creates them in that same order.
            /// </summary>
            EndpointSettings _endpointSettings;
            ServiceLimitSettings _serviceLimitSettings;
            RetrySettings _retrySettings;
            /// <summary>
            /// Receives the root as parent. It builds all twenty-two nodes first and then the three
            /// nested sections, each of which builds its own nodes before returning.
            /// </summary>
            public ServiceSettings(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            {
                this._node1 = new ConfigNode(this, StringResolver.GetString(-378124436), base.Xml);
                this._node2 = new ConfigNode(this, StringResolver.GetString(-378124445), base.Xml);
                this._node3 = new ConfigNode(this, StringResolver.GetString(-378124536), base.Xml);
                this._node4 = new ConfigNode(this, StringResolver.GetString(-378124507), base.Xml);
                this._node5 = new ConfigNode(this, StringResolver.GetString(-378124490), base.Xml);
                this._node6 = new ConfigNode(this, StringResolver.GetString(-378124349), base.Xml);
                this._node7 = new ConfigNode(this, StringResolver.GetString(-378124305), base.Xml);
                this._node8 = new ConfigNode(this, StringResolver.GetString(-378124295), base.Xml);
                this._node9 = new ConfigNode(this, StringResolver.GetString(-378124405), base.Xml);
                this._node10 = new ConfigNode(this, StringResolver.GetString(-378124393), base.Xml);
                this._node11 = new ConfigNode(this, StringResolver.GetString(-378124353), base.Xml);
                this._node12 = new ConfigNode(this, StringResolver.GetString(-378124731), base.Xml);
                this._node13 = new ConfigNode(this, StringResolver.GetString(-378124691), base.Xml);
                this._node14 = new ConfigNode(this, StringResolver.GetString(-378124677), base.Xml);
                this._node15 = new ConfigNode(this, StringResolver.GetString(-378124798), base.Xml);
                this._node16 = new ConfigNode(this, StringResolver.GetString(-378124758), base.Xml);
                this._node17 = new ConfigNode(this, StringResolver.GetString(-378124596), base.Xml);
                this._node18 = new ConfigNode(this, StringResolver.GetString(-378124582), base.Xml);
                this._node19 = new ConfigNode(this, StringResolver.GetString(-378124554), base.Xml);
                this._node20 = new ConfigNode(this, StringResolver.GetString(-378124645), base.Xml);
                this._node21 = new ConfigNode(this, StringResolver.GetString(-378124616), base.Xml);
                this._node22 = new ConfigNode(this, StringResolver.GetString(-378126005), base.Xml);
                // The nested sections are created only after _node22. When their constructors run,
                // this section's own nodes already exist.
                this._endpointSettings = new EndpointSettings(this, StringResolver.GetString(-378125990), base.Xml);
                this._serviceLimitSettings = new ServiceLimitSettings(this, StringResolver.GetString(-378125978), base.Xml);
                this._retrySettings = new RetrySettings(this, StringResolver.GetString(-378125966), base.Xml);
            }
            /// <summary>
            /// Node getters in ServiceSettings are numbered independently of the root's getters, so
            /// ServiceSettings.GetNode1 and AppConfigSection.GetNode1 return different nodes.
            /// </summary>
            public ConfigNode GetNode1()
            {
                return _node1;
            }
            public ConfigNode GetNode2()
            {
                return _node2;
            }
            public ConfigNode GetNode3()
            {
                return _node3;
            }
            public ConfigNode GetNode4()
            {
                return _node4;
            }
            public ConfigNode GetNode5()
            {
                return _node5;
            }
            public ConfigNode GetNode6()
            {
                return _node6;
            }
            public ConfigNode GetNode7()
            {
                return _node7;
            }
            public ConfigNode GetNode8()
            {
                return _node8;
            }
            public ConfigNode GetNode9()
            {
                return _node9;
            }
            public ConfigNode GetNode10()
            {
                return _node10;
            }
            public ConfigNode GetNode11()
            {
                return _node11;
            }
            public ConfigNode GetNode12()
            {
                return _node12;
            }
            public ConfigNode GetNode13()
            {
                return _node13;
            }
            public ConfigNode GetNode14()
            {
                return _node14;
            }
            public ConfigNode GetNode15()
            {
                return _node15;
            }
            public ConfigNode GetNode16()
            {
                return _node16;
            }
            public ConfigNode GetNode17()
            {
                return _node17;
            }
            public ConfigNode GetNode18()
            {
                return _node18;
            }
            public ConfigNode GetNode19()
            {
                return _node19;
            }
            public ConfigNode GetNode20()
            {
                return _node20;
            }
            public ConfigNode GetNode21()
            {
                return _node21;
            }
            public ConfigNode GetNode22()
            {
                return _node22;
            }
            /// <summary>
            /// Returns the seven-node endpoint section nested inside ServiceSettings.
            /// </summary>
            public EndpointSettings GetEndpointSettings()
            {
                return _endpointSettings;
            }
            /// <summary>
            /// Returns the six-node limit section. Its node names overlap with EndpointSettings, as
            /// described at its constructor.
            /// </summary>
            public ServiceLimitSettings GetServiceLimitSettings()
            {
                return _serviceLimitSettings;
            }
            /// <summary>
            /// Returns the four-node retry section, the last one ServiceSettings builds.
            /// </summary>
            public RetrySettings GetRetrySettings()
            {
                return _retrySettings;
            }

            public sealed partial class EndpointSettings : ConfigBase
            {
                /// <summary>
                /// EndpointSettings holds seven nodes, parented to the ServiceSettings instance
                /// that created it.
                /// </summary>
                ConfigNode _node1;
                ConfigNode _node2;
                ConfigNode _node3;
                ConfigNode _node4;
                ConfigNode _node5;
                ConfigNode _node6;
                ConfigNode _node7;
                /// <summary>
                /// Builds the seven nodes in key order. Keys at positions 1 and 3 through 7 are
                /// used again by ServiceLimitSettings.
                /// </summary>
                public EndpointSettings(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                    : base(iParent, iName, iXmlDocument)
                {
                    this._node1 = new ConfigNode(this, StringResolver.GetString(-378125282), base.Xml);
                    this._node2 = new ConfigNode(this, StringResolver.GetString(-378125267), base.Xml);
                    this._node3 = new ConfigNode(this, StringResolver.GetString(-378125250), base.Xml);
                    this._node4 = new ConfigNode(this, StringResolver.GetString(-378125112), base.Xml);
                    this._node5 = new ConfigNode(this, StringResolver.GetString(-378125082), base.Xml);
                    this._node6 = new ConfigNode(this, StringResolver.GetString(-378125068), base.Xml);
                    this._node7 = new ConfigNode(this, StringResolver.GetString(-378125180), base.Xml);
                }
                /// <summary>
                /// Returns the endpoint node whose name key ServiceLimitSettings also uses for its
                /// own _node1.
                /// </summary>
                public ConfigNode GetNode1()
                {
                    return _node1;
                }
                /// <summary>
                /// The second endpoint node uses the one key that ServiceLimitSettings does not
                /// repeat, so it has no name counterpart there.
                /// </summary>
                public ConfigNode GetNode2()
                {
                    return _node2;
                }
                public ConfigNode GetNode3()
                {
                    return _node3;
                }
                public ConfigNode GetNode4()
                {
                    return _node4;
                }
                public ConfigNode GetNode5()
                {
                    return _node5;
                }
                public ConfigNode GetNode6()
                {
                    return _node6;
                }
                public ConfigNode GetNode7()
                {
                    return _node7;
                }
            }

            public sealed partial class RetrySettings : ConfigBase
            {
                /// <summary>
                /// RetrySettings holds four nodes and has ServiceSettings as parent.
                /// </summary>
                ConfigNode _node1;
                ConfigNode _node2;
                ConfigNode _node3;
                ConfigNode _node4;
                /// <summary>
                /// Builds its four nodes with this section as parent. None of its keys is repeated
                /// by the other sections shown.
                /// </summary>
                public RetrySettings(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                    : base(iParent, iName, iXmlDocument)
                {
                    this._node1 = new ConfigNode(this, StringResolver.GetString(-378125140), base.Xml);
                    this._node2 = new ConfigNode(this, StringResolver.GetString(-378125149), base.Xml);
                    this._node3 = new ConfigNode(this, StringResolver.GetString(-378125133), base.Xml);
                    this._node4 = new ConfigNode(this, StringResolver.GetString(-378124477), base.Xml);
                }
                public ConfigNode GetNode1()
                {
                    return _node1;
                }
                public ConfigNode GetNode2()
                {
                    return _node2;
                }
                public ConfigNode GetNode3()
                {
                    return _node3;
                }
                public ConfigNode GetNode4()
                {
                    return _node4;
                }
            }

            public sealed partial class ServiceLimitSettings : ConfigBase
            {
                /// <summary>
                /// ServiceLimitSettings holds six nodes, parented to ServiceSettings.
                /// </summary>
                ConfigNode _node1;
                ConfigNode _node2;
                ConfigNode _node3;
                ConfigNode _node4;
                ConfigNode _node5;
                ConfigNode _node6;
                public ServiceLimitSettings(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                    : base(iParent, iName, iXmlDocument)
                {
                    // These six keys are the ones EndpointSettings uses for its nodes 1 and 3 to
                    // 7, skipping its second key. So ServiceLimitSettings.GetNode2 matches
                    // EndpointSettings.GetNode3 by name, GetNode3 matches GetNode4, and so on, yet
                    // the nodes are distinct objects because each is parented to its own section.
                    this._node1 = new ConfigNode(this, StringResolver.GetString(-378125282), base.Xml);
                    this._node2 = new ConfigNode(this, StringResolver.GetString(-378125250), base.Xml);
                    this._node3 = new ConfigNode(this, StringResolver.GetString(-378125112), base.Xml);
                    this._node4 = new ConfigNode(this, StringResolver.GetString(-378125082), base.Xml);
                    this._node5 = new ConfigNode(this, StringResolver.GetString(-378125068), base.Xml);
                    this._node6 = new ConfigNode(this, StringResolver.GetString(-378125180), base.Xml);
                }
                /// <summary>
                /// Returns the node named like EndpointSettings' first node but attached to this
                /// section.
                /// </summary>
                public ConfigNode GetNode1()
                {
                    return _node1;
                }
                public ConfigNode GetNode2()
                {
                    return _node2;
                }
                public ConfigNode GetNode3()
                {
                    return _node3;
                }
                public ConfigNode GetNode4()
                {
                    return _node4;
                }
                public ConfigNode GetNode5()
                {
                    return _node5;
                }
                public ConfigNode GetNode6()
                {
                    // Returns the node that shares its name key with EndpointSettings.GetNode7.
                    // Here it is the sixth node because the second endpoint key is skipped.
                    return _node6;
                }
            }
        }

        public sealed partial class DisplaySettings : ConfigBase
        {
            /// <summary>
            /// DisplaySettings holds seven nodes under the root.
            /// </summary>
            ConfigNode _node1;
            ConfigNode _node2;
            ConfigNode _node3;
            ConfigNode _node4;
            ConfigNode _node5;
            ConfigNode _node6;
            ConfigNode _node7;
            /// <summary>
            /// Builds the seven nodes with this section as parent.
            /// </summary>
            public DisplaySettings(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            {
                this._node1 = new ConfigNode(this, StringResolver.GetString(-378119562), base.Xml);
                this._node2 = new ConfigNode(this, StringResolver.GetString(-378119650), base.Xml);
                this._node3 = new ConfigNode(this, StringResolver.GetString(-378119643), base.Xml);
                // The keys for _node4 and _node5 are the ones LoggingSettings uses for its _node2
                // and _node3. Those names therefore appear under both sections, as separate nodes.
                this._node4 = new ConfigNode(this, StringResolver.GetString(-378119487), base.Xml);
                this._node5 = new ConfigNode(this, StringResolver.GetString(-378119468), base.Xml);
                this._node6 = new ConfigNode(this, StringResolver.GetString(-378119445), base.Xml);
                this._node7 = new ConfigNode(this, StringResolver.GetString(-378119550), base.Xml);
            }
            public ConfigNode GetNode1()
            {
                return _node1;
            }
            public ConfigNode GetNode2()
            {
                return _node2;
            }
            public ConfigNode GetNode3()
            {
                return _node3;
            }
            public ConfigNode GetNode4()
            {
                return _node4;
            }
            public ConfigNode GetNode5()
            {
                return _node5;
            }
            public ConfigNode GetNode6()
            {
                return _node6;
            }
            public ConfigNode GetNode7()
            {
                return _node7;
            }
        }

        public sealed partial class LoggingSettings : ConfigBase
        {
            /// <summary>
            /// LoggingSettings holds four nodes under the root, two of them named like
            /// DisplaySettings nodes.
            /// </summary>
            ConfigNode _node1;
            ConfigNode _node2;
            ConfigNode _node3;
            ConfigNode _node4;
            /// <summary>
            /// Builds four nodes. The middle two reuse DisplaySettings' fourth and fifth keys,
            /// while the first and last keys belong to this section alone.
            /// </summary>
            public LoggingSettings(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            {
                this._node1 = new ConfigNode(this, StringResolver.GetString(-378125207), base.Xml);
                this._node2 = new ConfigNode(this, StringResolver.GetString(-378119487), base.Xml);
                this._node3 = new ConfigNode(this, StringResolver.GetString(-378119468), base.Xml);
                this._node4 = new ConfigNode(this, StringResolver.GetString(-378125213), base.Xml);
            }
            public ConfigNode GetNode1()
            {
                return _node1;
            }
            public ConfigNode GetNode2()
            {
                // Same name as DisplaySettings.GetNode4 but a different object, parented to this
                // section.
                return _node2;
            }
            public ConfigNode GetNode3()
            {
                // Same name as DisplaySettings.GetNode5, under this section instead.
                return _node3;
            }
            public ConfigNode GetNode4()
            {
                return _node4;
            }
        }

        public sealed partial class FeatureSettings : ConfigBase
        {
            /// <summary>
            /// FeatureSettings holds two nodes and is the last nested section built before the
            /// root's _node16.
            /// </summary>
            ConfigNode _node1;
            ConfigNode _node2;
            /// <summary>
            /// Builds its two nodes with this section as parent.
            /// </summary>
            public FeatureSettings(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            {
                this._node1 = new ConfigNode(this, StringResolver.GetString(-378124870), base.Xml);
                this._node2 = new ConfigNode(this, StringResolver.GetString(-378125245), base.Xml);
            }
            public ConfigNode GetNode1()
            {
                return _node1;
            }
            public ConfigNode GetNode2()
            {
                return _node2;
            }
        }

        public sealed partial class NetworkSettings : ConfigBase
        {
            /// <summary>
            /// NetworkSettings holds two nodes, parented to the root.
            /// </summary>
            ConfigNode _node1;
            ConfigNode _node2;
            /// <summary>
            /// Builds both nodes with this section as parent, over the shared document.
            /// </summary>
            public NetworkSettings(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            {
                this._node1 = new ConfigNode(this, StringResolver.GetString(-378125831), base.Xml);
                this._node2 = new ConfigNode(this, StringResolver.GetString(-378125952), base.Xml);
            }
            public ConfigNode GetNode1()
            {
                return _node1;
            }
            public ConfigNode GetNode2()
            {
                return _node2;
            }
        }
    }
}

/*
 * Converts the ViewerPreferences element to flat settings and back. The constructor walks every
 * child except SendVisibleArea recursively and stores each leaf's text under a key made of the
 * element names joined with the platform path separator; SendVisibleArea and its allowedDomain
 * attribute go to their own properties. AppendToDocument splits those keys again to rebuild the
 * nested elements: it writes top-level leaves directly, then the rebuilt groups, and ends with
 * SendVisibleArea. Path.Combine and Path.DirectorySeparatorChar must agree, so keys set by callers
 * need the separator of the running platform.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere
{
    /// <summary>Contains information about client view preferences.</summary>
    public class ViewerPreferencesImplementation : LazyConfigElement
    {
        public const string XmlRoot = "ViewerPreferences";
        private const string XmlSendVisibleArea = "SendVisibleArea";
        private const string XmlAttrAllowedDomain = "allowedDomain";
        /// <summary>Enables the sending of postMessages that contain information about the viewers visible area.</summary>
        public bool SendVisibleArea { get; set; }
        /// <summary>Restricts the domain a postMessage is sent to that is containing the visible area size of the widget (For example: "https://my-domain.corp" or "*").</summary>
        public string AllowedDomainForSendVisibleArea { get; set; } = "*";
        /// <summary>Implemented preferences which are not available as explicit .NET property.</summary>
        public Dictionary<string, string> Preferences { get; set; } = new Dictionary<string, string>();

        public ViewerPreferencesImplementation()
        {
            Preferences = new Dictionary<string, string>();
        }

        /// <summary>
        /// A null root leaves the defaults: SendVisibleArea false, allowedDomain "*" and no
        /// preferences.
        /// </summary>
        public ViewerPreferencesImplementation(XElement root) : base(root)
        {
            if (root != null)
            {
                var viewerPreferences = new Dictionary<string, string>();
                // SendVisibleArea is excluded by local name, so it does not also land in the
                // preferences and get written twice.
                var elements = root.Elements().Where(e => !e.Name.LocalName.Equals(XmlSendVisibleArea, StringComparison.InvariantCulture));
                ParseNodes(viewerPreferences, elements, default);

                var sendVisibleAreaNode = root.Element(XmlSendVisibleArea);
                var sendVisibleArea = false;
                string allowedDomain = "*";
                // A missing SendVisibleArea element, or one without allowedDomain, leaves the
                // domain at "*".
                if (sendVisibleAreaNode != null)
                {
                    sendVisibleArea = root.GetBoolValue(XmlSendVisibleArea);
                    allowedDomain = sendVisibleAreaNode.Attribute(XmlAttrAllowedDomain)?.Value ?? "*";
                }
                SendVisibleArea = sendVisibleArea;
                AllowedDomainForSendVisibleArea = allowedDomain;
                Preferences = viewerPreferences;
            }
        }
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Additional information for the viewer.");
            }

            writer.WriteStartElement(XmlRoot);

            // The keys are copied so entries can be removed while iterating, leaving Preferences
            // unchanged.
            var rest = Preferences.Keys.ToList();

            var subElements = new Dictionary<string, XElement>();

            while (rest.Any())
            {
                var next = rest.First();
                // For key "Toolbar/Zoom" on a system using '/', path is "Toolbar"; for a top-level
                // key like "Theme" it is empty and the value is written directly.
                var path = Path.GetDirectoryName(next);

                if (string.IsNullOrWhiteSpace(path))
                {
                    writer.WriteElement(next, Preferences[next]);
                }
                else
                {
                    // Each prefix gets one element, keyed by its cumulative path: for "A/B/C" the
                    // loop creates or reuses A and A/B and attaches B under A, so keys that share
                    // a prefix land in the same parent.
                    var units = path.Split(Path.DirectorySeparatorChar);
                    string currentPath = null;
                    foreach (var unit in units)
                    {
                        var oldPath = currentPath;
                        currentPath = currentPath == null
                            ? unit
                            : Path.Combine(currentPath, unit);

                        if (!subElements.ContainsKey(currentPath))
                        {
                            var newElement = new XElement(unit);
                            subElements.Add(currentPath, newElement);
                            if (!string.IsNullOrWhiteSpace(oldPath))
                            {
                                subElements[oldPath].Add(newElement);
                            }
                        }
                    }
                    // The leaf is added to its deepest parent and named after the last path
                    // segment, so every segment must be a valid XML name.
                    subElements[path].Add(new XElement(Path.GetFileName(next), Preferences[next]));
                }
                rest.Remove(next);
            }

            //Write all elements which haven't been written before.
            foreach (var element in subElements.Where(e => e.Key.IndexOf(Path.DirectorySeparatorChar) < 0))
            {
                // Only root groups, whose keys contain no separator, are written; WriteTo emits
                // their nested children along with them. Top-level leaves therefore come before
                // all groups, whatever their original order.
                element.Value.WriteTo(writer);
            }

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("If set to 1 the viewer should send its visible area via postMessage to the parent window. Additionally the 'allowedDomain' attribute can be set to restrict allowed domains which receive the postMessage. By default '*' is set, which allows every domain.");
            }
            // SendVisibleArea is always written last, as 1 or 0, with its allowedDomain attribute.
            writer.WriteStartElement(XmlSendVisibleArea);
            writer.WriteAttributeString(XmlAttrAllowedDomain, AllowedDomainForSendVisibleArea);
            writer.WriteString(SendVisibleArea ? "1" : "0");
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Keys are built from local names, so namespaces and attributes are dropped. An element
        /// with children contributes only its children, and its own text is lost; a leaf stores its
        /// text, and an empty element gives "". Because values are assigned by key, a repeated path
        /// keeps the last value: &lt;A&gt;1&lt;/A&gt;&lt;A&gt;2&lt;/A&gt; gives A = 2.
        /// </summary>
        private static void ParseNodes(IDictionary<string, string> preferences, IEnumerable<XElement> nodes, string currentPath)
        {
            foreach (var element in nodes)
            {
                var path = currentPath == null
                            ? element.Name.LocalName
                            : Path.Combine(currentPath, element.Name.LocalName);

                if (element.Elements().Any())
                {
                    ParseNodes(preferences, element.Elements(), path);
                }
                else
                {
                    preferences[path] = element.Value;
                }

            }

        }
    }
}

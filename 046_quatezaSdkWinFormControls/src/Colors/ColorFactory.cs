/*
 * Keeps a process-wide table of named colours loaded lazily from the WinFormColors.xml resource.
 * Every public method locks the shared dictionary and calls Init, so the first lookup, Add or
 * Modify fills it. Reset clears it and reloads the resource, dropping anything added or changed at
 * run time. The enum overloads look up the enum member's name, the static properties are shortcuts
 * over those lookups, and errors surface as WinFormException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using quateza.Sdk.WinFormControls.Exceptions;

namespace quateza.Sdk.WinFormControls.Colors
{
    public static class ColorFactory
    {
        /// <summary>
        /// Keyed by XML element name; also serves as the lock object for every access.
        /// </summary>
        private static readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public static Color BUTTON_LIGHT  { get { return Get(QuatezaColors.button_light); } }
        public static Color BUTTON_DARK { get { return Get(QuatezaColors.button_dark); } }
        public static Color LIGHT_GRAY { get { return Get(QuatezaColors.light_gray); } }
        public static Color DIRTY_WHITE { get { return Get(QuatezaColors.dirty_white); } }        
        public static Color GREENTITLE_DARK { get { return Get(QuatezaColors.greentitle_dark);} }
        public static Color GREENTITLE_LIGHT { get { return Get(QuatezaColors.greentitle_light); } }
        public static Color BORDER_GREY { get { return Get(QuatezaColors.border_grey); } }
        public static Color DARK_VIOLETT { get { return Get(QuatezaColors.dark_violett); } }
        public static Color MID_VIOLETT { get { return Get(QuatezaColors.mid_violett); } }
        public static Color LIGHT_VIOLETT { get { return Get(QuatezaColors.light_violett); } }
        public static Color BUTTON_LIGHT_S2 { get { return Get(QuatezaColors.button_light_s2); } }
        public static Color BUTTON_DARK_S2 { get { return Get(QuatezaColors.button_dark_s2); } }
        public static Color BUTTON_BORDER_S2 { get { return Get(QuatezaColors.button_border_s2); } }
        public static Color ORANGE { get { return Get(QuatezaColors.orange); } }

        /// <summary>
        /// Loads only while the table is empty and is called only with the lock held. An element
        /// gives either integer r, g and b attributes or a color_ref naming another element whose
        /// colour is copied; that element must appear earlier in the file, since it is looked up
        /// while reading. Duplicate names, missing attributes or bad numbers end in a
        /// WinFormException wrapping the original error.
        /// </summary>
        private static void Init()
        {
            if(colors == null || colors.Count <= 0)
            {
                try
                {
                    var doc = SdkResources.GetXml("WinFormColors.xml");
                    foreach (XmlNode node in doc.SelectSingleNode("Colors").ChildNodes)
                    {
                        // XML comments inside the Colors element are skipped so they do not become
                        // entries.
                        if (node is XmlComment) continue;
                        if (node.Attributes["color_ref"] == null)
                        {
                            int r = int.Parse(node.Attributes["r"].Value);
                            int g = int.Parse(node.Attributes["g"].Value);
                            int b = int.Parse(node.Attributes["b"].Value);
                            colors.Add(node.Name, Color.FromArgb(r, g, b));
                        }else
                        {
                            colors.Add(node.Name, colors[node.Attributes["color_ref"].Value]);
                        }
                    }
                }
                catch(Exception ex)
                {
                    throw new WinFormException("error reading winform colors xml", ex);
                }
            }
        }

        public static void Reset()
        {
            lock(colors)
            {
                // Afterwards only the colours from the XML remain.
                colors.Clear();
                Init();
            }
        }

        /// <summary>
        /// Rejects empty names and names already present, including those loaded from XML; Modify
        /// overwrites instead.
        /// </summary>
        public static void Add(string name, Color color)
        {
            lock(colors)
            {
                Init();
                if (string.IsNullOrEmpty(name)) throw new WinFormException("Name must be set");
                if(colors.ContainsKey(name)) throw new WinFormException("This color is configured already");
                colors.Add(name, color);
            }
        }

        public static void Modify(string name, Color color)
        {
            lock (colors)
            {
                Init();
                if (string.IsNullOrEmpty(name)) throw new WinFormException("Name must be set");
                // An unknown name is created through Add; its nested lock does not block because
                // Monitor locks are re-entrant for the same thread.
                if (!colors.ContainsKey(name))
                {
                    Add(name, color);
                    return;
                }
                colors[name] = color;
            }
        }

        /// <summary>
        /// Resolves by member name, so each enum member must match an element name in the XML or an
        /// added entry.
        /// </summary>
        public static Color Get(QuatezaColors color)
        {
            lock (colors)
            {
                return Get(color.ToString());
            }
        }

        public static Color Get(DefaultColors color)
        {
            lock (colors)
            {
                return Get(color.ToString());
            }
        }

        /// <summary>
        /// Throws WinFormException for an empty name or for one not in the table, naming the
        /// missing colour.
        /// </summary>
        public static Color Get(string name)
        {
            lock(colors)
            {
                Init();
                if (string.IsNullOrEmpty(name)) throw new WinFormException("Name must be set");
                if (!colors.ContainsKey(name)) throw new WinFormException("Given color is not within the colorlist: " + name);
                return colors[name];
            }
        }
    }
}

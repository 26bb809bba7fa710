using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using quateza.Sdk.WinFormControls.Exceptions;

namespace quateza.Sdk.WinFormControls.Colors
{
    /// <summary>
    /// Provides predefined colors in a central store. If a predfined color is changed that is accessed from this class then the color is changed everywhere it is used
    /// </summary>
    /// <exception cref="WinFormException">predefined colors could not be loaded</exception>
    public static class ColorFactory
    {
        #region members

        /// <summary>
        /// Single shared store keyed by colour name; it also serves as the lock object for every
        /// public member.
        /// </summary>
        private static readonly Dictionary<string, Color> knownColors = new Dictionary<string, Color>();

        #endregion

        #region public static accessors

        /// <summary>
        /// Hard coded light color that is used in all buttons regarding the predefined buttons
        /// </summary>
        public static Color BUTTON_LIGHT
        {
            get
            {
                return Get(QuatezaColors.button_light);
            }
        }

        /// <summary>
        /// Hard coded dark color that is used in all buttons regarding the predefined buttons
        /// </summary>
        public static Color BUTTON_DARK
        {
            get
            {
                return Get(QuatezaColors.button_dark);
            }
        }

        public static Color LIGHT_GRAY
        {
            get
            {
                return Get(QuatezaColors.light_gray);
            }
        }
        public static Color DIRTY_WHITE
        {
            get
            {
                return Get(QuatezaColors.dirty_white);
            }
        }
        public static Color GREENTITLE_DARK
        {
            get
            {
                return Get(QuatezaColors.greentitle_dark);
            }
        }
        public static Color GREENTITLE_LIGHT
        {
            get
            {
                return Get(QuatezaColors.greentitle_light);
            }
        }
        public static Color BORDER_GREY
        {
            get
            {
                return Get(QuatezaColors.border_grey);
            }
        }
        public static Color DARK_VIOLETT
        {
            get
            {
                return Get(QuatezaColors.dark_violett);
            }
        }
        public static Color MID_VIOLETT
        {
            get
            {
                return Get(QuatezaColors.mid_violett);
            }
        }
        public static Color LIGHT_VIOLETT
        {
            get
            {
                return Get(QuatezaColors.light_violett);
            }
        }

        public static Color BUTTON_LIGHT_S2
        {
            get
            {
                return Get(QuatezaColors.button_light_s2);
            }
        }
        public static Color BUTTON_DARK_S2
        {
            get
            {
                return Get(QuatezaColors.button_dark_s2);
            }
        }
        public static Color BUTTON_BORDER_S2
        {
            get
            {
                return Get(QuatezaColors.button_border_s2);
            }
        }
        public static Color ORANGE
        {
            get
            {
                return Get(QuatezaColors.orange);
            }
        }

        #endregion

        #region protected methods
        /// <summary>
        /// Loads predefined colors from the QuatezaColors.xml file
        /// </summary>
        /// <exception cref="WinFormException">file could not be loaded. Either it is missing or it is in the wrong format</exception>
        private static void Parse()
        {
            // Loads only when the store is empty, so after the first call, later Add, Modify and
            // Get calls see runtime changes instead of reloading the file.
            if (knownColors != null && knownColors.Count > 0) return;

            try
            {
                // Each entry either gives its red, green and blue parts in the btn, txt and wnd
                // attributes, or names an earlier entry in alias and copies that colour's value.
                var xmlRoot = quateza.Sdk.SdkResources.GetXml(quateza.Sdk.WinFormControls.Colors.QuatezaColors.location.ToString());
                // get all colors from xml, store in hash
                var xmlColorsSection = xmlRoot.SelectSingleNode("QuatezaColors");

                foreach (XmlNode node in xmlColorsSection.ChildNodes)
                {
                    if (node is XmlComment)
                        continue;

                    if (node.Attributes["alias"] == null)
                        knownColors.Add(node.Name, Color.FromArgb(
                            Int32.Parse(node.Attributes["btn"].Value),
                            Int32.Parse(node.Attributes["txt"].Value),
                            Int32.Parse(node.Attributes["wnd"].Value)
                        ));
                    else
                        knownColors.Add(node.Name, knownColors[node.Attributes["alias"].Value]);
                }
            }
            catch (Exception e)
            {
                // Any read or format failure is wrapped in one exception; entries added before the
                // failure stay in the store, so the next call does not retry the load.
                throw new WinFormException("Could not read QuatezaColors.xml", e);
            }
        }

        /// <summary>
        /// Resets all predefined colors back to the the values from the QuatezaColors.xml file
        /// </summary>
        /// <exception cref="WinFormException">file could not be loaded. Either it is missing or it is in the wrong format</exception>
        public static void Reset()
        {
            // Clearing before parsing is required, because Parse skips loading while the store
            // holds entries; custom colours added with Add are dropped here.
            lock (knownColors)
            {
                knownColors.Clear();

                ColorFactory.Parse();
            }
        }

        /// <summary>
        /// Adds a new color to the list of predefined colors. Always use <see cref="Add(string,Color)"/> before calling <see cref="Get(string)"/> with a custom color
        /// </summary>
        /// <param name="name">name of the new predefined color</param>
        /// <param name="color">color value to predefine</param>
        /// <exception cref="WinFormException">thrown if <paramref name="name"/> already exists</exception>
        public static void Add(string name, Color color)
        {
            lock (knownColors)
            {
                ColorFactory.Parse();

                if (String.IsNullOrEmpty(name))
                    throw new WinFormException("Parameter \"name\" must be set to a proper value");

                if (knownColors.ContainsKey(name))
                    throw new WinFormException("Color with this name already exists, choose a different name");

                knownColors.Add(name, color);
            }
        }

        /// <summary>
        /// Allows to modify an existing color in the list of predefined colors. Either a predefined color can be changed or a custom color is added if <paramref name="name"/> does not exist
        /// </summary>
        /// <param name="name">name of the predefined color. If it does not exist a custom color is added</param>
        /// <param name="color">color value to predefine/modify</param>
        public static void Modify(string name, Color color)
        {
            lock (knownColors)
            {
                ColorFactory.Parse();

                if (String.IsNullOrEmpty(name))
                    throw new WinFormException("Parameter \"name\" must be set to a proper value");

                // The lock is re-entrant for the same thread, so calling Add from inside it is
                // allowed; Add repeats the parse and name checks.
                if (!knownColors.ContainsKey(name))
                {
                    Add(name, color);
                }
                else
                {
                    // Only the stored value changes; colours already read by callers are copies
                    // and keep their old value until read again.
                    knownColors[name] = color;
                }
            }
        }

        /// <summary>
        /// Retrieves a predefined color from the list. If a predefined color is modified, this color is applied where it was used before.
        /// </summary>
        /// <param name="color">id of the predefined color</param>
        /// <returns>predefined color</returns>
        /// <exception cref="WinFormException">thrown if the <paramref name="color"/> id does not exist</exception>
        public static Color Get(QuatezaColors color)
        {
            // Enum members are looked up by their names, so each member must match an element name
            // in the colour file.
            lock (knownColors)
            {
                return ColorFactory.Get(color.ToString());
            }
        }

        /// <summary>
        /// Retrieves a predefined color from the list . If a predefined color is modified, this color is applied where it was used before.
        /// </summary>
        /// <param name="color">id of the predefined color</param>
        /// <returns>predefined color</returns>
        /// <exception cref="WinFormException">thrown if the <paramref name="color"/> id does not exist</exception>
        public static Color Get(DefaultColors color)
        {
            lock (knownColors)
            {
                return ColorFactory.Get(color.ToString());
            }
        }

        /// <summary>
        /// Retrieves a predefined or custom color from the list. If a predefined color is modified, this color is applied where it was used before.
        /// </summary>
        /// <param name="name">name of the predefined color</param>
        /// <returns>predefined or custom color</returns>
        /// <exception cref="WinFormException">thrown if the <paramref name="name"/> id does not exist</exception>
        public static Color Get(string name)
        {
            lock (knownColors)
            {
                ColorFactory.Parse();

                if (String.IsNullOrEmpty(name))
                    throw new WinFormException("Parameter \"name\" must be set to a proper value");

                if (!knownColors.ContainsKey(name))
                    throw new WinFormException("Color with name does not exist: " + name);

                return knownColors[name];
            }
        }
        #endregion
    }
}

/*
 * Holds one color with a fixed default. Assigning Color.Empty falls back to that default, and
 * every assignment, including Reset, raises ColorChanged.
 */
using System;
using System.Drawing;
using quateza.Sdk.WinFormControls.Exceptions;

namespace quateza.Sdk.WinFormControls.Tools
{
    public class ColorRepresenter
    {
        private readonly Color m_default = Color.Empty;
        private Color m_color = Color.Empty;
        private EventHandler m_colorChanged;

        public ColorRepresenter(Color defaultColor)
        {
            // Empty is refused because the setter treats Empty as a request for the default.
            if (defaultColor == Color.Empty)
                throw new WinFormException("defaultColor must not be 'Color.Empty'.");

            m_default = defaultColor;
            m_color = defaultColor;
        }

        public Color Default
        {
            get { return m_default; }
        }

        public Color Color
        {
            get { return m_color; }
            set
            {
                if (value == Color.Empty)
                    m_color = m_default;
                else
                    m_color = value;

                // Raised on every assignment, even when the stored color does not change.
                if (m_colorChanged != null)
                    m_colorChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler ColorChanged
        {
            add { m_colorChanged += value; }
            remove { m_colorChanged -= value; }
        }

        public void Reset()
        {
            // Goes through the setter, so a reset also raises ColorChanged.
            Color = Default;
        }
    }
}

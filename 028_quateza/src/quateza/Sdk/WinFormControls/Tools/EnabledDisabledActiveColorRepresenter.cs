/*
 * Adds an active color to the enabled and disabled pair. Changing the active color raises the base
 * class's shared ColorChanged and then ActiveChanged, and Reset restores all three defaults.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.WinFormControls.Tools
{
    public class EnabledDisabledActiveColorRepresenter : EnabledDisabledColorRepresenter
    {
        private readonly ColorRepresenter m_active;
        private EventHandler m_activeChanged;

        public EnabledDisabledActiveColorRepresenter(Color defaultEnabled, Color defaultActive, Color defaultDisabled)
            : base(defaultEnabled, defaultDisabled)
        {
            m_active = new ColorRepresenter(defaultActive);
            // This subscription is the only route by which active-color changes reach subscribers
            // of this object.
            m_active.ColorChanged += OnActiveChanged;
        }

        public Color Active
        {
            get { return m_active.Color; }
            set { m_active.Color = value; }
        }

        public event EventHandler ActiveChanged
        {
            add { m_activeChanged += value; }
            remove { m_activeChanged -= value; }
        }

        private void OnActiveChanged(object sender, EventArgs e)
        {
            // The shared event fires first, then the specific one, the same order the base class
            // uses for its two colors.
            FireColorChanged();
            if (m_activeChanged != null)
                m_activeChanged(this, EventArgs.Empty);
        }

        public override void Reset()
        {
            base.Reset();
            m_active.Reset();
        }
    }
}

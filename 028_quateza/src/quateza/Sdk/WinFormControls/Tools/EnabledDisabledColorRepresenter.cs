/*
 * Pairs an enabled color and a disabled color, each held in a ColorRepresenter with its own
 * default. Any assignment or reset of either color re-raises the shared ColorChanged, followed by
 * EnabledChanged or DisabledChanged. Subclasses add colors by calling FireColorChanged from their
 * own handlers and overriding Reset.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.WinFormControls.Tools
{
    public class EnabledDisabledColorRepresenter
    {
        private readonly ColorRepresenter m_enabled;
        private readonly ColorRepresenter m_disabled;
        /// <summary>
        /// Raised when either color changes, for subscribers that do not need to know which one
        /// changed.
        /// </summary>
        private EventHandler m_colorChanged;
        private EventHandler m_enabledChanged;
        private EventHandler m_disabledChanged;

        /// <summary>
        /// Neither default may be Color.Empty, since ColorRepresenter throws on it.
        /// </summary>
        public EnabledDisabledColorRepresenter(Color defaultEnabled, Color defaultDisabled)
        {
            m_enabled = new ColorRepresenter(defaultEnabled);
            m_enabled.ColorChanged += OnEnabledChanged;

            m_disabled = new ColorRepresenter(defaultDisabled);
            m_disabled.ColorChanged += OnDisabledChanged;
        }

        public Color Enabled
        {
            get { return m_enabled.Color; }
            set { m_enabled.Color = value; }
        }

        public Color Disabled
        {
            get { return m_disabled.Color; }
            set { m_disabled.Color = value; }
        }

        protected void FireColorChanged()
        {
            // Copied to a local first, so a handler removed between the null check and the call
            // cannot leave a null delegate to invoke.
            var eh = m_colorChanged;
            if (eh != null)
                eh(this, EventArgs.Empty);
        }

        public virtual void Reset()
        {
            // Each reset passes through a setter, so this raises ColorChanged twice, once with
            // EnabledChanged and once with DisabledChanged.
            m_enabled.Reset();
            m_disabled.Reset();
        }

        public event EventHandler ColorChanged
        {
            add { m_colorChanged += value; }
            remove { m_colorChanged -= value; }
        }

        public event EventHandler EnabledChanged
        {
            add { m_enabledChanged += value; }
            remove { m_enabledChanged -= value; }
        }

        public event EventHandler DisabledChanged
        {
            add { m_disabledChanged += value; }
            remove { m_disabledChanged -= value; }
        }

        private void OnDisabledChanged(object sender, EventArgs e)
        {
            FireColorChanged();
            if (m_disabledChanged != null)
                m_disabledChanged(this, EventArgs.Empty);
        }

        private void OnEnabledChanged(object sender, EventArgs e)
        {
            FireColorChanged();
            if (m_enabledChanged != null)
                m_enabledChanged(this, EventArgs.Empty);
        }
    }
}

using System;
using System.Drawing;

namespace quateza.Sdk.WinFormControls.Tools
{
    /// <summary>
    /// This is a extended colorRepresenter for the PanelHorizontal to have a unique active color that can be set.
    /// </summary>
    public class EnabledDisabledActiveColorRepresenter : EnabledDisabledColorRepresenter
    {
        /// <summary>
        /// Color representer for active colors
        /// </summary>
        readonly ColorRepresenter activeRepresenter;

        /// <summary>
        /// Some event to inform anyone, that he needs to refresh
        /// </summary>
        EventHandler activeChanged;

        /// <summary>
        /// Constructor for the panel-horizontal color manager class
        /// </summary>
        /// <param name="defaultEnabled">Which default enabled color shall be used</param>
        /// <param name="defaultActive">Which default active color shall be used</param>
        /// <param name="defaultDisabled">Which default disabled color shall be used</param>
        public EnabledDisabledActiveColorRepresenter(Color defaultEnabled, Color defaultActive, Color defaultDisabled)
            : base(defaultEnabled, defaultDisabled)
        {
            this.activeRepresenter = new ColorRepresenter(defaultActive);
            // Active changes raise the shared ColorChanged first, then ActiveChanged, matching the
            // order used for enabled and disabled changes.
            this.activeRepresenter.ColorChanged += (a, e) =>
            {
                FireColorChanged();
                this.activeChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Gets/sets the active color
        /// </summary>
        public Color Active { get => activeRepresenter.Color; set => activeRepresenter.Color = value ; }

        /// <summary>
        /// Event invoked if the active color has changed
        /// </summary>
        public event EventHandler ActiveChanged
        {
            add
            {
                this.activeChanged += value;
            }
            remove
            {
                this.activeChanged -= value;
            }
        }

        /// <summary>
        /// Sets the color to the default color
        /// </summary>
        public override void Reset()
        {
            // Enabled and disabled are reset before active, so listeners see one change event for
            // each of the three colours in that order.
            base.Reset();
            this.activeRepresenter.Reset();
        }
    }
}

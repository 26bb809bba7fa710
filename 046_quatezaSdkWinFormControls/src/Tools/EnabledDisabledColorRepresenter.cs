using System;
using System.Drawing;

namespace quateza.Sdk.WinFormControls.Tools
{
    /// <summary>
    /// This class acts as a coloring facilitator for the <see cref="quateza.Sdk.WinFormControls.Controls.PanelHorizontal"/>
    /// </summary>
    public class EnabledDisabledColorRepresenter
    {
        /// <summary>
        /// Represents the disabled color
        /// </summary>
        readonly ColorRepresenter disabledColorRepresenter;

        /// <summary>
        /// Represents the enabled color
        /// </summary>
        readonly ColorRepresenter enabledColorRepresenter;

        /// <summary>
        /// Some event to inform anyone, that he needs to refresh
        /// </summary>
        EventHandler colorChanged;

        /// <summary>
        /// Some event to inform anyone, that he needs to refresh
        /// </summary>
        EventHandler enabledChanged;

        /// <summary>
        /// Some event to inform anyone, that he needs to refresh
        /// </summary>
        EventHandler disabledChanged;

        /// <summary>
        /// Constructor for the panel-horizontal color manager class
        /// </summary>
        /// <param name="defaultEnabled">Which default enabled color shall be used</param>
        /// <param name="defaultDisabled">Which default disabled color shall be used</param>
        public EnabledDisabledColorRepresenter(Color defaultEnabled, Color defaultDisabled)
        {
            enabledColorRepresenter = new ColorRepresenter(defaultEnabled);
            // Each child representer's change is forwarded through a handler that raises both the
            // shared and the specific event.
            enabledColorRepresenter.ColorChanged += EnabledChangedSomething;            

            disabledColorRepresenter = new ColorRepresenter(defaultDisabled);
            disabledColorRepresenter.ColorChanged += DisabledChangedSomething;
        }

        #region Properties
        
        /// <summary>
        /// Gets/sets the current enabled color
        /// </summary>
        public Color Enabled
        {
            get { return enabledColorRepresenter.Color; }
            set { enabledColorRepresenter.Color = value; }
        }

        /// <summary>
        /// Gets/sets the current disabled color
        /// </summary>
        public Color Disabled
        {
            get { return disabledColorRepresenter.Color; }
            set { disabledColorRepresenter.Color = value; }
        }
        #endregion
        
        /// <summary>
        /// Fires the <see cref="colorChanged"/> event
        /// </summary>
        protected void FireColorChanged()
        {
            // The field is copied into a local by neither check nor call; a handler removed on
            // another thread between them could leave it null.
            if (colorChanged != null)
                colorChanged(this, EventArgs.Empty);
        }


        /// <summary>
        /// Sets both colors to their default color
        /// </summary>
        public virtual void Reset()
        {
            // Each reset raises its own events, so a reset fires ColorChanged twice here and more
            // in subclasses.
            enabledColorRepresenter.Reset();
            disabledColorRepresenter.Reset();
        }
        
        /// <summary>
        /// Event invoked if any of the colors has changed
        /// </summary>
        public event EventHandler ColorChanged
        {
            add
            {
                // Delegate.Combine with a null field simply returns the added handler, so the
                // first subscription needs no special case.
                this.colorChanged = (EventHandler)System.Delegate.Combine(this.colorChanged, value);
            }
            remove
            {
                this.colorChanged = (EventHandler)System.Delegate.Remove(this.colorChanged, value);
            }
        }

        /// <summary>
        /// Event invoked if the enabled color has changed
        /// </summary>
        public event EventHandler EnabledChanged
        {
            add
            {
                this.enabledChanged = (EventHandler)System.Delegate.Combine(this.enabledChanged, value);
            }
            remove
            {
                this.enabledChanged = (EventHandler)System.Delegate.Remove(this.enabledChanged, value);
            }
        }

        /// <summary>
        /// Event invoked if the disabled color has changed
        /// </summary>
        public event EventHandler DisabledChanged
        {
            add
            {
                this.disabledChanged = (EventHandler)System.Delegate.Combine(this.disabledChanged, value);
            }
            remove
            {
                this.disabledChanged = (EventHandler)System.Delegate.Remove(this.disabledChanged, value);
            }
        }

        void DisabledChangedSomething(object sender, EventArgs e)
        {
            FireColorChanged();
            disabledChanged?.Invoke(this, EventArgs.Empty);
        }

        void EnabledChangedSomething(object sender, EventArgs e)
        {
            FireColorChanged();
            enabledChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using quateza.Sdk.Resource;
using quateza.Sdk.WinFormControls.Exceptions;


namespace quateza.Sdk.WinFormControls.Tools
{
    /// <summary>
    /// This class acts as a coloring facilitator
    /// </summary>
    public class ColorRepresenter
    {
        /// <summary>
        /// Some event to inform anyone, that he needs to refresh
        /// </summary>
        private EventHandler colorChanged;

        /// <summary>
        /// Shows the default color
        /// </summary>
        private readonly Color defaultColor = Color.Empty;

        /// <summary>
        /// Which color should be used
        /// </summary>
        private Color color = Color.Empty;

        /// <summary>
        /// Constructor for the color manager class
        /// </summary>
        /// <param name="defaultColor">Which default color shall be used</param>
        /// <exception cref="WinFormException"><b>WinFormException</b> - if the color is invalid</exception>
        public ColorRepresenter(Color defaultColor)
        {
            // Color.Empty is rejected as a default because the Color setter uses Empty to mean
            // "use the default"; an empty default would leave no real colour to fall back on.
            if (defaultColor == Color.Empty)
            {
                throw new WinFormException(SdkResources.GetString(SdkResourceKeys.exc_uninitializedColor));
            }
            this.defaultColor = defaultColor;
            this.color = defaultColor;
        }
        #region Properties
        /// <summary>
        /// Gets the default color
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA2204:LiteralsShouldBeSpelledCorrectly", Justification = "Syntax pointed out to us by Alex Sample is wrong.")]
        public Color Default
        {
            get { return this.defaultColor; }
        }

        /// <summary>
        /// Gets/sets the current color
        /// </summary>
        public Color Color
        {
            get { return this.color; }
            set
            {
                // Empty means "use the default", so Color never holds Color.Empty.
                if (value == Color.Empty)
                {
                    this.color = this.defaultColor;
                }
                else
                {
                    this.color = value;
                }
                // Raised on every assignment, even when the value is unchanged, so Reset always
                // notifies.
                this.colorChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion
        /// <summary>
        /// Sets the color to the default color
        /// </summary>
        public void Reset()
        {
            // Goes through the setter so ColorChanged fires.
            this.Color = this.Default;
        }

        /// <summary>
        /// Event invoked if the color has changed
        /// </summary>
        public event EventHandler ColorChanged
        {
            add
            {
                this.colorChanged += value;
            }
            remove
            {
                this.colorChanged -= value;
            }
        }
    }
}

/*
 * Applies the same pattern to a MenuStrip, using a QuatezaBringsWorldMenuRenderer installed in the
 * constructor. Every color property and the bold-text flag are pass-throughs to fields on that
 * renderer. BackColor additionally copies the renderer's stored value into the base control.
 * RenderMode and Renderer are hidden and their setters ignore values, so the renderer cannot be
 * replaced through them. ResetColorToDefault hands the restore to the renderer inside a suspended
 * layout.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.Resource;

namespace quateza.Sdk.WinFormControls.Menus
{
    public class QuatezaMenuStrip : MenuStrip, IColorToDefault
    {
        public QuatezaMenuStrip()
            : base()
        {
            // The renderer must be installed before BackColor is read, because GetRenderer casts
            // whatever Renderer currently returns.
            base.Renderer = new QuatezaBringsWorldMenuRenderer();
            base.BackColor = GetRenderer().BackColor;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new ToolStripRenderMode RenderMode
        {
            get { return System.Windows.Forms.ToolStripRenderMode.Custom; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new ToolStripRenderer Renderer
        {
            get { return base.Renderer; }
            set { }
        }

        /// <summary>
        /// All the properties below depend on this cast returning the renderer installed by the
        /// constructor.
        /// </summary>
        private QuatezaBringsWorldMenuRenderer GetRenderer()
        {
            return Renderer as QuatezaBringsWorldMenuRenderer;
        }

        /// <summary>
        /// The flag is handed straight to the renderer, which decides how it affects text drawing.
        /// </summary>
        public bool ForceMenuStripTextBold
        {
            get { return GetRenderer().ForceMenuStripTextBold; }
            set { GetRenderer().ForceMenuStripTextBold = value; }
        }

        public new Color BackColor
        {
            get { return GetRenderer().BackColor; }
            set
            {
                // The value is stored in the renderer first and then read back, so the base
                // control receives exactly what the renderer kept.
                GetRenderer().BackColor = value;
                base.BackColor = GetRenderer().BackColor;
            }
        }

        public Color BorderColor
        {
            get { return GetRenderer().BorderColor; }
            set { GetRenderer().BorderColor = value; }
        }

        /// <summary>
        /// The Bar-prefixed properties and their unprefixed counterparts map to separate renderer
        /// fields, so each pair can be set independently.
        /// </summary>
        public Color BarBackColor
        {
            get { return GetRenderer().BarBackColor; }
            set { GetRenderer().BarBackColor = value; }
        }

        public Color BarBorderColor
        {
            get { return GetRenderer().BarBorderColor; }
            set { GetRenderer().BarBorderColor = value; }
        }

        public Color BarHighlightItemBackColor
        {
            get { return GetRenderer().BarHighlightItemBackColor; }
            set { GetRenderer().BarHighlightItemBackColor = value; }
        }

        public Color BarHighlightItemBorderColor
        {
            get { return GetRenderer().BarHighlightItemBorderColor; }
            set { GetRenderer().BarHighlightItemBorderColor = value; }
        }

        /// <summary>
        /// Like every color below, this only changes a renderer field, and the base control's own
        /// colors are left alone.
        /// </summary>
        public Color ImageBarColor
        {
            get { return GetRenderer().ImageBarColor; }
            set { GetRenderer().ImageBarColor = value; }
        }

        public Color HighlightItemBackColor
        {
            get { return GetRenderer().HighlightItemBackColor; }
            set { GetRenderer().HighlightItemBackColor = value; }
        }

        public Color HighlightItemBorderColor
        {
            get { return GetRenderer().HighlightItemBorderColor; }
            set { GetRenderer().HighlightItemBorderColor = value; }
        }

        public Color TextColorHighlight
        {
            get { return GetRenderer().TextColorHighlight; }
            set { GetRenderer().TextColorHighlight = value; }
        }

        public Color TextColorEnabled
        {
            get { return GetRenderer().TextColorEnabled; }
            set { GetRenderer().TextColorEnabled = value; }
        }

        public Color TextColorDisabled
        {
            get { return GetRenderer().TextColorDisabled; }
            set { GetRenderer().TextColorDisabled = value; }
        }

        public Color BarTextColorHighlight
        {
            get { return GetRenderer().BarTextColorHighlight; }
            set { GetRenderer().BarTextColorHighlight = value; }
        }

        public Color BarTextColorEnabled
        {
            get { return GetRenderer().BarTextColorEnabled; }
            set { GetRenderer().BarTextColorEnabled = value; }
        }

        public Color BarTextColorDisabled
        {
            get { return GetRenderer().BarTextColorDisabled; }
            set { GetRenderer().BarTextColorDisabled = value; }
        }

        public void ResetColorToDefault()
        {
            // Layout is suspended while the renderer restores its colors, then resumed with a
            // forced layout pass.
            SuspendLayout();
            GetRenderer().ResetColorToDefault();
            ResumeLayout(true);
        }
    }
}

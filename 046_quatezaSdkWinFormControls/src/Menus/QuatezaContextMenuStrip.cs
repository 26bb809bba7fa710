/*
 * Wraps a ContextMenuStrip around a QuatezaBringsWorldRenderer that both constructors install. Its
 * color properties read and write fields on that renderer, and BackColor is also mirrored into the
 * base control. The RenderMode and Renderer properties are hidden from the designer and their
 * setters discard values, so the installed renderer stays in place.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.Resource;

namespace quateza.Sdk.WinFormControls.Menus
{
    public class QuatezaContextMenuStrip : ContextMenuStrip, IColorToDefault
    {
        public QuatezaContextMenuStrip()
            : base()
        {
            InitRenderer();
        }

        public QuatezaContextMenuStrip(IContainer container)
            : base(container)
        {
            InitRenderer();
        }

        /// <summary>
        /// Always reports Custom, and any assignment to this property is ignored.
        /// </summary>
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
        /// Every color property goes through this cast, so all of them depend on the renderer
        /// installed by InitRenderer.
        /// </summary>
        private QuatezaBringsWorldRenderer GetRenderer()
        {
            return Renderer as QuatezaBringsWorldRenderer;
        }

        public new Color BackColor
        {
            get { return GetRenderer().ContextMenuStripBackColor; }
            set
            {
                // The value is stored in the renderer first and then read back, so the base
                // control receives exactly what the renderer kept.
                GetRenderer().ContextMenuStripBackColor = value;
                base.BackColor = GetRenderer().ContextMenuStripBackColor;
            }
        }

        public Color BorderColor
        {
            get { return GetRenderer().ContextMenuStripBorderColor; }
            set { GetRenderer().ContextMenuStripBorderColor = value; }
        }

        public Color ImageBarColor
        {
            get { return GetRenderer().ContextMenuStripImageBarColor; }
            set { GetRenderer().ContextMenuStripImageBarColor = value; }
        }

        public Color HighlightItemBackColor
        {
            get { return GetRenderer().ContextMenuStripButtonHighlightBackColor; }
            set { GetRenderer().ContextMenuStripButtonHighlightBackColor = value; }
        }

        public Color HighlightItemBorderColor
        {
            get { return GetRenderer().ContextMenuStripButtonHighlightBorderColor; }
            set { GetRenderer().ContextMenuStripButtonHighlightBorderColor = value; }
        }

        public Color TextColorHighlight
        {
            get { return GetRenderer().ContextMenuStripTextColorHighlight; }
            set { GetRenderer().ContextMenuStripTextColorHighlight = value; }
        }

        public Color TextColorEnabled
        {
            get { return GetRenderer().ContextMenuStripTextColorEnabled; }
            set { GetRenderer().ContextMenuStripTextColorEnabled = value; }
        }

        public Color TextColorDisabled
        {
            get { return GetRenderer().ContextMenuStripTextColorDisabled; }
            set { GetRenderer().ContextMenuStripTextColorDisabled = value; }
        }

        public void ResetColorToDefault()
        {
            // Layout is suspended while the renderer restores its colors, then resumed with a
            // forced layout pass.
            SuspendLayout();
            GetRenderer().ResetColorToDefault();
            ResumeLayout(true);
        }

        /// <summary>
        /// Called from both constructors. The base BackColor is matched to the renderer's starting
        /// color so the control and renderer agree from the start.
        /// </summary>
        private void InitRenderer()
        {
            base.Renderer = new QuatezaBringsWorldRenderer();
            base.BackColor = GetRenderer().ContextMenuStripBackColor;
        }
    }
}

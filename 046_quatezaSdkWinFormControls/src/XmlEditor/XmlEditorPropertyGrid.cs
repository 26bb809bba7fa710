/*
 * Keeps a PropertyGrid's twelve colour settings in step with a matching set of ColorRepresenter
 * fields so that they can be reapplied as a group. Construction pushes each field's starting
 * colour onto the base grid through _setColorToDefault. Each public colour property reads from the
 * base grid, but its setter writes the value to its representer first and then to the base.
 * ResetColorToDefault calls Reset on every representer and then reruns _setColorToDefault, so the
 * grid shows whatever colours the representers hold after that reset.
 */
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.XmlEditor
{
    public class XmlEditorPropertyGrid : PropertyGrid, IColorToDefault
    {
        #region private fields

        /// <summary>
        /// These are the starting colours of the scheme. The empty constructor applies them
        /// to the base grid.
        /// </summary>
        private readonly ColorRepresenter crBackColorField =
            new ColorRepresenter(ColorFactory.DIRTY_WHITE);

        /// <summary>
        /// Each remaining field pairs with the public property of the same colour below, and the
        /// value passed here is what _setColorToDefault applies to the grid at construction.
        /// </summary>
        private readonly ColorRepresenter crCategoryForeColorField =
            new ColorRepresenter(Color.Black);

        private readonly ColorRepresenter crCommandsActiveLinkColorField =
            new ColorRepresenter(Color.Red);

        private readonly ColorRepresenter crCommandsBackColorField =
            new ColorRepresenter(ColorFactory.DIRTY_WHITE);

        /// <summary>
        /// Color.FromArgb with three arguments gives a fully opaque colour with alpha 255, so (133,
        /// 133, 133) is an opaque grey with equal red, green and blue.
        /// </summary>
        private readonly ColorRepresenter crCommandsDisabledLinkColorField =
            new ColorRepresenter(Color.FromArgb(133, 133, 133));

        private readonly ColorRepresenter crCommandsForeColorField =
            new ColorRepresenter(Color.Black);

        private readonly ColorRepresenter crCommandsLinkColorField =
            new ColorRepresenter(Color.Blue);

        private readonly ColorRepresenter crHelpBackColorField =
            new ColorRepresenter(Color.FromArgb(247, 244, 239));

        private readonly ColorRepresenter crHelpForeColorField =
            new ColorRepresenter(Color.FromArgb(140, 140, 140));

        private readonly ColorRepresenter crLineColorField =
            new ColorRepresenter(Color.FromArgb(208, 208, 191));

        private readonly ColorRepresenter crViewBackColorField =
            new ColorRepresenter(Color.White);

        private readonly ColorRepresenter crViewForeColorField =
            new ColorRepresenter(Color.Black);

        #endregion private fields

        #region constructors

        /// <summary>
        /// Field initialisers run before this body, so every representer already holds its starting
        /// colour when _setColorToDefault copies the colours onto the base grid.
        /// </summary>
        public XmlEditorPropertyGrid()
        {
            _setColorToDefault();
        }

        #endregion constructors

        #region public methods

        /// <summary>
        /// These properties hide the base members rather than override them. Only assignments made
        /// through an XmlEditorPropertyGrid reference reach the representer; a set made through a
        /// PropertyGrid reference changes the display but not the stored colour. Getters read the
        /// base grid, not the representer.
        /// </summary>
        public Color HelpForeColor
        {
            get { return base.HelpForeColor; }
            set
            {
                // The representer must be updated along with the base, because _setColorToDefault
                // repaints the grid solely from the representers.
                crHelpForeColorField.Color = value;
                base.HelpForeColor = value;
            }
        }

        public Color HelpBackColor
        {
            get { return base.HelpBackColor; }
            set
            {
                crHelpBackColorField.Color = value;
                base.HelpBackColor = value;
            }
        }

        public Color ViewForeColor
        {
            get { return base.ViewForeColor; }
            set
            {
                crViewForeColorField.Color = value;
                base.ViewForeColor = value;
            }
        }

        public Color ViewBackColor
        {
            get { return base.ViewBackColor; }
            set
            {
                crViewBackColorField.Color = value;
                base.ViewBackColor = value;
            }
        }

        public Color LineColor
        {
            get { return base.LineColor; }
            set
            {
                crLineColorField.Color = value;
                base.LineColor = value;
            }
        }

        public Color CommandsLinkColor
        {
            get { return base.CommandsLinkColor; }
            set
            {
                crCommandsLinkColorField.Color = value;
                base.CommandsLinkColor = value;
            }
        }

        public Color CommandsForeColor
        {
            get { return base.CommandsForeColor; }
            set
            {
                crCommandsForeColorField.Color = value;
                base.CommandsForeColor = value;
            }
        }

        public Color CommandsDisabledLinkColor
        {
            get { return base.CommandsDisabledLinkColor; }
            set
            {
                crCommandsDisabledLinkColorField.Color = value;
                base.CommandsDisabledLinkColor = value;
            }
        }

        public Color CommandsBackColor
        {
            get { return base.CommandsBackColor; }
            set
            {
                crCommandsBackColorField.Color = value;
                base.CommandsBackColor = value;
            }
        }

        public Color CommandsActiveLinkColor
        {
            get { return base.CommandsActiveLinkColor; }
            set
            {
                crCommandsActiveLinkColorField.Color = value;
                base.CommandsActiveLinkColor = value;
            }
        }

        public Color CategoryForeColor
        {
            get { return base.CategoryForeColor; }
            set
            {
                crCategoryForeColorField.Color = value;
                base.CategoryForeColor = value;
            }
        }

        /// <summary>
        /// BackColor is the only one marked new, yet it hides Control.BackColor in the same way as
        /// the others and follows the same store-then-apply pattern.
        /// </summary>
        public new Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                crBackColorField.Color = value;
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Every Reset must finish before _setColorToDefault runs, since that call reads each
        /// representer's Color; calling it first would reapply the values held before the reset.
        /// </summary>
        public void ResetColorToDefault()
        {
            crBackColorField.Reset();
            crCategoryForeColorField.Reset();
            crCommandsActiveLinkColorField.Reset();
            crCommandsBackColorField.Reset();
            crCommandsDisabledLinkColorField.Reset();
            crCommandsForeColorField.Reset();
            crHelpBackColorField.Reset();
            crHelpForeColorField.Reset();
            crCommandsLinkColorField.Reset();
            crLineColorField.Reset();
            crViewBackColorField.Reset();
            crViewForeColorField.Reset();

            _setColorToDefault();
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Assigns the base members directly rather than this class's properties, so applying the
        /// colours never writes them back into the representers.
        /// </summary>
        private void _setColorToDefault()
        {
            base.BackColor = crBackColorField.Color;
            base.CategoryForeColor = crCategoryForeColorField.Color;
            base.CommandsActiveLinkColor = crCommandsActiveLinkColorField.Color;
            base.CommandsBackColor = crCommandsBackColorField.Color;
            base.CommandsDisabledLinkColor = crCommandsDisabledLinkColorField.Color;
            base.CommandsForeColor = crCommandsForeColorField.Color;
            base.CommandsLinkColor = crCommandsLinkColorField.Color;
            base.LineColor = crLineColorField.Color;
            base.ViewBackColor = crViewBackColorField.Color;
            base.ViewForeColor = crViewForeColorField.Color;
            base.HelpForeColor = crHelpForeColorField.Color;
            base.HelpBackColor = crHelpBackColorField.Color;
        }

        #endregion private methods
    }
}

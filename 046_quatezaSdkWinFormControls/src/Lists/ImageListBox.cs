/*
 * Draws a ListBox whose every item is painted by OnDrawItem: an Image item is scaled into the item
 * slot minus a border inset, and any other item is drawn as centred text. The selected item gets
 * its whole slot filled with SelectedBorderColor, so the inset around the picture shows as a
 * coloured frame. Back, fore and highlight colours sit in ColorRepresenter fields that are pushed
 * to the base control and restored by ResetColorToDefault. When the selection changes,
 * SelectedImageChanged receives the item as an Image, and the whole list is repainted so the old
 * selection loses its frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.Lists
{
    /// <summary>
    /// Owner drawn image list box 
    /// </summary>
    public class ImageListBox : ListBox, IColorToDefault
    {
        #region DELEGATES
        /// <summary>
        /// selectedImage comes from an "as Image" cast, so it is null when the selected item is not
        /// an Image.
        /// </summary>
        public delegate void ImageListBoxEventHandler(ImageListBox sender, Image selectedImage);
        #endregion


        #region VARIABLES
        /// <summary>
        /// stretch fills the inner rectangle and ignores aspect ratio; the other three keep aspect
        /// ratio, centre vertically and differ only in horizontal placement.
        /// </summary>
        public enum ImageLayout
        {
            stretch,
            center,
            HleftVcenter,
            HrightVcenter
        }

        #region Events
        public event ImageListBoxEventHandler SelectedImageChanged;
        #endregion

        #region Colors
        private readonly ColorRepresenter m_BackColorRepresenter;
        private readonly ColorRepresenter m_ForeColorRepresenter;
        private readonly ColorRepresenter m_selectedBorderColorRepresenter;
        #endregion

        #region Members
        private ImageLayout m_ImgLayout = ImageLayout.center;

        /// <summary>
        /// Pixels inset on each side of the item bounds; the strip between bounds and image shows
        /// the background fill, which is the highlight colour for the selected item.
        /// </summary>
        private int m_NotSelectedBorderSize = 2;
        private int m_SelectedBorderSize = 2;
        #endregion
        #endregion


        #region CONSTRUCTION
        public ImageListBox()
        {
            // Set on base because the new DrawMode setter below discards its value; OnDrawItem is
            // only called in an owner-draw mode.
            base.DrawMode = DrawMode.OwnerDrawFixed;
            // With OwnerDrawFixed every item shares this 50 pixel height, which bounds the image
            // area worked out in OnDrawItem.
            this.ItemHeight = 50;
            this.MultiColumn = false;
            base.SelectionMode = SelectionMode.One;
            this.SelectedIndexChanged += new EventHandler(ImageListBox_SelectedIndexChanged);

            this.m_ForeColorRepresenter = new ColorRepresenter(ColorFactory.Get(DefaultColors.IMAGELISTBOX_FORECOLOR));
            base.ForeColor = this.m_ForeColorRepresenter.Color;

            this.m_BackColorRepresenter = new ColorRepresenter(ColorFactory.Get(DefaultColors.IMAGELISTBOX_BACKGROUND));
            base.BackColor = this.m_BackColorRepresenter.Color;

            this.m_selectedBorderColorRepresenter = new ColorRepresenter(ColorFactory.Get(DefaultColors.IMAGELISTBOX_HIGHLIGHTCOLOR));
        }
        #endregion

        #region C L A S S     S T U F F   B A S I C

        public ImageLayout ImgLayout
        {
            get { return this.m_ImgLayout; }
            set
            {
                // No Refresh here, unlike the border sizes, so a new layout appears only at the
                // next repaint.
                this.m_ImgLayout = value;
            }
        }

        public int SelectedBorderSize
        {
            get { return this.m_SelectedBorderSize; }
            set
            {
                // Zero is allowed and lets the image touch the item bounds; a negative value falls
                // back to 2 instead of being clamped to 0.
                if (value >= 0)
                    this.m_SelectedBorderSize = value;
                else
                    this.m_SelectedBorderSize = 2;

                this.Refresh();
            }
        }

        public Color SelectedBorderColor
        {
            get { return this.m_selectedBorderColorRepresenter.Color; }
            // Only the stored colour changes; the selected item is repainted with it on the next
            // draw.
            set { this.m_selectedBorderColorRepresenter.Color = value; }
        }

        public int NotSelectedBorderSize
        {
            get { return this.m_NotSelectedBorderSize; }
            set
            {
                if (value >= 0)
                    this.m_NotSelectedBorderSize = value;
                else
                    this.m_NotSelectedBorderSize = 2;

                this.Refresh();
            }
        }
        #endregion

        #region C L A S S     S T U F F   A D V A N C E D

        #region Hidden Properties
        /// <summary>
        /// Gets or sets a value specifying the drawing mode of the control.
        /// because of this is a ownerdraw<FIXED/> control, this property isn't browsable anymore.
        /// So this property still can be invoked by code but is not visible in ide anymore.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new DrawMode DrawMode
        {
            get { return base.DrawMode; }
            // The value is ignored so the OwnerDrawFixed mode from the constructor cannot be
            // changed.
            set { }
        }

        /// <summary>
        /// Gets or sets the method in which items are selected in the ListBox.
        /// because of multiple selection is not allowed, this property isn't browsable anymore.
        /// So this property still can be invoked by code but is not visible in ide anymore.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new SelectionMode SelectionMode
        {
            get { return base.SelectionMode; }
            // Kept at One because OnDrawItem and the selection handler work only with the single
            // SelectedIndex.
            set { }
        }
        #endregion

        #region Colors
        public new Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // The value goes through the representer and base receives whatever colour the
                // representer then reports, so the getter reads the same colour.
                this.m_BackColorRepresenter.Color = value;
                base.BackColor = this.m_BackColorRepresenter.Color;
                this.RefreshIfVisible();
            }
        }

        public new Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                this.m_ForeColorRepresenter.Color = value;
                base.ForeColor = this.m_ForeColorRepresenter.Color;
                this.RefreshIfVisible();
            }
        }

        public void ResetColorToDefault()
        {
            // Layout is suspended while the three colours are reset and resumed afterwards; no
            // explicit Refresh is issued here.
            this.SuspendLayout();

            this.m_BackColorRepresenter.Reset();
            base.BackColor = this.m_BackColorRepresenter.Color;

            this.m_ForeColorRepresenter.Reset();
            base.ForeColor = this.m_ForeColorRepresenter.Color;
            this.m_selectedBorderColorRepresenter.Reset();

            this.ResumeLayout(true);
        }
        #endregion
        #endregion

        #region SUPERCLASS
        /// <summary>
        /// refreshes the ide control
        /// </summary>
        private void RefreshIfVisible()
        {
            // refresh control in visual studio designer
            if (this.Visible)
                this.Refresh();
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Notifies listeners about the newly selected image
        /// </summary>
        /// <param name="sender"></param>
        private void ImageListBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            Object selectedItem = null;

            if (this.SelectedImageChanged != null)
            {
                // When the selection is cleared SelectedIndex is -1, Items[-1] throws and the
                // catch skips the notification; the catch also swallows any exception thrown by a
                // subscriber.
                try
                {
                    selectedItem = this.Items[this.SelectedIndex];
                    this.SelectedImageChanged(this, selectedItem as Image);
                }
                catch { }
            }

            // Repaints all items so the previously selected one is redrawn with the normal
            // background; this runs even with no subscribers.
            this.Refresh();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            // Index is -1 when the control draws with no item, and then nothing is painted.
            if (e.Index > -1)
            {
                if (this.Items.Count > e.Index)
                {
                    // se actual image selected
                    bool selected = (e.Index == this.SelectedIndex);

                    //paint background depends on being selected
                    using (SolidBrush brush = new SolidBrush(selected ? this.SelectedBorderColor : this.BackColor))
                        g.FillRectangle(brush, e.Bounds);
                    //calculate area for drawing the string or image

                    Object item = this.Items[e.Index];

                    // The inset depends on selection, so the same image can shift and resize
                    // slightly when it becomes selected.
                    int borderSize = selected ? this.SelectedBorderSize : this.NotSelectedBorderSize;

                    Rectangle rectText =
                        new Rectangle(
                            e.Bounds.X + borderSize,

                            e.Bounds.Y + borderSize,

                            e.Bounds.Width - (2 * borderSize),

                            e.Bounds.Height - (2 * borderSize));


                    // draw an image, if it is one of the supported image types
                    if (item != null && item is Image)
                    {
                        // create image object from item (drawingResource)
                        Image image = new Bitmap((Image)item);

                        // Stretch draws straight into rectText and returns early after disposing
                        // the copy, skipping the aspect-ratio maths.
                        if (this.ImgLayout == ImageLayout.stretch) // one to one
                        {
                            g.DrawImage(image, rectText);
                            image.Dispose();
                            return;
                        }

                        // Taking the larger ratio makes both dimensions fit: a 200x100 image in a
                        // 96x46 area gives ratios 2.083 and 2.174, so zoom is 2.174 and the drawn
                        // size is 92x46; images smaller than the area get a zoom below 1 and are
                        // enlarged.
                        float zoom = Math.Max((float)image.Width / (float)rectText.Width, (float)image.Height / (float)rectText.Height);

                        float imageWidth = image.Width / zoom;
                        float imageHeight = image.Height / zoom;

                        float imageX = 0;

                        // For the example above, center gives imageX (96-92)/2 = 2, HleftVcenter
                        // gives 0 and HrightVcenter gives 4.
                        if (this.ImgLayout == ImageLayout.center)
                            imageX = (rectText.Width - imageWidth) / 2;
                        else if (this.ImgLayout == ImageLayout.HleftVcenter)
                            imageX = 0;
                        else if (this.ImgLayout == ImageLayout.HrightVcenter)
                            imageX = rectText.Width - imageWidth;

                        // Every non-stretch layout centres vertically; in the example the height
                        // already fills the area, so imageY is 0.
                        float imageY = (rectText.Height - imageHeight) / 2;

                        g.DrawImage(image, rectText.X + imageX, rectText.Y + imageY, imageWidth, imageHeight);
                        // Only the Bitmap copy made from the item is disposed; the Image held in
                        // Items stays untouched.
                        image.Dispose();
                    }
                    else
                    { // draw a string
                        // Items that are not Images, including null ones, are drawn as text
                        // centred in the inset rectangle, with null shown as "No text".
                        TextFormatFlags textFormatFlags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center,
                                                                   VerticalAlignment.Center,
                                                                   this.RightToLeft);

                        TextRenderer.DrawText(e.Graphics,
                                              (item != null) ? item.ToString() : "No text",
                                              this.Font,
                                              rectText,
                                              this.ForeColor,
                                              textFormatFlags);
                    }
                }
            }
        }

        #endregion
    }
}

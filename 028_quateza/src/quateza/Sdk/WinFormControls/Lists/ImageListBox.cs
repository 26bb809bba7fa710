/*
 * Shows a single-selection list box whose items are owner-drawn at a fixed 50 px height: Image
 * items are scaled into a padded cell and any other item is drawn as centered text. A selection
 * change raises SelectedImageChanged with the selected item as an Image, or null when it is not
 * one, and then repaints. The selected item gets a border in SelectedBorderColor that is
 * SelectedBorderSize px wide, while other items get a plain margin of NotSelectedBorderSize px.
 * Colors come from ColorRepresenter fields, and ResetColorToDefault restores them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;
using ComponentModel = System.ComponentModel;
using VisualStyles = System.Windows.Forms.VisualStyles;

namespace quateza.Sdk.WinFormControls.Lists
{
	public class ImageListBox : ListBox, IColorToDefault
	{
		public delegate void ImageListBoxEventHandler(ImageListBox sender, Image selectedImage);

		public enum ImageLayout { stretch, center, HleftVcenter, HrightVcenter };

		public event ImageListBoxEventHandler SelectedImageChanged;

		ImageLayout imgLayout = ImageLayout.center;

		/// <summary>
		/// Padding in pixels around unselected content (inrSize) and around selected content
		/// (selSize).
		/// </summary>
		int inrSize = 2;
		int selSize = 2;

		readonly ColorRepresenter colorBack  = null;
		readonly ColorRepresenter colorFore  = null;
		readonly ColorRepresenter colorSelect= null;

		public ImageListBox()
		{
			// Fixed owner drawing and single selection are forced here. The shadowing DrawMode and
			// SelectionMode setters ignore writes, so OnDrawItem and the SelectedIndex logic can
			// rely on them.
			base.DrawMode       = DrawMode.OwnerDrawFixed;
			this.ItemHeight     = 50;
			MultiColumn         = false;
			base.SelectionMode  = SelectionMode.One;
			SelectedIndexChanged+=(a, b)=>
		                                {
											if (SelectedImageChanged != null)
											{
												// With no selection SelectedIndex is -1, so the
												// indexer throws and the catch drops it and no event
												// is raised; exceptions thrown by handlers are
												// dropped too.
												try
												{
													object item  = Items[this.SelectedIndex];
													SelectedImageChanged(this, item as Image);
												}
												catch{}
											}
											// Repaints so the previous and the new selected item
											// are both redrawn with the right border.
											this.Refresh();
		                                };
			colorFore   = new ColorRepresenter(ColorFactory.Get(DefaultColors.IMAGELISTBOX_FORECOLOR));
			base.ForeColor= colorFore.Color;
			colorBack   = new ColorRepresenter(ColorFactory.Get(DefaultColors.IMAGELISTBOX_BACKGROUND));
			base.BackColor= colorBack.Color;
			colorSelect = new ColorRepresenter(ColorFactory.Get(DefaultColors.IMAGELISTBOX_HIGHLIGHTCOLOR));
		}

		#region ShieldedProperties

		[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never),
		 ComponentModel.Browsable(false)]
		new public DrawMode DrawMode
		{
			get { return base.DrawMode; }
			set { }
		}

		[ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never),
		 ComponentModel.Browsable(false)]
		new public SelectionMode SelectionMode
		{
			get { return base.SelectionMode; }
			set { }
		}

		#endregion

		new public Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				colorBack.Color = value;
				base.BackColor = colorBack.Color;
				NotifyColorChanging();
			}
		}

		new public Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				colorFore.Color = value;
				base.ForeColor = colorFore.Color;
				NotifyColorChanging();
			}
		}

		/// <summary>
		/// The Alignment to draw the image
		/// </summary>
		public ImageLayout ImgLayout
		{
			get { return imgLayout; }
			set { imgLayout = value; }
		}

		/// <summary>
		/// Width of Line from Selected Item
		/// </summary>
		public int SelectedBorderSize
		{
			get { return selSize; }
			set
			{
				// Negative sizes fall back to 2 rather than 0; NotSelectedBorderSize does the
				// same.
				if (value >= 0)
					selSize = value;
				else
					selSize = 2;
				Refresh();
			}
		}

		/// <summary>
		/// The bordercolor around the selected Item.
		/// Part of IColorToDefault
		/// </summary>
		public Color SelectedBorderColor
		{
			get { return colorSelect.Color; }
			set
			{
				colorSelect.Color = value;
			}
		}

		/// <summary>
		/// Width of Line under and above the not Selected Item
		/// </summary>
		public int NotSelectedBorderSize
		{
			get { return inrSize; }
			set
			{
				if (value >= 0)
					inrSize = value;
				else
					inrSize = 2;
				Refresh();
			}
		}

		/// <summary>
		/// Resets to default.
		/// </summary>
		public void ResetColorToDefault()
		{
			// Layout is suspended while colors are reset. Only back and fore colors are pushed to
			// the base control; the selection color is read at draw time.
			this.SuspendLayout();
			colorBack.Reset();
			base.BackColor = colorBack.Color;
			colorFore.Reset();
			base.ForeColor  = colorFore.Color;
			colorSelect.Reset();
			this.ResumeLayout(true);
		}

		/// <summary>
		/// Will be called by set of a specific color.
		/// </summary>
		private void NotifyColorChanging()
		{
			if (this.Visible)
				Refresh();
		}

		private void DrawRectangle(DrawItemEventArgs e)
		{
			Graphics gdi = e.Graphics;

			if (e.Index > -1)
			{
				if (Items.Count > e.Index)
				{
					object obj          = Items[e.Index];
					bool isSelectedItem = (e.Index == this.SelectedIndex);

					// Fills the whole cell with the selection color or the back color; the inset
					// content rectangle then leaves a border strip of that fill around the item.
					using (SolidBrush brush = new SolidBrush(isSelectedItem ? SelectedBorderColor : BackColor))
						gdi.FillRectangle(brush, e.Bounds);

					// Insets by the border size on every side: a 100 x 50 cell with a size of 2
					// gives a 96 x 46 content rectangle.
					Rectangle rectangle = new Rectangle(  e.Bounds.X      + (isSelectedItem ? SelectedBorderSize   : NotSelectedBorderSize)
														, e.Bounds.Y      + (isSelectedItem ? SelectedBorderSize   : NotSelectedBorderSize)
														, e.Bounds.Width  - (isSelectedItem ? 2*SelectedBorderSize : 2*NotSelectedBorderSize) 
														, e.Bounds.Height - 2* (isSelectedItem ? SelectedBorderSize : NotSelectedBorderSize));

					if (obj != null && obj is Image)
					{
						// Draws from a copy that is disposed afterwards; the using statement
						// covers the whole layout branch.
						using (Bitmap img = new Bitmap((Image)obj))
						if (imgLayout == ImageLayout.stretch){
							gdi.DrawImage(img, rectangle);
						}
                        else
						{
							// Dividing by the larger ratio fits the image inside while keeping its
							// aspect. A 200 x 100 image in 96 x 46 gives a ratio of 2.17, a drawn
							// size of 92 x 46, x = 2 for center and y = 0.
							float imgRatio = Math.Max((float)img.Width / rectangle.Width, (float)img.Height / rectangle.Height);
							float w = img.Width / imgRatio;
							float h = img.Height / imgRatio;
							float x = 0;
							if (imgLayout == ImageLayout.center)
								x = (rectangle.Width - w) / 2;
							else if (imgLayout == ImageLayout.HleftVcenter)
								x = 0;
							else if (imgLayout == ImageLayout.HrightVcenter)
								x = rectangle.Width - w;

							// Every non-stretch layout is centered vertically; only x depends on
							// the layout.
							float y = (rectangle.Height - h) / 2;

							gdi.DrawImage(img, rectangle.X + x, rectangle.Y + y, w, h);
						}
					}
					else
					{
						// Non-image items show their ToString text and null items a resource
						// string, centered in the control's Font and ForeColor.
						TextFormatFlags flags = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Center, VisualStyles.VerticalAlignment.Center, this.RightToLeft);
						TextRenderer.DrawText(e.Graphics, obj == null ? SdkResources.GetString(SdkResources.String.NULL) : obj.ToString(), this.Font, rectangle, ForeColor, flags);
					}
				}
			}
		}

		/// <summary>
		/// All item painting is handled by DrawRectangle; the base handler is not called.
		/// </summary>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			DrawRectangle(e);
		}
	}
}

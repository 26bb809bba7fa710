/*
 * Abstract Windows Forms button that records pressed, hovered and focused state in protected flags
 * on mouse events. Each handler forces an immediate repaint, so the OnPaint of derived classes can
 * draw each state.
 */
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Colors;

namespace quateza.Sdk.WinFormControls.Buttons
{
	public abstract partial class ButtonBase : Button, IColorToDefault
	{
		private bool fillBaseRectWithParentColor = true;
		public bool FillBaseRectWithParentColor
		{
			get
			{
				return fillBaseRectWithParentColor;
			}
			set
			{
				fillBaseRectWithParentColor = value;
			}
		}


		protected bool btnClicked;
		protected bool btnEntered;
		protected bool btnFocused;


		protected ButtonBase() { }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			btnClicked = true;
			btnFocused = true;

			base.OnMouseDown(e);

			// Refresh repaints synchronously, so OnPaint sees the flags set just above.
			Refresh();
		}

		protected override void OnMouseEnter(System.EventArgs e)
		{
			btnEntered = true;

			base.OnMouseEnter(e);

			Refresh();
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			btnEntered = false;

			base.OnMouseLeave(e);

			Refresh();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			btnClicked = false;

			base.OnMouseUp(e);

			Refresh();
		}

		public abstract void ResetColorToDefault();
		/// <summary>
		/// Re-declared abstract, so every concrete button must draw itself, using the flags above.
		/// </summary>
		protected abstract override void OnPaint(PaintEventArgs pevent);
	}
}

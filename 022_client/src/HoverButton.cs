/*
 * Tracks hover and press state for a hand-cursor button so that derived classes can draw from it;
 * each mouse handler sets a flag, then calls Refresh to repaint at once.
 */
using System;
using System.Windows.Forms;

public abstract class HoverButton : Button
{
   protected Boolean IsPressed;
   protected Boolean IsHovered;

   private DateTime m_enterTime;
   private DateTime m_downTime;


   protected HoverButton()
      : base()
   {
      Cursor = Cursors.Hand;
   }


   protected override void OnMouseDown(MouseEventArgs mevent)
   {
      IsPressed = true;

      m_downTime = DateTime.Now;

      base.OnMouseDown(mevent);
      Refresh();
   }


   protected override void OnMouseEnter(EventArgs e)
   {
      IsHovered = true;

      m_enterTime = DateTime.Now;

      base.OnMouseEnter(e);
      Refresh();
   }

   protected override void OnMouseLeave(EventArgs e)
   {
      IsHovered = false;

      base.OnMouseLeave(e);
      Refresh();
   }

   protected override void OnMouseUp(MouseEventArgs mevent)
   {
      IsPressed = false;
      
      // Clears hover when the press came 10 ms or less after the pointer entered, for example
      // enter at 0 ms and press at 5 ms; with no enter seen, the default enter time makes the gap
      // huge and hover stays.
      if (m_downTime.Subtract(m_enterTime).TotalMilliseconds <= 10)
         IsHovered = false;

      base.OnMouseUp(mevent);
      Refresh();
   }
}

/*
 * Draws a vertical white-to-black gradient with a triangle marker in an 8-pixel strip on the
 * right, and turns the marker's position into an integer between the minimum and the maximum.
 * Pressing, dragging and releasing the left button move the marker; each move recomputes the
 * value, redraws the marker and passes the value to NativeMethods.SendMessage for the handle given
 * to SetWindowHandle. All drawing uses CreateGraphics, and Paint, Load, Resize and SetValue each
 * repaint by re-running a forced update from the stored value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

public sealed class VerticalSlider : UserControl
{
   private Int32 m_nSelectedPosition = 0;
   private Boolean m_bMouseDown = false;
   /// <summary>
   /// GetInitialValue returns -1 until SetInitialValue is called.
   /// </summary>
   private Int32 m_nSelectedValue = -1;
   private System.ComponentModel.Container m_components = null;

   private Int32 m_nSelectedValueMin = 0;
   private Int32 m_nSelectedValueMax = 255;
   private Int32 m_nValue = 0;
   private IntPtr m_hndScanPanel;
   private int m_nSliderWidth = 8;
   private int m_nSliderHeight = 4;
   /// <summary>
   /// Horizontal gap in pixels kept between the gradient and the marker strip.
   /// </summary>
   private int m_nOnePixel = 2;

   public VerticalSlider()
   {
      Design();
   }

   protected override void Dispose(bool disposing)
   {
      if (disposing)
      {
         if (m_components != null) { m_components.Dispose(); }
      }
      base.Dispose(disposing);
   }

   private void Design()
   {
      Name = "VerticalSlider";
      Size = new Size(40, 264);
      Resize += new EventHandler(VerticalSlider_Resize);
      Load += new EventHandler(VerticalSlider_Load);
      MouseUp += new MouseEventHandler(VerticalSlider_MouseUp);
      Paint += delegate(object sender, PaintEventArgs e) { VerticalSlider_Paint(); };
      MouseMove += new MouseEventHandler(VerticalSlider_MouseMove);
      MouseDown += new MouseEventHandler(VerticalSlider_MouseDown);
   }

   private void VerticalSlider_Load(object sender, EventArgs e)
   {
      VerticalSlider_Paint();
   }

   private void VerticalSlider_MouseDown(object sender, MouseEventArgs e)
   {
      // The pointer y is shifted up by the 4-pixel marker half-height and clamped to 0 through
      // Height minus 8; at Height 264, a click at y 2 gives 0 and one at y 300 gives 256.
      if (e.Button != MouseButtons.Left) return;
      m_bMouseDown = true;
      int y = e.Y;
      y -= m_nSliderHeight;
      if (y < 0) y = 0;
      if (y > (Height - (m_nSliderHeight * 2))) y = (Height - (m_nSliderHeight * 2));
      if (y == m_nSelectedPosition) return;
      UpdateSlider(y, false);
   }

   private void VerticalSlider_MouseMove(object sender, MouseEventArgs e)
   {
      // Moves are ignored unless the left button first went down over the control.
      if (m_bMouseDown == false) return;
      int y = e.Y;
      y -= m_nSliderHeight;
      if (y < 0) y = 0;
      if (y > (Height - (m_nSliderHeight * 2))) y = (Height - (m_nSliderHeight * 2));
      if (y == m_nSelectedPosition) return;
      UpdateSlider(y, false);
   }

   private void VerticalSlider_MouseUp(object sender, MouseEventArgs e)
   {
      if (e.Button != MouseButtons.Left) return;
      // Release ends the drag and applies the final position in the same way as MouseDown.
      m_bMouseDown = false;
      int y = e.Y;
      y -= m_nSliderHeight;
      if (y < 0) y = 0;
      if (y > (Height - (m_nSliderHeight * 2))) y = (Height - (m_nSliderHeight * 2));
      if (y == m_nSelectedPosition) return;
      UpdateSlider(y, false);
   }

   private void VerticalSlider_Resize(object sender, EventArgs e)
   {
      VerticalSlider_Paint();
   }

   public Int32 GetMinimum()
   {
      return m_nSelectedValueMin;
   }

   public void SetMinimum(Int32 pSelectedValueMin)
   {
      // Changing the range does not redraw; the marker moves to match only on the next paint.
      m_nSelectedValueMin = pSelectedValueMin;
   }

   public Int32 GetMaximum()
   {
      return m_nSelectedValueMax;
   }

   public void SetMaximum(Int32 pSelectedValueMax)
   {
      m_nSelectedValueMax = pSelectedValueMax;
   }

   public Int32 GetValue()
   {
      return m_nValue;
   }

   public void SetValue(Int32 pValue)
   {
      m_nValue = pValue;
      InitColors(true);
      VerticalSlider_Paint();
   }

   public Int32 GetInitialValue()
   {
      return m_nSelectedValue;
   }

   public void SetInitialValue(Int32 pSelectedValue)
   {
      // This also becomes the current value, but nothing is redrawn or sent until the next paint
      // or SetValue.
      m_nSelectedValue = pSelectedValue;
      m_nValue = m_nSelectedValue;
   }

   private void cleanSliderBar()
   {
      Graphics graphics = CreateGraphics();
      Brush brush = SystemBrushes.Control;
      // Fills the whole right strip with the system control color to erase the previous marker.
      graphics.FillRectangle(brush, Width - m_nSliderWidth, 0, m_nSliderWidth, Height);
      graphics.Dispose();
   }

   public void SetWindowHandle(IntPtr pHnd)
   {
      m_hndScanPanel = pHnd;
   }

   private void UpdateSlider(int pPosition, bool pForce)
   {
      double value;
      double goalY;
      if (pForce)
      {
         // Forced updates treat the argument as a value and turn its distance from the minimum into
         // a pixel position; at Height 264 the track is 256 pixels, so value 128 over a range of
         // 0 to 255 gives position 128.
         value = (pPosition - m_nSelectedValueMin) * (Height - (m_nSliderHeight * 2)) / (double)(m_nSelectedValueMax - m_nSelectedValueMin);
         // The pixel is truncated, but goalY uses the unrounded value: value 100 on 0 to 255 with
         // a 256-pixel track gives pixel 100 and goalY 100.
         pPosition = (int)value;
         goalY = m_nSelectedValueMin + value * (m_nSelectedValueMax - m_nSelectedValueMin) / (Height - (m_nSliderHeight * 2));
      }
      else
      {
         // Maps a pixel to a value from the minimum; position 128 on a 256-pixel track with range
         // 0 to 255 gives 127.5, rounded to 128.
         goalY = m_nSelectedValueMin + ((pPosition * (m_nSelectedValueMax-m_nSelectedValueMin)) / (double)(Height - (m_nSliderHeight * 2)));               
      }
      // The value comes from the unclamped position, so the clamping below only moves where the
      // marker is drawn.
      m_nValue = roundValue(goalY);
      Trace.WriteLine(m_nValue);
      // At Height 264, position 0 becomes 4, and any position from 256 up becomes 259.
      if (pPosition < m_nSliderHeight) pPosition = m_nSliderHeight;
      if(pPosition >= (Height - (m_nSliderHeight * 2))) pPosition = Height - m_nSliderHeight - 1;
      // Mouse updates on the stored position skip drawing and sending; forced updates always
      // redraw.
      if (m_nSelectedPosition == pPosition && pForce == false) return;
      m_nSelectedPosition = pPosition;
      cleanSliderBar();
      Graphics graphicsObj = CreateGraphics();
      Pen whitePen = new Pen(Color.FromArgb(0, 0, 0));
      Brush bgBrush = Brushes.Black;
      Point[] dArrow = new Point[4];
      // The triangle's tip touches the strip's left edge at the position, and its base on the
      // right edge spans 8 pixels above and below.
      dArrow[0] = new Point(Width - m_nSliderWidth, pPosition);
      dArrow[1] = new Point(Width, pPosition + (m_nSliderHeight * 2));
      dArrow[2] = new Point(Width, pPosition - (m_nSliderHeight * 2));
      dArrow[3] = dArrow[0];
      graphicsObj.FillPolygon(bgBrush, dArrow);
      graphicsObj.DrawPolygon(whitePen, dArrow);
      whitePen.Dispose();
      graphicsObj.Dispose();
      UInt32 m = (UInt32)m_nValue;
      // Sends the rounded value, cast to unsigned, after each redraw.
      NativeMethods.SendMessage(m_hndScanPanel, 20560u, m, null);
   }

   private void VerticalSlider_Paint()
   {
      UpdateSlider(m_nValue, true);
      PaintBackground();
      PaintColors();
   }

   private void PaintBackground()
   {
      Graphics graph = CreateGraphics();
      Pen whitePen = new Pen(Color.FromArgb(172, 168, 153));
      graph.DrawLine(whitePen, Width - m_nSliderWidth - m_nOnePixel, m_nSliderHeight,
      0, m_nSliderHeight);
      graph.DrawLine(whitePen, 0, m_nSliderHeight, 0, Height - m_nSliderHeight);
      whitePen.Dispose();
      whitePen = new Pen(Color.White);
      graph.DrawLine(whitePen, Width - m_nSliderWidth - m_nOnePixel, m_nSliderHeight,
      Width - m_nSliderWidth, Height - m_nSliderHeight);
      graph.DrawLine(whitePen, Width - m_nSliderWidth, Height - m_nSliderHeight, 0, Height - m_nSliderHeight);
      whitePen.Dispose();
      graph.Dispose();
   }

   private void PaintColors()
   {
      Graphics graphicsObj = CreateGraphics();
      Rectangle rect = ClientRectangle;
      System.Drawing.Drawing2D.LinearGradientBrush brush = new
      System.Drawing.Drawing2D.LinearGradientBrush(rect, Color.FromArgb(255, 255, 255, 255)
      , Color.FromArgb(255, 0, 0, 0), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
      // The brush spans the full client area, but the fill covers only y 4 to Height minus 4 and
      // stops 2 pixels short of the strip.
      graphicsObj.FillRectangle(brush, 0, m_nSliderHeight, Width - m_nSliderWidth - m_nOnePixel, Height - (m_nSliderHeight * 2));
      brush.Dispose();
      graphicsObj.Dispose();
   }

   private void InitColors(Boolean pInit)
   {
      // For an integer Height this expression is 0, so the stored position resets before the
      // forced redraw.
      m_nSelectedPosition = Height - 8 - roundValue(Height - 8);
      if (pInit) UpdateSlider(m_nValue, true);
   }

   private int roundValue(double val)
   {
      // Truncates toward zero, then adds one when the first two decimals reach 50: 127.5 gives
      // 12750, remainder 50, so 128; -1.7 stays -1 because its remainder is negative.
      int n = (int)val;
      int n1 = (int)(val * 100);
      if((n1 %100) >= 50) n++;
      return n;       
   }
}

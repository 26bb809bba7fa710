/*
 * Wraps a COM ink collector so that pen, and optionally touch, input on a window is raised as .NET
 * point events. Connect attaches the collector to a control's window, finds the tablets, works out
 * the pressure scale and the bounds, and records the screen DPI. Start and Stop switch packet and
 * button-up notifications on and off, and Disconnect detaches the collector. Incoming packets are
 * converted to hundredths of a pixel and routed to PacketRecorded or TouchPacketRecorded. The last
 * accepted point is kept so it can be re-sent without pressure when the pen lifts or leaves the
 * bounds.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MSINKAUTLib;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Native
{
  public class TabletPcInkCollector
  {
    public class TabletPcInkCollectorPacketRecordedEventArgs : EventArgs {
      private double x;
      private double y;
      private short? pressure;

      public double X {
        get => x;
        internal set => x = value;
      }

      public double Y {
        get => y;
        internal set => y = value;
      }

      public short? Pressure {
        get => pressure;
        internal set => pressure = value;
          }
    }

    private EventHandler<TabletPcInkCollectorPacketRecordedEventArgs> packetRecorded;
    private EventHandler<TabletPcInkCollectorPacketRecordedEventArgs> touchPacketRecorded;

    public event EventHandler<TabletPcInkCollectorPacketRecordedEventArgs> PacketRecorded
    {
      add { packetRecorded += value; }
      remove { packetRecorded -= value; }
    }

    public event EventHandler<TabletPcInkCollectorPacketRecordedEventArgs> TouchPacketRecorded
    {
        add { touchPacketRecorded += value; }
        remove { touchPacketRecorded -= value; }
    }

    private readonly InkCollector inkCollector;

    private float dpiX;
    private float dpiY;
    /// <summary>
    /// Last accepted point and pressure. InvokeLastRecordedEvent re-sends the point only when all
    /// three are set, then clears them.
    /// </summary>
    private int? xRecorded;
    private int? yRecorded;
    private short? pressureRecorded;
    /// <summary>
    /// Pressure scale for outgoing events: the widest pressure range among the devices, or 1 when
    /// no device reports pressure.
    /// </summary>
    private short cachedPressureCollector;
    /// <summary>
    /// Control size in hundredths of a pixel, the same unit that recordPacket produces.
    /// </summary>
    private int pixelWidth;
    private int pixelHeight;
    private int xInvalidValueLeft;
    private int yInvalidValueTop;
    private TabletDeviceDescription[] tabletDevices;
    private readonly bool includeTouchDevices;

    /// <summary>
    /// Static, so every instance shares one lock for packet and button-up handling.
    /// </summary>
    private static readonly object Sync = new object();

    /// <summary>
    /// Returns all defaults and changes nothing when the control is null or has no window handle
    /// yet.
    /// </summary>
    public void Connect(Control control, out bool isPressureSupported, out short maxPressure, out Rectangle boundaries, out string printName)
    {
      isPressureSupported = false;
      maxPressure = 0;
      boundaries = new Rectangle();
      printName = string.Empty;

      if (control == null || control.Handle == IntPtr.Zero)
        return;

      xRecorded = null;
      yRecorded = null;
      pressureRecorded = null;

      // The collector is disabled before its window handle is reassigned; failing to disable is
      // rethrown as an exception.
      if (inkCollector.Enabled)
      {
        try {
          inkCollector.Enabled = false;
        } catch (Exception e) {
          throw new ApplicationException("Could not deactivate TabletPcInkCollector for reattaching", e);
        }
      }
      inkCollector.hWnd = control.Handle.ToInt32();
      inkCollector.DynamicRendering = false;
      inkCollector.AutoRedraw = false;
      inkCollector.CollectionMode = InkCollectionMode.ICM_InkOnly;

      InkRectangle nullRect = (InkRectangle)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("9A2E1628-EFFA-4a4d-80AF-1EAF2179E260")));
      nullRect.Left = nullRect.Right = nullRect.Top = nullRect.Bottom = 0;
      // Sets the window input rectangle to one whose edges are all zero.
      inkCollector.SetWindowInputRectangle(nullRect);

      // Asks for two or three values per packet, which recordPacket tells apart by dividing the
      // data length by the packet count.
      inkCollector.DesiredPacketDescription = new [] { "X", "Y", "NormalPressure" };

      var orderedDevices = TabletPcHelper.ResolveInkTablets(out var nonStaticResolveResult, includeTouchDevices);
      tabletDevices = orderedDevices.ToArray();
      // Throws when no tablet is found, after the collector is already bound to the new window.
      if (tabletDevices.Length == 0)
        throw new TabletPcException("No supported tablet input devices detected");

      var printSb = new StringBuilder();
      foreach (var dev in tabletDevices)
      {
        printSb.Append(dev);
        printSb.Append(' ');

        // The scale is the largest max-minus-min pressure range across devices. For example,
        // ranges of 1023 and 255 give 1023.
        if (dev.HasPressureSupport)
        {
          isPressureSupported = true;
          var range = dev.NormalPressureMaximum - dev.NormalPressureMinimum;
          maxPressure = Math.Max(maxPressure, (short)range);
        }
      }

      // Other resolve results are appended after an "<OTHER:" marker, separated by spaces.
      if (nonStaticResolveResult.Count > 0)
      {
        printSb.Append("<OTHER:");
        foreach (var reason in nonStaticResolveResult)
        {
          printSb.Append(' ');
          printSb.Append(reason);
        }
      }

      printName = printSb.ToString();

      inkCollector.SetAllTabletsMode(includeTouchDevices);

      xInvalidValueLeft = 0;
      yInvalidValueTop = 0;

      // Multiplied by 100 so the bounds match the packet coordinates in hundredths of a pixel.
      pixelWidth = control.Width*100;
      pixelHeight = control.Height*100;
      boundaries = GetBoundaries();

      using (var g = control.CreateGraphics())
      {
        dpiX = g.DpiX;
        dpiY = g.DpiY;
      }

      cachedPressureCollector = isPressureSupported
        ? (short) Math.Min(short.MaxValue, maxPressure)
        : (short) 1;
      maxPressure = (short) cachedPressureCollector;
    }

    public Rectangle GetBoundaries()
    {
        return new Rectangle(xInvalidValueLeft, yInvalidValueTop,
            pixelWidth - xInvalidValueLeft, pixelHeight - yInvalidValueTop);
    }

    public bool IsConnected()
    {
      return inkCollector.hWnd != IntPtr.Zero.ToInt32();
    }

    public void Start()
    {
      inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_NewPackets, true);
      inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_NewInAirPackets, true);
      inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_MouseUp, true);
      inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_CursorButtonUp, true);

      inkCollector.Enabled = true;
    }

    public void Stop()
    {
      inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_NewPackets, false);
      inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_NewInAirPackets, false);
      inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_MouseUp, false);
      inkCollector.SetEventInterest(InkCollectorEventInterest.ICEI_CursorButtonUp, false);

      inkCollector.Enabled = false;
    }

    /// <summary>
    /// Polls every 50 ms for up to 5 seconds until the collector is no longer collecting ink. On
    /// timeout it throws and leaves the window handle set.
    /// </summary>
    public void Disconnect() {
      var tsStart = DateTime.Now;
      const double allowedToCloseWaitingDuration = 5.0; // seconds
      while (DateTime.Now.Subtract(tsStart).TotalSeconds < allowedToCloseWaitingDuration)
      {
          if (!inkCollector.CollectingInk)
          {
              try
              {
                  inkCollector.Enabled = false;
                  return;
              }
              catch (Exception e)
              {
                  SdkLogging.Log("Could not deactivate TabletPcInkCollector while detaching", e);
              }
              finally
              {
                  // Runs even when disabling fails, so the handle is cleared and IsConnected
                  // reports false afterwards.
                  inkCollector.hWnd = IntPtr.Zero.ToInt32();
              }
              return;
          }

          //wait for inkCollector.CollectingInk == false
          Thread.Sleep(50);
      }

      // default case
      throw new ApplicationException("Could not deactivate TabletPcInkCollector for detaching");
    }

    #region Events
    private void InkCollectorNewPacketsInkCollectorEvents(IInkCursor cursor, IInkStrokeDisp strokeDisp, int packetCount, ref object packetData)
    {
      recordPacket(cursor, packetCount, ref packetData, false);
    }

    private void InkCollectorNewInAirPacketsInkCollectorEvents(IInkCursor cursor, int packetCount, ref object packetData)
    {
      recordPacket(cursor, packetCount, ref packetData, true);
    }

    private void InkCollectorCursorButtonUpInkCollectorEvents(IInkCursor cursor, IInkCursorButton button)
    {
      InvokeLastRecordedEvent();
    }

    private void InkCollectorMouseUpInkCollectorEvents(InkMouseButton button, InkShiftKeyModifierFlags keyboardModifiers, int x, int y, ref bool cancel) {
      InvokeLastRecordedEvent();
    }

    /// <summary>
    /// In-air packets, where isPenUp is true, are still sent as events but with pressure 0. Packets
    /// from tablets not found by Connect are dropped.
    /// </summary>
    private void recordPacket(IInkCursor cursor, int packetCount, ref object packetData, bool isPenUp)
    {
      int[] data;
      int pktVars;
      lock (Sync)
      {
        var activeDevice = getActiveDevice(cursor.Tablet);
        if (activeDevice == null)
          return;
        if (packetCount <= 0)
          return;
        data = (int[]) packetData;
        // This gives the number of values per packet, not a packet count. For example, 4 packets
        // of X, Y and pressure give 12 / 4 = 3.
        var numPackets = data.Length/packetCount; // we expect 2 (x,y) or 3 (x,y,pressure)
        pktVars = numPackets;

        for (var i = 0; i < data.Length; i += pktVars)
        {
          double xReal = data[i];
          double yReal = data[i + 1];

          // Ink coordinates use 2540 units per inch, so the formula gives pixels times 100. For
          // example, x = 2540 at 96 DPI gives 96 pixels, which is 9600.
          xReal = Math.Round((xReal*dpiX/2540)*100);
          yReal = Math.Round((yReal*dpiY/2540)*100);

          // An out-of-bounds point is not sent. Instead the last good point is flushed without
          // pressure, which ends the visible stroke at the edge.
          if (xReal < xInvalidValueLeft || xReal > pixelWidth || yReal < yInvalidValueTop || yReal > pixelHeight)
          {
            InvokeLastRecordedEvent();
            continue;
          }

          short pressure = isPenUp
            ? (short)0
            : cachedPressureCollector;
          if (!isPenUp && pktVars > 2) // we have pressure support
          {
            var range = activeDevice.NormalPressureMaximum - activeDevice.NormalPressureMinimum;
            // The pressure is shifted so the device minimum maps to 0, or to 1 when the minimum is
            // positive, then scaled to the cached range. For example, min 0, max 1023, cache 1023
            // and raw 512 give 512.
            var pressureAbsolute = Math.Max(activeDevice.NormalPressureMinimum>0 ? 1 : 0,data[i + 2] - activeDevice.NormalPressureMinimum);
            pressure = Math.Min(cachedPressureCollector, (short) (((double) pressureAbsolute/range)*cachedPressureCollector));
          }

          xRecorded = (int) xReal;
          yRecorded = (int) yReal;
          pressureRecorded = pressure;

          var eventHandler = this.packetRecorded;
          // Points go to the touch event only when touch devices are included and the device kind
          // matches touch. The flag is stored for InvokeLastRecordedEvent.
          if (includeTouchDevices
              && !string.IsNullOrEmpty(activeDevice.TabletDeviceKindName))
          {
              if (activeDevice.TabletDeviceKindName.Equals(
                      TabletDeviceKind.TDK_Touch.ToString()))
              {
                  eventHandler = this.touchPacketRecorded;
                  isTouchBased = true;
              }
              else
                  isTouchBased = false;
          }
          else
              isTouchBased = false;

          if (eventHandler != null) {
            eventHandler.Invoke(this, 
                new TabletPcInkCollectorPacketRecordedEventArgs() 
                              {
                                X = xReal,  Y = yReal, 
                                Pressure = pressure
                              }
            );
          }
        }
      }
    }

    /// <summary>
    /// Runs on mouse-up, cursor button-up and out-of-bounds points. It raises one event with a null
    /// Pressure so subscribers can recognise the end of a stroke.
    /// </summary>
    private void InvokeLastRecordedEvent()
    {
      lock (Sync)
      {
        if (!xRecorded.HasValue)
        {
          return;
        }

        // If only x is set, nothing is raised and the stored values are kept.
        if (yRecorded.HasValue && pressureRecorded.HasValue)
        {
          var eventHandler = isTouchBased ? this.touchPacketRecorded : this.packetRecorded;
          if (eventHandler != null)
          {
            eventHandler.Invoke(this,
                new TabletPcInkCollectorPacketRecordedEventArgs()
                {
                  X = xRecorded.Value,
                  Y = yRecorded.Value,
                  Pressure = default(short?)
                }
            );
          }

          xRecorded = null;
          yRecorded = null;
          pressureRecorded = null;
        }   
      }
    }

    private bool isTouchBased = false;

    #endregion
    #region Helper Methods

    /// <summary>
    /// Matches the packet's tablet to the devices cached by Connect, so Connect must have run
    /// first.
    /// </summary>
    private TabletDeviceDescription getActiveDevice(IInkTablet activeTablet) {
      var tabletPnPId = TabletPcHelper.ResolveTabletPnP(activeTablet);
      return tabletDevices.FirstOrDefault(device => tabletPnPId.MatchesTabletPnPId(device));
    }

    #endregion
  }
}

/*
 * Exposes a signature-pad device library as one shared instance whose device members (properties,
 * methods and the PenUp event) hand each call straight to the proxy object supplied by the base
 * class and return its result unchanged. The instance is created lazily under a lock and forgotten
 * again on disposal, so the next access builds a fresh one. Stroke data is read through numbered
 * calls: a stroke count, a point count per stroke, then time, X and Y values addressed by stroke
 * and point index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using quateza.Sdk.Common.NativeInterop;

// ReSharper disable InconsistentNaming
// ReSharper disable UnusedParameter.Local

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice.Native
{
public class SigPlusNetLib : AbstractAssemblyDynamicDeviceLibrary<SigPlusNetLibProxy, ISigPlusNetLibProxy>,
                             ISigPlusNetLibProxy, IAbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy
{
    #region Singleton

    public const string
        NativeDllName = "SigPlusNET.dll";

    /// <summary>
    /// Cached shared instance; null before the first read of Instance and again after Dispose.
    /// </summary>
    private static SigPlusNetLib _uniqueInstance;
    /// <summary>
    /// Both Instance and Dispose take this lock, so creating and clearing the cached instance
    /// cannot interleave.
    /// </summary>
    private static readonly object _syncRoot = new object();

    /// <summary>
    /// Base disposal runs first, then the cache is cleared so the disposed object is never handed
    /// out again.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        //remove singleton
        lock (_syncRoot)
        {
            _uniqueInstance = null;
        }
    }

    /// <summary>
    /// Returns an empty list, so the base class is given no custom initialization parameters.
    /// </summary>
    protected override IList<object> GetCustomInitParameter()
    {
        return new List<object>();
    }

    #endregion

    /// <summary>
    /// The first read creates and caches the instance, and later reads return that same object.
    /// After Dispose the field is null again, so the next read builds a new instance.
    /// </summary>
    public static SigPlusNetLib Instance
    {
        get
        {
            lock (_syncRoot)
            {
                return _uniqueInstance ?? (_uniqueInstance = new SigPlusNetLib());
            }
        }
    }

    /// <summary>
    /// Reports the Topaz library type to callers that work through the base class.
    /// </summary>
    public override DynamicDeviceLibraryType GetDynamicDeviceLibraryType()
    {
        return DynamicDeviceLibraryType.Topaz;
    }

    /// <summary>
    /// Handlers are attached to and removed from the proxy's event, so removing a handler needs the
    /// same delegate that was added.
    /// </summary>
    public event EventHandler PenUp
    {
        add { DynamicDeviceLibraryProxy.PenUp += value; }
        remove { DynamicDeviceLibraryProxy.PenUp -= value; }
    }

    #region ISigPlusNetLibProxy Members

    /// <summary>
    /// These layout properties are nullable and pass values through unchanged in both directions.
    /// </summary>
    public DockStyle? Dock
    {
        get { return DynamicDeviceLibraryProxy.Dock; }
        set { DynamicDeviceLibraryProxy.Dock = value; }
    }

    public Padding? Margin
    {
        get { return DynamicDeviceLibraryProxy.Margin; }
        set { DynamicDeviceLibraryProxy.Margin = value; }
    }

    public Padding? Padding
    {
        get { return DynamicDeviceLibraryProxy.Padding; }
        set { DynamicDeviceLibraryProxy.Padding = value; }
    }

    public Image BackgroundImage
    {
        get { return DynamicDeviceLibraryProxy.BackgroundImage; }
        set { DynamicDeviceLibraryProxy.BackgroundImage = value; }
    }

    public ImageLayout? BackgroundImageLayout
    {
        get { return DynamicDeviceLibraryProxy.BackgroundImageLayout; }
        set { DynamicDeviceLibraryProxy.BackgroundImageLayout = value; }
    }

    #region Method implementations

    public void SetTabletState (int state)
    {   DynamicDeviceLibraryProxy.SetTabletState(state);    }

    public int? TabletModelNumber()
    {   return DynamicDeviceLibraryProxy.TabletModelNumber();    }

    public long? TabletSerialNumber()
    {   return DynamicDeviceLibraryProxy.TabletSerialNumber();    }

    public int? NumberOfTabletPoints()
    {   return DynamicDeviceLibraryProxy.NumberOfTabletPoints();    }

    public short? KeyPadQueryHotSpot (short key)
    {   return DynamicDeviceLibraryProxy.KeyPadQueryHotSpot(key);    }

    public void KeyPadClearHotSpotList()
    {   DynamicDeviceLibraryProxy.KeyPadClearHotSpotList();    }

    /// <summary>
    /// A nullable result is passed back exactly as the proxy returns it, null included.
    /// </summary>
    public bool? LCDSetWindow (int x, int y, int width, int height)
    {   return DynamicDeviceLibraryProxy.LCDSetWindow(x, y, width, height);    }

    public void SetSigWindow (short coords, short newX, short newY, short newWidth, short newHeight)
    {   DynamicDeviceLibraryProxy.SetSigWindow(coords, newX, newY, newWidth, newHeight);    }

    public int? GetTabletLogicalXSize()
    {   return DynamicDeviceLibraryProxy.GetTabletLogicalXSize();    }

    public int? GetTabletLogicalYSize()
    {   return DynamicDeviceLibraryProxy.GetTabletLogicalYSize();    }

    /// <summary>
    /// The returned count bounds the stroke index taken by GetNumPointsForStroke and the
    /// point-value getters.
    /// </summary>
    public int? GetNumberOfStrokes()
    {   return DynamicDeviceLibraryProxy.GetNumberOfStrokes();    }

    public int? GetNumPointsForStroke (int stroke)
    {   return DynamicDeviceLibraryProxy.GetNumPointsForStroke(stroke);    }

    /// <summary>
    /// Indexes a point by stroke and position within that stroke. GetNumPointsForStroke gives the
    /// point count for each stroke.
    /// </summary>
    public int? GetPointTValue (int strokeIdx, int pointIdx)
    {   return DynamicDeviceLibraryProxy.GetPointTValue(strokeIdx, pointIdx);    }

    public int? GetPointXValue (int strokeIdx, int pointIdx)
    {   return DynamicDeviceLibraryProxy.GetPointXValue(strokeIdx, pointIdx);    }

    public int? GetPointYValue (int strokeIdx, int pointIdx)
    {   return DynamicDeviceLibraryProxy.GetPointYValue(strokeIdx, pointIdx);    }

    public void ClearTablet()
    {   DynamicDeviceLibraryProxy.ClearTablet();    }

    public void LCDClear()
    {   DynamicDeviceLibraryProxy.LCDClear();    }

    public void KeyPadAddHotSpot (short keyCode, short coordToUse, short x, short y, short width, short height)
    {   DynamicDeviceLibraryProxy.KeyPadAddHotSpot(keyCode, coordToUse, x, y, width, height);    }

    public void LCDSetPixelDepth (short pixDepth)
    {   DynamicDeviceLibraryProxy.LCDSetPixelDepth(pixDepth);    }

    /// <summary>
    /// The bitmap is handed to the proxy along with the destination, mode and position values.
    /// </summary>
    public bool? LCDSendGraphic (int dest, int mode, int x, int y, Bitmap bitmapData)
    {   return DynamicDeviceLibraryProxy.LCDSendGraphic(dest, mode, x, y, bitmapData);    }

    public void SetImagePenWidth (int penWidth)
    {   DynamicDeviceLibraryProxy.SetImagePenWidth(penWidth);    }

    public void SetDisplayPenWidth (int penWidth)
    {   DynamicDeviceLibraryProxy.SetDisplayPenWidth(penWidth);    }

    public void SetLCDCaptureMode (int captureMode)
    {   DynamicDeviceLibraryProxy.SetLCDCaptureMode(captureMode);    }

    /// <summary>
    /// Returns whatever control the proxy provides, for a caller to place in a form.
    /// </summary>
    public Control GetControl()
    {   return DynamicDeviceLibraryProxy.GetControl();    }

    #endregion

    #endregion
}
}

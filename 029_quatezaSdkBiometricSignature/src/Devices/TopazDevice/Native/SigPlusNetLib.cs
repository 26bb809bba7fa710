/*
 * Gives the program one shared wrapper over a signature-pad library, and forwards each pad, LCD,
 * keypad, stroke and display call to the proxy object kept by the base class. The shared object is
 * created under a lock on the first read of Instance. It is reset to null under the same lock when
 * disposed, so a later read builds a fresh wrapper. Each public member passes its arguments
 * through unchanged and returns whatever the proxy returns, nullable values included. Because the
 * constructor is private, callers can reach the library only through Instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice.Native
{
    public class SigPlusNetLib : AbstractAssemblyDynamicDeviceLibrary<SigPlusNetLibProxy, ISigPlusNetLibProxy>, ISigPlusNetLibProxy, IAbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy
    {
        /// <summary>
        /// The library file name, handed unchanged to the base constructor; being public, other
        /// code can refer to the same name.
        /// </summary>
        public const string NativeDllName = "SigPlusNET.dll";

        /// <summary>
        /// Private so that the only way to get an object is Instance, which keeps the shared copy
        /// in one place.
        /// </summary>
        private SigPlusNetLib()
            : base(NativeDllName)
        {
        }

        /// <summary>
        /// The shared copy: null until the first read of Instance, and null again after Dispose.
        /// </summary>
        private static SigPlusNetLib _instance;

        /// <summary>
        /// One lock guards both creating and clearing _instance, so Instance and Dispose never
        /// overlap on it.
        /// </summary>
        private static readonly object _lock = new object();

        protected override void Dispose(bool disposing)
        {
            // The base class tears down first, then the cached reference is cleared, so the next
            // Instance read builds a new wrapper instead of returning the disposed one.
            base.Dispose(disposing);
            lock (_lock)
            {
                _instance = null;
            }
        }

        protected override IList<object> GetCustomInitParameter()
        {
            // No extra initialisation parameters; an empty list with capacity zero is returned.
            return new List<object>(0);
        }

        /// <summary>
        /// Provides a static instance of this class.
        /// </summary>
        public static SigPlusNetLib Instance
        {
            get
            {
                lock (_lock)
                {
                    // On the first call _instance is null, so a new wrapper is created and stored;
                    // on later calls the stored one is returned.
                    return _instance ?? (_instance = new SigPlusNetLib());
                }
            }
        }

        public override DynamicDeviceLibraryType GetDynamicDeviceLibraryType()
        {
            // Reports this library's kind as Topaz to the base class and to callers.
            return DynamicDeviceLibraryType.Topaz;
        }

        /// <summary>
        /// The accessors attach handlers straight to the proxy's event, so this class keeps no
        /// handler list of its own.
        /// </summary>
        public event EventHandler PenUp
        {
            add { DynamicDeviceLibraryProxy.PenUp += value; }
            remove { DynamicDeviceLibraryProxy.PenUp -= value; }
        }

        /// <summary>
        /// The layout properties are nullable and are passed through as-is, so handling null is
        /// left to the proxy.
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

        public void SetTabletState(int state)
        {
            DynamicDeviceLibraryProxy.SetTabletState(state);
        }

        public int? TabletModelNumber()
        {
            return DynamicDeviceLibraryProxy.TabletModelNumber();
        }

        public long? TabletSerialNumber()
        {
            return DynamicDeviceLibraryProxy.TabletSerialNumber();
        }

        public int? NumberOfTabletPoints()
        {
            return DynamicDeviceLibraryProxy.NumberOfTabletPoints();
        }

        public short? KeyPadQueryHotSpot(short key)
        {
            return DynamicDeviceLibraryProxy.KeyPadQueryHotSpot(key);
        }

        public void KeyPadClearHotSpotList()
        {
            DynamicDeviceLibraryProxy.KeyPadClearHotSpotList();
        }

        public bool? LCDSetWindow(int x, int y, int width, int height)
        {
            return DynamicDeviceLibraryProxy.LCDSetWindow(x, y, width, height);
        }

        public void SetSigWindow(short coords, short newX, short newY, short newWidth, short newHeight)
        {
            DynamicDeviceLibraryProxy.SetSigWindow(coords, newX, newY, newWidth, newHeight);
        }

        public int? GetTabletLogicalXSize()
        {
            return DynamicDeviceLibraryProxy.GetTabletLogicalXSize();
        }

        public int? GetTabletLogicalYSize()
        {
            return DynamicDeviceLibraryProxy.GetTabletLogicalYSize();
        }

        public int? GetNumberOfStrokes()
        {
            return DynamicDeviceLibraryProxy.GetNumberOfStrokes();
        }

        public int? GetNumPointsForStroke(int stroke)
        {
            return DynamicDeviceLibraryProxy.GetNumPointsForStroke(stroke);
        }

        /// <summary>
        /// Stroke and point indices are forwarded with no range check here; the same holds for the
        /// X and Y getters below.
        /// </summary>
        public int? GetPointTValue(int strokeIdx, int pointIdx)
        {
            return DynamicDeviceLibraryProxy.GetPointTValue(strokeIdx, pointIdx);
        }

        public int? GetPointXValue(int strokeIdx, int pointIdx)
        {
            return DynamicDeviceLibraryProxy.GetPointXValue(strokeIdx, pointIdx);
        }

        public int? GetPointYValue(int strokeIdx, int pointIdx)
        {
            return DynamicDeviceLibraryProxy.GetPointYValue(strokeIdx, pointIdx);
        }

        public void ClearTablet()
        {
            DynamicDeviceLibraryProxy.ClearTablet();
        }

        public void LCDClear()
        {
            DynamicDeviceLibraryProxy.LCDClear();
        }

        public void KeyPadAddHotSpot(short keyCode, short coordToUse, short x, short y, short width, short height)
        {
            DynamicDeviceLibraryProxy.KeyPadAddHotSpot(keyCode, coordToUse, x, y, width, height);
        }

        public void LCDSetPixelDepth(short pixDepth)
        {
            DynamicDeviceLibraryProxy.LCDSetPixelDepth(pixDepth);
        }

        /// <summary>
        /// The bitmap and placement values go to the proxy unchanged, and its nullable success flag
        /// is returned as-is.
        /// </summary>
        public bool? LCDSendGraphic(int dest, int mode, int x, int y, Bitmap bitmapData)
        {
            return DynamicDeviceLibraryProxy.LCDSendGraphic(dest, mode, x, y, bitmapData);
        }

        public void SetImagePenWidth(int penWidth)
        {
            DynamicDeviceLibraryProxy.SetImagePenWidth(penWidth);
        }

        public void SetDisplayPenWidth(int penWidth)
        {
            DynamicDeviceLibraryProxy.SetDisplayPenWidth(penWidth);
        }

        public void SetLCDCaptureMode(int captureMode)
        {
            DynamicDeviceLibraryProxy.SetLCDCaptureMode(captureMode);
        }

        /// <summary>
        /// Returns the control the proxy supplies, for the caller to host in a form.
        /// </summary>
        public Control GetControl()
        {
            return DynamicDeviceLibraryProxy.GetControl();
        }
    }
}

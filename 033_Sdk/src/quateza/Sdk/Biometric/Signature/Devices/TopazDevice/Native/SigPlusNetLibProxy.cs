/*
 * Wraps a SigPlusNET.SigCtl object that is created by reflection from a dynamically loaded
 * assembly, and exposes its members through ISigPlusNetLibProxy. The constructor builds the
 * instance only when the base reports the library as loaded, and then sets its layout. The
 * properties and methods forward to the instance by member name through the base's property and
 * method helpers. Their results come back as nullable types, which callers such as
 * TopazDeviceSpecs.Find collapse with ?? -1.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice.Native
{
	// effectively allows invocation of methods in SigPlusNetLib.dll
	// without raising an exception when SigPlusNetLib.dll doesn't exist
	public class SigPlusNetLibProxy : AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy, ISigPlusNetLibProxy
	{
		/// <summary>
		/// Stays null when the library is not loaded, because the constructor assigns it only
		/// inside the loaded branch; the PenUp accessors test IsNativeLibraryLoaded rather than
		/// this field.
		/// </summary>
		readonly object _sigCtlInstance;

		public SigPlusNetLibProxy(string assemblyPath, string assemblyFallbackPath) : base(assemblyPath, assemblyFallbackPath)
		{
			if (IsNativeLibraryLoaded)
			{
				// The type is resolved by its full name in the loaded assembly and created through
				// its parameterless constructor.
				var sigCtlType = GetType("SigPlusNET.SigCtl");
				_sigCtlInstance = Activator.CreateInstance(sigCtlType);
                // These assignments go through the proxy's own setters below, so they must run
                // after the instance exists; they make the control fill its parent with no margin
                // or padding.
                Dock = DockStyle.Fill;
                Margin = new Padding(0);
                Padding = new Padding(0);
			}
		}

		public event EventHandler PenUp
		{
			add
			{
				// The event is looked up by name on the runtime type at each add or remove, and
				// the handler is dropped without effect when the library is absent.
				if (IsNativeLibraryLoaded)
					_sigCtlInstance.GetType().GetEvent("PenUp").AddEventHandler(_sigCtlInstance, value);
			}
			remove
			{
				if (IsNativeLibraryLoaded)
					_sigCtlInstance.GetType().GetEvent("PenUp").RemoveEventHandler(_sigCtlInstance, value);
			}
		}

		public DockStyle? Dock
		{
			// The as cast yields null when the returned value is not a boxed DockStyle, so a null
			// here can mean either no value or a type mismatch.
			get => GetPropertyValue(_sigCtlInstance, "Dock") as DockStyle?;
			set => SetPropertyValue(_sigCtlInstance, "Dock", value);
		}

		public Padding? Margin
		{
			get => GetPropertyValue(_sigCtlInstance, "Margin") as Padding?;
			set => SetPropertyValue(_sigCtlInstance, "Margin", value);
		}

		public Padding? Padding
		{
			get => GetPropertyValue(_sigCtlInstance, "Padding") as Padding?;
			set => SetPropertyValue(_sigCtlInstance, "Padding", value);
		}

		public Image BackgroundImage
		{
			get => GetPropertyValue(_sigCtlInstance, "BackgroundImage") as Image;
			set => SetPropertyValue(_sigCtlInstance, "BackgroundImage", value);
		}

		public ImageLayout? BackgroundImageLayout
		{
			get => GetPropertyValue(_sigCtlInstance, "BackgroundImageLayout") as ImageLayout?;
			set => SetPropertyValue(_sigCtlInstance, "BackgroundImageLayout", value);
		}

		/// <summary>
		/// Find passes 1 before reading the model and serial numbers and 0 afterwards.
		/// </summary>
		public void SetTabletState(int state)
		{
			InvokeMethod(_sigCtlInstance, "SetTabletState", state);
		}

		public int? TabletModelNumber()
		{
			return InvokeMethod<int?>(_sigCtlInstance, "TabletModelNumber");
		}

		public long? TabletSerialNumber()
		{
			return InvokeMethod<long?>(_sigCtlInstance, "TabletSerialNumber");
		}

		public int? NumberOfTabletPoints()
		{
			return InvokeMethod<int?>(_sigCtlInstance, "NumberOfTabletPoints");
		}

		public short? KeyPadQueryHotSpot(short key)
		{
			return InvokeMethod<short?>(_sigCtlInstance, "KeyPadQueryHotSpot", key);
		}

		public void KeyPadClearHotSpotList()
		{
			InvokeMethod(_sigCtlInstance, "KeyPadClearHotSpotList");
		}

		public bool? LCDSetWindow(int x, int y, int width, int height)
		{
			return InvokeMethod<bool?>(_sigCtlInstance, "LCDSetWindow", x, y, width, height);
		}

		public void SetSigWindow(short coords, short newX, short newY, short newWidth, short newHeight)
		{
			InvokeMethod(_sigCtlInstance, "SetSigWindow", coords, newX, newY, newWidth, newHeight);
		}

		public int? GetTabletLogicalXSize()
		{
			return InvokeMethod<int?>(_sigCtlInstance, "GetTabletLogicalXSize");
		}

		public int? GetTabletLogicalYSize()
		{
			return InvokeMethod<int?>(_sigCtlInstance, "GetTabletLogicalYSize");
		}

		public int? GetNumberOfStrokes()
		{
			return InvokeMethod<int?>(_sigCtlInstance, "GetNumberOfStrokes");
		}

		public int? GetNumPointsForStroke(int stroke)
		{
			return InvokeMethod<int?>(_sigCtlInstance, "GetNumPointsForStroke", stroke);
		}

		public int? GetPointTValue(int strokeIdx, int pointIdx)
		{
			return InvokeMethod<int?>(_sigCtlInstance, "GetPointTValue", strokeIdx, pointIdx);
		}

		public int? GetPointXValue(int strokeIdx, int pointIdx)
		{
			return InvokeMethod<int?>(_sigCtlInstance, "GetPointXValue", strokeIdx, pointIdx);
		}

		public int? GetPointYValue(int strokeIdx, int pointIdx)
		{
			return InvokeMethod<int?>(_sigCtlInstance, "GetPointYValue", strokeIdx, pointIdx);
		}

		public void ClearTablet()
		{
			InvokeMethod(_sigCtlInstance, "ClearTablet");
		}

		public void LCDClear()
		{
			InvokeMethod(_sigCtlInstance, "LCDClear");
		}

		public void KeyPadAddHotSpot(short keyCode, short coordToUse, short x, short y, short width, short height)
		{
			InvokeMethod(_sigCtlInstance, "KeyPadAddHotSpot", keyCode, coordToUse, x, y, width, height);
		}

		public void LCDSetPixelDepth(short pixDepth)
		{
			InvokeMethod(_sigCtlInstance, "LCDSetPixelDepth", pixDepth);
		}

		public bool? LCDSendGraphic(int dest, int mode, int x, int y, Bitmap bitmapData)
		{
			return InvokeMethod<bool?>(_sigCtlInstance, "LCDSendGraphic", dest, mode, x, y, bitmapData);
		}

		public void SetImagePenWidth(int penWidth)
		{
			InvokeMethod(_sigCtlInstance, "SetImagePenWidth", penWidth);
		}

		public void SetDisplayPenWidth(int penWidth)
		{
			InvokeMethod(_sigCtlInstance, "SetDisplayPenWidth", penWidth);
		}

		public void SetLCDCaptureMode(int captureMode)
		{
			InvokeMethod(_sigCtlInstance, "SetLCDCaptureMode", captureMode);
		}

		/// <summary>
		/// Returns null when the instance is null or is not a Control, so any code hosting it must
		/// check the result.
		/// </summary>
		public Control GetControl()
		{
			return _sigCtlInstance as Control;
		}
	}
}

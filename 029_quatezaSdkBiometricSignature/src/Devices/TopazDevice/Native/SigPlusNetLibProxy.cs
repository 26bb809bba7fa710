/*
 * Wraps a signature-pad control whose type is loaded at runtime, and reaches it only through the
 * reflection helpers of the base class. The constructor creates the control instance once. Each
 * property, event and method afterwards forwards by member name to that one instance. As soon as
 * the instance exists, its layout is set to fill its parent with no margin or padding. GetControl
 * hands the instance out typed as a WinForms Control.
 */
using System;
using System.Windows.Forms;

namespace quateza.Sdk.Biometric.Signature.Devices.TopazDevice.Native
{
	public class SigPlusNetLibProxy : AbstractAssemblyDynamicDeviceLibraryAssemblyReflectionProxy, ISigPlusNetLibProxy
	{
		#region -- fields --

		/// <summary>
		/// Created in the constructor and the target of every forwarding call; because the field is
		/// readonly and assigned only when the library loaded, it stays null for the proxy's whole
		/// lifetime otherwise.
		/// </summary>
		private readonly object sigPlusControl;
		#endregion


		#region -- constructor --

		public SigPlusNetLibProxy(string assemblyPath, string assemblyFallbackPath)
			: base(assemblyPath, assemblyFallbackPath)
		{
			// When the library did not load, no instance is created and no layout defaults are
			// applied.
			if (IsNativeLibraryLoaded)
			{
				// The control type is resolved by its full name from the loaded assembly and then
				// instantiated with its parameterless constructor.
				var biometricType = GetType("quateza.SigPlusNET.SigPlusNET");
				sigPlusControl = Activator.CreateInstance(biometricType);

				// These assignments go through this proxy's own setters, which forward to the new
				// instance, so they must come after Activator.CreateInstance.
				this.Dock = DockStyle.Fill;
				this.Margin = new Padding(0);
				this.Padding = new Padding(0);
			}
		}

		#endregion


		#region -- properties --

		/// <inheritdoc />
		public event EventHandler PenUp
		{
			// The event is looked up by name on the instance's runtime type on every add or
			// remove. When the library is not loaded, the handler is simply not attached.
			add
			{
				if (IsNativeLibraryLoaded)
					sigPlusControl.GetType().GetEvent("PenUp").AddEventHandler(sigPlusControl, value);
			}
			remove
			{
				if (IsNativeLibraryLoaded)
					sigPlusControl.GetType().GetEvent("PenUp").RemoveEventHandler(sigPlusControl, value);
			}
		}


		/// <inheritdoc />
		public DockStyle? Dock
		{
			// The as cast gives null whenever the returned value is not a boxed DockStyle, which
			// is why these layout properties are nullable.
			get { return GetPropertyValue(sigPlusControl, "Dock") as DockStyle?; }
			set { SetPropertyValue(sigPlusControl, "Dock", value); }
		}

		/// <inheritdoc />
		public Padding? Margin
		{
			get { return GetPropertyValue(sigPlusControl, "Margin") as Padding?; ; }
			set { SetPropertyValue(sigPlusControl, "Margin", value); }
		}

		/// <inheritdoc />
		public Padding? Padding
		{
			get { return GetPropertyValue(sigPlusControl, "Padding") as Padding?; }
			set { SetPropertyValue(sigPlusControl, "Padding", value); }
		}


		/// <inheritdoc />
		public System.Drawing.Image BackgroundImage
		{
			// Unlike the value-type properties, the image goes through a reference cast, so a
			// missing or differently typed value reads back as null.
			get { return GetPropertyValue(sigPlusControl, "BackgroundImage") as System.Drawing.Image; }
			set { SetPropertyValue(sigPlusControl, "BackgroundImage", value); }
		}

		/// <inheritdoc />
		public ImageLayout? BackgroundImageLayout
		{
			get { return GetPropertyValue(sigPlusControl, "BackgroundImageLayout") as ImageLayout?; }
			set { SetPropertyValue(sigPlusControl, "BackgroundImageLayout", value); }
		}


		#endregion


		#region -- methods --

		/// <inheritdoc />
		public void SetTabletState(int state)
		{
			// TopazDeviceSpecs.Find calls the same-named method with 1 before reading the device
			// identity and with 0 afterwards.
			InvokeMethod(sigPlusControl, "TabletState", state);
		}

		/// <inheritdoc />
		public int? TabletModelNumber()
		{
			// The nullable result lets callers choose their own fallback; Find replaces a missing
			// model or serial number with -1.
			return InvokeMethod<int?>(sigPlusControl, "TabletModelNumber");
		}

		/// <inheritdoc />
		public long? TabletSerialNumber()
		{
			return InvokeMethod<long?>(sigPlusControl, "TabletSerialNumber");
		}

		/// <inheritdoc />
		public int? NumberOfTabletPoints()
		{
			return InvokeMethod<int?>(sigPlusControl, "NumberOfTabletPoints");
		}

		/// <inheritdoc />
		public short? KeyPadQueryHotSpot(short key)
		{
			return InvokeMethod<short?>(sigPlusControl, "KeyPadQueryHotSpot", key);
		}


		/// <inheritdoc />
		public void KeyPadClearHotSpotList()
		{
			InvokeMethod(sigPlusControl, "KeyPadClearHotSpotList");
		}

		/// <inheritdoc />
		public bool? LCDSetWindow(int x, int y, int width, int height)
		{
			return InvokeMethod<bool?>(sigPlusControl, "LCDSetWindow", x, y, width, height);
		}

		/// <inheritdoc />
		public void SetSigWindow(short coords, short newX, short newY, short newWidth, short newHeight)
		{
			InvokeMethod(sigPlusControl, "SetSigWindow", coords, newX, newY, newWidth, newHeight);
		}

		/// <inheritdoc />
		public int? GetTabletLogicalXSize()
		{
			return InvokeMethod<int?>(sigPlusControl, "GetTabletLogicalXSize");
		}
		
		/// <inheritdoc />
		public int? GetTabletLogicalYSize()
		{
			return InvokeMethod<int?>(sigPlusControl, "GetTabletLogicalYSize");
		}

		/// <inheritdoc />
		public int? GetNumberOfStrokes()
		{
			return InvokeMethod<int?>(sigPlusControl, "GetNumberOfStrokes");
		}

		/// <inheritdoc />
		public int? GetNumPointsForStroke(int stroke)
		{
			return InvokeMethod<int?>(sigPlusControl, "GetNumPointsForStroke", stroke);
		}
		
		/// <inheritdoc />
		public int? GetPointTValue(int strokeIdx, int pointIdx)
		{
			// A point is addressed by a stroke index plus a point index within that stroke. Both
			// are passed unchanged, and the X and Y getters below take the same pair.
			return InvokeMethod<int?>(sigPlusControl, "GetPointTValue", strokeIdx, pointIdx);
		}

		/// <inheritdoc />
		public int? GetPointXValue(int strokeIdx, int pointIdx)
		{
			return InvokeMethod<int?>(sigPlusControl, "GetPointXValue", strokeIdx, pointIdx);
		}

		/// <inheritdoc />
		public int? GetPointYValue(int strokeIdx, int pointIdx)
		{
			return InvokeMethod<int?>(sigPlusControl, "GetPointYValue", strokeIdx, pointIdx);
		}

		/// <inheritdoc />
		public void ClearTablet()
		{
			InvokeMethod(sigPlusControl, "ClearTablet");
		}

		/// <inheritdoc />
		public void LCDClear()
		{
			InvokeMethod(sigPlusControl, "LCDClear");
		}

		/// <inheritdoc />
		public void KeyPadAddHotSpot(short keyCode, short coordToUse, short x, short y, short width, short height)
		{
			InvokeMethod(sigPlusControl, "KeyPadAddHotSpot", keyCode, coordToUse, x, y, width, height);
		}

		/// <inheritdoc />
		public void LCDSetPixelDepth(short pixDepth)
		{
			InvokeMethod(sigPlusControl, "LCDSetPixelDepth", pixDepth);
		}

		/// <inheritdoc />
		public bool? LCDSendGraphic(int dest, int mode, int x, int y, System.Drawing.Bitmap bitmapData)
		{
			return InvokeMethod<bool?>(sigPlusControl, "LCDSendGraphic", dest, mode, x, y, bitmapData);
		}

		/// <inheritdoc />
		public void SetImagePenWidth(int penWidth)
		{
			InvokeMethod(sigPlusControl, "SetImagePenWidth", penWidth);
		}

		/// <inheritdoc />
		public void SetDisplayPenWidth(int penWidth)
		{
			InvokeMethod(sigPlusControl, "SetDisplayPenWidth", penWidth);
		}

		/// <inheritdoc />
		public void SetLCDCaptureMode(int captureMode)
		{
			InvokeMethod(sigPlusControl, "SetLCDCaptureMode", captureMode);
		}

		/// <inheritdoc />
		public Control GetControl()
		{
			// Returns null when the library did not load or when the instance does not derive from
			// Control.
			return sigPlusControl as Control;
		}

		#endregion
	}


}

/*
 * Describes a Topaz HID signature device as a well known dynamic device. It starts from fixed base
 * identifiers, then replaces the name, identifier and control type with those from
 * TopazDeviceSpecs.Find when a result is found.
 */
using System;
using System.Windows.Forms;

using quateza.Sdk.Biometric.Signature.Devices.TopazDevice;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
	/// <summary>
	/// Defines a well known Topaz device with the HID specification signature devices.
	/// </summary>
	public class WellKnownTopazHidDevice : AbstractWellKnownDynamicDevice
	{
        public WellKnownTopazHidDevice(string pid)
			: base(WellKnownDeviceType.Other, pid, ToStringMembers.XMLDOC_WELL_KNOWN_TOPAZHID_NAME, null, ToStringMembers.TOPAZHID_IDENTIFIER, typeof(DeviceControl), ToStringMembers.TOPAZHID_IDENTIFIER, false)
		{
			// Any exception from the lookup is logged and swallowed, so construction still
			// succeeds with the base values.
			try
			{
				TopazDeviceSpecs topazDeviceSpecs = TopazDeviceSpecs.Find();

				if (null != topazDeviceSpecs)
				{
					FriendlyName = topazDeviceSpecs.FriendlyName;
					UniqueDeviceTypeIdentifier = topazDeviceSpecs.UniqueDeviceTypeIdentifier;
					ControlType = topazDeviceSpecs.ControlType;
				}
			}
			catch (Exception ex)
			{
				SdkLogging.Log(ToStringMembers.TOPAZCONTROL_IDENTIFIER, ex);
			}
		}

		#region IDetectableDevice

		public override bool IsNativeDynamicDeviceLibraryLoaded()
		{
			// Library readiness is taken from STPadLib's native library state.
			return STPadLib.Instance.IsNativeLibraryLoaded;
		}

		#endregion
	}

}

using System;
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Types;
using Xunit;

namespace quateza.Sdk.Biometric.Signature.Tests
{
    /// <summary>Detection and the pads, none of which is attached here (029-01, 029-11…15, 029-17, 029-20).</summary>
    public class DeviceTests
    {
        [Fact]
        public void DetectionFindsNoPad()
        {
            Assert.Empty(DeviceDetector.DetectWellKnownHidDevices(new DeviceDetectionParameters { DetectNonHidUsbDevices = true, DetectAndroidDevicesConnectedViaUsb = true }));
            Assert.Empty(DeviceDetector.RetrieveAllHidPaths());
            Assert.False(DeviceDetector.TabletPcIsAvailable());
            Assert.False(DeviceDetector.WintabDeviceIsAvailable());
            Assert.IsType<WacomStu530DeviceControl>(WellKnownDevices.WacomStu530.CreateDeviceControl(null, true));
            Assert.Null(WellKnownDevices.FindMatchingDevice(@"\\?\hid#vid_0000&pid_0000#1#{4d1e55b2-f16f-11cf-88cb-001111000030}"));
        }

        [Fact]
        public void DeviceWithEmptyIdentifiersMatchesNoPath()
        {
            // empty ids, as an empty attribute or USB id gives them, are no ids
            Assert.False(new WellKnownAndroidUsbDevice("Pad", "", "").IsMatchingHidPath(@"\\?\hid#vid_0000&pid_0000#1#{4d1e55b2-f16f-11cf-88cb-001111000030}"));
        }

        [Fact]
        public void VendorLibrariesAreNotAvailable()
        {
            DynamicDeviceLibraryLoader.Instance.InitCustomLocations(new Dictionary<DynamicDeviceLibraryType, string> { { DynamicDeviceLibraryType.Signotec, AppDomain.CurrentDomain.BaseDirectory } });
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory, DynamicDeviceLibraryLoader.Instance.GetCustomLocation(DynamicDeviceLibraryType.Signotec));
            Assert.Null(DynamicDeviceLibraryLoader.Instance.GetCustomLocation(DynamicDeviceLibraryType.Topaz));
            Assert.False(STPadLib.Instance.IsNativeLibraryLoaded);
            Assert.False(DeviceDetector.SignotecPadIsAvailable(SignotecDeviceType.Sigma));
        }

        [Fact]
        public void EnSignPadWithoutDriverStaysClosed()
        {
            // no EN11 driver here: each driver call fails, with no last error recorded
            using (var control = new EnSign11DeviceControl(true))
            {
                Assert.Throws<En11DriverException>(() => control.EnSignPadOpenConnection());
                Assert.False(control.EnSignPadConnectionIsOpen());
            }
        }

        [Theory]
        [InlineData(typeof(WacomStu530DeviceControl))]
        [InlineData(typeof(StepOverNaturaSignPadColourDeviceControl))]
        [InlineData(typeof(ScriptelSt1550DeviceControl))]
        [InlineData(typeof(SignotecSigmaDeviceControl))]
        [InlineData(typeof(AndroidUsbDeviceControl))]
        public void PadSaysItIsNotConnected(Type controlType)
        {
            var args = controlType == typeof(SignotecSigmaDeviceControl) ? new object[] { true, false } : new object[] { true };
            var control = (DeviceControl)Activator.CreateInstance(controlType, args);
            using (Pad.Show(control))
            {
                var error = Assert.ThrowsAny<Exception>(() => control.PerformStartSigning(null, null, Pad.Binding));
                Assert.Contains("connected", error.Message, StringComparison.OrdinalIgnoreCase);
                Assert.Equal(States.Idle, control.State);
            }
        }
    }
}

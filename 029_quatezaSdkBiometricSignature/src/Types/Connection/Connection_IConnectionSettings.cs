/*
 * Holds connection parameters for three transports that all implement IConnectionSettings:
 * Ethernet by IP address, HID by device path and two handles, and serial by port and framing
 * settings. The classes only store values. Nothing here validates them or opens a connection.
 */
using System;
using System.Net;
using System.IO.Ports;

namespace quateza.Sdk.Biometric.Signature.Types.Connection
{
    /// <summary>
    /// IpAddress stays null until it is assigned.
    /// </summary>
    public class EthernetConnectionSettings : IConnectionSettings
    {
        private IPAddress ipAddress;
        public IPAddress IpAddress 
        {
            get { return this.ipAddress; }
            set { this.ipAddress = value; }
        }
    }

    /// <summary>
    /// Setters are private, so the values given to the constructor cannot change afterwards.
    /// </summary>
    public class HidConnectionSettings : IConnectionSettings
    {
        private string hidPath;
        private UInt32 hidDeviceHandle;
        private UInt32 usbDeviceHandle;

        /// <summary>
        /// Stores the arguments as given, with no check for a null path or zero handles.
        /// </summary>
        public HidConnectionSettings(string hidPath, UInt32 hidDeviceHandle, UInt32 usbDeviceHandle)
        {
            this.SetHidPath(hidPath);
            this.SetHidDeviceHandle(hidDeviceHandle);
            this.SetUsbDeviceHandle(usbDeviceHandle);
        }

        public string HidPath
        {
            get { return this.hidPath; }
        }

        private void SetHidPath(string hidPath)
        {
            this.hidPath = hidPath;
        }

        public UInt32 HidDeviceHandle
        {
            get { return this.hidDeviceHandle; }
        }

        private void SetHidDeviceHandle(UInt32 hidDeviceHandle)
        {
            this.hidDeviceHandle = hidDeviceHandle;
        }

        public UInt32 UsbDeviceHandle
        {
            get { return this.usbDeviceHandle; }
        }

        private void SetUsbDeviceHandle(UInt32 usbDeviceHandle)
        {
            this.usbDeviceHandle = usbDeviceHandle;
        }
    }

    /// <summary>
    /// Until set, BaudRate and DataBits are 0, ComPort is null, and Parity and StopBits hold their
    /// zero enum values, None.
    /// </summary>
    public class SerialConnectionSettings : IConnectionSettings
    {
        private int baudRate;
        private string comPort;
        private int dataBits;
        private Parity parity;
        private StopBits stopBits;

        public int BaudRate
        {
            get { return this.baudRate; }
            set { this.baudRate = value; }
        }

        public string ComPort
        {
            get { return this.comPort; }
            set { this.comPort = value; }
        }

        public int DataBits
        {
            get { return this.dataBits; }
            set { this.dataBits = value; }
        }

        public Parity Parity
        {
            get { return this.parity; }
            set { this.parity = value; }
        }

        public StopBits StopBits
        {
            get { return this.stopBits; }
            set { this.stopBits = value; }
        }
    }
}

// Stand-in for 32feet.NET's InTheHand.Net.Bluetooth (not served by the package registry), written
// from the signing client's calls. This machine has no Bluetooth radio: PrimaryRadio is null, as
// 32feet reports it when no radio is present.

namespace InTheHand.Net.Bluetooth
{
    /// <summary>
    /// State of a radio's hardware.
    /// </summary>
    public enum HardwareStatus
    {
        Unknown = 0,
        Running = 2
    }

    /// <summary>
    /// A local Bluetooth radio.
    /// </summary>
    public sealed class BluetoothRadio
    {
        private BluetoothRadio()
        {
        }

        /// <summary>
        /// The first radio of the machine, or null when there is none.
        /// </summary>
        public static BluetoothRadio PrimaryRadio
        {
            get { return null; }
        }

        public HardwareStatus HardwareStatus
        {
            get { return HardwareStatus.Unknown; }
        }
    }
}

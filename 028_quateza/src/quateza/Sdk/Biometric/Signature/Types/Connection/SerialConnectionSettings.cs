/*
 * Mutable serial-port settings using System.IO.Ports types; until set, ComPort is null and numeric
 * fields are zero.
 */
using System.IO.Ports;

namespace quateza.Sdk.Biometric.Signature.Types.Connection
{
    public class SerialConnectionSettings : IConnectionSettings
    {
        public int BaudRate { get; set; }

        public string ComPort { get; set; }

        public int DataBits { get; set; }

        public Parity Parity { get; set; }

        public StopBits StopBits { get; set; }
    }
}

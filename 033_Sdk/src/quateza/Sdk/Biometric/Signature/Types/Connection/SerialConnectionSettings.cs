/*
 * Serial-port connection settings with port name, baud rate, data bits, parity and stop bits as
 * plain mutable properties, without validation or custom defaults.
 */
using System.IO.Ports;

namespace quateza.Sdk.Biometric.Signature.Types.Connection
{
	public class SerialConnectionSettings : IConnectionSettings
	{
		private int baudRate;

		private string comPort;

		private int dataBits;

		/// <summary>
		/// If left unset, Parity and StopBits keep their enum defaults, Parity.None and
		/// StopBits.None.
		/// </summary>
		private Parity parity;

		private StopBits stopBits;

		public int BaudRate
		{
			get
			{
				return baudRate;
			}
			set
			{
				baudRate = value;
			}
		}

		public string ComPort
		{
			get
			{
				return comPort;
			}
			set
			{
				comPort = value;
			}
		}

		public int DataBits
		{
			get
			{
				return dataBits;
			}
			set
			{
				dataBits = value;
			}
		}

		public Parity Parity
		{
			get
			{
				return parity;
			}
			set
			{
				parity = value;
			}
		}

		public StopBits StopBits
		{
			get
			{
				return stopBits;
			}
			set
			{
				stopBits = value;
			}
		}
	}
}

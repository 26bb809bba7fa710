using System;

namespace quateza.Sdk.RemoteChannel
{
	/// <summary>
	/// A remote call broke the protocol: channel not open, no or unexpected reply, or a version the
	/// client does not speak.
	/// </summary>
	public class RemoteChannelProtocolException : ApplicationException
	{
		public RemoteChannelProtocolException(string message)
			: base(message)
		{
		}

		public RemoteChannelProtocolException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// A virtual channel driver call failed with the given result code.
	/// </summary>
	public class RemoteChannelException : ApplicationException
	{
		public RemoteChannelException(int errorCode, string message)
			: base(message + " (" + errorCode + ")")
		{
			ErrorCode = errorCode;
		}

		public int ErrorCode { get; }
	}
}

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
	/// <summary>
	/// Byte-sized so that it matches the single mode byte of the pad; Unknown uses the top value
	/// 255.
	/// </summary>
	public enum PadModes : byte
	{
		Signature = 0x0,

		CustomerLogo = 0x01,

		Calibrate = 0x02,

		SignatureBmpPrepare = 0x03,

		SignatureBmpRun = 0x04,

		DocView = 0x05,

		DocSign = 0x06,

		Configuration = 0x07,

		PadOpenSign = 0x08,

		PadOpenDirect = 0x09,

		/// <summary>
		/// The values of the following modes are not part of these sources; they are numbered after the known ones.
		/// </summary>
		Idle = 0x0A,

		None = Idle,

		Sandbox = 0x0B,

		WaitEnterExit = 0x0C,

		Unknown = 255
	}
}

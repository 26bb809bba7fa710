namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
	/// <summary>
	/// Values are product ids; 0xA6 and 0xA7 are not in the list.
	/// </summary>
	public enum WacomSignPadDeviceType : short
	{
		/// <summary>
		///     Model not known
		/// </summary>
		Unknown = 0,

		/// <summary>
		///     No real pad
		/// </summary>
		Dummy = 1,

		/// <summary>
		///     Wacom STU-500
		/// </summary>
		Stu500 = 0xA1,

		/// <summary>
		///     Wacom STU-300
		/// </summary>
		Stu300 = 0xA2,

		/// <summary>
		///     Wacom STU-520
		/// </summary>
		Stu520 = 0xA3,

		/// <summary>
		///     Wacom STU-430
		/// </summary>
		Stu430 = 0xA4,

		/// <summary>
		///     Wacom STU-530
		/// </summary>
		Stu530 = 0xA5,

		/// <summary>
		///     Wacom STU-540
		/// </summary>
		Stu540 = 0xA8
	}
}

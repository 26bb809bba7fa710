namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native
{
	/// <summary>
	/// Zero means success and every error is negative, so "result &lt; 0" detects any failure.
	/// </summary>
	public enum VS_Error
	{
		ERR_NO_ERROR = 0x0,

		ERR_PEN_COMMAND_FAILED = -1,

		ERR_OUT_OF_MEMORY = -2,

		ERR_DEVICE_NOT_CONNECTED = -3,

		ERR_OUT_OF_RANGE = -4,

		/// <summary>
		/// Other names the callers use for success and for failed or unconnected calls.
		/// </summary>
		VS_SUCCESS = ERR_NO_ERROR,
		VS_ERROR_NONE = ERR_NO_ERROR,
		eOK = ERR_NO_ERROR,
		VS_ERROR = ERR_PEN_COMMAND_FAILED,
		eERROR = ERR_PEN_COMMAND_FAILED,
		eFAIL = ERR_PEN_COMMAND_FAILED,
		VS_INVALID_VSCONTROL_HANDLE = ERR_DEVICE_NOT_CONNECTED
	}
}

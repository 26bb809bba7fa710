namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
	/// <summary>
	///     see http://www.viewsonic-inc.eu/epaper/index.html
	/// </summary>
	public enum ViewSonicDeviceType
	{
		/// <summary>
		///     ESP_01 (ViewSonic VSE-500)
		/// </summary>
		NT5010 = 0x1392,

		/// <summary>
		///     ESP_02 (ViewSonic VSE-600)
		/// </summary>
		PD0521 = 0xE643,

		/// <summary>
		///     ESP_02 PRO (ViewSonic VSE-600T)
		/// </summary>
		PD0524 = 0xE662
	}
}

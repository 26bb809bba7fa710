namespace quateza.Sdk.Licensing.Components
{
	/// <summary>
	/// This class handles the third party components that are used by the SDK.
	/// It directly calls the initialization methods of the third party library.
	/// </summary>
	public static class ThirdPartyLicenses
	{
		/// <summary>
		/// InitPdfNet
		/// </summary>
		public static void InitPdfNet()
		{
			// prepare Pdf-NET: 
			pdftron.PDFNet.Initialize("YOUR_PDFNET_LICENSE_KEY");
		}
	}
}

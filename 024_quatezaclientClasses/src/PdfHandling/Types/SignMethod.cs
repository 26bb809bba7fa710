namespace quateza.client.Classes.PdfHandling.Types
{
	/// <summary>
	/// How a signature field is signed. The names are read from configuration and sig strings
	/// (case-insensitive), so they are part of the file formats.
	/// </summary>
	public enum SignMethod
	{
		Ask,
		Tablet,
		Stamp,
		Stamp_AND_Tablet,
		Stamp_AND_Certificate,
		TabletPOSinline
	}
}

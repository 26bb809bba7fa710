namespace quateza.client.Classes.PdfHandling.Types
{
	/// <summary>
	/// One step of a sign method: capture on a tablet, place a stamp or sign with a certificate.
	/// </summary>
	public enum SignAction
	{
		Tablet,
		Stamp,
		Certificate
	}
}

/*
 * Holds three values for one request: a data item, a sequence number and a payload. Each is read
 * and written through plain get and set pairs with no checks, so any of them stays unset or null
 * until a caller assigns it.
 */
using System.Diagnostics;

internal sealed class PendingRequest
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ActivationResult dataItem;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int sequence;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfSignController payload;

	public ActivationResult GetDataItem()
	{
		return this.dataItem;
	}

	public void SetDataItem(ActivationResult value)
	{
		this.dataItem = value;
	}

	public int GetSequence()
	{
		return this.sequence;
	}

	public void SetSequence(int value)
	{
		this.sequence = value;
	}

	public PdfSignController GetPayload()
	{
		return this.payload;
	}

	// the names the forms call it by
	public PdfSignController GetPdf() => this.payload;

	public void SetPayload(PdfSignController value)
	{
		this.payload = value;
	}
}

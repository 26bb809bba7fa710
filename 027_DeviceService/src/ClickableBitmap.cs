/*
 * Wraps a Bitmap, passed to the DisposableHolder base, together with the ClickableArea given at
 * construction, which GetClickableArea returns unchanged.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Common;


internal sealed class ClickableBitmap : DisposableHolder<Bitmap>
{
	public ClickableBitmap(Bitmap values, ClickableArea areaFromPoint) : base(values)
	{
		this.SetValues(areaFromPoint);
	}

	public ClickableArea GetClickableArea()
	{
		return this.mExtraOut;
	}

	private void SetValues(ClickableArea aExtraOut)
	{
		this.mExtraOut = aExtraOut;
	}

	private ClickableArea mExtraOut;
}

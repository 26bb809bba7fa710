/*
 * Holds one rendered page: its image, the clickable areas drawn on it, and the rectangle of source
 * it stands for. Dispose releases the bitmap, empties the list and nulls both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using quateza.DeviceService.DataTypes.Types;
using quateza.Sdk.Biometric.Signature.Types;

internal sealed class ClickablePage : IDisposable
{
    public List<ClickableArea> clickableAreas;
    public Bitmap pageImage;
    public Rectangle_v1 pageRect;

    public void Dispose()
    {
        if (clickableAreas != null)
        {
            clickableAreas.Clear();
            clickableAreas = null;
        }

        if (pageImage != null)
        {
            pageImage.Dispose();
            pageImage = null;
        }
    }
}

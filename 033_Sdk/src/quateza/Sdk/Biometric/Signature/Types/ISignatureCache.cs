/*
 * Gives access to captured signatures by index: three ways to render one to a Bitmap using brush
 * width, PressureMode, RenderQuality and colours. It also exposes real-size data, the data
 * container, a complexity check, an aspect-correct rectangle for an area, duration, packet length
 * and the number of signatures captured.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Types
{
	/// <summary>
	///     Allows to render, analyze and obtain the captured signature-data
	/// </summary>
	public interface ISignatureCache
	{
		Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels,
			int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality,
			Color penColor, Color backgroundColor);

		Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels,
			int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality,
			Color penColor, Color backgroundColor);

		/// <summary>
		/// Unlike the other two render methods, this one takes no size and no background colour.
		/// The rectangle is given in the pixels of the supplied bitmap.
		/// </summary>
		Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex,
			Bitmap backgroundImageToDrawTo, Rectangle areaInPixelsOnBackgroundImageToDrawTo,
			int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality,
			Color penColor);

		SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex);

		ISignatureDataContainer GetSignature(int signatureIndex);

		bool IsSignatureComplexEnough(int signatureIndex, int level);

		Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area);

		int GetCapturedSignaturesCount();

		int GetSignatureDurationInMilliseconds(int signatureIndex);

		int GetSignaturePacketsLength(int signatureIndex);
	}
}

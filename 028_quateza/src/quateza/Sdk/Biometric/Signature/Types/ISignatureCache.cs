using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Types
{
    /// <summary>
    /// Defines the interface to the captured signatures.
    /// Use this interface to access the configurable and variable image representation of the signature.
    /// </summary>
    public interface ISignatureCache
    {
        /// <summary>
        /// Renders multiple signature to an Image snapshot of the signature with its specified width.
        /// The quality of the rendering is depending on the interpolated points between the captured points in the signature.
        /// </summary>
        /// <param name="signatureIndex">the index within the <see cref="ISignatureCache"/></param>
        /// <param name="sizeInPixels">the width or height of the created snapshot</param>
        /// <param name="absoluteBrushWidthInPixel">specifies the absolute brush width in pixels</param>
        /// <param name="pressureMode">The pressure mode, (see <see cref="PressureMode"/>)</param>
        /// <param name="renderQuality">Render quality of the image.</param>
        /// <param name="penColor">Color of the pen.</param>
        /// <param name="backgroundColor">The background color.</param>
        /// <returns>an Image with the signature that can be displayed anywhere needed</returns>
        Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor);

        /// <summary>
        /// Renders multiple signature to an Image snapshot of the signature with its specified width.
        /// The quality of the rendering is depending on the interpolated points between the captured points in the signature.
        /// </summary>
        /// <param name="signatureIndex">the index within the <see cref="ISignatureCache"/></param>
        /// <param name="sizeInPixels">the width or height of the created snapshot</param>
        /// <param name="absoluteBrushWidthInPixel">specifies the absolute brush width in pixels</param>
        /// <param name="pressureMode">The pressure mode, (see <see cref="PressureMode"/>)</param>
        /// <returns>an Image with the signature that can be displayed anywhere needed</returns>
        Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor);

        /// <summary>
        /// Renders the captured signature on background image to the specified area.
        /// Area on the background image (in total pixels) becomes x times larger when calculating how much to scale and so signature to fit in area.
        /// </summary>
        /// <param name="absoluteBrushWidthInPixel">Brushwidth in px and also pre-scaled! So you get the exact brush width on the image.</param>
        
        Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex, Bitmap backgroundImageToDrawTo, Rectangle areaInPixelsOnBackgroundImageToDrawTo, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor);

        /// <summary>
        /// Gets the real size information of signature.
        /// </summary>
        /// <param name="signatureIndex">Index of the capture.</param>
        Signature.SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex);

        /// <summary>
        /// Gets the signature object at the defined index...
        /// </summary>
        ISignatureDataContainer GetSignature(int signatureIndex);

        /// <summary>
        /// Determines whether [is signature complex enough] [the specified signature index].
        /// </summary>
        /// <param name="signatureIndex">The signature index.</param>
        /// <returns>
        /// 	<c>true</c> if [is signature complex enough] [the specified signature index]; otherwise, <c>false</c>.
        /// </returns>
        bool IsSignatureComplexEnough(int signatureIndex, int level);

        /// <summary>
        /// This function helps to define how to place a signature in a destination 
        /// rectangle with specified size, while preserving the ratio between x and y.
        /// Signature is drawn in the middle of the defined area.
        /// </summary>
        Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area);

        /// <summary>
        /// Get the required count of captured signatures in .
        /// </summary>
        int GetCapturedSignaturesCount();

        /// <summary>
        /// Gets the signature duration in milliseconds for a signature with the defined index.
        /// </summary>
        /// <param name="signatureIndex">Index of the signature.</param>
        int GetSignatureDurationInMilliseconds(int signatureIndex);
        /// <summary>
        /// Number of captured packets for the signature at the given index.
        /// </summary>
        int GetSignaturePacketsLength(int signatureIndex);
    }
}

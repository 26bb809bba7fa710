using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline
{
    /// <summary>
    /// A <see cref="CubicSplineSignatureRenderer"/> that interpolates the strokes of a signature with Bezier splines.
    /// </summary>
    public class BezierSplineSignatureRenderer : CubicSplineSignatureRenderer
    {
        public BezierSplineSignatureRenderer(SignatureDataContainer signatureDataContainer)
            : base(new BezierSplineDescriptor(), signatureDataContainer)
        {
        }
    }
}

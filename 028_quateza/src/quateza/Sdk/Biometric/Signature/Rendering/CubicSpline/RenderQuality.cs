using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;

namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
    /// <summary>
    /// Defines the render quality <see cref="ISignatureCache.RenderCapturedSignatureOnly"/>.
    /// </summary>
    public enum RenderQuality
    {
        /// <summary>
        /// captured points are connected and no interpolation occurs (fastest mode).
        /// </summary>
        VeryLow = 10,

        /// <summary>
        /// a spline interpolation is calculated with the current time stamps in the signature and the delivery rate of the device between all points -> interpolated points are calculated.
        /// </summary>
        Low = 15,

        /// <summary>
        /// more interpolation between the captured points creates a smoother signature because there are more points between the captured points.
        /// </summary>
        Average = 20,

        /// <summary>
        /// captured points are exaggerated by factor 1.5 along their x & y axis coordinates forcing the algoritm to create more interpolated points.
        /// </summary>
        High = 25,

        /// <summary>
        /// captured points are exaggerated by factor 3 along their x & y axis coordinates forcing the algoritm to create even more interpolated points.
        /// </summary>
        VeryHigh = 30
    }
}

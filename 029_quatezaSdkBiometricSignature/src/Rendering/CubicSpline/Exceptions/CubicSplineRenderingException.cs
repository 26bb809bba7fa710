using System;

namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.Exceptions
{
    /// <summary>
    /// Raised when a spline descriptor is used in a way it does not allow.
    /// </summary>
    public class CubicSplineRenderingException : ApplicationException
    {
        public CubicSplineRenderingException(string message)
            : base(message)
        {
        }
    }
}

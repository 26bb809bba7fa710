namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
    /// <summary>
    /// Defines the pressure mode that specifies the bandwith of the pressure value delivered by the device.
    /// This mode is used when e.g. .RenderSignature methods are called to render a signature.
    /// </summary>
    public enum PressureMode
    {
        /// <summary>
        /// All pressure values (z in our internal point descriptor) are equally processed, e.g. the variable brush width is not applied
        /// </summary>
        None,

        /// <summary>
        /// Pressure values and brush width are adjusted according to the devices pressure capability (0 - 1024 with Wacom).
        /// </summary>
        DeviceMaxPressure,

        /// <summary>
        /// Pressure values are thrown into the relation of the maximum pressure deliverd with the signature.
        /// This mode ensures that pressure is loaded to it's maximum -> the maximum pressure is set to 100 percent.
        /// </summary>
        SignatureMaxPressure
    }
}

namespace Quatevio.Ssp.Common
{
    /// <summary>
    /// Reserved CallID values with special meaning in license validation.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// SspServices uses shared license pool to validate licenseable operations.
        /// Only this CallID will be used in performance tests to check whether the license validation step is a performance bottleneck.
        /// </summary>
        public const string PerformanceTestCall = "$$performance$$test$$call$$";
        
        /// <summary>
        /// SspServices uses shared license pool to validate licenseable operations.
        /// This CallID is not licenseable.
        /// </summary> 
        public const string NonLicenseableWsiCall = "$$unlicensable$$wsi$$call$$";

        /// <summary>
        /// SspServices uses shared license pool to validate licenseable operations.
        /// This CallID is not licenseable.
        /// </summary>
        public const string NonLicenseableSawViewerCall = "$$unlicensable$$sawviewer$$call$$";
    }
}

/*
 * Carries three boolean results: KioskFound, PadFound and InUse.
 */
namespace TeldaBex
{
    public class DetectionResult
    {
        public bool KioskFound { get; set; }
        public bool PadFound { get; set; }
        public bool InUse { get; set; }
    }
}

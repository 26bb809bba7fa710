/*
 * There are four states, and Idle is zero, so it is the default.
 */
namespace quateza.Sdk.Biometric.Signature.Types
{
    public enum States
    {
        Idle,
        PerformingSigning,
        PerformingConfirmation,
        Busy
    }
}

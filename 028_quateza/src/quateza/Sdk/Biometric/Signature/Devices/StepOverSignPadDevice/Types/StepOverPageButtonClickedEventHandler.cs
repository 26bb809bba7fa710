/*
 * Handler signature for StepOver page button events, passing the sender, the button pressed and a
 * page number.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public delegate void StepOverPageButtonClickedEventHandler(Object sender, StepOverButtons button, int pageNumber);
}

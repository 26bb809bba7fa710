using System;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Exceptions
{
    /// <summary>
    /// Raised when the communication with a StepOver pad fails.
    /// </summary>
    public class StepOverSignPadException : ApplicationException
    {
        public StepOverSignPadException(string message)
            : base(message)
        {
        }

        public StepOverSignPadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised when a StepOver pad is used after its handle has been closed.
    /// </summary>
    public class StepOverHandleClosedException : StepOverSignPadException
    {
        public StepOverHandleClosedException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Raised when no StepOver pad is connected.
    /// </summary>
    public class NoStepOverSignPadConnectedException : StepOverSignPadException
    {
        public NoStepOverSignPadConnectedException()
            : base("No StepOver sign pad connected.")
        {
        }
    }

    /// <summary>
    /// Raised when the connected StepOver pad is of another type than the one expected.
    /// </summary>
    public class WrongStepOverSignPadTypeException : StepOverSignPadException
    {
        public WrongStepOverSignPadTypeException(StepOverSignPadDeviceType expected, StepOverSignPadDeviceType connected)
            : base("Expected StepOver sign pad " + expected + " but " + connected + " is connected.")
        {
        }
    }

    /// <summary>
    /// Raised when a StepOver pad does not switch into the requested mode.
    /// </summary>
    public class StepOverSignPadModeSwitchException : StepOverSignPadException
    {
        public StepOverSignPadModeSwitchException(PadModes requested, PadModes current)
            : base("StepOver sign pad did not switch to mode " + requested + ", it is in mode " + current + ".")
        {
        }
    }
}

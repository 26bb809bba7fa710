using System;
using quateza.Sdk.Biometric.Signature.Types;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
	/// <summary>
	/// Raised when a device is asked for an action its current state does not allow.
	/// </summary>
	public sealed class InvalidStateException : ApplicationException
	{
		public InvalidStateException(States currentState, States expectedState)
			: base("The device is in state " + currentState + " but must be in state " + expectedState + ".")
		{
			CurrentState = currentState;
			ExpectedState = expectedState;
		}

		public States CurrentState { get; private set; }

		public States ExpectedState { get; private set; }
	}
}

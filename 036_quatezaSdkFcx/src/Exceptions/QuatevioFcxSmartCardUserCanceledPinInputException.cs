using System;

namespace quateza.Sdk.Fcx.Exceptions
{
	/// <summary>
	/// This exception is thrown when a user cancels the pin input on a smart card
	/// </summary>
	public class QuatevioFcxSmartCardUserCanceledPinInputException : QuatevioFcxGeneralException
	{
		/// <summary>
		/// Set only through the constructors, so the flag stays fixed for the life of the
		/// exception.
		/// </summary>
		private bool pinWasEnteredIncorrectlyBefore;

		/// <summary>
		/// Instances this exception with default error code.
		/// </summary>
		/// <param name="pinWasEnteredIncorrectlyBefore">specifies, if the pin was entered incorrectly before in the smart card</param>
		public QuatevioFcxSmartCardUserCanceledPinInputException(bool pinWasEnteredIncorrectlyBefore = false)
		{
			// Callers that omit the argument get false, meaning no earlier wrong PIN is reported.
			this.SetPinWasEnteredIncorrectlyBefore(pinWasEnteredIncorrectlyBefore);
		}

		/// <summary>
		/// Instances this exception with given message.
		/// </summary>
		/// <param name="message">Message to display.</param>
		/// <param name="pinWasEnteredIncorrectlyBefore">specifies, if the pin was entered incorrectly before in the smart card</param>
		public QuatevioFcxSmartCardUserCanceledPinInputException(string message, bool pinWasEnteredIncorrectlyBefore = false)
			: base(message)
		{
			// Every constructor routes through the same setter so the flag is stored the same way
			// whatever base constructor runs.
			this.SetPinWasEnteredIncorrectlyBefore(pinWasEnteredIncorrectlyBefore);
		}

		/// <summary>
		/// Instances this exception with given message.
		/// </summary>
		/// <param name="message">Message to display.</param>
		/// <param name="innerException">Inner exception.</param>
		/// <param name="pinWasEnteredIncorrectlyBefore">specifies, if the pin was entered incorrectly before in the smart card</param>
		public QuatevioFcxSmartCardUserCanceledPinInputException(string message, Exception innerException, bool pinWasEnteredIncorrectlyBefore = false)
			: base(message, innerException)
		{
			this.SetPinWasEnteredIncorrectlyBefore(pinWasEnteredIncorrectlyBefore);
		}

		/// <summary>
		/// Gets a value indicating whether [pin was entered incorrectly before].
		/// </summary>
		/// <value>
		/// <c>true</c> if [pin was entered incorrectly before]; otherwise, <c>false</c>.
		/// </value>
		public bool PinWasEnteredIncorrectlyBefore
		{
			// Read-only to callers; handlers can use it to tell a plain cancel from a cancel after
			// a failed attempt.
			get
			{
				return this.pinWasEnteredIncorrectlyBefore;
			}
		}

		/// <summary>
		/// Private, so no code outside this class can change the flag after the exception is
		/// thrown.
		/// </summary>
		private void SetPinWasEnteredIncorrectlyBefore(bool pinWasEnteredIncorrectlyBefore)
		{
			this.pinWasEnteredIncorrectlyBefore = pinWasEnteredIncorrectlyBefore;
		}
	}
}

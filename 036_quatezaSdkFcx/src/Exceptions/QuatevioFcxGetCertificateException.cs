using System;

namespace quateza.Sdk.Fcx.Exceptions
{
	/// <summary>
	/// This exception is thrown when the certificates of a smart card cannot be read
	/// </summary>
	public class QuatevioFcxGetCertificateException : QuatevioFcxGeneralException
	{
		/// <summary>
		/// Instances this exception with given message.
		/// </summary>
		/// <param name="message">Message to display.</param>
		public QuatevioFcxGetCertificateException(string message)
			: base(message)
		{
		}
	}
}

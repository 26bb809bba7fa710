using System;

namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Exceptions
{
	/// <summary>
	/// Thrown when the components do not fit into the area they are given.
	/// </summary>
	public class InvalidSizeProvidedException : Exception
	{
		public InvalidSizeProvidedException(string message)
			: base(message)
		{
		}
	}
}

using System;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
	/// <summary>
	/// Raised when a clickable area, mapped to device coordinates, lies outside the signature area of the device.
	/// </summary>
	public sealed class ClickableAreaOutOfBoundsException : ApplicationException
	{
		public ClickableAreaOutOfBoundsException(DeviceInformation deviceInformation, ClickableArea clickableArea)
			: base("The clickable area " + clickableArea.MappedArea + " lies outside the signature area " + deviceInformation.SignatureArea.Location + ", " + deviceInformation.SignatureArea.Size + ".")
		{
		}
	}
}

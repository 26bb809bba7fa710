/*
 * Signals an image whose size does not match the expected one, keeping both sizes as protected
 * fields that subclasses use to word their own messages.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
	public class ImageSizeException : ApplicationException
	{
		protected Size ExpectedImageSize;
		protected Size ImageSize;

		public ImageSizeException(Size expectedImageSize, Size imageSize)
		{
			ExpectedImageSize = expectedImageSize;
			ImageSize = imageSize;
		}

		/// <summary>
		/// The message is formatted from the stored sizes on each read.
		/// </summary>
		public override string Message
		{
			get
			{
				return String.Format(
					"Image is of wrong Size. (Expected - Width: {0}  Height: {1}, actual Image Width: {2} Height: {3})",
					ExpectedImageSize.Width, ExpectedImageSize.Height, ImageSize.Width, ImageSize.Height);
			}
		}
	}
}

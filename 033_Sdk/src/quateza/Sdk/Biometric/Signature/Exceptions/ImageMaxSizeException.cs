/*
 * Reports an image larger than the supported maximum, reusing the expected and actual sizes stored
 * by ImageSizeException and only rewording the message.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
	public class ImageMaxSizeException : ImageSizeException
	{
		public ImageMaxSizeException(Size expectedImageSize, Size imageSize)
			: base(expectedImageSize, imageSize)
		{
		}

		public override string Message
		{
			get
			{
				return String.Format(
					"Image exceeds the maximum supported size (Expected Maximum - Width: {0}  Height: {1}, actual Image Width: {2} Height: {3})",
					ExpectedImageSize.Width, ExpectedImageSize.Height, ImageSize.Width, ImageSize.Height);
			}
		}
	}
}

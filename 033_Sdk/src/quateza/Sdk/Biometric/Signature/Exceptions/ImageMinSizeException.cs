/*
 * Reports an image smaller than the supported minimum, reusing the expected and actual sizes
 * stored by ImageSizeException and only rewording the message.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.Biometric.Signature.Exceptions
{
	public class ImageMinSizeException : ImageSizeException
	{
		public ImageMinSizeException(Size expectedImageSize, Size imageSize)
			: base(expectedImageSize, imageSize)
		{
		}

		public override string Message
		{
			get
			{
				return String.Format(
					"Image does not meet the minimum supported size (Expected Minimum - Width: {0}  Height: {1}, actual Image Width: {2} Height: {3})",
					ExpectedImageSize.Width, ExpectedImageSize.Height, ImageSize.Width, ImageSize.Height);
			}
		}
	}
}

/*
 * Base for image size errors: it stores the expected and actual sizes in protected fields so that
 * subclasses can format their own messages, and otherwise reports a generic size-not-allowed
 * message.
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

		public override string Message
			=> string.Format(
				@"The selected signature image would be resized from {0}x{1} to {2}x{3}. Size not allowed",
				ExpectedImageSize.Width,
				ExpectedImageSize.Height,
				ImageSize.Width,
				ImageSize.Height);
	}
}

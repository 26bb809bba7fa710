/*
 * Signals an image that would have to be enlarged beyond the allowed maximum; it only rewords the
 * base message, using the expected and actual sizes stored by ImageSizeException.
 */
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
			=> string.Format(
				@"The selected signature image would be upsized from {0}x{1} to {2}x{3}. Maximum Image-size or SignatureBox-size exceeded",
				ExpectedImageSize.Width,
				ExpectedImageSize.Height,
				ImageSize.Width,
				ImageSize.Height);
	}
}

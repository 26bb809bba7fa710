/*
 * Reports an image larger than the allowed maximum, using the sizes stored by the base class to
 * name both the maximum and the actual size in its message.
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
        {
            get
            {
                return string.Format("Image exceeds maximum size. Maximum image size is: {0}x{1} - image size is: {2}x{3}.",
                                     ExpectedImageSize.Width, ExpectedImageSize.Height, ImageSize.Width, ImageSize.Height);
            }
        }
    }
}

/*
 * Reports an image smaller than the required minimum, using the sizes stored by the base class to
 * name both the minimum and the actual size in its message.
 */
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
                return string.Format("Image is too small. Minimum image size is: {0}x{1} - image size is: {2}x{3}.",
                                     ExpectedImageSize.Width, ExpectedImageSize.Height, ImageSize.Width, ImageSize.Height);
            }
        }
    }
}

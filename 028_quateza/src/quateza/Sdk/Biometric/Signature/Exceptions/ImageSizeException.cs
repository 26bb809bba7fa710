/*
 * Base for image size errors: keeps the expected and actual sizes in protected fields that this
 * class and its subclasses read when building Message. Each subclass therefore only replaces the
 * wording.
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
        {
            get
            {
                return string.Format("Image does not have the expected size. Expected size: {0}x{1} - image size is: {2}x{3}.",
                                     ExpectedImageSize.Width, ExpectedImageSize.Height, ImageSize.Width, ImageSize.Height);
            }
        }
    }
}

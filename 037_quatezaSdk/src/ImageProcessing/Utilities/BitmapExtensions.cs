/*
 * Encodes a bitmap into a byte array in the format the image was loaded from. ToByteArray asks
 * GetImageFormat for that format, saves the image into a memory stream and returns the stream's
 * bytes. An in-memory bitmap has no file format of its own, so ToByteArray saves it through a JPEG
 * encoder taken from the installed encoders. GetImageFormat turns the RawFormat into one of the
 * static ImageFormat instances by a chain of equality checks.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace quateza.Sdk.ImageProcessing.Utilities
{
    public static class BitmapExtensions
    {
        public static byte[] ToByteArray(this Bitmap image)
        {
            ImageCodecInfo[] codecs = default;
            ImageCodecInfo jepgEncoder;

            using var ms = new MemoryStream();
            // GetImageFormat only returns MemoryBmp when RawFormat matches it, so this branch
            // covers bitmaps built in memory rather than decoded from a file or stream.
            if (image.GetImageFormat().Equals(ImageFormat.MemoryBmp))
            {
                // in this case (meaning MemoryBmp), '.Save' does not use the
                // encodign for the underlying pixel format but defaults to JPEG,
                // so we have to get the jpeg encoder to save in the desired format

                codecs = ImageCodecInfo.GetImageEncoders();
                // The predicate skips null codecs and codecs with an empty mime type, so the
                // equality check never runs on null; FirstOrDefault gives null when no codec
                // reports image/jpeg.
                jepgEncoder = codecs.FirstOrDefault(o => o != null ? (string.IsNullOrEmpty(o.MimeType) ? false : o.MimeType.Equals("image/jpeg")) : false);
                image.Save(ms, jepgEncoder, null);
            }
            else
            {
                // Every other format is saved as the format it was read in, so an image loaded
                // from PNG comes back as PNG bytes.
                image.Save(ms, image.GetImageFormat());
            }

            return ms.ToArray();
        }

        /// <summary>
        /// The checks run in order and the first match wins; any RawFormat not in the list falls
        /// through to Wmf, so the result is never null and Wmf also stands for an unrecognised
        /// format.
        /// </summary>
        public static ImageFormat GetImageFormat(this Image img)
        {
            if (img.RawFormat.Equals(ImageFormat.Jpeg))
            {
                return ImageFormat.Jpeg;
            }
            else if (img.RawFormat.Equals(ImageFormat.Bmp))
            {
                return ImageFormat.Bmp;
            }
            else if (img.RawFormat.Equals(ImageFormat.Png))
            {
                return ImageFormat.Png;
            }
            else if (img.RawFormat.Equals(ImageFormat.Emf))
            {
                return ImageFormat.Emf;
            }
            else if (img.RawFormat.Equals(ImageFormat.Exif))
            {
                return ImageFormat.Exif;
            }
            else if (img.RawFormat.Equals(ImageFormat.Gif))
            {
                return ImageFormat.Gif;
            }
            else if (img.RawFormat.Equals(ImageFormat.Icon))
            {
                return ImageFormat.Icon;
            }
            else if (img.RawFormat.Equals(ImageFormat.MemoryBmp))
            {
                return ImageFormat.MemoryBmp;
            }
            else if (img.RawFormat.Equals(ImageFormat.Tiff))
            {
                return ImageFormat.Tiff;
            }
            else
            {
                return ImageFormat.Wmf;
            }
        }
    }
}

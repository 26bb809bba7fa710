/*
 * Converts a Bitmap to and from a byte format. The format starts with four UInt16 header words in
 * BitConverter's byte order: version 1, width, height and 16 bits per pixel. The pixels follow in
 * row-major order, each packed into 16 bits and run-length encoded. CopyToStepOverImage packs all
 * pixels first and then compresses them. ParseStepOverImage expands the runs into a flat list,
 * checks that list against width times height, and unpacks each value. Both methods share the
 * escape marker that starts a run.
 */
using System;
using System.Drawing;
using System.IO;

namespace quateza.Sdk.Utilities.ImageProcessing
{
    public static class StepOverImage
    {
        /// <summary>
        /// The decoder treats any word equal to this marker as the start of a triple (marker,
        /// count, value). So a pixel whose packed color equals it is always written as a triple,
        /// even when it stands alone.
        /// </summary>
        private const UInt16 RleEscapeValue = 0xCAFE;

        public static byte[] CopyToStepOverImage(Bitmap bitmap)
        {
            // Width and height are stored as UInt16, so this check also makes the casts below
            // lossless.
            if (bitmap.Width > UInt16.MaxValue || bitmap.Height > UInt16.MaxValue)
            {
                throw new ArgumentException("StepOver image must not be greater than " + UInt16.MaxValue);
            }

            using (var memoryStream = new System.IO.MemoryStream())
            {
                UInt16 width = (UInt16)bitmap.Width;
                UInt16 height = (UInt16)bitmap.Height;

                // The fixed UInt16:
                memoryStream.Write(BitConverter.GetBytes((UInt16)0x0001), 0, sizeof(UInt16)); // Version
                memoryStream.Write(BitConverter.GetBytes(width), 0, sizeof(UInt16)); // Width
                memoryStream.Write(BitConverter.GetBytes(height), 0, sizeof(UInt16)); // Height

                memoryStream.Write(BitConverter.GetBytes((UInt16)0x0010), 0, sizeof(UInt16)); // BitsPerPixel 16

                // Now the actual picture data encoded with RLE:
                UInt16[] rle = new UInt16[bitmap.Width * bitmap.Height];

                // Red takes bits 0-4, green bits 5-10 and blue bits 11-15, and each channel loses
                // its low bits. Alpha is dropped. For example R=255, G=128, B=0 gives 31 | (32 <<
                // 5) = 0x041F.
                for (int y = 0; y < bitmap.Height; y++)
                {
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        Color color = bitmap.GetPixel(x, y);

                        // RBG565 encoded (5 Bit Red, 6 Bit Green, 5 Bit Blue):
                        int colorValue = ((color.R >> 3) & 0x1F) | (((color.G >> 2) & 0x3F) << 5) | (((color.B >> 3) & 0x1F) << 11);
                        rle[(y * bitmap.Width) + x] = (UInt16)colorValue;
                    }
                }

                // Collects a run of equal values starting at i. The run stops at a different
                // value, at the end of the array, or at a count of 0xFFFF so the count still fits
                // a UInt16. A longer run carries on as a new run.
                for (int i = 0; i < rle.Length;)
                {
                    UInt16 value = rle[i];
                    i++;
                    UInt16 count = 1;

                    // RLE values must not be part of the RLE escape options:
                    while (i < rle.Length && rle[i] == value && count < 0xffff)
                    {
                        i++;
                        count++;
                    }

                    // Runs of one or two non-marker values are written as literals. Anything
                    // longer, or any run of the marker value, becomes marker, count, value. For
                    // example A, A, A, A, B is written as 0xCAFE, 4, A, B.
                    if (value != RleEscapeValue && count == 1)
                    {
                        memoryStream.Write(BitConverter.GetBytes(value), 0, sizeof(UInt16));
                    }
                    else if (value != RleEscapeValue && count == 2)
                    {
                        memoryStream.Write(BitConverter.GetBytes(value), 0, sizeof(UInt16));
                        memoryStream.Write(BitConverter.GetBytes(value), 0, sizeof(UInt16));
                    }
                    else
                    {
                        memoryStream.Write(BitConverter.GetBytes(RleEscapeValue), 0, sizeof(UInt16));
                        memoryStream.Write(BitConverter.GetBytes(count), 0, sizeof(UInt16));
                        memoryStream.Write(BitConverter.GetBytes(value), 0, sizeof(UInt16));
                    }
                }

                return memoryStream.ToArray();
            }
        }

        public static Bitmap ParseStepOverImage(byte[] stepOverRleImage)
        {
            int index = 0;
            UInt16 version = BitConverter.ToUInt16(stepOverRleImage, index);
            index += sizeof(UInt16);
            UInt16 width = BitConverter.ToUInt16(stepOverRleImage, index);
            index += sizeof(UInt16);
            UInt16 height = BitConverter.ToUInt16(stepOverRleImage, index);
            index += sizeof(UInt16);
            UInt16 bitsPerPixel = BitConverter.ToUInt16(stepOverRleImage, index);
            index += sizeof(UInt16);

            if (version != 1)
            {
                throw new ArgumentException("Unsupported version");
            }

            if (bitsPerPixel != 0x10)
            {
                throw new ArgumentException("Unsupported bits per pixel");
            }

            // Both values are unsigned, so this rejects only a zero width or height.
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("Invalid image size");
            }
            var bitmap = new Bitmap(width, height);

            var rleValues = new System.Collections.Generic.List<UInt16>();
            // A marker word pulls the next two words as count and value and adds the value count
            // times, so a count of zero adds nothing. Any other word is a single pixel.
            while (index < stepOverRleImage.Length)
            {
                UInt16 value = BitConverter.ToUInt16(stepOverRleImage, index);
                index += sizeof(UInt16);

                if (value == RleEscapeValue)
                {
                    UInt16 length = BitConverter.ToUInt16(stepOverRleImage, index);
                    index += sizeof(UInt16);
                    value = BitConverter.ToUInt16(stepOverRleImage, index);
                    index += sizeof(UInt16);

                    for (int i = 1; i <= length; i++)
                    {
                        rleValues.Add(value);
                    }
                }
                else
                {
                    rleValues.Add(value);
                }
            }

            // A stream that expands to too few or too many values is rejected before any pixel is
            // set.
            if (bitmap.Width * bitmap.Height != rleValues.Count)
            {
                throw new ArgumentException("Source image does not fit the given width and height");
            }

            int v = 0;
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    UInt16 colval = rleValues[v];
                    v++;
                    // Each field is shifted back to 8 bits with zeroed low bits. For example
                    // 0x041F yields R=248, G=128, B=0. The pixel comes back fully opaque because
                    // no alpha is stored.
                    int r = (colval & 0x1F) << 3;
                    int g = ((colval >> 5) & 0x3F) << 2;
                    int b = ((colval >> 11) & 0x1F) << 3;
                    Color pixelcolor = Color.FromArgb((int)r, (int)g, (int)b);
                    bitmap.SetPixel(x, y, pixelcolor);
                }
            }

            return bitmap;
        }
    }
}

/*
 * Encodes a collection of bitmaps as TIFF data. The result is either one byte array per image or,
 * when multi-page output is on and more than one image is given, a single byte array that holds
 * every image as a page. The constructor fixes the color depth, compression and page mode, and
 * prepares the TIFF codec and compression parameter once, so each Convert call reuses them.
 * Convert reduces each bitmap's color depth where needed and encodes each one as its own
 * single-page TIFF. It then hands that list to SaveAsMultiPageTiff, which decodes those pages
 * again and merges them with the GDI+ Save/SaveAdd sequence.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

#endregion

namespace quateza.Sdk.Utilities.ImageProcessing
{
    public class TiffConverter
    {
        #region Constructors

        public TiffConverter(BitmapConversion.ColorDepths colorDepth, bool lzwCompression, bool multiPage)
        {
            ColorDepth = colorDepth;
            LzwCompression = lzwCompression;
            MultiPage = multiPage;

            // Convert passes this codec to Bitmap.Save for every image it encodes.
            this.tiffCodec = GetCodecForImageFormat(ImageFormat.Tiff);

            this.encoderParameters = new EncoderParameters(1);

            // The values match the GDI+ EncoderValue members: 2 is CompressionLZW and 6 is
            // CompressionNone, so each single page is either LZW-compressed or stored
            // uncompressed.
            if (LzwCompression)
            {
                var param = Encoder.Compression;
                this.encoderParameters.Param[0] = new EncoderParameter(param, 2L);
            }
            else
            {
                var param = Encoder.Compression;
                this.encoderParameters.Param[0] = new EncoderParameter(param, 6L);
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Holds exactly one parameter, the compression chosen in the constructor, and is used only
        /// for the single-page encodes in Convert.
        /// </summary>
        private readonly EncoderParameters encoderParameters;

        private readonly ImageCodecInfo tiffCodec;

        #endregion

        #region Properties

        public BitmapConversion.ColorDepths ColorDepth
        {
            get
            {
                return this.colorDepth;
            }
            private set
            {
                this.colorDepth = value;
            }
        }

        private BitmapConversion.ColorDepths colorDepth;

        public bool LzwCompression
        {
            get
            {
                return this.lzwCompression;
            }
            private set
            {
                this.lzwCompression = value;
            }
        }

        private bool lzwCompression;

        public bool MultiPage
        {
            get
            {
                return this.multiPage;
            }
            private set
            {
                this.multiPage = value;
            }
        }

        private bool multiPage;

        #endregion

        #region functions

        /// <summary>
        /// Scans the installed GDI+ codecs for one whose FormatID equals the format's GUID and
        /// returns the first match, or null when none matches.
        /// </summary>
        private ImageCodecInfo GetCodecForImageFormat(ImageFormat format)
        {
            var codecs = ImageCodecInfo.GetImageDecoders();

            foreach (var codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the caller's list through ref. With MultiPage set and two or more entries, the
        /// list becomes a single entry that holds all pages in input order; otherwise the list is
        /// left as it is. For example, three single-page TIFFs become a list with one three-page
        /// TIFF.
        /// </summary>
        private void SaveAsMultiPageTiff(ref List<byte[]> imageStreams)
        {
            if (MultiPage && imageStreams.Count > 1)
            {
                EncoderParameters imPageEncoderParameters;

                // arrayNo is the slot that holds the save flag: 1 when a compression parameter
                // takes slot 0, and 0 when the set holds only the flag.
                var arrayNo = 0;
                var param = Encoder.SaveFlag;

                if (!LzwCompression)
                {
                    imPageEncoderParameters = new EncoderParameters(2);
                    var qualityEncoder = Encoder.Compression;
                    imPageEncoderParameters.Param[0] = new EncoderParameter(qualityEncoder, 6L);
                    arrayNo = 1;
                }
                else
                {
                    imPageEncoderParameters = new EncoderParameters(1);
                }

                // 18 is EncoderValue.MultiFrame, which tells the encoder that the first Save
                // starts a multi-frame file that later SaveAdd calls extend.
                imPageEncoderParameters.Param[arrayNo] = new EncoderParameter(param, 18L);

                // The base page is decoded from its own encoded bytes. GDI+ needs the source
                // stream of an image loaded with FromStream to stay open while the image is in
                // use, so all saving happens inside this using block.
                using (var memoryStreamFirst = new MemoryStream(imageStreams[0]))
                {
                    var firstimage = (Bitmap)System.Drawing.Image.FromStream(memoryStreamFirst);

                    using (var memoryStreamImageList = new MemoryStream())
                    {
                        var tiffInfo = GetCodecForImageFormat(ImageFormat.Tiff);

                        // Save the first page
                        firstimage.Save(memoryStreamImageList, tiffInfo, imPageEncoderParameters);

                        // Save the subsequent page via the SaveAdd() method
                        for (var i = 1; i < imageStreams.Count; i++)
                        {
                            // 23 is EncoderValue.FrameDimensionPage, so each SaveAdd appends the
                            // next image as a new page. Only the flag slot is swapped, so a
                            // compression parameter in slot 0 is kept.
                            param = Encoder.SaveFlag;
                            var ep = new EncoderParameter(param, 23L);
                            imPageEncoderParameters.Param[arrayNo] = ep;
                            using (var memoryStreamNextImage = new MemoryStream(imageStreams[i]))
                            {
                                var nextimage = (Bitmap)System.Drawing.Image.FromStream(memoryStreamNextImage);
                                firstimage.SaveAdd(nextimage, imPageEncoderParameters);
                            }
                        }

                        // Close the multi-frame file so every page is written to the stream
                        imPageEncoderParameters.Param[arrayNo] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
                        firstimage.SaveAdd(imPageEncoderParameters);

                        // A new list is assigned rather than the old one cleared, so the caller's
                        // variable ends up pointing at a one-entry list holding the whole
                        // multi-page file.
                        imageStreams = new List<byte[]>();
                        imageStreams.Add(memoryStreamImageList.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Throws ArgumentException for a null or empty collection. Color16m images are encoded as
        /// given; any other depth goes through BitmapConversion.CopyAndConvertImage first. The
        /// result has one byte array per image, in enumeration order, unless SaveAsMultiPageTiff
        /// merges them.
        /// </summary>
        public List<byte[]> Convert(ICollection<Bitmap> images)
        {
            if (images == null || images.Count == 0)
            {
                throw new ArgumentException("no images specified");
            }

            Bitmap newImage = null;
            var streams = new List<byte[]>();

            foreach (var currentImage in images)
            {
                newImage = ColorDepth == BitmapConversion.ColorDepths.Color16m
                               ? currentImage
                               : BitmapConversion.CopyAndConvertImage(currentImage, ColorDepth);

                using (var ms = new MemoryStream())
                {
                    newImage.Save(ms, this.tiffCodec, this.encoderParameters);
                    streams.Add(ms.ToArray());
                }
            }

            SaveAsMultiPageTiff(ref streams);

            return streams;
        }

        #endregion
    }
}

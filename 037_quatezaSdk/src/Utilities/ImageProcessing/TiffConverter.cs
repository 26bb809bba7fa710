/*
 * Encodes Bitmaps as TIFF byte arrays using settings fixed at construction: color depth, LZW or no
 * compression, and whether pages are merged. Convert converts each image to the target depth when
 * needed and saves it with the compression parameter built in the constructor. It then passes the
 * list to MergeToMultiPageTiff. That method replaces the list with one multi-page TIFF, but only
 * when merging is enabled and there is more than one page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace quateza.Sdk.Utilities.ImageProcessing
{
    public class TiffConverter
    {
        /// <summary>
        /// Holds a single compression parameter, LZW or none, which is reused for every single-page
        /// save in Convert.
        /// </summary>
        private readonly EncoderParameters _encoderParameters;
        private readonly ImageCodecInfo _imageCodecInfo;
        
        public TiffConverter(
            BitmapConversion.ColorDepths colorDepth,
            bool lzwCompression,
            bool multiPage)
        {
            this.ColorDepth = colorDepth;
            this.LzwCompression = lzwCompression;
            this.MultiPage = multiPage;
            
            _imageCodecInfo = GetImageCodec(ImageFormat.Tiff);
            _encoderParameters = new EncoderParameters(1);
            if (this.LzwCompression)
            {
                Encoder compression = Encoder.Compression;
                _encoderParameters.Param[0] = new EncoderParameter(compression, (long) EncoderValue.CompressionLZW);
            }
            else
            {
                Encoder compression = Encoder.Compression;
                _encoderParameters.Param[0] = new EncoderParameter(compression, (long) EncoderValue.CompressionNone);
            }
        }

        public BitmapConversion.ColorDepths ColorDepth { get; private set; }
        public bool LzwCompression { get; private set; }
        public bool MultiPage { get; private set; }
                
        /// <summary>
        /// Scans the codecs from GetImageDecoders and returns the first one whose FormatID equals
        /// the format's Guid, or null if none matches.
        /// </summary>
        private ImageCodecInfo GetImageCodec(ImageFormat format)
        {
            ImageCodecInfo[] decoders = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in decoders)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        private void MergeToMultiPageTiff(ref List<byte[]> singleTiffs)
        {
            // With merging off or only one page, the list is left unchanged.
            if (this.MultiPage && singleTiffs.Count > 1)
            {
                ImageCodecInfo codec = this.GetImageCodec(ImageFormat.Tiff);

                Encoder encoder = System.Drawing.Imaging.Encoder.SaveFlag;
                int indexOfImageFormat = 0;
                EncoderParameters encoderParameters;
                // Without LZW, slot 0 gets a compression-none parameter and the save flag goes in
                // slot 1. With LZW only the save-flag slot exists, so no compression parameter is
                // passed.
                if (!this.LzwCompression)
                {
                    encoderParameters = new EncoderParameters(2);
                    Encoder parameter = Encoder.Compression;
                    encoderParameters.Param[0] = new EncoderParameter(parameter, (long)EncoderValue.CompressionNone);
                    indexOfImageFormat = 1;
                }
                else
                {
                    encoderParameters = new EncoderParameters(1);
                }

                // The save flag starts as MultiFrame for the first page and becomes
                // FrameDimensionPage for each added page.
                encoderParameters.Param[indexOfImageFormat] = new EncoderParameter(encoder, (long)EncoderValue.MultiFrame);

                byte[] encodedFirstSingleTiff = singleTiffs[0];
                // streamIn stays open for the whole merge because an Image made by
                // Image.FromStream needs its stream while it is used. The first page is the image
                // every later page is added to.
                using (MemoryStream streamIn = new MemoryStream(encodedFirstSingleTiff))
                {
                    Bitmap outputImage = (Bitmap)Image.FromStream(streamIn);
                    using (MemoryStream streamOut = new MemoryStream())
                    {
                        outputImage.Save(streamOut, codec, encoderParameters);

                        for (int i = 1; i < singleTiffs.Count; i++)
                        {
                            EncoderParameter singleFrameParameter = new EncoderParameter(encoder, (long)EncoderValue.FrameDimensionPage);
                            encoderParameters.Param[indexOfImageFormat] = singleFrameParameter;

                            byte[] encodedSingleTiff = singleTiffs[i];
                            // Each later page is decoded from its own bytes and added while its
                            // stream is still open.
                            using (var singleTiffStream = new MemoryStream(encodedSingleTiff))
                            {
                                Bitmap singleImage = (Bitmap)Image.FromStream(singleTiffStream);
                                outputImage.SaveAdd(singleImage, encoderParameters);
                            }
                        }

                        // The Flush save flag closes the multi-frame file, so every page is in
                        // streamOut before it is read.
                        encoderParameters.Param[indexOfImageFormat] = new EncoderParameter(encoder, (long)EncoderValue.Flush);
                        outputImage.SaveAdd(encoderParameters);
                        // The caller's list is replaced with one entry holding the whole
                        // multi-page file.
                        singleTiffs = new List<byte[]> { streamOut.ToArray() };
                    }
                }
            }
        }

        public List<byte[]> Convert(ICollection<Bitmap> images)
        {
            // A null or empty collection throws instead of producing an empty list.
            if (images == null || images.Count <= 0)
            {
                throw new ArgumentException("No input");
            }

            List<byte[]> tiffs = new List<byte[]>();
            foreach (Bitmap image in images)
            {
                // Color16m images are saved as given. Any other depth is passed to
                // BitmapConversion.CopyAndConvertImage first.
                Bitmap bitmap = this.ColorDepth == BitmapConversion.ColorDepths.Color16m ? 
                                            image : 
                                            BitmapConversion.CopyAndConvertImage(image, this.ColorDepth);
                                
                using (var memoryStream = new MemoryStream())
                {
                    bitmap.Save(memoryStream, _imageCodecInfo, _encoderParameters);
                    tiffs.Add(memoryStream.ToArray());
                }
            }
            
            // The result holds one TIFF per input image, or a single entry when the pages were
            // merged.
            MergeToMultiPageTiff(ref tiffs);
            
            return tiffs;
        }
    }
}

/*
 * Stores captured signatures in an ordered list and answers queries about them by list index:
 * rendering to bitmaps, real size, stroke duration, packet count, complexity and a fitted
 * destination rectangle. Each entry pairs a plaintext SignatureDataContainer as Key, used for
 * calculations and Bezier rendering, with the container that GetSignature hands out as Value.
 * StepOver entries have a null Key and are served through their Value. AddSignature appends an
 * entry and returns its index, and every query first checks that index with ThrowIfInvalid before
 * branching on the entry's runtime types. The background-image renderer builds on
 * RenderCapturedSignatureOnly, and the aspect-ratio rectangle builds on
 * GetRealSizeInformationOfSignature.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline;
using quateza.Sdk.Biometric.Signature.Rendering.StepOver;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Types
{
    /// <summary>
    /// Provides a magnitude of always encrypted signatures and features for rendering, analyzing, evaluation, returning to the server, etc. 
    /// </summary>
    public class SignatureCache : ISignatureCache
    {
        #region Constructor and private fields

            /// <summary>
            /// Each entry's Key is the plaintext container, or null for StepOver captures, and its
            /// Value is what GetSignature returns. The indices given out by AddSignature are
            /// positions in this list, and no method here removes entries.
            /// </summary>
            private readonly List<KeyValuePair<SignatureDataContainer, ISignatureDataContainer>> capturedSignatures;
        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureCache"/> class.
        /// </summary>
        public SignatureCache()
        {
            this.capturedSignatures = new List<KeyValuePair<SignatureDataContainer, ISignatureDataContainer>>();
        }

        #endregion

        #region ISignatureCache implementation

        /// <inheritdoc/>
        public Bitmap RenderCapturedSignatureOnly(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor)
        {
            this.ThrowIfInvalid(signatureIndex);

            // Stays null, and is returned without an exception, when the Value is none of the
            // three handled container types.
            Bitmap renderedSignature = null;
            // Encrypted and Signotec entries are drawn from the plaintext Key, not from the Value
            // tested here.
            if (this.capturedSignatures[signatureIndex].Value is EncryptedSignatureDataContainer || this.capturedSignatures[signatureIndex].Value is SignotecSignatureDataContainer)
            {
                BezierSplineSignatureRenderer bezierSplineSignatureRenderer = new BezierSplineSignatureRenderer(this.capturedSignatures[signatureIndex].Key);
                bezierSplineSignatureRenderer.RenderQuality = renderQuality;

                try
                {
                    renderedSignature = bezierSplineSignatureRenderer.RenderSignatureOnly(sizeInPixels.Width, sizeInPixels.Height, penColor, backgroundColor, absoluteBrushWidthInPixel, pressureMode);
                }
                catch (Exception e)
                {
                    // Any renderer failure is wrapped together with the container it was
                    // rendering, and the original exception is kept as the inner exception.
                    throw new RenderingFailedException(bezierSplineSignatureRenderer.SignatureDataContainer, "Rendering failed!", e);
                }
            }
            else if (this.capturedSignatures[signatureIndex].Value is StepOverSignatureDataContainer)
            {
                StepOverSignatureDataContainer sigData = (StepOverSignatureDataContainer)this.capturedSignatures[signatureIndex].Value;
                StepOverSignatureRenderer stepOverSignatureRenderer = new StepOverSignatureRenderer(sigData);

                try
                {
                    // On this branch the brush width, pressure mode and render quality are not
                    // used. The final true selects the signature-only output, where the tablet
                    // variant passes false.
                    renderedSignature = stepOverSignatureRenderer.Render(sizeInPixels, penColor, backgroundColor, true);
                }
                catch (Exception e)
                {
                    throw new RenderingFailedException(stepOverSignatureRenderer.StepOverSignatureDataContainer, "Rendering failed!", e);
                }
            }

            return renderedSignature;
        }

        /// <inheritdoc/>
        public Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(int signatureIndex, Size sizeInPixels, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor, Color backgroundColor)
        {
            this.ThrowIfInvalid(signatureIndex);

            Bitmap renderedSignature = null;

            if (this.capturedSignatures[signatureIndex].Value is EncryptedSignatureDataContainer || this.capturedSignatures[signatureIndex].Value is SignotecSignatureDataContainer)
            {
                BezierSplineSignatureRenderer bezierSplineSignatureRenderer = new BezierSplineSignatureRenderer(this.capturedSignatures[signatureIndex].Key);
                bezierSplineSignatureRenderer.RenderQuality = renderQuality;

                try
                {
                    renderedSignature = bezierSplineSignatureRenderer.RenderSignatureOnTablet(sizeInPixels.Width, sizeInPixels.Height, penColor, backgroundColor, absoluteBrushWidthInPixel, pressureMode);
                }
                catch (Exception e)
                {
                    throw new RenderingFailedException(bezierSplineSignatureRenderer.SignatureDataContainer, "Rendering failed!", e);
                }
            }
            else if (this.capturedSignatures[signatureIndex].Value is StepOverSignatureDataContainer)
            {
                StepOverSignatureDataContainer sigData = (StepOverSignatureDataContainer)this.capturedSignatures[signatureIndex].Value;
                StepOverSignatureRenderer stepOverSignatureRenderer = new StepOverSignatureRenderer(sigData);

                try
                {
                    // The same StepOver renderer call as the signature-only method, but with
                    // false.
                    renderedSignature = stepOverSignatureRenderer.Render(sizeInPixels, penColor, backgroundColor, false);
                }
                catch (Exception e)
                {
                    throw new RenderingFailedException(stepOverSignatureRenderer.StepOverSignatureDataContainer, "Rendering failed!", e);
                }
            }

            return renderedSignature;
        }

        /// <inheritdoc/>
        public Bitmap RenderCapturedSignatureOnBackgroundImage(int signatureIndex, Bitmap backgroundImageToDrawTo, Rectangle areaInPixelsOnBackgroundImageToDrawTo, int absoluteBrushWidthInPixel, PressureMode pressureMode, RenderQuality renderQuality, Color penColor)
        {
            this.ThrowIfInvalid(signatureIndex);

            // Drawing goes onto a new copy, so the caller's bitmap is left untouched.
            Bitmap signatureWithBackgroundImage = new Bitmap(backgroundImageToDrawTo);
            // Read from the image itself, since an indexed image (GIF, 8-bit PNG) gives no
            // Graphics; an image without a resolution keeps the copy's.
            if (backgroundImageToDrawTo.HorizontalResolution > 0 && backgroundImageToDrawTo.VerticalResolution > 0)
                signatureWithBackgroundImage.SetResolution(backgroundImageToDrawTo.HorizontalResolution, backgroundImageToDrawTo.VerticalResolution);

            // Renders at exactly the target area's pixel size on a transparent background, so only
            // the strokes cover the background image. Both the temporary bitmap and the Graphics
            // are disposed when the block ends.
            using (Bitmap signatureCalculationsOnly = this.RenderCapturedSignatureOnly(signatureIndex, new Size(areaInPixelsOnBackgroundImageToDrawTo.Width, areaInPixelsOnBackgroundImageToDrawTo.Height), absoluteBrushWidthInPixel, pressureMode, renderQuality, penColor, Color.Transparent))
            using (Graphics g = Graphics.FromImage(signatureWithBackgroundImage))
            {
                // Gives the rendered bitmap the same DPI as the target Graphics before it is drawn
                // into the rectangle.
                signatureCalculationsOnly.SetResolution(g.DpiX, g.DpiY);
                g.DrawImage(signatureCalculationsOnly, areaInPixelsOnBackgroundImageToDrawTo);
            }

            // The caller owns the returned bitmap and must dispose it.
            return signatureWithBackgroundImage;
        }

        /// <inheritdoc/>
        public SignatureRealSize GetRealSizeInformationOfSignature(int signatureIndex)
        {
            this.ThrowIfInvalid(signatureIndex);
            // Stays null if the Value matches no known container type.
            SignatureRealSize signatureRealSize = null;

            if (this.capturedSignatures[signatureIndex].Value is EncryptedSignatureDataContainer || this.capturedSignatures[signatureIndex].Value is SignotecSignatureDataContainer)
                signatureRealSize = this.capturedSignatures[signatureIndex].Key.SignatureRealSize;

            else if (this.capturedSignatures[signatureIndex].Value is StepOverSignatureDataContainer)
            {
                StepOverSignatureDataContainer sigData = (StepOverSignatureDataContainer)this.capturedSignatures[signatureIndex].Value;
                signatureRealSize = sigData.GetSignatureRealSize();
            }
            return signatureRealSize;
        }

        /// <inheritdoc/>
        public ISignatureDataContainer GetSignature(int signatureIndex)
        {
            this.ThrowIfInvalid(signatureIndex);
            // Returns the stored Value, which for plaintext input is the encrypted copy made in
            // AddSignature, not the Key.
            return this.capturedSignatures[signatureIndex].Value;
        }
        
        /// <inheritdoc/>
        public int GetSignatureDurationInMilliseconds(int signatureIndex)
        {
            ISignatureDataContainer signatureDataContainer;
            StepOverSignatureDataContainer s;

            this.ThrowIfInvalid(signatureIndex);

            // A non-null Key means plaintext packets are available. A null Key marks a StepOver
            // entry.
            if (this.capturedSignatures[signatureIndex].Key != null)
            {
                SignaturePacket[] signaturePackets = this.capturedSignatures[signatureIndex].Key.SignaturePackets;
                // int.MaxValue is the sentinel for "no duration could be determined", so callers
                // must not read it as a long signature.
                if (signaturePackets == null || signaturePackets.Length == 0)
                    return int.MaxValue;

                // Measures from the first to the last packet with pressure, so pen-up samples
                // before and after the strokes are excluded. Example: times 0/120/900/1000 with
                // pressures 0/5/3/0 give 900 - 120 = 780.
                SignaturePacket first = Array.Find(signaturePackets, p => p.Pressure > 0);
                SignaturePacket last = Array.FindLast(signaturePackets, p => p.Pressure > 0);
                // Both are null when no packet has any pressure.
                if (first == null || last == null)
                    return int.MaxValue;

                return last.Time - first.Time;
            }
            else
            {
                signatureDataContainer = this.capturedSignatures[signatureIndex].Value;
                if (!(signatureDataContainer is StepOverSignatureDataContainer))
                    return int.MaxValue;
                else
                {
                    s = (StepOverSignatureDataContainer)signatureDataContainer;
                    if (s == null)
                        return int.MaxValue;

                    // Raw StepOver packets are passed through ResolveTimerTimesBulks before timing
                    // and copied into a list, so that Find and FindLast can be used.
                    List<RawSignaturePacket> signaturePackets = new List<RawSignaturePacket>(SignatureDataProcessing.ResolveTimerTimesBulks(s.RawSignaturePackets, 2));
                    if (signaturePackets.Count <= 0)
                        return int.MaxValue;

                    RawSignaturePacket first = signaturePackets.Find(a => a.Pressure > 0);
                    RawSignaturePacket last = signaturePackets.FindLast(a => a.Pressure > 0);
                    if (first == null || last == null)
                        return int.MaxValue;

                    // Times are longs from GetTime(false). The difference is capped at
                    // int.MaxValue, which also keeps the sentinel value for oversized spans.
                    long duration = last.GetTime(false) - first.GetTime(false);
                    return (duration > int.MaxValue) ? int.MaxValue : Convert.ToInt32(duration);
                }
            }
        }
        
        /// <inheritdoc/>
        public int GetSignaturePacketsLength(int signatureIndex)
        {
            // Returns the same int.MaxValue sentinel for a missing or empty packet set and for
            // unknown entry types, so an empty capture never reports 0.
            this.ThrowIfInvalid(signatureIndex);

            int? signaturePacketsLength;
            if (this.capturedSignatures[signatureIndex].Key != null)
            {
                // The null-conditional access yields null rather than throwing when the packet
                // array is missing.
                signaturePacketsLength = this.capturedSignatures[signatureIndex].Key.SignaturePackets?.Length;
                if (!signaturePacketsLength.HasValue || signaturePacketsLength <= 0)
                    return int.MaxValue;
            }
            else
            {
                StepOverSignatureDataContainer stepOverSignature = this.capturedSignatures[signatureIndex].Value as StepOverSignatureDataContainer;
                if (stepOverSignature == null)
                    return int.MaxValue;

                // Counts raw StepOver packets as stored, before the timer resolution that the
                // duration calculation applies.
                signaturePacketsLength = stepOverSignature.RawSignaturePackets?.Count;
                if (!signaturePacketsLength.HasValue || signaturePacketsLength <= 0)
                    return int.MaxValue;
            }

            return signaturePacketsLength.Value;
        }

        /// <inheritdoc/>
        public bool IsSignatureComplexEnough(int signatureIndex, int level)
        {
            this.ThrowIfInvalid(signatureIndex);

            // Only entries with a plaintext Key can be checked. StepOver entries are stored with a
            // null Key and are rejected here.
            if (this.capturedSignatures[signatureIndex].Key == null)
                throw new NotSupportedException("Cannot be determined for StepOver signatures.");

            return this.capturedSignatures[signatureIndex].Key.IsComplex(level);
        }

        /// <inheritdoc/>
        public Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(int signatureIndex, Size area)
        {
            this.ThrowIfInvalid(signatureIndex);
            SignatureRealSize signatureRealSize = this.GetRealSizeInformationOfSignature(signatureIndex);
            // Each factor is the ratio between the area and the physical size along one axis. The
            // names are used as they stand.
            float heightFactor = (float) area.Width / signatureRealSize.PhysicalSize.Width;
            float widthFactor = (float) area.Height / signatureRealSize.PhysicalSize.Height;
            // Taking the smaller factor makes the scaled signature fit in both directions.
            // Example: physical 100x40 in a 300x300 area gives factors 3 and 7.5, so the factor is
            // 3.
            float factor = Math.Min(heightFactor, widthFactor);

            // Floor(x + 0.5) rounds half up. The scaled size from the example is 300x120.
            int horizontalOffset = (int) Math.Floor((signatureRealSize.PhysicalSize.Width * factor) + 0.5f);
            int verticalOffset = (int) Math.Floor((signatureRealSize.PhysicalSize.Height * factor) + 0.5f);
            // Centres the scaled signature, so the leftover space is split evenly. In the example
            // the location is (0, 90).
            int signatureLocationInAreaX = (int) Math.Floor(((area.Width - horizontalOffset) / 2f) + 0.5f);
            int signatureLocationInAreaY = (int) Math.Floor(((area.Height - verticalOffset) / 2f) + 0.5f);

            // Coordinates are relative to the area, and the result fits the area parameter of
            // RenderCapturedSignatureOnBackgroundImage.
            Rectangle destinationRectangle = new Rectangle(signatureLocationInAreaX, signatureLocationInAreaY, horizontalOffset, verticalOffset);
            return destinationRectangle;
        }

        /// <inheritdoc/>
        public int GetCapturedSignaturesCount()
        {
            return this.capturedSignatures.Count;
        }
        
        /// <inheritdoc/>
        public int AddSignature(ISignatureDataContainer biometricSignature)
        {
            // With no separate biometric container, the plaintext becomes the Key and its
            // encrypted copy the Value.
            return this.AddSignature(biometricSignature, null);
        }
        
        /// <inheritdoc />
        public int AddSignature(ISignatureDataContainer signatureForCalculations, ISignatureDataContainer biometricSignature)
        {
            if (signatureForCalculations == null)
                throw new ArgumentNullException(nameof(signatureForCalculations));

            // Binds the plaintext container for the else branch. Non-plaintext inputs are sorted
            // by type below.
            if (!(signatureForCalculations is SignatureDataContainer sigDataPlaintext))
            {
                if (signatureForCalculations is StepOverSignatureDataContainer)
                    this.capturedSignatures.Add(new KeyValuePair<SignatureDataContainer, ISignatureDataContainer>(null, signatureForCalculations));

                else if (signatureForCalculations is EncryptedFinalizationResult encryptedFinalizationResultRawSig)
                    this.capturedSignatures.Add(new KeyValuePair<SignatureDataContainer, ISignatureDataContainer>(encryptedFinalizationResultRawSig.Raw, encryptedFinalizationResultRawSig.SignoSdc));
                else
                    throw new ArgumentException("Invalid object type for first argument given in SignatureCache.AddSignature! Its type is " + signatureForCalculations.GetType().Name + ".");
            }
            else
            {
                // A null second argument falls back to the plaintext container itself.
                if (biometricSignature == null)
                    biometricSignature = sigDataPlaintext;

                if (biometricSignature is SignatureDataContainer sigDataToEncrypt)
                    this.capturedSignatures.Add(new KeyValuePair<SignatureDataContainer, ISignatureDataContainer>(sigDataPlaintext, sigDataToEncrypt.Encrypt()));
                else
                    this.capturedSignatures.Add(new KeyValuePair<SignatureDataContainer, ISignatureDataContainer>(sigDataPlaintext, biometricSignature));
            }

            // Entries are only appended, so the new index is the last position. For example, the
            // third successful add returns 2.
            return this.capturedSignatures.Count - 1;
        }
        
        #endregion

        #region Private functions for error checking

        /// <summary>
        /// Throws exceptions if the index is out of bounds.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If the given index is out of bounds
        /// or if there is no entry in the cache.
        /// </exception>
        /// <param name="index">
        /// The index to test.
        /// </param>
        private void ThrowIfInvalid(int index)
        {
            // An empty cache gets its own message and parameter name, before the range check.
            if (this.capturedSignatures.Count == 0)
                throw new ArgumentOutOfRangeException("index", index, "This operation is not permitted as there is no capture in the cache.");
            // The upper bound is exclusive, while the message shows the largest valid index. With
            // 3 entries, index 3 is rejected and the message says 2.
            if (index < 0 || index >= this.capturedSignatures.Count)
                throw new ArgumentOutOfRangeException("signatureIndex", index, string.Format("signatureIndex has to be greater or equal 0 and smaller or equal {0}.", this.capturedSignatures.Count - 1));
        }

        #endregion
    }
}

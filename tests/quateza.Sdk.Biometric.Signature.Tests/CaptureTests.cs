using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using quateza.Sdk.Biometric.Signature.Devices.MouseDevice;
using quateza.Sdk.Biometric.Signature.Devices.TestDevice;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using Xunit;

namespace quateza.Sdk.Biometric.Signature.Tests
{
    /// <summary>Capture through a DeviceControl (029-02…04, 029-16, 029-18, 029-19), under Xvfb.</summary>
    public class CaptureTests
    {
        [Fact]
        public void TestDeviceReplaysItsSignature()
        {
            var control = new TestDeviceControl(true);
            using (Pad.Show(control))
            {
                bool started = false;
                control.SignatureStarted += s => started = true;
                control.PerformStartSigningUsingTimeouts(null, null, 10000, 0, Pad.Binding);
                Assert.True(Pad.Pump(() => started));
                Pad.Pump(() => false, 300);
                control.FinishSigning();

                var sample = Pad.Sample();
                Assert.Equal(1, control.GetCapturedSignaturesCount());
                Assert.Equal(sample.SignaturePackets.Length, control.GetSignaturePacketsLength(0));
                var captured = ((EncryptedSignatureDataContainer)control.GetSignature(0)).Decrypt(Pad.Key());
                Assert.Equal(sample.SignaturePackets.Select(p => p.X), captured.SignaturePackets.Select(p => p.X));
                Assert.InRange(control.GetRealSizeInformationOfSignature(0).PhysicalSize.Width, 60, 80);
                Assert.True(control.GetSignatureDurationInMilliseconds(0) > 1000);
                Assert.True(control.IsSignatureComplexEnough(0, 1));

                // The control's own Render* add the unlicensed watermark; the cache it hands out renders the signature alone.
                var cache = control.GetCapturedSignatures();
                using (var only = cache.RenderCapturedSignatureOnly(0, new Size(400, 200), 3, PressureMode.None, RenderQuality.High, Color.Blue, Color.White))
                using (var drawn = cache.RenderCapturedSignatureAsDrawnOnTheTablet(0, new Size(400, 200), 3, PressureMode.None, RenderQuality.High, Color.Blue, Color.White))
                    Assert.True(only.Size == new Size(400, 200) && Pad.Ink(only) > 500 && Pad.Ink(drawn) > 500);
                // a palette background, as GIFs load, gives no Graphics of its own
                using (var palette = new Bitmap(400, 200, PixelFormat.Format8bppIndexed))
                using (var onPalette = cache.RenderCapturedSignatureOnBackgroundImage(0, palette, new Rectangle(0, 0, 400, 200), 3, PressureMode.None, RenderQuality.High, Color.Blue))
                    Assert.True(Pad.Ink(onPalette) > 500);

                var other = new TestDeviceControl(true);
                other.SetCapturedSignatures(cache);
                Assert.Equal(1, other.GetCapturedSignaturesCount());
                control.ClearCapturedSignatures();
                Assert.Equal(0, control.GetCapturedSignaturesCount());
                Assert.Throws<NotSupportedException>(() => control.PerformStartWaitingForConfirmation(null, null));
            }
        }

        [Fact]
        public void MouseDeviceCapturesPointerStrokesAndClicks()
        {
            var control = new MouseDeviceControl(true);
            using (Pad.Show(control))
            {
                var o = control.PointToScreen(Point.Empty);
                control.PerformStartSigningUsingTimeouts(null, null, 0, 0, Pad.Binding);
                // one xdotool for the whole stroke: a process per move can leave more than the pad's 100 ms gap on a busy machine
                Pad.Xdo($"mousemove {o.X + 50} {o.Y + 150} mousedown 1 " + string.Join(" ", Enumerable.Range(1, 20).Select(i =>
                    $"sleep 0.03 mousemove {o.X + 50 + i * 12} {o.Y + 150 + (int)(60 * Math.Sin(i / 3.0))}")) + " sleep 0.03 mouseup 1");
                control.FinishSigning();

                var packets = ((EncryptedSignatureDataContainer)control.GetSignature(0)).Decrypt(Pad.Key()).SignaturePackets;
                Assert.InRange(packets.Where(p => p.Pressure == 1).Max(p => p.X), 280, 300);

                ClickableArea clicked = null;
                var ok = new ClickableArea { Area = new Rectangle(300, 200, 80, 80), Name = "ok" };
                ok.AreaClicked += (s, a) => clicked = a;
                control.PerformStartWaitingForConfirmation(null, new[] { ok });
                Pad.Xdo($"mousemove {o.X + 330} {o.Y + 230}");   // hovering arms the area, pressing clicks it
                Pad.Xdo("mousedown 1");
                Pad.Xdo("mouseup 1");
                Assert.True(Pad.Pump(() => clicked == ok));
                Assert.Equal(States.Idle, control.State);
            }
        }

        [Fact]
        public void SigningEndsOnTimeoutAndOnCancel()
        {
            var control = new MouseDeviceControl(true);
            using (Pad.Show(control))
            {
                bool timedOut = false;
                control.NoUserInteractionTimeoutReached += s => timedOut = true;
                control.PerformStartSigningUsingTimeouts(null, null, 300, 0, Pad.Binding);
                Assert.True(Pad.Pump(() => timedOut));

                var o = control.PointToScreen(Point.Empty);
                control.PerformStartSigning(null, null, Pad.Binding);
                Pad.Xdo($"mousemove {o.X + 60} {o.Y + 60} mousedown 1");
                Pad.Xdo($"mousemove {o.X + 160} {o.Y + 90} mouseup 1");
                control.PerformCancel();
                Assert.Equal(States.Idle, control.State);
                Assert.Equal(0, control.GetCapturedSignaturesCount());
            }
        }
    }
}

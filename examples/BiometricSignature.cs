using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.TestDevice;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace Examples
{
    // quateza.Sdk.Biometric.Signature: `BiometricSignature [signature.png]` (under X, e.g. xvfb-run) captures
    // the signature the SDK's test device replays, through its DeviceControl on a form, and renders it to
    // the PNG (default signature.png). The captured container is encrypted for the biometric certificate.
    public static class BiometricSignature
    {
        public static int Run(string[] args)
        {
            string png = args.Length > 0 ? args[0] : "signature.png";
            // Unlicensed, the control paints a watermark whose hidden text can't be read here.
            Application.ThreadException += (s, e) => Console.WriteLine("paint: " + e.Exception.Message);
            var control = new TestDeviceControl(true) { Dock = DockStyle.Fill };
            using (var form = new Form { Text = "Test device", ClientSize = new Size(400, 200) })
            {
                form.Controls.Add(control);
                form.Show();
                bool started = false;
                control.SignatureStarted += s => started = true;
                control.PerformStartSigningUsingTimeouts(null, null, 10000, 0, HashBinding.FromData(new byte[] { 1, 2, 3 }, Digest.DigestAlgorithms.Sha256));
                for (int i = 0; i < 300 && !started; i++) { Application.DoEvents(); Thread.Sleep(10); }
                for (int i = 0; i < 30; i++) { Application.DoEvents(); Thread.Sleep(10); }
                control.FinishSigning();

                Console.WriteLine("packets: " + control.GetSignaturePacketsLength(0) + ", " + control.GetSignatureDurationInMilliseconds(0) + " ms");
                var size = control.GetRealSizeInformationOfSignature(0);
                Console.WriteLine("real size: " + size.PhysicalSize + " " + size.MetricUnit);
                Console.WriteLine("container: " + control.GetSignature(0).GetType().Name);
                using (var image = control.GetCapturedSignatures().RenderCapturedSignatureOnly(0, new Size(600, 300), 3, PressureMode.None, RenderQuality.High, Color.DarkBlue, Color.White))
                    image.Save(png, ImageFormat.Png);
                Console.WriteLine("rendered: " + png);
            }
            return 0;
        }
    }
}

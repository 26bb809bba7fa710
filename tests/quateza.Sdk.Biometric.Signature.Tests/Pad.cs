using System;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Crypto.Utilities.Digests;

namespace quateza.Sdk.Biometric.Signature.Tests
{
    /// <summary>
    /// What the capture tests share: the message loop, the pointer (xdotool), the test device's signature
    /// and the private key of the biometric encryption certificate made for this build.
    /// </summary>
    internal static class Pad
    {
        public static readonly IBinding Binding = HashBinding.FromData(new byte[] { 1, 2, 3 }, Digest.DigestAlgorithms.Sha256);

        static Pad()
        {
            // Unlicensed, the control paints the watermark, whose hidden text can't be read here
            // (ResourceStrings of quateza.Sdk.ImageProcessing has no resource); Mono would dispose the control.
            Application.ThreadException += (s, e) => { };
        }

        public static bool Pump(Func<bool> done, int ms = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
            return done();
        }

        public static void Xdo(string args)
        {
            var p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false });
            Pump(() => p.HasExited);
            Pump(() => false, 60);
        }

        public static Form Show(Control control)
        {
            var form = new Form { StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(0, 0), ClientSize = new System.Drawing.Size(400, 300) };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Pump(() => false, 300);
            return form;
        }

        /// <summary>Pixels that differ from the top left one.</summary>
        public static int Ink(System.Drawing.Bitmap bitmap)
        {
            int ink = 0;
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y) != bitmap.GetPixel(0, 0)) ink++;
            return ink;
        }

        public static SignatureDataContainer Sample() => SignatureDataContainer.FromXmlDocument(SdkResources.GetXml("_testSignature.xml"));

        public static X509Certificate2 Key() => new X509Certificate2(Convert.FromBase64String(Pfx), "", X509KeyStorageFlags.Exportable);

        // PKCS#12 (no password) of resources/BiometricDataEncryptionCertificate.cer in 029_quatezaSdkBiometricSignature
        private const string Pfx = "MIIJoQIBAzCCCWcGCSqGSIb3DQEHAaCCCVgEgglUMIIJUDCCBAcGCSqGSIb3DQEHBqCCA/gwggP0AgEAMIID7QYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQIGQl8YdtbTiECAggAgIIDwE85rzds9b0A6kZ5R0K0Es5YMyNKg4xvz/08ZsOQVm+ERVmQXPSlnT0Gi//MhydYSBu1MLBKtWqW2g6tPI9CeSQ2Kq6p6ujjGbdUJwSrszkVlzCg2cWTiKxqK9ygq9+3stbKf6fFPHq07ACOt9ExrYYV2FMzrGiKH3l4B71pPzRg9vqEF5TbaP9UiaYNpzN+TfaErjXrQSEUuts0/FMdoYYDteItB73tZwXxnLeZy8+hhoLNZmnhzETNkT/xFDF2LMESpjRIz6ACgxfXeNQbp1LxEo0AbuKdotPn9lKJYgxTiIYH83TUHMzWaofK1Zzh8Bh6o695tgQKr7GTIaB0pgWb7vuzq182mz23xw8C2aaLkQy3OVzeYwEDlPpvJKsWh3uuUjTmQ3fS3NNt4ey7Uuuhvq9NqAynUJw6F4Da0uVnj/UObDVKQULTxg7YVT8dyQupjDxrTQ21B4esEGyI9KaoT9Mka586ZGeaHC9kAGWmIcLJCG8djCuD4VrfPUTttiPoT4ekxl2tuaqhtyllenak8HHFW1owamNcbNGQMDt3N9s9gKwMUENVNHy7vaf2tSXMYBlSi+sfAReC7At/c1pcbvuGmN5F1XhppNh/lk2NZQedt5mFlOp66KZgcY93PcMrNqiT1+EAkwG9KUCgYl6cCwAcYUTLzMHlSRUtrivYZ1vE58NAWuW1yPgQIKaHHy4GQbbO7TGDQUBP2wFLhMqq8Is5vTj927koFOz4mmX69IAignJxONJsE5BDYeUOXs3udGly/7+/7w1oD1MtyBqAB0eqRIigeZ+OD94zQ71j/h+VDmyljF37vGpI/YBOeThsr+P7z1tWF48ZM5wUqrVG387r9mODbT7nMg4oiAkq3QtXL0RC8grIVFQJ5d4ncSCqph5NOT4RqhRzjOQJ3s2++buFagTf6UPk0jmKVSvlVs6mslj/CDid668W8bYc+k/pT5RESPLHn47TGySP4aWbb3MyZ6IJZVnjyCyAWV7BLTGaYGnh91w1fU+aSGNyPk4fMKQAmbBX3LbKe7XwwAmp5MGwxS6pyqEL80UkUdjFRW4fM+k53hnp/23kqjhRBVIvhUNzKSIeA8OTMl6Vs794p0sDFVNL/UYIbQjcWXUTYFp1FIbVtrXNK54IVpAQIqvLUY/7pNH8LXFLjtyADfOCAUsoGxJ+gOysNp2o/SHJjxhKySFLPVG7yxmKKYJPgkUVif6bSPfh/tKfinhtJOrh1tZhIVNMqHA8S8+mpGanESO0u23coOXao2j3fA6JnTCCBUEGCSqGSIb3DQEHAaCCBTIEggUuMIIFKjCCBSYGCyqGSIb3DQEMCgECoIIE7jCCBOowHAYKKoZIhvcNAQwBAzAOBAjMecVr799u6AICCAAEggTIBtUzDLNmQuiGBOnxu/e9ST+nHLfvrzeMtNiohj5gT/IybUkuMvpWgEm3VBpmpZbpMezH0tmEqr/j+hQU4mWwZX0SllskXwqEseH+OZKjXpbrkYRHObY+8vFPvQNQQOtzdGh4YVRM//yLr4PUrOBFregmUS/fyBdyblU91KSfTRqiNXqa2+tooiNUIxv3TaVQYBvGy303x7Dpd8h0o7GKMk+EX/N9Ell/HNmFyZbtU66ypydzCmWKqWt3WLDrYpqK7WaK+W0Nv/0KtQruoICgrIajtuaoipwjZf/Zu6mP3m80Xcr7QReBpTkjNWOzkLn8dw05gB2ISJMyy3rhGuvhgoxrcqmbAISAj9tmptXJ0lrA18fe8Mcb7aIXlnawVk169+PsR6F659iCdC4VDApzD39FvMTDu6dDI+Ksuk8QakiA+PdLkoRVcD0yeajvAvqwxyBdj25i1eC2Iqon/W4Nno10iw1+xFGiQb8Z+owsTNUZ3dtbwq7kJPYhxupZHDz5d+PoYQ7gt8hjjmb0eHkl39TUyQ+cd7R+CszCXcfPhWZ5QW0rVM5rDwkWtz7QY+kNjucuz840nvv8zkkv9YRzGP5icFw+lVXfkq2ORsIvzq3fGkFGQwSX6ow+AELGO0Dlj+sLIuVFLq+bpixcd2UtlrJqi4p09x2eZyKk1zvqONqKDOuE1NP6wj1VAu1BqOMDSdna2SJRuxuxoGCgAaO5yKBLEuArEJDCaKziXO2TVzCDcj16GlCRG1LsmOoB92lnyVWYCu0DphDhZxy0IdVcNGyK2y6WyFIHksBYdVCQ3WDpR03votdN80cRUtBHJvLgvIPOoNuxpcvE7hlVftbqSEDcVZKT4rO82YL9Fg9jmDycbjx9l9KoNEJ2V94ZNt3j7nHXLhB9jZOQNZdBfP/95arduYHItHnEABO3835CTuMuUa/gmjmlw25AlCgJrxw7obUTFFuP0LUQZ8WL4LLjM0cSti/byEAaBa8BXOlCeSXsnAlWYhY76ZCDdrMiKcYwp+QlEubfsLTYdjJoriOzul6wjrtbNOI1JAz5FhTWlODfH+VvIYXeHuUlR8VsaJjPwQ7lX47iUHRnG/49S0ehtQCSuT1ypRuBv/rgZRGG5k14AwIyGlKuH2dpF07I1bpUoWQSagnZYQ/hdnQQXoZhJz+Y1+Jkw9J6/00mJUP4A6HWoe4U97NQXod2rmJ/SyZcc5ik1l6OKqfbi36ZGoz0WY/wAZ4mWJdA3hnxTJc7yyP0MoZUffoZVZvi6Rtmx35RyVWJjPyx9c0C3K3bRW81a1rn05y3MvPrZo1gSB0qzDYeYtET1PGcK+fbuJuxCZfKhPHfndi54+XEsXK2YbJLHlC0cz4JsZCaACSYs+ZOVaHdurC+FAC7UW8oSSRF8hvLi7/cl3qGIbfEo4aO7kq/lQWaeTkEntIiuvNn9rTUyCc36pu42go7xuSsK9u8tkt7YhqcdQ/rNoaP8Kka2WUL2lMQt68WUjI7OiAXKHMPkIfMRJj7gniUW8WwngrNaN9/yHyRxhkKsD8RkWgY0qYF4L8FIynR3rUATguhEwqvtTa4q8K3IV+HCm5OjzUrYjtlX8usEv0YQWbGaf/L9L3Ntg+Mnb3o8kaoMSUwIwYJKoZIhvcNAQkVMRYEFPF8RKkQy4SujqidE7qD9t2jvjGfMDEwITAJBgUrDgMCGgUABBQI10aBTe3RXBr5BO24NE92QUuXTgQIu03c9jwEx2ICAggA";
    }
}

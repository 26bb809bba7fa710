using System;
using System.Threading;
using KioskApp;
using quateza.Sdk.Kiosk;

namespace Examples
{
    // quateza.Sdk.Kiosk: `Kiosk [workstep id]` starts the kiosk stand-in (stubs/KioskApp) in this process,
    // connects KioskSdk, switches to SDK mode, captures a signature on the custom sign screen, opens the
    // workstep, steps through its signature fields and finishes it; kiosk events are printed as they come.
    public static class Kiosk
    {
        public static int Run(string[] args)
        {
            using (new KioskAppServer().Start())
            {
                var sdk = new KioskSdk();
                sdk.Event += (sender, kioskEvent, p1, p2) => Console.WriteLine("event " + kioskEvent + " " + p1 + " " + p2);
                sdk.Connect();
                Console.WriteLine("protocol level " + sdk.GetProtocolLevel() + ", device " + sdk.GetMetaData().DeviceName);
                sdk.SetMode(KioskProtocol.Mode.Sdk);
                sdk.CustomSignScreenShow("<screen/>", null, null, null);
                Console.WriteLine("signature: " + sdk.CustomSignScreenGetSignatureDuration() + " ms, "
                    + sdk.CustomSignScreenGetSignatureRealSize().WidthInMm + " mm wide");
                sdk.WorkstepOpen(args.Length > 0 ? args[0] : "ws-1", KioskProtocol.OpenWorkstepMode.Sign, new KioskPage { PageNumber = 1 },
                    800, 2.0, null, false, null, "Contract", false);
                Console.WriteLine("screen " + sdk.GetUiState().Screen.Name);
                sdk.DocumentStartStepping();
                sdk.DocumentFinish();
                Thread.Sleep(200);
                sdk.DocumentRelease();
                sdk.Disconnect();
            }
            return 0;
        }
    }
}

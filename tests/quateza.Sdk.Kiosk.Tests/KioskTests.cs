using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using KioskApp;
using quateza.Sdk.Kiosk;
using quateza.Sdk.Kiosk.NamedPipe;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Channel;
using quateza.Sdk.Kiosk.Stp.Content;
using Xunit;

namespace quateza.Sdk.Kiosk.Tests
{
    // Every test drives the kiosk stand-in (stubs/KioskApp) through KioskSdk over the kiosk pipe.
    public class KioskTests : IDisposable
    {
        private KioskAppServer _kiosk = new KioskAppServer().Start();
        private readonly KioskSdk _sdk = new KioskSdk();
        private readonly List<string> _events = new List<string>();

        public KioskTests()
        {
            _sdk.Event += (sender, kioskEvent, p1, p2) => { lock (_events) _events.Add(kioskEvent + ":" + p1); };
            _sdk.Connect();
        }

        public void Dispose()
        {
            _sdk.Disconnect();
            _kiosk.Dispose();
        }

        private void WaitForEvent(string kioskEvent)
        {
            for (int i = 0; i < 200 && !_events.Contains(kioskEvent); i++)
                Thread.Sleep(25);
            Assert.Contains(kioskEvent, _events);
        }

        private static KioskProtocol.ErrorCode Refused(Action command)
        {
            return Assert.Throws<KioskException>(command).ErrorCode;
        }

        [Fact] // 038-01
        public void ConnectGivesASessionAndAMissingPipeIsReported()
        {
            Assert.True(_sdk.Connected);
            Assert.Equal(1, _sdk.GetProtocolLevel());
            Assert.Throws<NamedPipeMissingException>(() => new NamedPipeClient("no-kiosk-here", 25).Connect());
            _sdk.Disconnect();
            Assert.False(_sdk.Connected);
        }

        [Fact] // 038-02
        public void ScreensNeedTheSdkModeWhichSetModeGives()
        {
            Assert.Equal(KioskProtocol.ErrorCode.WrongMode, Refused(() => _sdk.ShowAdvertisementScreen("Promo")));
            _sdk.SetMode(KioskProtocol.Mode.Sdk);
            _sdk.ShowAdvertisementScreen("Promo");
            _sdk.ShowBusyDialog();
            var ui = _sdk.GetUiState();
            Assert.Equal("Promo", ui.Screen.Name);
            Assert.Equal("Busy", ui.Dialog.Name);
            _sdk.ShowDefaultAdvertisementScreen();
            Assert.Equal("Advertisement", _sdk.GetUiState().Screen.Name);
            Assert.Null(_sdk.GetUiState().Dialog);
        }

        [Fact] // 038-03
        public void StatusGivesModeMetadataAndForwardedPin()
        {
            _sdk.SetMode(KioskProtocol.Mode.Sdk);
            Assert.Equal(KioskProtocol.Mode.Sdk, _sdk.GetState().Mode);
            Assert.True(_sdk.IsDeviceConnected());
            Assert.Equal("Kiosk stand-in test pad", _sdk.GetMetaData().DeviceName);
            Assert.Empty(_sdk.GetForwardedInputs());
            _sdk.ShowPinPadDialog();
            Assert.Equal("1234", _sdk.GetForwardedInputs().Single().Value);
            _kiosk.DeviceConnected = false;
            Assert.Null(_sdk.GetMetaData());
        }

        [Fact] // 038-04
        public void CustomSignScreenCapturesTheTestInput()
        {
            _sdk.SetMode(KioskProtocol.Mode.Sdk);
            Assert.Equal(KioskProtocol.ErrorCode.NoSignature, Refused(() => _sdk.CustomSignScreenGetSignature()));
            _sdk.CustomSignScreenShow("<screen/>", new KioskTimeoutDescriptor { TimeoutInSeconds = 30 }, null, null);
            WaitForEvent("SignatureFinished:CustomSign");
            Assert.Equal(20, _sdk.CustomSignScreenGetSignature().SelectNodes("/Signature/Point").Count);
            Assert.Equal(475, _sdk.CustomSignScreenGetSignatureDuration());
            var size = _sdk.CustomSignScreenGetSignatureRealSize();
            Assert.Equal(new[] { 76.0, 16.0 }, new[] { size.WidthInMm, size.HeightInMm });
            using (var bitmap = _sdk.CustomSignScreenRenderSignature(200, 80, true, "#0000FF", "#FFFFFF", 2))
                Assert.Equal(new[] { 200, 80 }, new[] { bitmap.Width, bitmap.Height });
        }

        [Fact] // 038-05
        public void WorkstepIsSteppedThroughUndoneAndFinished()
        {
            _sdk.SetMode(KioskProtocol.Mode.Sdk);
            Assert.Equal(KioskProtocol.ErrorCode.NoDocument, Refused(() => _sdk.DocumentFinish()));
            _sdk.WorkstepOpen("ws-1", KioskProtocol.OpenWorkstepMode.Sign, new KioskPage { PageNumber = 1 }, 800, 2.0, null, false, null, "Contract", false);
            _sdk.DocumentSignField("Signature1");
            WaitForEvent("TaskCompleted:Signature1");
            Assert.Equal(KioskProtocol.ErrorCode.General, Refused(() => _sdk.DocumentFinish()));
            _sdk.DocumentUndo();
            Assert.Equal("Signature1=Open,Signature2=Open", Encoding.UTF8.GetString(_sdk.DocumentSave(0)));
            _sdk.DocumentStartStepping();
            _sdk.DocumentFinish();
            WaitForEvent("DocumentFinished:ws-1");
            _sdk.DocumentRelease();
            Assert.Equal("Advertisement", _sdk.GetUiState().Screen.Name);
        }

        [Fact] // 038-06
        public void PdfFieldsAndSigStringsAreFoundAndFieldsAdded()
        {
            _sdk.SetMode(KioskProtocol.Mode.Sdk);
            var pdf = Encoding.ASCII.GetBytes("%PDF-1.4\n1 0 obj << /FT /Sig /T (Sig A) >> endobj\n2 0 obj << >> stream\nBT (#sign#) Tj ET\nendstream endobj\n%%EOF");
            _sdk.PdfLoad(pdf, 800, 2.0, false, "a.pdf");
            Assert.Equal("Sig A", _sdk.PdfParseSigFields().Single().Name);
            Assert.Equal("#sign#", _sdk.PdfParseSigStrings(new List<KioskParsePattern> { new KioskParsePattern { Pattern = "#sign#" }, new KioskParsePattern { Pattern = "#no#" } }, false).Single().Pattern);
            var added = new List<KioskSignatureField> { new KioskSignatureField { LocationInPointsFromLowerLeft = new KioskPoint(), SizeInPoints = new KioskSize() } };
            _sdk.PdfAddSignatureFields(added);
            Assert.True(added[0].IsExistingField);
            Assert.Equal("Signature2", added[0].Name);
            Assert.Empty(_sdk.PdfParseFormFields());
            _sdk.PdfOpen(1, null, null, true, true, true, null, null, "a");
            Assert.Equal(pdf, _sdk.DocumentSave(0));
        }

        [Fact] // 038-07
        public void CustomFormAndDocViewScreens()
        {
            _sdk.SetMode(KioskProtocol.Mode.Sdk);
            _sdk.CustomFormScreenShow("<form><check id=\"a\" checked=\"true\"/><check id=\"b\"/></form>");
            Assert.Equal(new Dictionary<string, bool> { { "a", true }, { "b", false } }, _sdk.CustomFormScreenGetData());
            _sdk.CustomDocViewScreenPlacePage("p1", new byte[] { 1 });
            _sdk.CustomDocViewScreenShow("<screen/>", "p1", 800, null, null);
            Assert.Equal("DocView:p1", _sdk.GetUiState().Screen.Name);
            _sdk.CustomDocViewScreenClearCache();
            Assert.Equal(KioskProtocol.ErrorCode.General, Refused(() => _sdk.CustomDocViewScreenShow("<screen/>", "p1", 800, null, null)));
        }

        [Fact] // 038-08
        public void LicenceAndResourceCachesGoOutsideTheSdkModeButOverridesNeedIt()
        {
            _sdk.SetLicense(new byte[] { 1, 2 });
            _sdk.SetCustomResourcesXml(Encoding.UTF8.GetBytes("<resources/>"));
            _sdk.ClearOverrideResourceCache();
            Assert.Equal(KioskProtocol.ErrorCode.WrongMode, Refused(() => _sdk.OverrideResource("logo.png", new byte[] { 1 })));
        }

        [Fact] // 038-09
        public void InjectedInputBecomesTheSignatureAndAgreementsReturnToTheDocument()
        {
            _sdk.SetMode(KioskProtocol.Mode.Sdk);
            _sdk.TestDeviceInjectInput(new List<int[]> { new[] { 0, 0, 100, 10 }, new[] { 50, 20, 0, 110 } });
            Assert.Equal(100, _sdk.CustomSignScreenGetSignatureDuration());
            _sdk.AcceptAgreements();
            _sdk.DeclineAgreements("no");
            Assert.Equal("Document", _sdk.GetUiState().Screen.Name);
        }

        [Fact] // 038-10
        public void StpMessageIsSplitIntoPacketsAndJoinedAgain()
        {
            var content = new List<DataType> { new SignedInt32DataType(-7), new Utf8StringDataType("ä"), new BoolDataType(true),
                new SignedFloat64DataType(1.5), new SignedInt8DataType(-2), new ByteArrayDataType(new byte[40000]), new VoidDataType() };
            var packets = new ChannelPacketList(4096);
            packets.AddMessage(new Message(content, Message.MessageMethod));
            Assert.Equal(10, packets.Count);
            packets.Reverse();
            var joined = new Message(packets.FindFirstCompleteSequence().GetData(), 0, Message.MessageMethod);
            Assert.Equal(new object[] { -7, "ä", true, 1.5, (sbyte)-2 }, joined.Content.Take(5).Select(d => d.GetValue()));
            Assert.Equal(40000, ((byte[])joined.Content[5].GetValue()).Length);
            var tasks = new KioskTaskList { Tasks = { new KioskSignatureField { Name = "r", LocationInPointsFromLowerLeft = new KioskPoint(), SizeInPoints = new KioskSize() }, new KioskFormFillTask { Name = "f" } } };
            Assert.Equal(new[] { "r", "f" }, SerializableKioskObject.Clone(tasks).Tasks.Select(t => t.Name));
        }

        [Fact] // 038-01
        public void AKioskRestartIsFollowedByAReconnect()
        {
            var reconnected = new ManualResetEvent(false);
            _sdk.Reconnect += sender => reconnected.Set();
            _kiosk.Dispose();
            _kiosk = new KioskAppServer().Start();
            Assert.True(reconnected.WaitOne(15000));
            Assert.Equal(KioskProtocol.Mode.Standalone, _sdk.GetState().Mode);
        }
    }
}

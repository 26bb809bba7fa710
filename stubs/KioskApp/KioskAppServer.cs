// Stand-in for the kiosk application that quateza.Sdk.Kiosk (038) drives and that cannot be had here.
// Written from the SDK's side (KioskSdk, NamedPipeClient, KioskProtocol): it opens the pipe
// KioskProtocol.PipeName with the SDK's own WindowsNamedPipeHandle, takes one client at a time and
// answers every command KioskSdk sends. There is no screen and no pad: the screens shown are only
// remembered (GetUiState gives their names), and a signature is taken from the stand-in's own test
// input (TestInput, replaced by TestDeviceInjectInput). Signing a field, stepping through a document,
// finishing or rejecting it queue kiosk events, which the SDK fetches.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using quateza.Sdk.Kiosk;
using quateza.Sdk.Kiosk.NamedPipe;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Serialization.SdkCommandParameters;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace KioskApp
{
    public sealed class KioskAppServer : IDisposable
    {
        /// <summary>Pad area in the units of the test input (0.1 mm).</summary>
        private const int PadWidth = 1000, PadHeight = 400;

        private readonly string _pipeName;
        private readonly Queue<EventResult> _events = new Queue<EventResult>();
        private readonly List<KioskInputData> _inputs = new List<KioskInputData>();
        private readonly Dictionary<string, byte[]> _resources = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, byte[]> _docViewPages = new Dictionary<string, byte[]>();
        private readonly Stack<KioskTask> _undo = new Stack<KioskTask>();
        private Thread _thread;
        private volatile bool _stopping;
        private KioskProtocol.Mode _mode = KioskProtocol.Mode.Standalone;
        private string _screen = "Advertisement";
        private string _dialog;
        private List<int[]> _signature;
        private Dictionary<string, bool> _form = new Dictionary<string, bool>();
        private Document _document;

        /// <summary>Pen input of each signature: x, y (0.1 mm from the upper left), pressure, time in ms.</summary>
        public List<int[]> TestInput = Enumerable.Range(0, 20)
            .Select(i => new[] { 100 + i * 40, 200 + (i % 2 == 0 ? -80 : 80), i == 19 ? 0 : 500, i * 25 }).ToList();

        public string TestPin = "1234";
        public bool DeviceConnected = true;

        private sealed class Document
        {
            public string Name;
            public byte[] Pdf;
            public List<KioskTask> Tasks = new List<KioskTask>();
            public int Page = 1;
            public int Attachments;
        }

        private sealed class Refusal : Exception
        {
            public readonly KioskProtocol.ErrorCode Code;

            public Refusal(KioskProtocol.ErrorCode code, string message) : base(message)
            {
                Code = code;
            }
        }

        public KioskAppServer(string pipeName = KioskProtocol.PipeName)
        {
            _pipeName = pipeName;
        }

        /// <summary>
        /// Returns once the pipe is open.
        /// </summary>
        public KioskAppServer Start()
        {
            var pipe = WindowsNamedPipeHandle.Create(_pipeName, NamedPipeClient.PacketSize);
            _thread = new Thread(() => Serve(pipe)) { IsBackground = true, Name = "Kiosk stand-in" };
            _thread.Start();
            return this;
        }

        /// <summary>
        /// Ends serving after the current message; a server still waiting for a client is woken by
        /// connections of its own.
        /// </summary>
        public void Dispose()
        {
            _stopping = true;
            for (int i = 0; i < 50 && !_thread.Join(100); i++)
            {
                try
                {
                    WindowsNamedPipeHandle.ConnectToPipe(_pipeName, NamedPipeClient.PacketSize).Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private void Serve(WindowsNamedPipeHandle pipe)
        {
            while (true)
            {
                try
                {
                    pipe.WaitForClientConnection();
                    while (!_stopping)
                    {
                        NamedPipeClient.Send(pipe, Answer(NamedPipeClient.Receive(pipe)));
                    }
                }
                catch (Exception ex) when (ex is NamedPipeNoDataException || ex is IOException)
                {
                    // the client left; wait for the next one
                }
                finally
                {
                    pipe.Close();
                }
                if (_stopping)
                {
                    return;
                }
                pipe = WindowsNamedPipeHandle.Create(_pipeName, NamedPipeClient.PacketSize);
            }
        }

        private Message Answer(Message request)
        {
            lock (this)
            {
                if (request.GetTypeId() == Message.MessageEvent)
                {
                    return new Message(_events.Count == 0 ? new List<DataType>() : _events.Dequeue().Serialize(), Message.MessageEvent);
                }
                var command = (KioskProtocol.Command)(int)request.Content[0].GetValue();
                var result = new List<DataType>();
                try
                {
                    if ((bool)request.Content[1].GetValue() && _mode != KioskProtocol.Mode.Sdk)
                    {
                        throw new Refusal(KioskProtocol.ErrorCode.WrongMode, command + " needs the SDK mode");
                    }
                    Run(command, request.Content, result);
                    return new Message(result, Message.MessageMethodResult);
                }
                catch (Refusal refusal)
                {
                    return new Message(new ErrorResult { Code = refusal.Code, Message = refusal.Message }.Serialize(), Message.MessageException);
                }
            }
        }

        private static T Read<T>(List<DataType> content) where T : SerializableKioskObject, new()
        {
            return SerializableKioskObject.Deserialize<T>(content, 2).Result;
        }

        private void Raise(KioskProtocol.Event kioskEvent, string parameter1, string parameter2 = null)
        {
            _events.Enqueue(new EventResult { Event = kioskEvent, Parameter1 = parameter1, Parameter2 = parameter2 });
        }

        private void Run(KioskProtocol.Command command, List<DataType> content, List<DataType> result)
        {
            switch (command)
            {
                case KioskProtocol.Command.GetStpVersion:
                    result.Add(new SignedInt32DataType(1));
                    break;
                case KioskProtocol.Command.IsDeviceConnected:
                    result.Add(new BoolDataType(DeviceConnected));
                    break;
                case KioskProtocol.Command.GetMetadata:
                    new KioskMetaData { DeviceName = "Kiosk stand-in test pad", Version = GetType().Assembly.GetName().Version.ToString() }.SerializeTo(result);
                    break;
                case KioskProtocol.Command.GetState:
                    new KioskState { Mode = _mode }.SerializeTo(result);
                    break;
                case KioskProtocol.Command.GetUiState:
                    new KioskUiState { Screen = Element(_screen), Dialog = _dialog == null ? null : Element(_dialog) }.SerializeTo(result);
                    break;
                case KioskProtocol.Command.SetMode:
                    _mode = (KioskProtocol.Mode)Read<IntParameter>(content).Value;
                    Show("Advertisement");
                    break;
                case KioskProtocol.Command.SetLicense:
                case KioskProtocol.Command.SetCustomResourcesXml:
                    _resources[command.ToString()] = Read<ByteArrayParameter>(content).Value;
                    break;
                case KioskProtocol.Command.SetShowAssistant:
                case KioskProtocol.Command.SetShowReverseMonitor:
                    break;
                case KioskProtocol.Command.ShowAdvertisement:
                    var advertisement = Read<StringParameter>(content).Value;
                    Show(string.IsNullOrEmpty(advertisement) ? "Advertisement" : advertisement);
                    break;
                case KioskProtocol.Command.ShowBusyDialog:
                    _dialog = "Busy";
                    break;
                case KioskProtocol.Command.ShowCustomPinPadDialog:
                    _dialog = "PinPad";
                    _inputs.Add(new KioskInputData { Id = "PinPad", Value = TestPin });
                    break;
                case KioskProtocol.Command.OpenCustomDlgScreen:
                    _dialog = "CustomDialog";
                    break;
                case KioskProtocol.Command.OpenCustomSignScreen:
                    Show("CustomSign");
                    Capture(TestInput);
                    break;
                case KioskProtocol.Command.EnrollProfile:
                    Show("Enroll:" + Read<EnrollParameter>(content).ProfileId);
                    Capture(TestInput);
                    break;
                case KioskProtocol.Command.TestDeviceInjectInput:
                    Capture(Read<TestDeviceInjectInputParameter>(content).Inputs);
                    break;
                case KioskProtocol.Command.GetCustomScreenSignature:
                    result.Add(new Utf8StringDataType(new XElement("Signature", Signature().Select(p =>
                        new XElement("Point", new XAttribute("x", p[0]), new XAttribute("y", p[1]), new XAttribute("p", p[2]), new XAttribute("t", p[3]))))
                        .ToString()));
                    break;
                case KioskProtocol.Command.GetCustomScreenSignatureLimits:
                    new KioskSignatureRealSize
                    {
                        WidthInMm = (Signature().Max(p => p[0]) - Signature().Min(p => p[0])) / 10.0,
                        HeightInMm = (Signature().Max(p => p[1]) - Signature().Min(p => p[1])) / 10.0
                    }.SerializeTo(result);
                    break;
                case KioskProtocol.Command.GetCustomScreenSignatureDuration:
                    result.Add(new SignedInt32DataType(Signature().Last()[3] - Signature().First()[3]));
                    break;
                case KioskProtocol.Command.RenderSignature:
                    result.Add(new ByteArrayDataType(Render(Read<CustomSignScreenRenderParameter>(content))));
                    break;
                case KioskProtocol.Command.GetForwardedInputs:
                    SerializableKioskObject.SerializeCollectionTo(result, _inputs);
                    _inputs.Clear();
                    break;
                case KioskProtocol.Command.WorkstepOpen:
                    var workstep = Read<WorkstepOpenParameter>(content);
                    Open(new Document { Name = workstep.WorkstepId, Page = workstep.StartPage.PageNumber }, "Signature1", "Signature2");
                    Show("Document");
                    break;
                case KioskProtocol.Command.PdfLoad:
                    var load = Read<PdfLoadParameter>(content);
                    Open(new Document { Name = load.PdfName, Pdf = load.Pdf }, SignatureFieldNames(load.Pdf).ToArray());
                    break;
                case KioskProtocol.Command.PdfOpen:
                    var open = Read<PdfOpenParameter>(content);
                    Loaded().Tasks.AddRange(open.Tasks.Tasks);
                    Loaded().Page = open.StartPage;
                    Show("Document");
                    break;
                case KioskProtocol.Command.PdfParseSigFields:
                    SerializableKioskObject.SerializeCollectionTo(result, Loaded().Tasks.OfType<KioskSignatureField>().ToList());
                    break;
                case KioskProtocol.Command.PdfParseFormFields:
                    SerializableKioskObject.SerializeCollectionTo(result, Loaded().Tasks.OfType<KioskFormFillTask>().ToList());
                    break;
                case KioskProtocol.Command.PdfParseSigString:
                    var text = Encoding.GetEncoding("iso-8859-1").GetString(Loaded().Pdf ?? new byte[0]);
                    var found = Read<PdfParseSigStringParameter>(content).Patterns
                        .Where(p => text.Contains(p.Pattern)).Select(p => new KioskParseResult { Pattern = p.Pattern, Page = 1 }).ToList();
                    SerializableKioskObject.SerializeCollectionTo(result, found);
                    break;
                case KioskProtocol.Command.PdfAddSignatureFields:
                    var fields = Read<PdfAddFieldParameter>(content).Fields;
                    result.Add(new SignedInt32DataType(fields.Count));
                    foreach (var field in fields)
                    {
                        field.Name = string.IsNullOrEmpty(field.Name) ? "Signature" + (Loaded().Tasks.Count + 1) : field.Name;
                        Loaded().Tasks.Add(field);
                        result.Add(new Utf8StringDataType(field.Name));
                    }
                    break;
                case KioskProtocol.Command.DocumentShowPage:
                    Loaded().Page = Read<KioskPage>(content).PageNumber;
                    break;
                case KioskProtocol.Command.DocumentSignField:
                    var name = Read<StartSignatureParameter>(content).SignatureFieldName;
                    var task = Loaded().Tasks.FirstOrDefault(t => t.Name == name);
                    if (task == null)
                    {
                        throw new Refusal(KioskProtocol.ErrorCode.General, "No field " + name);
                    }
                    Complete(task);
                    break;
                case KioskProtocol.Command.DocumentStartStepping:
                    foreach (var open1 in Loaded().Tasks.Where(t => t.TaskState == KioskTask.TaskStateEnum.Open).ToList())
                    {
                        Complete(open1);
                    }
                    break;
                case KioskProtocol.Command.DocumentUndo:
                    if (_undo.Count > 0)
                    {
                        _undo.Pop().TaskState = KioskTask.TaskStateEnum.Open;
                    }
                    break;
                case KioskProtocol.Command.DocumentFinish:
                    var missing = Loaded().Tasks.FirstOrDefault(t => t.IsRequired && t.TaskState == KioskTask.TaskStateEnum.Open);
                    if (missing != null)
                    {
                        throw new Refusal(KioskProtocol.ErrorCode.General, "Task " + missing.Name + " is not done");
                    }
                    Raise(KioskProtocol.Event.DocumentFinished, Loaded().Name);
                    break;
                case KioskProtocol.Command.DocumentReject:
                    Raise(KioskProtocol.Event.DocumentRejected, Loaded().Name, Read<StringParameter>(content).Value);
                    break;
                case KioskProtocol.Command.DocumentSave:
                    Loaded();
                    result.Add(new ByteArrayDataType(_document.Pdf ?? Encoding.UTF8.GetBytes(string.Join(",",
                        _document.Tasks.Select(t => t.Name + "=" + t.TaskState)))));
                    break;
                case KioskProtocol.Command.DocumentAddAttachment:
                    Loaded().Attachments++;
                    break;
                case KioskProtocol.Command.DocumentRelease:
                    _document = null;
                    Show("Advertisement");
                    break;
                case KioskProtocol.Command.OpenCustomFormScreen:
                    _form = XElement.Parse(Read<StringParameter>(content).Value).DescendantsAndSelf().Where(e => e.Attribute("id") != null)
                        .ToDictionary(e => (string)e.Attribute("id"), e => (string)e.Attribute("checked") == "true");
                    Show("CustomForm");
                    break;
                case KioskProtocol.Command.GetCustomFormScreenState:
                    result.Add(new SignedInt32DataType(_form.Count));
                    foreach (var entry in _form)
                    {
                        result.Add(new Utf8StringDataType(entry.Key));
                        result.Add(new BoolDataType(entry.Value));
                    }
                    break;
                case KioskProtocol.Command.HostOverrideResource:
                case KioskProtocol.Command.DocViewScreenPlacePage:
                    var resource = Read<OverrideResourceParameter>(content);
                    (command == KioskProtocol.Command.HostOverrideResource ? _resources : _docViewPages)[resource.Name] = resource.Data;
                    break;
                case KioskProtocol.Command.HostClearOverrideResourceCache:
                    _resources.Clear();
                    break;
                case KioskProtocol.Command.DocViewScreenClearCache:
                    _docViewPages.Clear();
                    break;
                case KioskProtocol.Command.DocViewScreenShow:
                    var page = Read<CustomDocViewShowParameter>(content).PageName;
                    if (!_docViewPages.ContainsKey(page))
                    {
                        throw new Refusal(KioskProtocol.ErrorCode.General, "No page " + page);
                    }
                    Show("DocView:" + page);
                    break;
                case KioskProtocol.Command.AgreementsAccept:
                case KioskProtocol.Command.AgreementsReject:
                    Show("Document");
                    break;
                default:
                    throw new Refusal(KioskProtocol.ErrorCode.UnknownCommand, "Unknown command " + command);
            }
        }

        private void Show(string screen)
        {
            _screen = screen;
            _dialog = null;
        }

        private static KioskUiElementState Element(string name)
        {
            return new KioskUiElementState
            {
                Id = name,
                Name = name,
                AbsoluteLocationInPixelsFromUpperLeft = new KioskPoint(),
                AbsoluteSizeInPixels = new KioskSize { Width = 800, Height = 480 }
            };
        }

        private void Open(Document document, params string[] signatureFields)
        {
            _document = document;
            _undo.Clear();
            foreach (var field in signatureFields)
            {
                document.Tasks.Add(new KioskSignatureField
                {
                    Name = field,
                    IsRequired = true,
                    IsExistingField = true,
                    LocationInPointsFromLowerLeft = new KioskPoint(),
                    SizeInPoints = new KioskSize { Width = 150, Height = 50 }
                });
            }
        }

        private Document Loaded()
        {
            if (_document == null)
            {
                throw new Refusal(KioskProtocol.ErrorCode.NoDocument, "No document is open");
            }
            return _document;
        }

        private void Capture(List<int[]> input)
        {
            _signature = input.Select(p => (int[])p.Clone()).ToList();
            Raise(KioskProtocol.Event.SignatureFinished, _screen);
        }

        private void Complete(KioskTask task)
        {
            Capture(TestInput);
            task.TaskState = KioskTask.TaskStateEnum.Completed;
            _undo.Push(task);
            Raise(KioskProtocol.Event.TaskCompleted, task.Name);
        }

        private List<int[]> Signature()
        {
            if (_signature == null || _signature.Count == 0)
            {
                throw new Refusal(KioskProtocol.ErrorCode.NoSignature, "No signature captured");
            }
            return _signature;
        }

        /// <summary>
        /// Draws the strokes (a pressure of 0 lifts the pen) scaled to the pad area or, with
        /// signatureOnly, to the signature's own bounds; gives a PNG.
        /// </summary>
        private byte[] Render(CustomSignScreenRenderParameter parameter)
        {
            var points = Signature();
            var bounds = parameter.SignatureOnly
                ? Rectangle.FromLTRB(points.Min(p => p[0]), points.Min(p => p[1]), points.Max(p => p[0]) + 1, points.Max(p => p[1]) + 1)
                : new Rectangle(0, 0, PadWidth, PadHeight);
            using (var bitmap = new Bitmap(parameter.Width, parameter.Height))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var pen = new Pen(Colour(parameter.PenColor, Color.Black), Math.Max(1, parameter.PenWidth)))
            using (var png = new MemoryStream())
            {
                graphics.Clear(Colour(parameter.BackColor, Color.White));
                for (int i = 1; i < points.Count; i++)
                {
                    if (points[i - 1][2] > 0)
                    {
                        graphics.DrawLine(pen, Scale(points[i - 1], bounds, bitmap.Size), Scale(points[i], bounds, bitmap.Size));
                    }
                }
                bitmap.Save(png, ImageFormat.Png);
                return png.ToArray();
            }
        }

        private static PointF Scale(int[] point, Rectangle bounds, Size size)
        {
            return new PointF((point[0] - bounds.X) * (size.Width - 1f) / bounds.Width, (point[1] - bounds.Y) * (size.Height - 1f) / bounds.Height);
        }

        private static Color Colour(string html, Color fallback)
        {
            return string.IsNullOrEmpty(html) ? fallback : ColorTranslator.FromHtml(html);
        }

        /// <summary>
        /// Names (/T) of the signature fields (/FT /Sig) of an uncompressed PDF.
        /// </summary>
        private static IEnumerable<string> SignatureFieldNames(byte[] pdf)
        {
            var text = Encoding.GetEncoding("iso-8859-1").GetString(pdf ?? new byte[0]);
            return Regex.Split(text, "endobj").Where(o => Regex.IsMatch(o, @"/FT\s*/Sig\b"))
                .Select(o => Regex.Match(o, @"/T\s*\(([^)]*)\)")).Where(m => m.Success).Select(m => m.Groups[1].Value);
        }
    }
}

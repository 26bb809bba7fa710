/*
 * Exposes kiosk operations to a host application over one named pipe. Each public method wraps its
 * arguments in a parameter object and sends a single protocol command through the shared
 * NamedPipeClient. Where the reply matters, the method reads values out of the returned list by
 * position. The constructor only wires up the pipe's callbacks, and Connect opens the pipe,
 * retrying while it is missing. A pipe error triggers a reconnect that raises Reconnect on success
 * or Error on failure. Kiosk events arriving on the pipe are re-raised through Event, and methods
 * returning void discard any reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using quateza.Sdk.Kiosk.NamedPipe;
using quateza.Sdk.Kiosk.Serialization;
using System.Xml;
using System.Drawing;
using System.IO;
using quateza.Sdk.Kiosk.Stp.Content;
using SdkCommandParameters = quateza.Sdk.Kiosk.Serialization.SdkCommandParameters;

namespace quateza.Sdk.Kiosk
{
    public class KioskSdk
    {
        /// <summary>
        /// One pipe client is shared by every command. It is also the lock object that makes
        /// concurrent Connect calls run one at a time; only Connect takes this lock.
        /// </summary>
        private readonly NamedPipeClient _ClientPipe;
        /// <summary>
        /// Backing delegate for the Event accessors, read by the pipe's event callback; it stays
        /// null until a subscriber is added.
        /// </summary>
        private KioskEventHandler _EventHandler;

        public KioskSdk()
        {
            // Creating the client does not call its Connect; that happens only in this class's
            // Connect method.
            _ClientPipe = new NamedPipeClient(KioskProtocol.PipeName, 25);

            // Every pipe error goes to HandlePipeError, which tries to reconnect before anything
            // is reported to subscribers.
            _ClientPipe.Error += delegate(object sender, Exception ex)
            {
                HandlePipeError(sender, ex);
            };

            // Pipe events are re-raised with this KioskSdk as sender, so subscribers see the
            // facade rather than the pipe client. With no subscriber, the event is dropped.
            _ClientPipe.Event += delegate(object sender, KioskProtocol.Event kioskEvent, string parameter1, string parameter2)
            {
                if (_EventHandler != null)
                    _EventHandler(this, kioskEvent, parameter1, parameter2);
            };
        }


        public delegate void KioskErrorHandler(object sender, System.Exception error);
        /// <summary>
        /// Raised only when the automatic reconnect after a pipe error fails, and it carries the
        /// pipe's original exception rather than the reconnect failure.
        /// </summary>
        public event KioskErrorHandler Error;

        public delegate void KioskEventHandler(object sender, KioskProtocol.Event kioskEvent, string parameter1, string parameter2);
        /// <summary>
        /// These custom accessors update _EventHandler without a lock. Each pass combines or
        /// removes the handler on a snapshot, and it repeats if CompareExchange finds another
        /// thread replaced the delegate in between.
        /// </summary>
        public event KioskEventHandler Event
        {
            add
            {
                KioskEventHandler oldHandler;
                KioskEventHandler newHandler;
                do
                {
                    oldHandler = _EventHandler;
                    newHandler = (KioskEventHandler)Delegate.Combine(oldHandler, value);
                }
                while (oldHandler != System.Threading.Interlocked.CompareExchange<KioskEventHandler>(ref _EventHandler, newHandler, oldHandler));
            }
            remove
            {
                KioskEventHandler oldHandler;
                KioskEventHandler newHandler;
                do
                {
                    oldHandler = _EventHandler;
                    newHandler = (KioskEventHandler)Delegate.Remove(oldHandler, value);
                }
                while (oldHandler != System.Threading.Interlocked.CompareExchange<KioskEventHandler>(ref _EventHandler, newHandler, oldHandler));
            }
        }

        public delegate void KioskReconnectHandler(object sender);
        /// <summary>
        /// Raised after a pipe error once Connect has succeeded again.
        /// </summary>
        public event KioskReconnectHandler Reconnect;

        /// <summary>
        /// The catch handles any exception from Connect, including the NamedPipeMissingException
        /// rethrown after five attempts, and any exception thrown by a Reconnect subscriber. It
        /// reports the original ex, not the reconnect exception. With no Error subscriber, the
        /// failure is swallowed.
        /// </summary>
        private void HandlePipeError(object sender, Exception ex)
        {
            try
            {
                Connect();

                if (Reconnect != null)
                    Reconnect(this);
            }
            catch
            {
                if (Error != null)
                    Error(this, ex);
            }
        }


        /// <summary>
        /// Makes up to five attempts, and only NamedPipeMissingException leads to another try; any
        /// other exception propagates at once. Four waits of 2250 ms separate the attempts, so a
        /// pipe that never appears fails after about nine seconds of sleeping and rethrows the last
        /// exception. The lock is held throughout, which blocks a concurrent reconnect from
        /// HandlePipeError for that time.
        /// </summary>
        public void Connect()
        {
            lock (_ClientPipe)
            {
                // if the activity is currently starting up, wait until this is done, please.
                for (var i = 0; i < 5; i++)
                {
                    try
                    {
                        _ClientPipe.Connect();
                        return;
                    }
                    catch (NamedPipeMissingException)
                    {
                        // After the fifth attempt (i == 4) there is no sleep; the exception is
                        // rethrown to the caller.
                        if (i < 4)
                            System.Threading.Thread.Sleep(2250);
                        else
                            throw;
                    }
                }
            }
        }

        public void Disconnect()
        {
            _ClientPipe.Disconnect();
        }

        public bool Connected
        {
            get
            {
                return _ClientPipe.Connected;
            }
        }

        /// <summary>
        /// The mode travels as its integer enum value.
        /// </summary>
        public void SetMode(KioskProtocol.Mode mode)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.SetMode, 
                new SdkCommandParameters.IntParameter() { Value = (int)mode }, false);
        }
        
        public void SetShowAssistant(bool show)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.SetShowAssistant,
                new SdkCommandParameters.BoolParameter() { Value = show }, true);
        }
        /// <summary>
        /// The caller builds the protocol parameter object itself, and it is sent unchanged.
        /// </summary>
        public void SetShowReverseScreenMonitor(SdkCommandParameters.ReverseScreenMonitorParameter monitorParams)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.SetShowReverseMonitor,
                monitorParams, true);
        }
        /// <summary>
        /// Uses the same command as ShowAdvertisementScreen and differs only by sending a null
        /// screen name.
        /// </summary>
        public void ShowDefaultAdvertisementScreen()
        {
            ShowAdvertisementScreen(null);
        }
        public void ShowAdvertisementScreen(string screenName)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.ShowAdvertisement,
                        new SdkCommandParameters.StringParameter()
                        {
                            Value = screenName
                        }, true);
        }

        /// <summary>
        /// First asks IsDeviceConnected, which costs an extra round trip. A null result therefore
        /// means either that no device was reported or that the check itself failed, because
        /// IsDeviceConnected turns any exception into false. Otherwise the metadata is parsed from
        /// index 0 of the reply.
        /// </summary>
        public KioskMetaData GetMetaData()
        {
            if (IsDeviceConnected())
            {
                var udt = _ClientPipe.SendCommand(KioskProtocol.Command.GetMetadata, null, false);
                var metaData = new KioskMetaData();
                metaData.DeserializeFrom(udt, 0);
                return metaData;
            }
            else
            {
                return null;
            }
        }

        public void EnrollProfile(string profileId, KioskTimeoutDescriptor signTimeout, KioskServiceReference bioUrl)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.EnrollProfile,
                new SdkCommandParameters.EnrollParameter()
                {
                    ProfileId = profileId,
                    Timeout = signTimeout,
                    BioUrl = bioUrl
                }, true);
        }

        public void CustomSignScreenShow(string screenXml, KioskTimeoutDescriptor signTimeout, string bindingXml, byte[] backgroundImage)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.OpenCustomSignScreen,
                new SdkCommandParameters.CustomSignScreenShowParameter()
                {
                    ScreenXml = screenXml,
                    BindingXml = bindingXml,
                    Timeout = signTimeout,
                    BackgroundImage = backgroundImage,
                },
                true);
        }

        /// <summary>
        /// The first reply value must be a string holding XML. Another type fails the cast, and
        /// malformed XML makes LoadXml throw XmlException.
        /// </summary>
        public XmlDocument CustomSignScreenGetSignature()
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.GetCustomScreenSignature, null, true);
            var signatureDoc = new XmlDocument();
            signatureDoc.LoadXml((string)udt[0].GetValue());
            
            return signatureDoc;
        }

        /// <summary>
        /// Sends GetCustomScreenSignatureLimits and fills a new KioskSignatureRealSize from index 0
        /// of the reply.
        /// </summary>
        public KioskSignatureRealSize CustomSignScreenGetSignatureRealSize()
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.GetCustomScreenSignatureLimits, null, true);
            var signatureRealSize = new KioskSignatureRealSize();
            signatureRealSize.DeserializeFrom(udt, 0);

            return signatureRealSize;
        }

        /// <summary>
        /// The first reply value is unboxed to int, so it must be a boxed int or the cast throws
        /// InvalidCastException.
        /// </summary>
        public int CustomSignScreenGetSignatureDuration()
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.GetCustomScreenSignatureDuration, null, true);
            return (int)udt[0].GetValue();
        }

        /// <summary>
        /// Colors are passed as strings and width and height as plain ints, all unchecked here.
        /// </summary>
        public System.Drawing.Bitmap CustomSignScreenRenderSignature(int width, int height, bool signatureOnly, string penColor, string backColor, int penWidth)
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.RenderSignature,
                new SdkCommandParameters.CustomSignScreenRenderParameter()
                {
                    BackColor = backColor,
                    PenWidth = penWidth,
                    Width = width,
                    Height = height,
                    PenColor = penColor,
                    SignatureOnly = signatureOnly
                }, true);
            // Bitmap data is read from the reply's first value, which must be a byte array holding
            // an image format GDI+ can read.
            // The bitmap reads from its stream for its whole life, so the stream stays open.
            return new Bitmap(new MemoryStream(((byte[])udt[0].GetValue())));
        }
        /// <summary>
        /// A null reply, or one with fewer than two values, yields an empty list without parsing.
        /// Otherwise the collection is read starting at index 0.
        /// </summary>
        public List<KioskInputData> GetForwardedInputs()
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.GetForwardedInputs, null, true);
            if (udt == null || udt.Count <= 1)
                return new List<KioskInputData>();

            return SerializableKioskObject.DeserializeCollectionFrom<KioskInputData>(udt, 0).Result;
        }

        /// <summary>
        /// The reply is parsed from index 0 into a fresh KioskState, as GetUiState does for
        /// KioskUiState.
        /// </summary>
        public KioskState GetState()
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.GetState, null, false);
            var state = new KioskState();
            state.DeserializeFrom(udt, 0);
            return state;
        }
        public KioskUiState GetUiState()
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.GetUiState, null, true);
            var uiState = new KioskUiState();
            uiState.DeserializeFrom(udt, 0);
            return uiState;
        }

        /// <summary>
        /// All arguments are copied into one WorkstepOpenParameter; nothing is validated or
        /// defaulted here.
        /// </summary>
        public void WorkstepOpen(string workstepId, KioskProtocol.OpenWorkstepMode openMode, KioskPage startPage, int pageWidth, double maxZoomFactor, KioskTimeoutDescriptor signTimeout, bool operatorCheckSignature, KioskServiceReference wscUrl, string caption, bool useTaskLabelAsDescription)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.WorkstepOpen,
                new SdkCommandParameters.WorkstepOpenParameter()
                {
                    MaxZoomFactor = maxZoomFactor,
                    OperatorCheckSignature = operatorCheckSignature,
                    PageWidth = pageWidth,
                    Timeout = signTimeout,
                    StartPage = startPage,
                    WorkstepId = workstepId,
                    WscUrl = wscUrl,
                    Caption = caption,
                    OpenWorkstepMode = openMode,
                    UseTaskLabelAsDescription = useTaskLabelAsDescription,
                }, true);
        }

        /// <summary>
        /// The document number is sent as an IntParameter, and the first reply value must be a byte
        /// array holding the saved document.
        /// </summary>
        public byte[] DocumentSave(int docRefNumber)
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.DocumentSave,
                    new SdkCommandParameters.IntParameter()
                    {
                        Value = docRefNumber
                    }, true);
            return (byte[])udt[0].GetValue();
        }

        public void DocumentFinish()
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocumentFinish, null, true);
        }

        public void DocumentReject(string rejectMessage)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocumentReject,
                new SdkCommandParameters.StringParameter() { Value = rejectMessage }, true);
        }

        /// <summary>
        /// The KioskPage itself is the command parameter, with no wrapper object.
        /// </summary>
        public void DocumentShowPage(KioskPage page)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocumentShowPage, page, true);
        }
        /// <summary>
        /// signingMethodId defaults to null and is sent as given alongside the field name.
        /// </summary>
        public void DocumentSignField(string fieldName, string signingMethodId = null)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocumentSignField,
                new SdkCommandParameters.StartSignatureParameter()
                {
                    SignatureFieldName = fieldName,
                    SignatureMethodId = signingMethodId
                }, true);
        }
        public void DocumentStartStepping()
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocumentStartStepping, null, true);
        }

        public void PdfLoad(byte[] pdf, int pageWidth, double maxZoomFactor,
            bool operatorCheckSignature, string pdfFileName)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.PdfLoad,
                new SdkCommandParameters.PdfLoadParameter()
                {
                    MaxZoomFactor = maxZoomFactor,
                    OperatorCheckSignature = operatorCheckSignature,
                    PageWidth = pageWidth,
                    Pdf = pdf,
                    PdfName = pdfFileName
                }, true);
        }

        /// <summary>
        /// The reply is read as a collection from index 0. Unlike GetForwardedInputs, there is no
        /// separate handling for a null or short reply.
        /// </summary>
        public List<KioskSignatureField> PdfParseSigFields()
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.PdfParseSigFields, null, true);
            return SerializableKioskObject.DeserializeCollectionFrom<KioskSignatureField>(udt, 0).Result;
        }

        public List<KioskFormFillTask> PdfParseFormFields()
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.PdfParseFormFields, null, true);
            return SerializableKioskObject.DeserializeCollectionFrom<KioskFormFillTask>(udt, 0).Result;
        }

        /// <summary>
        /// The remove flag travels with the patterns, and the results are read as a collection from
        /// index 0.
        /// </summary>
        public List<KioskParseResult> PdfParseSigStrings(List<KioskParsePattern> patterns, bool remove)
        {
            var udt = _ClientPipe.SendCommand(KioskProtocol.Command.PdfParseSigString,
                        new SdkCommandParameters.PdfParseSigStringParameter()
                            {
                                Patterns = patterns,
                                Remove = remove
                            }, 
                        true);
            return SerializableKioskObject.DeserializeCollectionFrom<KioskParseResult>(udt, 0).Result;
        }

        /// <summary>
        /// startPage is a plain page number here, whereas WorkstepOpen takes a KioskPage.
        /// </summary>
        public void PdfOpen(int startPage, KioskTimeoutDescriptor signTimeout, KioskTaskList tasks,
            bool enableAcceptButton, bool showRejectButton, bool enableUndoButton,
            KioskServiceReference bioUrl, KioskTimestampServiceReference timestampUrl, string caption)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.PdfOpen,
                new SdkCommandParameters.PdfOpenParameter()
                {
                    BioUrl = bioUrl,
                    EnableAcceptButton = enableAcceptButton,
                    Tasks = tasks,
                    ShowRejectButton = showRejectButton,
                    Timeout = signTimeout,
                    StartPage = startPage,
                    TimestampUrl = timestampUrl,
                    EnableUndoButton = enableUndoButton,
                    Caption = caption
                }, true);
        }

        /// <summary>
        /// The reply holds a count at index 0 followed by one name per added field, and these are
        /// written back into the caller's list in order. For example, a count of 2 renames
        /// fieldsToAdd[0] from retVal[1] and fieldsToAdd[1] from retVal[2], and marks both as
        /// existing. Entries beyond the count are left unchanged.
        /// </summary>
        public void PdfAddSignatureFields(List<KioskSignatureField> fieldsToAdd)
        {
            var retVal = _ClientPipe.SendCommand(KioskProtocol.Command.PdfAddSignatureFields,
                new SdkCommandParameters.PdfAddFieldParameter() {Fields = fieldsToAdd}, true);

            // gather the names of the added fields
            var addedFieldsCnt = (int)retVal[0].GetValue();
            for (var i = 0; i < addedFieldsCnt; ++i)
            {
                fieldsToAdd[i].IsExistingField = true;
                fieldsToAdd[i].Name = (string)retVal[i + 1].GetValue();
            }
        }

        public void CustomFormScreenShow(string screenXml)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.OpenCustomFormScreen,
                new SdkCommandParameters.StringParameter()
                {
                    Value = screenXml
                }, true);
        }

        /// <summary>
        /// The reply holds a count at index 0, then name and value pairs. For example, a count of 2
        /// reads keys from indexes 1 and 3 and their bools from 2 and 4. A repeated name makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, bool> CustomFormScreenGetData()
        {
            var retVal = _ClientPipe.SendCommand(KioskProtocol.Command.GetCustomFormScreenState, null, true);

            var state = new Dictionary<string, bool>();
            var cntGroupFields = (int)retVal[0].GetValue();
            for (var i = 0; i < cntGroupFields; ++i)
            {
                state.Add(
                    (string)retVal[1 + i * 2].GetValue(),
                    (bool)retVal[2 + i * 2].GetValue());
            }

            return state;
        }

        /// <summary>
        /// relativePath becomes the Name of the override entry. ClearOverrideResourceCache sends
        /// the matching clear command.
        /// </summary>
        public void OverrideResource(string relativePath, byte[] data)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.HostOverrideResource,
                new SdkCommandParameters.OverrideResourceParameter()
                {
                    Name = relativePath,
                    Data = data
                }, true);
        }
        public void ClearOverrideResourceCache()
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.HostClearOverrideResourceCache, null, false);
        }

        /// <summary>
        /// Reuses OverrideResourceParameter to send a named page's bytes for the document view
        /// screen.
        /// </summary>
        public void CustomDocViewScreenPlacePage(string pageName, byte[] data)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocViewScreenPlacePage,
                new SdkCommandParameters.OverrideResourceParameter()
                {
                    Name = pageName,
                    Data = data
                }, true);
        }

        public void CustomDocViewScreenClearCache()
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocViewScreenClearCache, null, false);
        }

        /// <summary>
        /// The field list and the scroll target are sent together in one
        /// CustomDocViewShowParameter.
        /// </summary>
        public void CustomDocViewScreenShow(string screenXml, string pageName, int pageWidth, List<KioskCustomDocViewSignatureField> fields, KioskCustomDocViewSignatureField scrollTarget)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocViewScreenShow,
                new SdkCommandParameters.CustomDocViewShowParameter()
                {
                    Fields = fields,
                    PageWidth = pageWidth,
                    PageName = pageName,
                    ScreenXml = screenXml,
                    ScrollTarget = scrollTarget,
                }, true);
        }

        public void DocumentRelease()
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocumentRelease, null, false);
        }

        public void ShowBusyDialog()
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.ShowBusyDialog, null, true);
        }


        /// <summary>
        /// Defaults are input hidden, PIN length 1 to 20, a hideInputDelay of 1000 and ShowPlus
        /// off. Values are passed on unchecked, so a minimum above the maximum is not rejected
        /// here.
        /// </summary>
        public void ShowPinPadDialog(bool showInput = false, int pinMinLength = 1, int pinMaxLength = 20, int hideInputDelay = 1000, bool showPlus = false)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.ShowCustomPinPadDialog,
                new SdkCommandParameters.CustomPinPadParameter()
                {
                    ShowInput = showInput,
                    PinMinLength = pinMinLength,
                    PinMaxLength = pinMaxLength,
                    HideInputDelay = hideInputDelay,
                    ShowPlus = showPlus,
                }, true);
        }

        public void DocumentUndo()
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocumentUndo, null, true);
        }

        /// <summary>
        /// The attachment bytes, name and description are sent together with docRefNumber in one
        /// parameter object.
        /// </summary>
        public void DocumentAddAttachment(byte[] data, string name, string description, int docRefNumber)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.DocumentAddAttachment,
                new SdkCommandParameters.DocumentAddAttachmentParameter()
                {
                    Data = data,
                    Name = name,
                    Description = description,
                    DocRefNumber = docRefNumber
                }, true);
        }

        /// <summary>
        /// The license bytes are sent as they are, in a ByteArrayParameter.
        /// </summary>
        public void SetLicense(byte[] licenseBytes)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.SetLicense,
                new SdkCommandParameters.ByteArrayParameter()
                {
                    Value = licenseBytes
                }, false);
        }

        public void SetCustomResourcesXml(byte[] customResourcesXmlBytes)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.SetCustomResourcesXml,
                new SdkCommandParameters.ByteArrayParameter()
                {
                    Value = customResourcesXmlBytes
                }, false);
        }

        public void CustomDialogShow(string screenXml)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.OpenCustomDlgScreen,
                new SdkCommandParameters.StringParameter()
                {
                    Value = screenXml
                }, true);
        }

        /// <summary>
        /// Each int array in the list is passed through unchanged.
        /// </summary>
        public void TestDeviceInjectInput(List<int[]> inputs)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.TestDeviceInjectInput,
                new SdkCommandParameters.TestDeviceInjectInputParameter()
                {
                    Inputs = inputs
                }, true);
        }

        public void AcceptAgreements()
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.AgreementsAccept, null, true);
        }

        public void DeclineAgreements(string declineMessage)
        {
            _ClientPipe.SendCommand(KioskProtocol.Command.AgreementsReject,
                new SdkCommandParameters.StringParameter()
                {
                    Value = declineMessage
                }, true);
        }

        /// <summary>
        /// Sends GetStpVersion and returns its first reply value unboxed to int.
        /// </summary>
        public int GetProtocolLevel()
        {
            var retVal = _ClientPipe.SendCommand(KioskProtocol.Command.GetStpVersion, null, false);
            return (int)retVal[0].GetValue();
        }


        /// <summary>
        /// Any exception, whether from a broken pipe or an unexpected reply type, is reported as
        /// false. Callers therefore cannot tell a missing device from a failed connection.
        /// </summary>
        public bool IsDeviceConnected()
        {
            try
            {
                var retVal = _ClientPipe.SendCommand(KioskProtocol.Command.IsDeviceConnected, null, false);
                return (bool)retVal[0].GetValue();
            }
            catch
            {
                return false;
            }
        }
    }
}

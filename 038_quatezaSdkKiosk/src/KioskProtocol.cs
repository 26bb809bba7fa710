namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// Names and numbers shared by the SDK and the kiosk application. A command goes out as a method
    /// message (type -1) holding the command number, whether it needs the kiosk in SDK mode, and its
    /// parameter slots; the answer is a result message (type -2) or an error message (type -3,
    /// ErrorResult). Kiosk events are fetched with an empty event message (type -4), answered by an
    /// EventResult or, when none is waiting, an empty event message.
    /// </summary>
    public static class KioskProtocol
    {
        public const string PipeName = "quateza.Kiosk";

        public enum Command
        {
            GetStpVersion = 1,
            IsDeviceConnected,
            GetMetadata,
            GetState,
            GetUiState,
            SetMode,
            SetLicense,
            SetCustomResourcesXml,
            SetShowAssistant,
            SetShowReverseMonitor,
            ShowAdvertisement,
            ShowBusyDialog,
            ShowCustomPinPadDialog,
            OpenCustomDlgScreen,
            OpenCustomSignScreen,
            GetCustomScreenSignature,
            GetCustomScreenSignatureLimits,
            GetCustomScreenSignatureDuration,
            RenderSignature,
            EnrollProfile,
            GetForwardedInputs,
            TestDeviceInjectInput,
            WorkstepOpen,
            DocumentSave,
            DocumentFinish,
            DocumentReject,
            DocumentShowPage,
            DocumentSignField,
            DocumentStartStepping,
            DocumentRelease,
            DocumentUndo,
            DocumentAddAttachment,
            PdfLoad,
            PdfParseSigFields,
            PdfParseFormFields,
            PdfParseSigString,
            PdfOpen,
            PdfAddSignatureFields,
            OpenCustomFormScreen,
            GetCustomFormScreenState,
            HostOverrideResource,
            HostClearOverrideResourceCache,
            DocViewScreenPlacePage,
            DocViewScreenClearCache,
            DocViewScreenShow,
            AgreementsAccept,
            AgreementsReject,
        }

        public enum Event
        {
            SignatureFinished = 1,
            TaskCompleted,
            DocumentFinished,
            DocumentRejected,
        }

        public enum Mode
        {
            Standalone = 0,
            Sdk = 1,
        }

        public enum ErrorCode
        {
            General = 0,
            UnknownCommand,
            WrongMode,
            NoDocument,
            NoSignature,
        }

        public enum OpenWorkstepMode
        {
            Sign = 0,
            View = 1,
        }
    }
}

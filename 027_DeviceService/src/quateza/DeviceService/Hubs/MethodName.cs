namespace quateza.DeviceService.Hubs
{
    /// <summary>
    /// Names of the logic methods the hubs run. LogicInvoker finds the method by this name, so
    /// each value is the name of a public method of the hub's logic class.
    /// </summary>
    public static class MethodName
    {
        public const string Cleanup = "CleanupSession_v1";
        public const string CacheData = "CacheData_v1";
        public const string RemoveCachedData = "RemoveCachedData_v1";
        public const string GetCachedDataInfo = "GetCachedDataInfo_v1";
        public const string GetCachedData = "GetCachedData_v1";
        public const string CreateImage = "CreateImage_v1";

        public const string GetInformation = "GetInformation_v1";
        public const string AcquireLock = "AcquireLock_v1";
        public const string ReleaseLock = "ReleaseLock_v1";
        public const string AcquireLockV2 = "AcquireLock_v2";
        public const string ReleaseLockV2 = "ReleaseLock_v2";

        public const string DetectDevices = "DetectDevices_v1";
        public const string CancelDevice = "CancelDevice_v1";
        public const string ShowImageOnDevice = "ShowImageOnDevice_v1";
        public const string PerformSignatureOnDevice = "PerformSignatureOnDevice_v1";
        public const string PerformConfirmationOnDevice = "PerformConfirmationOnDevice_v1";
        public const string FinishSigning = "FinishSigningOnDevice_v1";
        public const string RenderSignature = "RenderSignature_v1";
        public const string Rotate = "Rotate_v1";
        public const string RotateBy = "RotateBy_v1";
        public const string GetDeviceInfo = "GetDeviceInfo_v1";
        public const string ShowSignFormOnAnotherMonitor = "ShowSignForm_v1";
        public const string HideSignForm = "HideSignForm_v1";
        public const string MoveSignForm = "MoveSignForm_v1";
        public const string StartDocView = "StartDocView_v1";
        public const string StartDocViewV2 = "StartDocView_v2";
        public const string StartDocViewWithConfirmation = "StartDocViewWithConfirmation_v1";
        public const string StartDocViewWithConfirmationV2 = "StartDocViewWithConfirmation_v2";
        public const string SetShowDocViewWithConfirmationMonitor = "SetShowDocViewWithConfirmationMonitor_v1";
    }
}

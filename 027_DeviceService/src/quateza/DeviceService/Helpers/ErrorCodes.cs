namespace quateza.DeviceService.Helpers
{
    /// <summary>
    /// Codes a failed hub result carries in ErrorDescriptor_v1.Code.
    /// </summary>
    public static class ErrorCodes
    {
        public const string E001UnknownError = "E001";
        public const string E006SessionLockedByOtherClient = "E006";
        public const string E009AccessTokenNotValid = "E009";
        public const string NoSmartCardManager = "NoSmartCardManager";
    }
}

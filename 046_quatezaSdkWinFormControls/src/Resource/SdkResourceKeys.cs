namespace quateza.Sdk.Resource
{
    /// <summary>
    /// Names of the SDK resources the controls read.
    /// </summary>
    public static class SdkResourceKeys
    {
        public const string QuatezaBannerImage = "QuatezaBanner.png";
        public const string exc_uninitializedColor = "exc_uninitializedColor";
    }

    /// <summary>
    /// Names of the SDK images the framed forms draw.
    /// </summary>
    public static class ResLoaderDrawingResource
    {
        public const string RES_ICON_CLOSE = "icon_close.png";
    }
}

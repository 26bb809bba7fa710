namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types
{
	/// <summary>
	/// Texts of the renderers. Their resource is not in the repository: each text is its name.
	/// </summary>
	internal static class InternalStringRes
	{
		internal static string lngUnexpectedType => nameof(lngUnexpectedType);
	}
}

namespace Quatevio.Ssp.Common
{
    /// <summary>
    /// Resolver of the hidden strings of this library: gives the id itself as text, a visible
    /// placeholder.
    /// </summary>
    internal static class EncodedStrings
    {
        internal static string GetString(int id)
        {
            return id.ToString();
        }
    }
}

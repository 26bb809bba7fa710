/// <summary>
/// Resolver of the assembly's hidden strings. Its resource is not in the repository: each string
/// is its id as text.
/// </summary>
internal static class ResourceStrings
{
    internal static string GetString(int id)
    {
        return id.ToString();
    }
}

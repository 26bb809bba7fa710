/// <summary>
/// Resolver of the assembly's hidden strings. Its resource is not in the repository: each string
/// is its id as text.
/// </summary>
internal static class n
{
    internal static string di(int id)
    {
        return id.ToString();
    }
}

/// <summary>
/// Resolver of the assembly's hidden strings (remote method names, log texts, native library names).
/// Its resource is not in the repository: each id is given back as its text, a visible placeholder.
/// </summary>
internal static class MethodNameTable
{
    public static string GetName(int id)
    {
        return id.ToString();
    }
}

/// <summary>
/// Resolver of the hidden method names: gives the id itself as text, a visible placeholder.
/// </summary>
internal static class MethodNameLookup
{
	internal static string GetString(int id)
	{
		return id.ToString();
	}
}

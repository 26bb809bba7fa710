/// <summary>
/// Single-method interface that lets a holder call Release on an implementer.
/// </summary>
internal interface IReleasable
{
	void Release();
}

/// <summary>
/// Hands out an untyped ICursor through GetCursor, and ITypedSource builds on it.
/// </summary>
internal interface IUntypedSource
{
	ICursor GetCursor();
}

/// <summary>
/// Extends IUntypedSource with GetEnumerator, which returns a cursor typed by T0.
/// </summary>
internal interface ITypedSource<T0> : IUntypedSource
{
	ITypedCursor<T0> GetEnumerator();
}

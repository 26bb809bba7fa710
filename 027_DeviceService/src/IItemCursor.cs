/// <summary>
/// Forward-only item cursor; the typed variant redeclares Current and adds Release.
/// </summary>
internal interface IItemCursor
{
    bool MoveNext();
    object Current();
    void Reset();
}

internal interface IItemCursorOf<T> : IItemCursor, IReleasable
{
    new T Current();
}

/// <summary>
/// Item sources return cursors; the typed source returns a releasable typed cursor.
/// </summary>
internal interface IItemSource
{
    IItemCursor GetCursor();
}

internal interface IItemSourceOf<T> : IItemSource
{
    IItemCursorOf<T> GetEnumerator();
}

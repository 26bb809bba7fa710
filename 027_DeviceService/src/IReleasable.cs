/// <summary>
/// Declares one Release method, which typed item cursors inherit.
/// </summary>
internal interface IReleasable
{
    void Release();
}

/// <summary>
/// Iteration contracts: an iterable yields an iterator with HasNext, Next and Remove; typed
/// variants add typed Next and Release.
/// </summary>
internal interface IGenericIterable<T0> : IIterable
{
    IGenericIterator<T0> GetEnumerator();
}

internal interface IIterable
{
    IIterator Iterator();
}

internal interface IReleasable
{
    void Release();
}

internal interface IGenericIterator<T0> : IIterator, IReleasable
{
    new T0 Next();
}

internal interface IIterator
{
    bool HasNext();

    object Next();

    void Remove();
}

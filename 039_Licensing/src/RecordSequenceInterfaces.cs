using System.Diagnostics;

/// <summary>
/// Sequence and cursor contracts of the generators in SequenceGenerators.
/// </summary>
internal interface IReleasable
{
    void Release();
}

internal interface IRecordCursor
{
    bool MoveNext();

    object Current();

    void Reset();
}

internal interface IRecordCursor2<T> : IRecordCursor, IReleasable
{
    new T Current();
}

internal interface IRecordSequence2
{
    IRecordCursor CreateCursor();
}

internal interface IRecordSequence<T> : IRecordSequence2
{
    IRecordCursor2<T> GetEnumerator();
}

internal static partial class SequenceGenerators
{
    internal sealed partial class ChecksumSequence
    {
        [DebuggerHidden]
        void IReleasable.Release()
        {
            if (this.state == -3 || this.state == 1)
                ReleaseSource();
        }
    }

    internal sealed partial class ScrambledSequence
    {
        [DebuggerHidden]
        void IReleasable.Release()
        {
            if (this.state == -3 || this.state == 1)
                ReleaseSource();
        }
    }
}

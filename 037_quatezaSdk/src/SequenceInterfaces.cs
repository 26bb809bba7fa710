using System;
using System.Diagnostics;

/// <summary>
/// Decoding switches of ResourceStrings.
/// </summary>
[Flags]
internal enum DecodeOptions
{
  None = 0,
  Enabled = 1
}

internal interface IReleasable
{
  void Release();
}

internal interface IIterator
{
  bool MoveNext();

  object Current();

  void Reset();
}

internal interface ISequence
{
  IIterator GetEnumerator2();
}

internal interface IElementEnumerator<T> : IReleasable, IIterator
{
  new T Current();
}

internal interface IElementSequence<T> : ISequence
{
  IElementEnumerator<T> GetEnumerator();
}

internal static partial class SequenceGenerators
{
  internal sealed partial class IntSequence
  {
    [DebuggerHidden]
    void IReleasable.Release()
    {
      if (state == -3 || state == 1)
        ReleaseInner();
    }
  }

  internal sealed partial class OffsetSequence
  {
    [DebuggerHidden]
    void IReleasable.Release()
    {
      if (state == -3 || state == 1)
        ReleaseInner();
    }
  }
}

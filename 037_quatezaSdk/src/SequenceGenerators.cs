/*
 * Three int sequences written as explicit state machines, each serving as both sequence and
 * enumerator. GetEnumerator hands back the same instance when it is still in state -2 and called
 * on its creating thread; otherwise it returns a fresh instance in state 0. It copies the public
 * setting (Limit or Offset) into the instance at that point, so the setting must be assigned
 * first. PowerSequence supplies doubling values to OffsetSequence, whose output IntSequence
 * transforms; ResourceStrings reads the resulting values. During MoveNext, state 1 means suspended
 * after a yield, -3 means the inner enumerator is active, and -1 means finished.
 */
using System;
using System.Diagnostics;
using System.Threading;

internal static partial class SequenceGenerators
{
  internal sealed partial class IntSequence : IElementSequence<int>, ISequence, IElementEnumerator<int>, IReleasable, IIterator
  {
    private int state;
    private int current;
    private int ownerThreadId;
    private int limitValue;
    public int Limit;
    private int remaining;
    private IElementEnumerator<int> inner;

    [DebuggerHidden]
    public IntSequence(int state)
    {
      this.state = state;
      ownerThreadId = Thread.CurrentThread.ManagedThreadId;
    }

    bool IIterator.MoveNext()
    {
      bool completed = false;
      try
      {
        switch (state)
        {
          case 0:
            state = -1;
            // At most seven values are yielded, fewer if the inner sequence ends first.
            remaining = 7;
            OffsetSequence offsets = new OffsetSequence(-2);
            offsets.Offset = limitValue;
            inner = ((IElementSequence<int>) offsets).GetEnumerator();
            state = -3;
            break;
          case 1:
            state = -3;
            if (remaining == 0)
            {
              ReleaseInner();
              completed = true;
              return false;
            }
            break;
          default:
            completed = true;
            return false;
        }
        if (inner.MoveNext())
        {
          int value = inner.Current() ^ limitValue;
          // Values with low two bits zero get a first XOR; a result with low four bits zero then
          // gets a second one.
          if ((value & 3) == 0)
            value ^= 2005660044;
          remaining = remaining - 1;
          if ((value & 15) == 0)
            value ^= -1189707964;
          current = value;
          state = 1;
          completed = true;
          return true;
        }
        ReleaseInner();
        inner = null;
        completed = true;
        return false;
      }
      finally
      {
        // If anything above throws, this enumerator is released before the exception leaves.
        if (!completed)
          ((IReleasable) this).Release();
      }
    }

    private void ReleaseInner()
    {
      state = -1;
      if (inner != null)
        inner.Release();
    }

    [DebuggerHidden]
    int IElementEnumerator<int>.Current()
    {
      return current;
    }

    [DebuggerHidden]
    void IIterator.Reset()
    {
      throw new NotSupportedException();
    }

    [DebuggerHidden]
    object IIterator.Current()
    {
      return current;
    }

    [DebuggerHidden]
    IElementEnumerator<int> IElementSequence<int>.GetEnumerator()
    {
      IntSequence sequence;
      if (state == -2 && ownerThreadId == Thread.CurrentThread.ManagedThreadId)
      {
        state = 0;
        sequence = this;
      }
      else
      {
        sequence = new IntSequence(0);
      }
      // Limit is read now, so a later change to it does not affect this enumerator.
      sequence.limitValue = Limit;
      return sequence;
    }

    [DebuggerHidden]
    IIterator ISequence.GetEnumerator2()
    {
      return ((IElementSequence<int>) this).GetEnumerator();
    }
  }

  internal sealed class PowerSequence : IElementSequence<int>, ISequence, IElementEnumerator<int>, IReleasable, IIterator
  {
    private int state;
    private int current;
    private int ownerThreadId;
    private int value;

    [DebuggerHidden]
    public PowerSequence(int state)
    {
      this.state = state;
      ownerThreadId = Thread.CurrentThread.ManagedThreadId;
    }

    [DebuggerHidden]
    void IReleasable.Release()
    {
    }

    /// <summary>
    /// Yields 1, 2, 4, 8, 16, 32, then replaces 64 with 5 and keeps doubling (5, 10, 20...). Never
    /// 64 again, so the sequence never ends on its own.
    /// </summary>
    bool IIterator.MoveNext()
    {
      if (state == 0)
      {
        state = -1;
        value = 1;
      }
      else if (state == 1)
      {
        state = -1;
        value += value;
        if (value == 64)
          value = 5;
      }
      else
      {
        return false;
      }
      current = value;
      state = 1;
      return true;
    }

    [DebuggerHidden]
    int IElementEnumerator<int>.Current()
    {
      return current;
    }

    [DebuggerHidden]
    void IIterator.Reset()
    {
      throw new NotSupportedException();
    }

    [DebuggerHidden]
    object IIterator.Current()
    {
      return current;
    }

    [DebuggerHidden]
    IElementEnumerator<int> IElementSequence<int>.GetEnumerator()
    {
      PowerSequence sequence;
      if (state == -2 && ownerThreadId == Thread.CurrentThread.ManagedThreadId)
      {
        state = 0;
        sequence = this;
      }
      else
      {
        sequence = new PowerSequence(0);
      }
      return sequence;
    }

    [DebuggerHidden]
    IIterator ISequence.GetEnumerator2()
    {
      return ((IElementSequence<int>) this).GetEnumerator();
    }
  }

  internal sealed partial class OffsetSequence : IElementSequence<int>, ISequence, IElementEnumerator<int>, IReleasable, IIterator
  {
    private int state;
    private int current;
    private int ownerThreadId;
    private int remaining;
    public int Offset;
    private int previous;
    private int value;
    private IElementEnumerator<int> inner;
    private int innerValue;

    [DebuggerHidden]
    public OffsetSequence(int state)
    {
      this.state = state;
      ownerThreadId = Thread.CurrentThread.ManagedThreadId;
    }

    bool IIterator.MoveNext()
    {
      bool completed = false;
      try
      {
        switch (state)
        {
          case 0:
            state = -1;
            previous = 0;
            value = 1;
            inner = ((IElementSequence<int>) new PowerSequence(-2)).GetEnumerator();
            state = -3;
            break;
          case 1:
            state = -3;
            remaining = remaining - 1;
            // With Offset N of 1 or more, the sequence yields exactly N values: the first pass
            // does not decrement, and each later pass does.
            if (remaining == 0)
            {
              ReleaseInner();
              completed = true;
              return false;
            }
            int last = value;
            // Each value combines the last two values, the count left and the previous power
            // value. The second value is (1 + 0 + remaining) XOR (-1358275320 + 1).
            value = (last + previous + remaining) ^ (-1358275320 + innerValue);
            previous = last;
            break;
          default:
            completed = true;
            return false;
        }
        if (inner.MoveNext())
        {
          innerValue = inner.Current();
          current = value;
          state = 1;
          completed = true;
          return true;
        }
        ReleaseInner();
        inner = null;
        completed = true;
        return false;
      }
      finally
      {
        if (!completed)
          ((IReleasable) this).Release();
      }
    }

    private void ReleaseInner()
    {
      state = -1;
      if (inner != null)
        inner.Release();
    }

    [DebuggerHidden]
    int IElementEnumerator<int>.Current()
    {
      return current;
    }

    [DebuggerHidden]
    void IIterator.Reset()
    {
      throw new NotSupportedException();
    }

    [DebuggerHidden]
    object IIterator.Current()
    {
      return current;
    }

    [DebuggerHidden]
    IElementEnumerator<int> IElementSequence<int>.GetEnumerator()
    {
      OffsetSequence sequence;
      if (state == -2 && ownerThreadId == Thread.CurrentThread.ManagedThreadId)
      {
        state = 0;
        sequence = this;
      }
      else
      {
        sequence = new OffsetSequence(0);
      }
      // Offset becomes the count of values left when the enumerator is handed out.
      sequence.remaining = Offset;
      return sequence;
    }

    [DebuggerHidden]
    IIterator ISequence.GetEnumerator2()
    {
      return ((IElementSequence<int>) this).GetEnumerator();
    }
  }
}

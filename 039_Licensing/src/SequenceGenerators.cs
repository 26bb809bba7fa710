/*
 * Hand-written iterator state machines that produce the integers ResourceStringLoader mixes into
 * its assembly hash. ScrambledSequence pulls from a ChecksumSequence, which pulls one
 * PowersOfTwoSequence value for each value it yields, so one outer MoveNext advances all three.
 * Each class serves as both sequence and cursor: state -2 marks a fresh sequence, 0 a cursor not
 * yet started, 1 a cursor paused after a value, and -1 or -3 running or finished. Parameters go in
 * public fields before GetEnumerator, which copies them into the cursor.
 */
using System;
using System.Diagnostics;
using System.Threading;

internal static partial class SequenceGenerators
{

    /// <summary>
    /// Yields 1, 2, 4, 8, 16, 32, then 5 where 64 would follow, then keeps doubling (10, 20, 40,
    /// ...) with no end of its own.
    /// </summary>
    internal sealed class PowersOfTwoSequence
        : IRecordSequence<int>
        , IRecordSequence2
        , IRecordCursor2<int>
        , IReleasable
        , IRecordCursor
    {
        private int state;
        private int current;
        private int initialThreadId;
        private int value;

        [DebuggerHidden]
        public PowersOfTwoSequence(int state)
        {
            this.state = state;
            // Recorded so that GetEnumerator reuses this instance only on the thread that created
            // it.
            this.initialThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Holds no resources, so releasing does nothing.
        /// </summary>
        [DebuggerHidden]
        void IReleasable.Release()
        {
        }

        bool IRecordCursor.MoveNext()
        {
            switch (this.state)
            {
                case 0:
                    this.state = -1;
                    this.value = 1;
                    break;
                case 1:
                    this.state = -1;
                    this.value = this.value + this.value;
                    // 64 is reached only once, so this substitution happens only once.
                    if (this.value == 64)
                    {
                        this.value = 5;
                    }
                    break;
                default:
                    return false;
            }
            this.current = this.value;
            this.state = 1;
            return true;
        }

        [DebuggerHidden]
        int IRecordCursor2<int>.Current()
        {
            return this.current;
        }

        /// <summary>
        /// Cursors cannot rewind; get a new one from GetEnumerator instead.
        /// </summary>
        [DebuggerHidden]
        void IRecordCursor.Reset()
        {
            throw new NotSupportedException();
        }

        [DebuggerHidden]
        object IRecordCursor.Current()
        {
            return this.current;
        }

        /// <summary>
        /// A fresh instance (state -2) becomes its own cursor on the first call from its creating
        /// thread. Any other call returns a new cursor, so a sequence can be enumerated more than
        /// once.
        /// </summary>
        [DebuggerHidden]
        IRecordCursor2<int> IRecordSequence<int>.GetEnumerator()
        {
            PowersOfTwoSequence sequence;
            if (this.state == -2 && this.initialThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                this.state = 0;
                sequence = this;
            }
            else
            {
                sequence = new PowersOfTwoSequence(0);
            }
            return sequence;
        }

        [DebuggerHidden]
        IRecordCursor IRecordSequence2.CreateCursor()
        {
            return ((IRecordSequence<int>)this).GetEnumerator();
        }
    }

    internal sealed partial class ChecksumSequence
        : IRecordSequence<int>
        , IRecordSequence2
        , IRecordCursor2<int>
        , IReleasable
        , IRecordCursor
    {
        private int state;
        private int current;
        private int initialThreadId;
        private int remaining;
        /// <summary>
        /// Number of values to yield, copied into remaining by GetEnumerator; Count = 3 yields
        /// three values. Zero or less is decremented past zero, so the count does not end the
        /// sequence after a few values.
        /// </summary>
        public int Count;
        /// <summary>
        /// The value yielded before value; together with remaining and the latest power of two, it
        /// feeds the next value.
        /// </summary>
        private int previous;
        private int value;
        private IRecordCursor2<int> source;
        private int sourceValue;

        [DebuggerHidden]
        public ChecksumSequence(int state)
        {
            this.state = state;
            this.initialThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        bool IRecordCursor.MoveNext()
        {
            bool completed = false;
            try
            {
                switch (this.state)
                {
                    case 0:
                        this.state = -1;
                        this.previous = 0;
                        this.value = 1;
                        // Created with state -2, so its GetEnumerator reuses it as the cursor on
                        // this thread.
                        this.source = ((IRecordSequence<int>)new PowersOfTwoSequence(-2)).GetEnumerator();
                        this.state = -3;
                        break;
                    case 1:
                        this.state = -3;
                        // The countdown is checked before the next value is computed, so a
                        // positive Count yields exactly Count values; for example, Count 1 yields
                        // only the initial 1.
                        this.remaining = this.remaining - 1;
                        if (this.remaining == 0)
                        {
                            ReleaseSource();
                            completed = true;
                            return false;
                        }
                        int last = this.value;
                        // By precedence this is (last + previous + remaining) ^ (constant +
                        // sourceValue). sourceValue is the power fetched on the previous call, so
                        // the second value uses 1.
                        this.value = last + this.previous + this.remaining ^ -1358275320 + this.sourceValue;
                        this.previous = last;
                        break;
                    default:
                        completed = true;
                        return false;
                }

                // The value is published only after the source advances, so if the source ends,
                // this sequence ends too.
                if (this.source.MoveNext())
                {
                    this.sourceValue = this.source.Current();
                    this.current = this.value;
                    this.state = 1;
                    completed = true;
                    return true;
                }

                ReleaseSource();
                this.source = null;
                completed = true;
                return false;
            }
            finally
            {
                // Runs only when an exception escapes, handing the cursor to Release.
                if (!completed)
                    ((IReleasable)this).Release();
            }
        }

        /// <summary>
        /// Marks this cursor finished and releases its source.
        /// </summary>
        private void ReleaseSource()
        {
            this.state = -1;
            if (this.source != null)
            {
                this.source.Release();
            }
        }

        [DebuggerHidden]
        int IRecordCursor2<int>.Current()
        {
            return this.current;
        }

        [DebuggerHidden]
        void IRecordCursor.Reset()
        {
            throw new NotSupportedException();
        }

        [DebuggerHidden]
        object IRecordCursor.Current()
        {
            return this.current;
        }

        [DebuggerHidden]
        IRecordCursor2<int> IRecordSequence<int>.GetEnumerator()
        {
            ChecksumSequence sequence;
            if (this.state == -2 && this.initialThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                this.state = 0;
                sequence = this;
            }
            else
            {
                sequence = new ChecksumSequence(0);
            }
            // Count is copied at this point, so later changes to Count do not affect a cursor that
            // already exists.
            sequence.remaining = this.Count;
            return sequence;
        }

        [DebuggerHidden]
        IRecordCursor IRecordSequence2.CreateCursor()
        {
            return ((IRecordSequence<int>)this).GetEnumerator();
        }
    }

    internal sealed partial class ScrambledSequence
        : IRecordSequence<int>
        , IRecordSequence2
        , IRecordCursor2<int>
        , IReleasable
        , IRecordCursor
    {
        private int state;
        private int current;
        private int initialThreadId;
        /// <summary>
        /// The copy of Seed taken by GetEnumerator; it serves as both the inner Count and the xor
        /// mask.
        /// </summary>
        private int seed;
        /// <summary>
        /// Set before GetEnumerator. It becomes the inner ChecksumSequence's Count, so it also
        /// limits how many values that source can give.
        /// </summary>
        public int Seed;
        private int remaining;
        private IRecordCursor2<int> source;

        [DebuggerHidden]
        public ScrambledSequence(int state)
        {
            this.state = state;
            this.initialThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        bool IRecordCursor.MoveNext()
        {
            bool completed = false;
            try
            {
                switch (this.state)
                {
                    case 0:
                        this.state = -1;
                        // At most seven values are yielded.
                        this.remaining = 7;
                        var inner = new ChecksumSequence(-2);
                        inner.Count = this.seed;
                        this.source = ((IRecordSequence<int>)inner).GetEnumerator();
                        this.state = -3;
                        break;
                    case 1:
                        this.state = -3;
                        // Checked before pulling, so the eighth call ends the cursor. A shorter
                        // inner sequence ends it sooner; for example, Seed 3 gives three values.
                        if (this.remaining == 0)
                        {
                            ReleaseSource();
                            completed = true;
                            return false;
                        }
                        break;
                    default:
                        completed = true;
                        return false;
                }

                if (this.source.MoveNext())
                {
                    // Each value is xored with seed, then with one constant if its low two bits
                    // are zero, then with another if its low four bits are zero after that first
                    // change.
                    int value = this.source.Current() ^ this.seed;
                    if ((value & 3) == 0)
                    {
                        value = value ^ 2005660044;
                    }
                    this.remaining = this.remaining - 1;
                    if ((value & 15) == 0)
                    {
                        value = value ^ -1189707964;
                    }
                    this.current = value;
                    this.state = 1;
                    completed = true;
                    return true;
                }

                ReleaseSource();
                this.source = null;
                completed = true;
                return false;
            }
            finally
            {
                if (!completed)
                    ((IReleasable)this).Release();
            }
        }

        private void ReleaseSource()
        {
            this.state = -1;
            if (this.source != null)
            {
                this.source.Release();
            }
        }

        [DebuggerHidden]
        int IRecordCursor2<int>.Current()
        {
            return this.current;
        }

        [DebuggerHidden]
        void IRecordCursor.Reset()
        {
            throw new NotSupportedException();
        }

        [DebuggerHidden]
        object IRecordCursor.Current()
        {
            return this.current;
        }

        [DebuggerHidden]
        IRecordCursor2<int> IRecordSequence<int>.GetEnumerator()
        {
            ScrambledSequence sequence;
            if (this.state == -2 && this.initialThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                this.state = 0;
                sequence = this;
            }
            else
            {
                sequence = new ScrambledSequence(0);
            }
            // Seed is copied here, so it must be set before GetEnumerator is called.
            sequence.seed = this.Seed;
            return sequence;
        }

        [DebuggerHidden]
        IRecordCursor IRecordSequence2.CreateCursor()
        {
            return ((IRecordSequence<int>)this).GetEnumerator();
        }
    }
}

/*
 * Builds three chained integer sequences as hand-written cursor state machines. PowersOfTwo
 * produces an endless doubling series. AccumulatingSequence reads it to mix each step into a
 * running value and stops after Length items. TransformedSequence reads an AccumulatingSequence of
 * length Start, XORs each item with Start and applies bit-conditioned XOR masks, stopping after at
 * most seven items. Each class is both its own enumerable and its own cursor; GetEnumerator hands
 * out the same instance only once, on the creating thread. Reset is not supported.
 */
using System;
using System.Threading;

/// <summary>
/// Integer sequence generators.
/// </summary>
internal static partial class IntSequences
{
    internal sealed partial class TransformedSequence : SequenceBase<int>, ICursorSource, ITypedCursor<int>, IUpdatable, ICursor
    {
        /// <summary>
        /// State codes used by MoveNext and GetEnumerator: -2 means created but not yet handed out,
        /// 0 means ready to start, -3 means running with an inner cursor held, 1 means an item was
        /// just produced, and -1 means finished.
        /// </summary>
        private int _state;
        private int _current;
        private readonly int _threadId;
        private int _start;
        /// <summary>
        /// Public input copied into _start by GetEnumerator, so setting it after enumeration has
        /// begun has no effect on that cursor.
        /// </summary>
        public int Start;
        private int _remaining;
        private ITypedCursor<int> _inner;

        public TransformedSequence(int state)
        {
            _state = state;
            _threadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Yields at most seven values: the first call sets _remaining to 7 and each item
        /// decrements it, so the eighth call sees zero and stops. It stops earlier if the inner
        /// sequence ends; with Start between 1 and 6 it yields Start items.
        /// </summary>
        bool ICursor.MoveNext()
        {
            try
            {
                switch (_state)
                {
                    case 0:
                    {
                        _state = -1;
                        _remaining = 7;
                        var source = new AccumulatingSequence(-2);
                        source.Length = _start;
                        // The new source is still in state -2 on this thread, so GetEnumerator
                        // returns the source itself as the cursor.
                        _inner = ((SequenceBase<int>)source).GetEnumerator();
                        _state = -3;
                        break;
                    }
                    case 1:
                    {
                        _state = -3;
                        if (_remaining == 0)
                        {
                            ReleaseInner();
                            return false;
                        }

                        break;
                    }
                    default:
                        return false;
                }

                if (!_inner.MoveNext())
                {
                    ReleaseInner();
                    _inner = null;
                    return false;
                }

                var value = _inner.GetCurrent() ^ _start;
                // The second test checks the value after the first XOR, so one item can receive
                // both masks.
                if ((value & 3) == 0)
                {
                    value = value ^ 2005660044;
                }

                _remaining--;
                if ((value & 15) == 0)
                {
                    value = value ^ -1189707964;
                }

                _current = value;
                _state = 1;
                return true;
            }
            catch
            {
                ((IUpdatable)this).Refresh();
                throw;
            }
        }

        private void ReleaseInner()
        {
            _state = -1;
            if (_inner != null)
            {
                _inner.Refresh();
            }
        }

        int ITypedCursor<int>.GetCurrent()
        {
            return _current;
        }

        void ICursor.Reset()
        {
            throw new NotSupportedException();
        }

        object ICursor.GetCurrent()
        {
            return _current;
        }

        ITypedCursor<int> SequenceBase<int>.GetEnumerator()
        {
            TransformedSequence result;
            // Reusing this instance is allowed only for its first enumeration on the creating
            // thread; any later or cross-thread request gets a fresh cursor, so enumerations never
            // share state.
            if (_state == -2 && _threadId == Thread.CurrentThread.ManagedThreadId)
            {
                _state = 0;
                result = this;
            }
            else
            {
                result = new TransformedSequence(0);
            }

            result._start = Start;
            return result;
        }

        ICursor ICursorSource.GetEnumerator()
        {
            return ((SequenceBase<int>)this).GetEnumerator();
        }
    }

    internal sealed class PowersOfTwo : SequenceBase<int>, ICursorSource, ITypedCursor<int>, IUpdatable, ICursor
    {
        private int _state;
        private int _current;
        private readonly int _threadId;
        private int _value;

        public PowersOfTwo(int state)
        {
            _state = state;
            _threadId = Thread.CurrentThread.ManagedThreadId;
        }

        void IUpdatable.Refresh()
        {
        }

        /// <summary>
        /// Produces 1, 2, 4, 8, 16, 32, then 5, 10, 20, 40 and so on. Only the first pass reaches
        /// 64, because every later value is 5 times a power of two, so the series never reports an
        /// end.
        /// </summary>
        bool ICursor.MoveNext()
        {
            switch (_state)
            {
                case 0:
                    _state = -1;
                    _value = 1;
                    break;
                case 1:
                    _state = -1;
                    _value += _value;
                    if (_value == 64)
                    {
                        _value = 5;
                    }

                    break;
                default:
                    return false;
            }

            _current = _value;
            _state = 1;
            return true;
        }

        int ITypedCursor<int>.GetCurrent()
        {
            return _current;
        }

        void ICursor.Reset()
        {
            throw new NotSupportedException();
        }

        object ICursor.GetCurrent()
        {
            return _current;
        }

        ITypedCursor<int> SequenceBase<int>.GetEnumerator()
        {
            if (_state == -2 && _threadId == Thread.CurrentThread.ManagedThreadId)
            {
                _state = 0;
                return this;
            }

            return new PowersOfTwo(0);
        }

        ICursor ICursorSource.GetEnumerator()
        {
            return ((SequenceBase<int>)this).GetEnumerator();
        }
    }

    internal sealed partial class AccumulatingSequence : SequenceBase<int>, ICursorSource, ITypedCursor<int>, IUpdatable, ICursor
    {
        private int _state;
        private int _current;
        private readonly int _threadId;
        private int _remaining;
        public int Length;
        private int _previous;
        private int _value;
        private ITypedCursor<int> _inner;
        private int _innerCurrent;

        public AccumulatingSequence(int state)
        {
            _state = state;
            _threadId = Thread.CurrentThread.ManagedThreadId;
        }

        bool ICursor.MoveNext()
        {
            try
            {
                switch (_state)
                {
                    case 0:
                    {
                        _state = -1;
                        _previous = 0;
                        _value = 1;
                        _inner = ((SequenceBase<int>)new PowersOfTwo(-2)).GetEnumerator();
                        _state = -3;
                        break;
                    }
                    case 1:
                    {
                        _state = -3;
                        // Stops after exactly Length items: with a Length of 3 the counter goes 2,
                        // 1, 0 on the second, third and fourth calls, and the fourth ends the
                        // sequence. A Length of zero or less never reaches zero here, so the
                        // sequence runs on indefinitely.
                        _remaining = _remaining - 1;
                        if (_remaining == 0)
                        {
                            ReleaseInner();
                            return false;
                        }

                        var last = _value;
                        // Mixes in the power that the inner cursor read on the previous step. For
                        // the second item, last is 1, previous is 0, _remaining is Length-1 and
                        // _innerCurrent is 1, giving Length ^ (-1358275320 + 1).
                        _value = (last + _previous + _remaining) ^ (-1358275320 + _innerCurrent);
                        _previous = last;
                        break;
                    }
                    default:
                        return false;
                }

                if (!_inner.MoveNext())
                {
                    ReleaseInner();
                    _inner = null;
                    return false;
                }

                _innerCurrent = _inner.GetCurrent();
                _current = _value;
                _state = 1;
                return true;
            }
            catch
            {
                ((IUpdatable)this).Refresh();
                throw;
            }
        }

        private void ReleaseInner()
        {
            _state = -1;
            if (_inner != null)
            {
                _inner.Refresh();
            }
        }

        int ITypedCursor<int>.GetCurrent()
        {
            return _current;
        }

        void ICursor.Reset()
        {
            throw new NotSupportedException();
        }

        object ICursor.GetCurrent()
        {
            return _current;
        }

        ITypedCursor<int> SequenceBase<int>.GetEnumerator()
        {
            AccumulatingSequence result;
            if (_state == -2 && _threadId == Thread.CurrentThread.ManagedThreadId)
            {
                _state = 0;
                result = this;
            }
            else
            {
                result = new AccumulatingSequence(0);
            }

            // Each cursor takes its count from Length at the moment GetEnumerator is called.
            result._remaining = Length;
            return result;
        }

        ICursor ICursorSource.GetEnumerator()
        {
            return ((SequenceBase<int>)this).GetEnumerator();
        }
    }
}

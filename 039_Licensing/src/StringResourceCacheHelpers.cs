using System;

// Generated helpers that StringResourceCache (the string table reader of the older merged build,
// compiled here for License) calls while it opens its encrypted resource. That resource and the
// decoder behind these helpers are not part of the sources; the helpers are declared so that the
// reader compiles, and the reader fails on the missing resource before it reaches them.

internal static class aa
{
    internal static long lh()
    {
        throw new NotSupportedException();
    }
}

internal static class am
{
    internal sealed class ar : au<int>
    {
        public int ng;

        public ar(int state)
        {
        }

        public bk<int> GetEnumerator()
        {
            throw new NotSupportedException();
        }
    }
}

internal interface au<T>
{
    bk<T> GetEnumerator();
}

internal interface bk<T>
{
    bool __na0351c13391322fcf92fc029();

    T __n77c0487241392320c1307c7e();

    void __n6bfbfe12e06defbe08beb2aa();
}

/*
 * Event arguments carrying a typed payload and an optional untyped tag. Both are set only by the
 * constructors, since the setters are private.
 */
using System;

sealed class ValueEventArgs<T0> : EventArgs
{
    private T0 payload;
    private object tag;

    public ValueEventArgs(T0 p_Value)
    {
        SetPayload(p_Value);
        SetTag(null);
    }

    /// <summary>
    /// Chains to the one-argument constructor, then overwrites its null tag with the extra data.
    /// </summary>
    public ValueEventArgs(T0 p_Value, object p_additionalData) : this(p_Value)
    {   
        SetTag(p_additionalData);
    }

    public T0 GetPayload()
    {
        return payload;
    }

    private void SetPayload(T0 value)
    {
        payload = value;
    }

    public object GetTag()
    {
        return tag;
    }

    private void SetTag(object value)
    {
        tag = value;
    }
}

/*
 * Owns one optional IDisposable and disposes it at most once: Dispose releases the wrapped object
 * and clears the field, so an empty holder or a repeated Dispose does nothing.
 */
using System;

internal class DisposableHolder<T> : IDisposable where T : class, IDisposable
{
    // Wrapped object
    private T _custom;

    #region Constructor

    public DisposableHolder() : this(null) { }
    public DisposableHolder(T custom)
    {
        SetValue(custom);
    }

    #endregion

    #region Getter & Setter

    public T GetValue()
    {
        return _custom;
    }

    private void SetValue(T custom)
    {
        _custom = custom;
    }

    #endregion

    #region Behaviour

    public void Dispose()
    {
        var custom = GetValue();
        if (custom == null)
        {
            return;
        }

        // dispose and remove 
        custom.Dispose();
        // After this GetValue returns null, which is what makes a second Dispose a no-op.
        SetValue(null);
    }

    #endregion
}

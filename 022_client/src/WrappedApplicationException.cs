/*
 * An ApplicationException whose message wraps the given text between two resolved strings.
 */
using System;

internal sealed class WrappedApplicationException : ApplicationException {
    public WrappedApplicationException(string message)
        : base(StringResolver.GetString(-378098004) + message + StringResolver.GetString(-378097986)) {
    }
}

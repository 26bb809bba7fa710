/*
 * Defines exception types that wrap standard .NET exceptions around a QuatevioLogMessage. Every
 * public constructor chains to one that hands message.ToString() to the base exception as its
 * text, then passes the same message object to the AddQuatevioLogMessage extension on the new
 * instance. The base constructor always runs first, so the message text, inner exception and any
 * parameter or file name are set before the extension call. Each type keeps its base class's catch
 * behaviour, so catch blocks written for the framework type also catch the wrapper.
 */
using System;
using quatevio.Sdk.Log4Net;


namespace Quatevio.Ssp.Common.QuatevioException
{
    /// <summary>
    /// Catching System.Exception or this type catches it; its base is plain Exception rather than a
    /// more specific framework class.
    /// </summary>
    public class QuatevioException : Exception
    {
        /// <summary>
        /// Throughout these types, message.ToString() becomes the exception text, so a null message
        /// throws NullReferenceException before construction, except in
        /// QuatevioApplicationException.
        /// </summary>
        public QuatevioException(QuatevioLogMessage message) : this(message, innerException: null) { }

        public QuatevioException(QuatevioLogMessage message, Exception innerException)
            : base(message.ToString(), innerException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }
	
    public class QuatevioApplicationException : ApplicationException
    {
        public QuatevioApplicationException(QuatevioLogMessage message) : this(message, innerException: null) { }

        /// <summary>
        /// This is the only constructor here that checks for null. A null message gives the base a
        /// null text, so Message falls back to the framework's default wording, and null is still
        /// passed to AddQuatevioLogMessage.
        /// </summary>
        public QuatevioApplicationException(QuatevioLogMessage message, Exception innerException)
            : base(message != null ? message.ToString() : null, innerException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    public class QuatevioArgumentException : ArgumentException
    {
        /// <summary>
        /// A bare null as the second argument of a two-argument call is ambiguous between the
        /// innerException and paramName overloads, so callers must cast it or use a named argument.
        /// </summary>
        public QuatevioArgumentException(QuatevioLogMessage message) : this(message, null, null) { }

        public QuatevioArgumentException(QuatevioLogMessage message, Exception innerException)
            : this(message, null, innerException) { }

        public QuatevioArgumentException(QuatevioLogMessage message, string paramName)
            : this(message, paramName, null) { }

        public QuatevioArgumentException(QuatevioLogMessage message, string paramName, Exception innerException)
            : base(message.ToString(), paramName, innerException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    public class QuatevioArgumentNullException : ArgumentNullException
    {
        public QuatevioArgumentNullException(QuatevioLogMessage message, Exception innerException)
            : base(message.ToString(), innerException)
        {
            this.AddQuatevioLogMessage(message);
        }

        /// <summary>
        /// ArgumentNullException takes paramName before message, which is why this overload puts
        /// paramName first, unlike the other types.
        /// </summary>
        public QuatevioArgumentNullException(string paramName, QuatevioLogMessage message)
            : base(paramName, message.ToString())
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    public class QuatevioArgumentOutOfRangeException : ArgumentOutOfRangeException
    {
        /// <summary>
        /// The single null resolves to the innerException overload; the paramName overload needs
        /// three arguments.
        /// </summary>
        public QuatevioArgumentOutOfRangeException(QuatevioLogMessage message) : this(message, null) { }

        public QuatevioArgumentOutOfRangeException(QuatevioLogMessage message, Exception innerException)
            : base(message.ToString(), innerException)
        {
            this.AddQuatevioLogMessage(message);
        }

        /// <summary>
        /// ArgumentOutOfRangeException takes paramName and actualValue before the message text, so
        /// the order here follows the base.
        /// </summary>
        public QuatevioArgumentOutOfRangeException(QuatevioLogMessage message, string paramName, object actualValue)
            : base(paramName, actualValue, message.ToString())
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    public class QuatevioDirectoryNotFoundException : System.IO.DirectoryNotFoundException
    {
        public QuatevioDirectoryNotFoundException(QuatevioLogMessage message) : this(message, innerException: null) { }

        public QuatevioDirectoryNotFoundException(QuatevioLogMessage message, Exception innerException)
            : base(message.ToString(), innerException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    public class QuatevioFileNotFoundException : System.IO.FileNotFoundException
    {
        public QuatevioFileNotFoundException(QuatevioLogMessage message) : this(message, null, null) { }

        public QuatevioFileNotFoundException(QuatevioLogMessage message, Exception innerException)
            : this(message, null, innerException) { }

        /// <summary>
        /// As with QuatevioArgumentException, a bare null second argument is ambiguous between
        /// fileName and innerException.
        /// </summary>
        public QuatevioFileNotFoundException(QuatevioLogMessage message, string fileName)
            : this(message, fileName, null) { }

        public QuatevioFileNotFoundException(QuatevioLogMessage message, string fileName, Exception innerException)
            : base(message.ToString(), fileName, innerException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    public class QuatevioIOException : System.IO.IOException
    {
        public QuatevioIOException(QuatevioLogMessage message) : this(message, null) { }

        /// <summary>
        /// The inner exception must be an IOException. Other exception types cannot be passed as
        /// the cause through this type.
        /// </summary>
        public QuatevioIOException(QuatevioLogMessage message, System.IO.IOException ioException)
            : base(message.ToString(), ioException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    public class QuatevioInvalidOperationException : InvalidOperationException
    {
        public QuatevioInvalidOperationException(QuatevioLogMessage message) : this(message, innerException: null) { }

        public QuatevioInvalidOperationException(QuatevioLogMessage message, Exception innerException)
            : base(message.ToString(), innerException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    public class QuatevioKeyNotFoundException : System.Collections.Generic.KeyNotFoundException
    {
        public QuatevioKeyNotFoundException(QuatevioLogMessage message) : this(message, innerException: null) { }

        public QuatevioKeyNotFoundException(QuatevioLogMessage message, Exception innerException)
            : base(message.ToString(), innerException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    public class QuatevioNotSupportedException : NotSupportedException
    {
        public QuatevioNotSupportedException(QuatevioLogMessage message) : this(message, innerException: null) { }

        public QuatevioNotSupportedException(QuatevioLogMessage message, Exception innerException)
            : base(message.ToString(), innerException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    /// <summary>
    /// It derives from ApplicationException, so a catch for System.NotImplementedException does not
    /// catch it.
    /// </summary>
    public class QuatevioNotImplementedException : ApplicationException
    {
        public QuatevioNotImplementedException(QuatevioLogMessage message) : this(message, innerException: null) { }

        public QuatevioNotImplementedException(QuatevioLogMessage message, Exception innerException)
            : base(message.ToString(), innerException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    public class QuatevioSecurityException : System.Security.SecurityException
    {
        /// <summary>
        /// SecurityException is called with only the message, so this type has no overload that
        /// takes an inner exception.
        /// </summary>
        public QuatevioSecurityException(QuatevioLogMessage message) : base(message.ToString())
        {
            this.AddQuatevioLogMessage(message);
        }
    }

    /// <summary>
    /// It derives from ApplicationException, so a catch for System.TimeoutException does not catch
    /// it. Catch this type or ApplicationException instead.
    /// </summary>
    public class QuatevioTimeoutException : ApplicationException
    {
        public QuatevioTimeoutException(QuatevioLogMessage message) : this(message, innerException: null) { }

        public QuatevioTimeoutException(QuatevioLogMessage message, Exception innerException)
            : base(message.ToString(), innerException)
        {
            this.AddQuatevioLogMessage(message);
        }
    }
}

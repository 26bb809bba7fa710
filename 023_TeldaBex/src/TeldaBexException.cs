/*
 * Defines an exception that carries an integer code alongside its message, optionally wrapping the
 * exception that caused it.
 */
namespace TeldaBex
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class TeldaBexException : Exception
    {
        /// <summary>
        /// Set once by the public constructors and read-only afterwards.
        /// </summary>
        public int Code { get; }

        public TeldaBexException(int code, string message) : base(message)
        {
            Code = code;
        }

        public TeldaBexException(int code, string message, Exception ex) : base(message, ex)
        {
            Code = code;
        }

        protected TeldaBexException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

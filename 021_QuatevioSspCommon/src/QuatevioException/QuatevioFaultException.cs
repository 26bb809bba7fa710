/*
 * A WCF FaultException<T> whose overloads mirror the base constructors. Each overload taking
 * QuatevioLogMessage turns it into the reason text with ToString() and then attaches it through
 * ExceptionExtension. The FaultReason overloads pass straight through to the base and attach
 * nothing.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using quatevio.Sdk.Log4Net;


namespace Quatevio.Ssp.Common.QuatevioException
{
    /// <summary>
    /// Constructors taking a QuatevioLogMessage use its text as the fault reason and attach the
    /// message to the exception for structured logging.
    /// </summary>
    public class QuatevioFaultException<T> : FaultException<T>
    {
        public QuatevioFaultException(T detail) : base(detail) { }

        public QuatevioFaultException(T detail, QuatevioLogMessage reason) : base(detail, reason.ToString())
        {
            ExceptionExtension.AddQuatevioLogMessage(this, reason);
        }

        /// <summary>
        /// No log message is attached here, so structured logging sees only the base fault.
        /// </summary>
        public QuatevioFaultException(T detail, FaultReason reason) : base(detail, reason) { }

        public QuatevioFaultException(T detail, QuatevioLogMessage reason, FaultCode code) : base(detail, reason.ToString(), code)
        {
            ExceptionExtension.AddQuatevioLogMessage(this, reason);
        }

        public QuatevioFaultException(T detail, FaultReason reason, FaultCode code) : base(detail, reason, code) { }

        public QuatevioFaultException(T detail, QuatevioLogMessage reason, FaultCode code, string action) : base(detail, reason.ToString(), code, action)
        {
            ExceptionExtension.AddQuatevioLogMessage(this, reason);
        }

        public QuatevioFaultException(T detail, FaultReason reason, FaultCode code, string action) : base(detail, reason, code, action) { }

        /// <summary>
        /// This is the serialization constructor, so the exception can be rebuilt when it is
        /// deserialized.
        /// </summary>
        protected QuatevioFaultException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}

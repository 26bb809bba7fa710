/*
 * Holds the details of a failed remote method call: the constructor builds the exception text from
 * the method name, message id and error text, and stores the name, id and related message object
 * for callers to read.
 */
using System;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Exceptions
{
    public class RemoteChannelProtocolRemoteMethodException : ApplicationException
    {
        /// <summary>
        /// The format string is looked up from MethodNameTable, and the three values are passed in
        /// as its arguments. exceptionString survives only inside that built text.
        /// </summary>
        public RemoteChannelProtocolRemoteMethodException(string methodName, int messageId, Message message, string exceptionString) : base(string.Format(global::MethodNameTable.GetName(1365137595), methodName, messageId, exceptionString))
        {
            MethodName = methodName;
            MessageId = messageId;
            Message = message;
        }
        private string _methodName;
        /// <summary>
        /// Private setters mean the name, id and message are fixed once the constructor returns.
        /// </summary>
        public string MethodName
        {
            get { return _methodName; }
            private set { _methodName = value; }
        }
        private int _messageId;
        public int MessageId
        {
            get { return _messageId; }
            private set { _messageId = value; }
        }
        private Message _message;
        /// <summary>
        /// Read through this type, Message gives the protocol message object, not the built text.
        /// The text is still reachable through an Exception-typed reference.
        /// </summary>
        public Message Message
        {
            get { return _message; }
            private set { _message = value; }
        }
    }
}

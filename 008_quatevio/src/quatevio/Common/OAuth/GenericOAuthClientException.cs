/*
 * Defines an exception for OAuth client failures that carries an ErrorCode and a
 * QuatevioLogMessage, whose text becomes the exception message.
 */
using quatevio.Sdk.Log4Net;
using System;


namespace quatevio.Common.OAuth
{
    public class GenericOAuthClientException : ApplicationException
    {

        #region public Constructors

        /// <summary>
        /// Delegates to the three-argument constructor with a null inner exception, so both
        /// constructors set the code and attach the message the same way.
        /// </summary>
        public GenericOAuthClientException(ErrorCode errorCode, QuatevioLogMessage message) : this(errorCode, message, null)
        {
        }

        public GenericOAuthClientException(ErrorCode errorCode, QuatevioLogMessage message, System.Exception innerException) : base(message.ToString(), innerException)
        {
            this.ErrorCode = errorCode;
            this.AddQuatevioLogMessage(message);
        }

        #endregion public Constructors

        #region public Properties

        public ErrorCode ErrorCode { get => _errorCode; set => _errorCode = value; }

        #endregion public Properties

        #region private Fields

        ErrorCode _errorCode;

        #endregion private Fields

    }
}

/*
 * Builds its message by putting the error code in front of the caller's text. The code is set once
 * in the constructor and can only be read afterwards.
 */
using System;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// Kiosk-specific exception type.
    /// Contains a kiosk protocol error code.
    /// </summary>
    public class KioskException : ApplicationException
    {
        KioskProtocol.ErrorCode _errorCode;

        /// <summary>
        /// string.Format renders a defined enum code by its name in the message.
        /// </summary>
        public KioskException(KioskProtocol.ErrorCode errorCode, string message)
            : base(string.Format("Kiosk protocol errorcode {0}: {1}", errorCode, message))
        {
            _SetErrorCode(errorCode);
        }

        #region properties

        public KioskProtocol.ErrorCode ErrorCode
        {
            get { return _errorCode; }
        }

        #endregion

        #region private

        private void _SetErrorCode(KioskProtocol.ErrorCode errorCode)
        {
            _errorCode = errorCode;
        }

        #endregion
    }
}

/*
 * Wraps an UnexpectedResponseException and, on construction, reads the response body as JSON to
 * fill an error field, description, URI and, when the field text names an AccessTokenErrorCode
 * member, a typed error code. The JSON token paths come from EncodedStrings.GetString.
 */
using Newtonsoft.Json.Linq;
using OAuth2.Client;
using System;

namespace quatevio.Common.OAuth
{
    public class PreparedUnexpectedResponseException
        : UnexpectedResponseException
    {
        #region Members

        AccessTokenErrorCode? _errorCode;
        string _errorField;
        string _errorDesscription;
        string _errorUri;
        #endregion

        #region Constructors
        /// <summary>
        /// A null exception gives the base a null response and field name, so the parsing step
        /// below returns at once and every error property stays null.
        /// </summary>
        public PreparedUnexpectedResponseException(UnexpectedResponseException e)
            : base(e?.Response, e?.FieldName)
        {
            this.prepareResponseInformationFromException();
        }
        #endregion

        #region Properties
        public AccessTokenErrorCode? ErrorCode
        {
            get => this._errorCode;
            set => this._errorCode = value;
        }
        public string ErrorField
        {
            get => this._errorField;
            set => this._errorField = value;
        }
        public string ErrorDescription
        {
            get => this._errorDesscription;
            set => this._errorDesscription = value;
        }
        public string ErrorUri
        {
            get => this._errorUri;
            set => this._errorUri = value;
        }
        #endregion

        private void prepareResponseInformationFromException()
        {
            // No body means nothing to parse; the properties keep their default null values.
            if (this.Response?.Content == null)
            {
                return;
            }
            // Any failure, such as content that is not a JSON object, is swallowed, leaving
            // whatever properties were set before the throw and null for the rest.
            try
            {
                var jObject = JObject.Parse(this.Response.Content);
                this.ErrorField = jObject?.SelectToken(EncodedStrings.GetString(-1886069918))?.ToString();
                // Enum.TryParse also accepts numeric strings, so an error field of "2" yields
                // invalid_grant; unmatched text leaves ErrorCode null.
                if (Enum.TryParse(this.ErrorField, out AccessTokenErrorCode errorCode))
                {
                    this.ErrorCode = errorCode;
                }
                this.ErrorDescription = jObject?.SelectToken(EncodedStrings.GetString(-1886071872))?.ToString();
                this.ErrorUri = jObject?.SelectToken(EncodedStrings.GetString(-1886072792))?.ToString();
            }
            catch (Exception )
            {
            }
            return;
        }

        /// <summary>
        /// True once ErrorCode holds a value, whether it came from parsing or from the public
        /// setter.
        /// </summary>
        public bool IsValidErrorCode()
            => this.ErrorCode != null;
        /// <summary>
        /// Prefers the field name, then the raw response body, then the base exception message.
        /// </summary>
        public override string ToString()
            => this.FieldName ?? this.Response?.Content ?? this.Message;
    }
}

/*
 * Builds the structured log messages used for OAuth failures. Each message text comes from
 * EncodedStrings.GetString with a fixed numeric id, and the factory methods attach related values
 * under the property keys in the nested Keys class. One message is a shared static field, while
 * every other message is produced by a method or property that calls Create again on each use.
 */
using quatevio.Sdk.Log4Net;
using RestSharp;
using System;

namespace quatevio.Common.OAuth
{
    public class OAuthLogMessages
        : ImmutableQuatevioLogMessage
    {
        #region Nested Types
        /// <summary>
        /// Property keys that tag values attached to the messages below; each key is created once,
        /// when the type initializes, and is reused by every message that carries it.
        /// </summary>
        public class Keys
         : QuatevioLogPropertyKey
        {
            public static readonly QuatevioLogPropertyKey OAuthMethodName = QuatevioLogPropertyKey.Create(EncodedStrings.GetString(-1886071242));

            public static readonly QuatevioLogPropertyKey OAuthResourceUri = QuatevioLogPropertyKey.Create(EncodedStrings.GetString(-1886071272));

            public static readonly QuatevioLogPropertyKey OAuthConfigurationParameterName = QuatevioLogPropertyKey.Create(EncodedStrings.GetString(-1886071293));

            public static readonly QuatevioLogPropertyKey JwtValidationReason = QuatevioLogPropertyKey.Create(EncodedStrings.GetString(-1886071195));

            public static readonly QuatevioLogPropertyKey JwksLink = QuatevioLogPropertyKey.Create(EncodedStrings.GetString(-1886071229));

            public static readonly QuatevioLogPropertyKey OAuthTokenType = QuatevioLogPropertyKey.Create(EncodedStrings.GetString(-1886071118));

            public static readonly QuatevioLogPropertyKey OAuthAccessTokenParamName = QuatevioLogPropertyKey.Create(EncodedStrings.GetString(-1886071129));

            public static readonly QuatevioLogPropertyKey OAuthHttpStatusCode = QuatevioLogPropertyKey.Create(EncodedStrings.GetString(-1886071161));

            public static readonly QuatevioLogPropertyKey OAuthResponseContent = QuatevioLogPropertyKey.Create(EncodedStrings.GetString(-1886071059));
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Parameterless constructor; no message text or properties are set here, since the static
        /// factories below build the real messages.
        /// </summary>
        public OAuthLogMessages()
        {
        }
        #endregion

        #region Public Static Log Messages
        /// <summary>
        /// A static field, so Create runs once when the type initializes and every caller gets the
        /// same instance, unlike the expression-bodied members below.
        /// </summary>
        public static QuatevioLogMessage ErrorWhileTryingToFormatResponse = Create(EncodedStrings.GetString(-1886071096));
        /// <summary>
        /// Tags the message with the method name under OAuthMethodName, so log filters can select
        /// failures by method.
        /// </summary>
        public static QuatevioLogMessage MethodNotSupported(string methodName)
            => Create(EncodedStrings.GetString(-1886071004),
            (Keys.OAuthMethodName, methodName));
        /// <summary>
        /// The resource URI is attached as given; a null value is passed on as the property value.
        /// </summary>
        public static QuatevioLogMessage ErrorWhileReceivingResources(string resourceUri)
            => Create(EncodedStrings.GetString(-1886071037),
            (Keys.OAuthResourceUri, resourceUri));
        /// <summary>
        /// Attaches the name of the configuration parameter that is absent, not its value.
        /// </summary>
        public static QuatevioLogMessage ProviderConfigurationIsMissingRequiredParameter(string parameterName)
            => Create(EncodedStrings.GetString(-1886070939),
            (Keys.OAuthConfigurationParameterName, parameterName));
        /// <summary>
        /// Expression-bodied property: each read calls Create again and returns a new message
        /// instead of a cached one.
        /// </summary>
        public static QuatevioLogMessage RequiredJwtMissingInGetToken
            => Create(EncodedStrings.GetString(-1886070880));
        public static QuatevioLogMessage InvalidJwksProvided
            => Create(EncodedStrings.GetString(-1886071761));
        /// <summary>
        /// The validation reason text is stored under JwtValidationReason.
        /// </summary>
        public static QuatevioLogMessage JwtValidationFailed(string jwtValidationReason)
             => Create(EncodedStrings.GetString(-1886071797),
            (Keys.JwtValidationReason, jwtValidationReason));
        /// <summary>
        /// The null-conditional turns a null link into a null property value instead of throwing
        /// while the message is built.
        /// </summary>
        public static QuatevioLogMessage CannotCreateJwksResponseStream(Uri link)
            => Create(EncodedStrings.GetString(-1886071705),
            (Keys.JwksLink, link?.ToString()));
        /// <summary>
        /// Same null handling as the message above, but with a different message text id.
        /// </summary>
        public static QuatevioLogMessage CannotDownloadContentOfJwksLink(Uri link)
            => Create(EncodedStrings.GetString(-1886071646),
            (Keys.JwksLink, link?.ToString()));
        public static QuatevioLogMessage NoJwksConfigProvided
            => Create(EncodedStrings.GetString(-1886071554));
        /// <summary>
        /// Like the other parameterless messages here, this carries no property values.
        /// </summary>
        public static QuatevioLogMessage DifferentNonceParameters
            => Create(EncodedStrings.GetString(-1886071502));
        public static QuatevioLogMessage NoNonceParameterInJwtToken
            => Create(EncodedStrings.GetString(-1886071441));
        public static QuatevioLogMessage NoNonceParameterProvided
            => Create(EncodedStrings.GetString(-1886071341));
        /// <summary>
        /// Records the token type that was rejected under OAuthTokenType.
        /// </summary>
        public static QuatevioLogMessage UnsupportedTokenType(string tokenType)
            => Create(EncodedStrings.GetString(-1886072135),
            (Keys.OAuthTokenType, tokenType));
        /// <summary>
        /// With a null response, both status and content become null; otherwise the status is the
        /// HttpStatusCode enum name, so a 401 response logs Unauthorized.
        /// </summary>
        public static QuatevioLogMessage UnauthorizedResourceCallWithoutBearerTryFallback(IRestResponse response)
            => Create(EncodedStrings.GetString(-1886072098),
            (Keys.OAuthHttpStatusCode, response?.StatusCode.ToString()),
            (Keys.OAuthResponseContent, response?.Content));
        /// <summary>
        /// Adds the access-token parameter name to the status and content pairs; a null response is
        /// handled the same way as in the message above.
        /// </summary>
        public static QuatevioLogMessage UnauthorizedResourceCallWithBearerAndAccessParamTryFallback(string accessTokenParamName, IRestResponse response)
=> Create(EncodedStrings.GetString(-1886071961),
    (Keys.OAuthAccessTokenParamName, accessTokenParamName),
    (Keys.OAuthHttpStatusCode, response?.StatusCode.ToString()),
    (Keys.OAuthResponseContent, response?.Content));
        #endregion
    }
}

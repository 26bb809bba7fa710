/*
 * Holds the results of a token call: access token, identity token, decoded JWT payload, key id and
 * raw JWKS response text. It only stores values and performs no validation.
 */
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;

namespace quatevio.Common.OAuth
{
    public class TokenResponse
    {
        #region Constructors
        public TokenResponse()
        {
        }
        #endregion

        #region Properties
        public string AccessToken
        {
            get => this._accessToken;
            set => this._accessToken = value;
        }
        public string IdentityToken
        {
            get => this._identityToken;
            set => this._identityToken = value;
        }
        /// <summary>
        /// Holds the JwtPayload type from System.IdentityModel.Tokens.Jwt, kept apart from the raw
        /// IdentityToken string.
        /// </summary>
        public JwtPayload JwtPayload
        {
            get => this._jwt;
            set => this._jwt = value;
        }
        public string JwtKid
        {
            get => this._jwtKid;
            set => this._jwtKid = value;
        }
        public string JwksResponse
        {
            set => this._jwksResponse = value;
            get => this._jwksResponse;
        }
        #endregion

        #region Members
        /// <summary>
        /// The backing fields are never initialized here, so every property reads null until it is
        /// assigned.
        /// </summary>
        private string _accessToken;
        private string _identityToken;
        private JwtPayload _jwt;
        private string _jwtKid;
        private string _jwksResponse;
        #endregion
    }
}

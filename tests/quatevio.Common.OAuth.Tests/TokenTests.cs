using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Microsoft.IdentityModel.Tokens;
using OAuth2.Client;
using OAuth2.Infrastructure;
using quatevio.Common.OAuth.Configuration;
using quatevio.Common.OAuth.Jwks;
using quatevio.Common.OAuth.JwtToken;
using Xunit;

namespace quatevio.Common.OAuth.Tests
{
    public class TokenTests
    {
        private static RsaSecurityKey NewKey(string kid) => new RsaSecurityKey(RSA.Create(2048)) { KeyId = kid };

        private static string Jwks(RsaSecurityKey key)
        {
            var p = key.Rsa.ExportParameters(false);
            return "{\"keys\":[{\"kty\":\"RSA\",\"use\":\"sig\",\"kid\":\"" + key.KeyId + "\",\"n\":\"" + Base64UrlEncoder.Encode(p.Modulus) + "\",\"e\":\"" + Base64UrlEncoder.Encode(p.Exponent) + "\"}]}";
        }

        private static string Token(RsaSecurityKey key, DateTime expires) => new JwtSecurityTokenHandler().CreateEncodedJwt(
            "https://idp", "client", new ClaimsIdentity(new[] { new Claim("sub", "u1"), new Claim("nonce", "n1") }),
            expires.AddHours(-2), expires, expires.AddHours(-2), new SigningCredentials(key, SecurityAlgorithms.RsaSha256));

        /// <summary>Answers each request on 127.0.0.1 with the given status and body; counts the requests.</summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            public int Requests;

            public Server(int status, string body)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                _listener.Prefixes.Add(Url);
                _listener.Start();
                new Thread(() =>
                {
                    while (_listener.IsListening)
                    {
                        try
                        {
                            var context = _listener.GetContext();
                            Interlocked.Increment(ref Requests);
                            var bytes = Encoding.UTF8.GetBytes(body);
                            context.Response.StatusCode = status;
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                            context.Response.Close();
                        }
                        catch (Exception) { }
                    }
                }) { IsBackground = true }.Start();
            }

            public string Url { get; }

            public void Dispose() => _listener.Close();
        }

        [Fact] // 008-06
        public void ValidatesAJwtAgainstTheServedJwks()
        {
            var key = NewKey("k1");
            using (var idp = new Server(200, Jwks(key)))
            {
                var jwksConfiguration = new JwksConfiguration { JwksUri = new Uri(idp.Url + "jwks") };
                var cache = new JsonWebKeySetCache(null);
                var jwks = cache.GetJsonWebKeySet(jwksConfiguration, false).Value;
                Assert.Equal(jwks.Key, cache.GetJsonWebKeySet(jwksConfiguration, false).Value.Key);
                Assert.Equal(1, idp.Requests);

                Func<string, TokenResponse> validate = token =>
                {
                    var response = new TokenResponse();
                    JwtTokenHelper.ValidateJwtToken(new JwtValidatorConfiguration
                    {
                        JwtTokenString = token, Jwks = jwks.Value, ClientId = "client", NonceParameter = "n1",
                        TokenValidationParameters = new TokenValidationParameters { ValidateLifetime = true, ValidateAudience = true }
                    }, response);
                    return response;
                };
                var valid = validate(Token(key, DateTime.UtcNow.AddHours(1)));
                Assert.Equal(("k1", "u1"), (valid.JwtKid, valid.JwtPayload.Sub));
                Assert.Throws<SecurityTokenExpiredException>(() => validate(Token(key, DateTime.UtcNow.AddMinutes(-10))));
                Assert.Throws<SecurityTokenSignatureKeyNotFoundException>(() => validate(Token(NewKey("k2"), DateTime.UtcNow.AddHours(1))));
                var forged = Token(NewKey("k1"), DateTime.UtcNow.AddHours(1));
                Assert.Throws<SecurityTokenInvalidSignatureException>(() => validate(forged));
                Assert.Equal("u1", JwtTokenHelper.ReadJwtToken(forged).Sub);
            }
        }

        [Fact] // 008-06: a key set without signing keys, and one that cannot be had
        public void RefusesUnusableKeySets()
        {
            Assert.Equal(ErrorCode.JwksIncludesNoSigningKey, Assert.Throws<GenericOAuthClientException>(() => JsonWebKeySetValidator.Validate("{\"keys\":[]}")).ErrorCode);
            Assert.Equal(ErrorCode.InvalidJwksProvided, Assert.Throws<GenericOAuthClientException>(() => JsonWebKeySetValidator.Validate("no json")).ErrorCode);
            using (var idp = new Server(404, ""))
            {
                var e = Assert.Throws<GenericOAuthClientException>(() => new JsonWebKeySetCaller().CallJwksUri(new JwksConfiguration { JwksUri = new Uri(idp.Url) }));
                Assert.Equal(ErrorCode.DownloadJwksFailed, e.ErrorCode);
            }
        }

        [Fact] // 008-07
        public void RedirectWithAnErrorGivesAPreparedUnexpectedResponse()
        {
            var parameters = RequestPayloadParameters.FromNameValueCollection(HttpUtility.ParseQueryString("error=access_denied&state=s1"));
            Assert.Equal(("access_denied", "s1"), (parameters.Error, parameters.State));
            var e = new PreparedUnexpectedResponseException(Assert.Throws<UnexpectedResponseException>(() => parameters.GetCodeOrThrowUnexpectedResponse()));
            Assert.Equal(("code", false), (e.ToString(), e.IsValidErrorCode()));
            Assert.Equal("c1", RequestPayloadParameters.FromNameValueCollection(HttpUtility.ParseQueryString("code=c1")).GetCodeOrThrowUnexpectedResponse());
        }

        [Fact] // 008-08, 008-07: a refused token call, its error fields read under their (hidden) names
        public void ExecuteAndVerifyRefusesAnErrorAnswer()
        {
            using (var ok = new Server(200, "{}"))
            using (var refused = new Server(400, "{\"-1886069918\":\"invalid_grant\",\"-1886071872\":\"bad code\"}"))
            {
                var factory = new RequestFactory();
                Func<string, string> call = url =>
                {
                    var endpoint = new Endpoint { BaseUri = url.TrimEnd('/'), Resource = "/token" };
                    return factory.CreateClient(endpoint).ExecuteAndVerify(factory.CreateRequest(endpoint)).Content;
                };
                Assert.Equal("{}", call(ok.Url));
                var e = new PreparedUnexpectedResponseException(Assert.Throws<UnexpectedResponseException>(() => call(refused.Url)));
                Assert.Equal((AccessTokenErrorCode.invalid_grant, "bad code"), (e.ErrorCode, e.ErrorDescription));
            }
        }
    }
}

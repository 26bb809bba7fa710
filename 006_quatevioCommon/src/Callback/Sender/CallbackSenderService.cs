/*
 * Sends a callback as an HTTP GET to a URI and picks how to authenticate from the option whose URL
 * pattern best matches it. The public methods choose that option and pass it to a dispatcher. The
 * dispatcher then adds a Basic Authorization header, hands the call to a loaded plugin, or sends
 * with no credentials. Plugin instances and HttpClient instances sit in static dictionaries that
 * every instance of the service shares. Plugins are keyed by their settings and clients by
 * callback mode. A non-success status comes back as an exception, and a cancelled send is rethrown
 * as a TimeoutException.
 */
using quatevio.Common.Callback.Authentication;
using quatevio.Common.Utils;
using quatevio.Plugin.Callback;
using quatevio.Plugin.Internal;
using quatevio.Sdk.Log4Net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace quatevio.Common.Callback.Sender
{

    public class CallbackSenderService : ICallbackSenderService
    {

        public const string BASIC_AUTHENTICATION_HEADER_NAME = "Basic";

        /// <summary>
        /// Static, so a cached plugin outlives any one service instance; lookups go through the
        /// Equals and GetHashCode of PluginSettings.
        /// </summary>
        private static readonly ConcurrentDictionary<PluginSettings, ICallbackSenderPlugin> _pluginDictionary = new ConcurrentDictionary<PluginSettings, ICallbackSenderPlugin>();
        /// <summary>
        /// Holds one client per callback mode. The wrapper remembers the proxy the client was built
        /// with, so a request with a different proxy replaces the entry.
        /// </summary>
        private static readonly ConcurrentDictionary<HttpCallbackMode, HttpClientWrapper> _httpClientDictionary = new ConcurrentDictionary<HttpCallbackMode, HttpClientWrapper>();

        private readonly ICallbackUrlPatternMatcher _urlPatternMatcher;
        private readonly IQuatevioLog _log;
        private readonly Lazy<ITaskUtility> _taskUtility;
        private readonly Lazy<IHttpMessageHandlerProvider> _messageHandlerProvider;
        private readonly Lazy<Internal.IPluginLoader<ICallbackSenderPlugin>> _pluginLoader;
        private readonly Lazy<IHttpCallbackModeProvider> _callbackModeProvider;

        public CallbackSenderService(
            IQuatevioLog log,
            ICallbackUrlPatternMatcher urlPatternMatcher,
            Lazy<Internal.IPluginLoader<ICallbackSenderPlugin>> pluginLoader,
            Lazy<ITaskUtility> taskUtility,
            Lazy<IHttpMessageHandlerProvider> messageHandlerProvider,
            Lazy<IHttpCallbackModeProvider> callbackModeProvider
            )
        {
            _urlPatternMatcher = urlPatternMatcher;
            _log = log;
            _taskUtility = taskUtility;
            _messageHandlerProvider = messageHandlerProvider;
            _pluginLoader = pluginLoader;
            _callbackModeProvider = callbackModeProvider;
        }

        public async Task SendCallbackAsync(string uri, ICollection<ICallbackAuthenticationOption> options, CancellationToken token)
        {
            var option = _urlPatternMatcher.GetBestMatchingOption(uri, options);

            // A null proxy makes the Basic and None paths use a client built without a proxy.
            await SendCallbackAsync(uri, null, option, token);
        }

        public async Task SendCallbackWithProxyAsync(string uri, WebProxy proxy, ICollection<ICallbackAuthenticationOption> options, CancellationToken token)
        {
            var option = _urlPatternMatcher.GetBestMatchingOption(uri, options);

            await SendCallbackAsync(uri, proxy, option, token);
        }

        /// <summary>
        /// The Plugin branch never sees the proxy; only the Basic and None paths pass it on to the
        /// HTTP client.
        /// </summary>
        private async Task SendCallbackAsync(string uri, WebProxy proxy, ICallbackAuthenticationOption options, CancellationToken token)
        {
            switch (options.Type)
            {
                case CallbackAuthenticationType.Basic:
                    var basicOption = options as CallbackAuthenticationOptionBasic;
                    // A Basic-typed option whose class is not CallbackAuthenticationOptionBasic
                    // fails the cast, so it ends up here just like missing credentials.
                    if (basicOption is null || basicOption.Options is null)
                    {
                        throw new ArgumentNullException($@"
                            When using the {nameof(CallbackAuthenticationType.Basic)} authentication type, one must provide a {nameof(CallbackAuthenticationOptionBasic)} option.
                            Check the type {typeof(CallbackAuthenticationOptionBasic).FullName} and assign it as callback url option.
                        ");
                    }
                    await this.SendCallbackAsync(uri, proxy, basicOption.Options, token);
                    break;
                case CallbackAuthenticationType.Plugin:
                    await this.SendCallbackAsync(uri, options, token);
                    break;
                case CallbackAuthenticationType.None:
                    // The cast to null selects the overload that takes BasicAuthenticationOptions,
                    // and GetRequestMessage then leaves out the Authorization header.
                    await this.SendCallbackAsync(uri, proxy, (BasicAuthenticationOptions)null, token);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private async Task SendCallbackAsync(string uri, ICallbackAuthenticationOption option, CancellationToken token)
        {
            // The pattern match checks the option's runtime type and binds the typed variable in
            // one step.
            if (!(option is CallbackAuthenticationOptionPlugin pluginCallbackOption))
            {
                throw new ArgumentNullException($@"
                        When using the {nameof(CallbackAuthenticationType.Plugin)} authentication type, one must provide a {nameof(CallbackAuthenticationOptionPlugin)} option.
                        Check the type {typeof(CallbackAuthenticationOptionPlugin).FullName} and assign it as callback url option.
                        ");
            }

            if (pluginCallbackOption.Settings is null)
            {
                throw new ArgumentNullException(nameof(CallbackAuthenticationOptionPlugin.Settings));
            }
            if (string.IsNullOrWhiteSpace(pluginCallbackOption.Settings.Assembly) || string.IsNullOrWhiteSpace(pluginCallbackOption.Settings.Type))
            {
                throw new ArgumentException("The assembly or type name is null or whitespaces only.");
            }

            // On a cache hit the loader is skipped entirely; the plugin's own send task and the
            // token are handed to the task utility.
            if (_pluginDictionary.TryGetValue(pluginCallbackOption.Settings, out var sender))
            {
                _log.InfoDelayed(InternalLogMessages.UsingCachedCallbackSenderPlugin(pluginCallbackOption.Settings.Type));
                _log.Trace(InternalLogMessages.SendingCallbackUsingType(pluginCallbackOption.Settings.Type));

                await _taskUtility.Value.RunWithCancellation(sender.SendCallbackAsync(uri, token), token);

                return;
            }

            _log.InfoDelayed(InternalLogMessages.NoCachedCallbackSenderPluginFoundCreateNewOne(pluginCallbackOption.Settings.Type));
            sender = _pluginLoader.Value.Load<CallbackSenderPluginWrapper>(pluginCallbackOption.Settings);
            if (sender is null)
            {
                throw new ApplicationException("Could not instantiate plugin '" + pluginCallbackOption.Settings.Type + "'.");
            }

            // If another thread stored a plugin for the same settings in the meantime, the update
            // lambda keeps that one. This call still sends with the instance it just loaded.
            _pluginDictionary.AddOrUpdate(pluginCallbackOption.Settings, sender, (key, value) => value);
            _log.Trace(InternalLogMessages.SendingCallbackUsingType(pluginCallbackOption.Settings.Type));

            await _taskUtility.Value.RunWithCancellation(sender.SendCallbackAsync(uri, token), token);
        }

        /// <summary>
        /// Reuses the cached client only when the current mode has an entry and its proxy matches;
        /// otherwise it builds a new one and overwrites the entry. For example, a call with proxy A
        /// caches client A, a later call with no proxy replaces it, and the next call with A builds
        /// yet another client.
        /// </summary>
        private HttpClient GetHttpClient(WebProxy proxy)
        {
            var callbackMode = _callbackModeProvider.Value.Get();
            if (_httpClientDictionary.TryGetValue(callbackMode, out var hcWrapper))
            {
                // The reference comparison covers the case where both proxies are null. The
                // null-conditional Equals returns false when the cached proxy is null but the new
                // one is not.
                if (proxy == hcWrapper.Proxy || (hcWrapper.Proxy?.Equals(proxy) ?? false))
                {
                    _log.Trace(InternalLogMessages.UsingCachedHttpClientInstance);
                    return hcWrapper.HttpClient;
                }
            }
            var hc = _messageHandlerProvider.Value.Get(callbackMode, proxy);
            // Passing true means the handler is disposed together with the HttpClient.
            var newWrapper = new HttpClientWrapper() { HttpClient = new HttpClient(hc, true), Proxy = proxy };
            // Both the add and the update factory return this call's wrapper, so the entry always
            // ends up holding the client just built.
            hcWrapper = _httpClientDictionary.AddOrUpdate(callbackMode,
                                                             key => newWrapper,
                                                             (key, value) => newWrapper);
            _log.Trace(InternalLogMessages.CachedHttpClientInstanceSuccessfully);

            return hcWrapper.HttpClient;
        }

        private async Task SendCallbackAsync(string uri, WebProxy proxy, BasicAuthenticationOptions options, CancellationToken token)
        {
            var httpClient = GetHttpClient(proxy);
            // The request is disposed when the method ends, after the response has been handled.
            using var requestMessage = GetRequestMessage(uri, options);

            _log.Trace(proxy is null ? InternalLogMessages.StartSendingCallbackToUri(uri) : InternalLogMessages.StartSendingCallbackToUriThroughProxy(uri, proxy.Address));

            HttpResponseMessage response;
            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive, without buffering the
                // body; the response is disposed through the using below.
                response = await httpClient.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead, token);
            }
            catch (TaskCanceledException)
            {
                // This catches both an HttpClient timeout and cancellation through the caller's
                // token, so both reach the caller as a TimeoutException.
                throw new TimeoutException("Sending request failed into timeout.");
            }

            using var sentResponse = response;
            var sentRequest = response.RequestMessage;
            // Logs the method and URI of the request actually sent, or null if the response
            // carries no request.
            _log.InfoDelayed(InternalLogMessages.LogSendCallbackResultRequestMessage(sentRequest is null ? null : $"Method: {sentRequest.Method}, RequestUri: '{sentRequest.RequestUri}'"));

            _log.Trace(InternalLogMessages.CallbackRespondWithStatusCode(response.StatusCode));
            // Runs after the status is logged and throws HttpRequestException for any status
            // outside 2xx.
            response.EnsureSuccessStatusCode();
        }

        private HttpRequestMessage GetRequestMessage(string uri, BasicAuthenticationOptions options)
        {
            // Callbacks are always sent as GET with no body; only the Authorization header varies.
            var requestMessage = new HttpRequestMessage(HttpMethod.Get, uri);
            if (options is null)
            {
                return requestMessage;
            }
            var authenticationHeader = GetBasicAuthenticationHeader(options);
            requestMessage.Headers.Authorization = new AuthenticationHeaderValue(BASIC_AUTHENTICATION_HEADER_NAME, authenticationHeader);
            _log.Trace(InternalLogMessages.AddedBasicAuthorizationHeaderToRequest);

            return requestMessage;
        }

        private static string GetBasicAuthenticationHeader(BasicAuthenticationOptions options)
        {
            if (options is null) return null;
            
            byte[] bytes;
            if (string.IsNullOrWhiteSpace(options.Domain))
            {
                bytes = Encoding.ASCII.GetBytes($@"{options.UserName}:{options.Password}");
            }
            else
            {
                bytes = Encoding.ASCII.GetBytes($@"{options.Domain}\{options.UserName}:{options.Password}");
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Keeps a client and the proxy it was built with together, so GetHttpClient can compare
        /// that proxy before reusing the client.
        /// </summary>
        class HttpClientWrapper
        {
            public HttpClient HttpClient { get; set; }
            public WebProxy Proxy { get; set; }
        }
    }


}

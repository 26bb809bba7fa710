/*
 * Builds the plugin libraries' internal log messages. Each one is made from a text template whose
 * brace-named placeholders are paired with property keys from the nested key class and the values
 * passed in. Methods convert non-string arguments to text and hand the template and key-value
 * pairs to the inherited Create. Messages with no variable part are either static fields, built
 * once when the class initializes and shared by every caller, or expression-bodied properties that
 * call Create on each read. The plugin loader passes these results to its QuatevioLog logger.
 */
using System;
using System.Net;
using System.Xml.Linq;
using quatevio.Sdk.Log4Net;

namespace quatevio.Plugin.Internal
{
    /// <summary>
    /// Contains all the internal log messages of the plugin libraries.
    /// </summary>
    public class InternalLogMessages : MutableQuatevioLogMessage
    {
        /// <summary>
        /// Inside this nested class the name Create resolves to the factory inherited from
        /// QuatevioLogPropertyKey, not to the outer message factory, because member lookup searches
        /// the nested type and its bases first. Each key's name string must match the placeholder
        /// spelling in the templates below; for example, the key named "FullPath" fills
        /// "{FullPath}".
        /// </summary>
        public class InternalLogMessagePropertyKey : QuatevioLogPropertyKey
        {
            /// <summary>
            /// Static field initializers run once, in declaration order, when this nested type is
            /// initialized, and every message that names a key shares that one instance.
            /// </summary>
            public static QuatevioLogPropertyKey LogType = Create("LogType");
            public static QuatevioLogPropertyKey PluginWrapperName = Create("PluginWrapperName");
            public static QuatevioLogPropertyKey PluginMethodName = Create("PluginMethodName");
            public static QuatevioLogPropertyKey PluginAssemblyName = Create("PluginAssemblyName");
            public static QuatevioLogPropertyKey PluginTypeName = Create("PluginTypeName");
            public static QuatevioLogPropertyKey FullPath = Create("FullPath");
            public static QuatevioLogPropertyKey PluginEventName = Create("PluginEventName");
            public static QuatevioLogPropertyKey ActualReturnType = Create("ActualReturnType");
            public static QuatevioLogPropertyKey PluginVersion = Create("PluginVersion");
            public static QuatevioLogPropertyKey PluginType = Create("PluginType");
            public static QuatevioLogPropertyKey PluginSettings = Create("PluginSettings");
            public static QuatevioLogPropertyKey ConstructorTypeName = Create("ConstructorTypeName");
            public static QuatevioLogPropertyKey ConstructorTypeValue = Create("ConstructorTypeValue");
            public static QuatevioLogPropertyKey XmlRootName = Create("XmlRootName");
            public static QuatevioLogPropertyKey CallbackAuthenticationUrlPattern = Create("CallbackAuthenticationUrlPattern");
            public static QuatevioLogPropertyKey CallbackSenderServiceUri = Create("CallbackSenderServiceUri");
            public static QuatevioLogPropertyKey ProxyAddress = Create("ProxyAddress");
            public static QuatevioLogPropertyKey SendCallbackResultRequestMessage = Create("SendCallbackResultRequestMessage");
            public static QuatevioLogPropertyKey StatusCode = Create("StatusCode");
            public static QuatevioLogPropertyKey AssemblyLocation = Create("AssemblyLocation");
        }

        /// <summary>
        /// The int log type becomes its decimal text, so 3 renders as "[3]". The message text goes
        /// under a key borrowed from PluginLogMessages, whose name matches {PluginMessage}. No key
        /// in this class carries that name.
        /// </summary>
        public static QuatevioLogMessage UnknownLogType(int logType, string message)
        {
            return Create(
                "[{LogType}] Neither \"TraceDelayed\"-Event nor \"Delayed\"-Event was fired. Pass the message to the internal QuatevioLog instead. Message: \"{PluginMessage}\"",
                (InternalLogMessagePropertyKey.LogType, logType.ToString()),
                (PluginLogMessages.PluginLogMessagePropertyKey.PluginMessage, message)
            );
        }
        /// <summary>
        /// The method name appears twice in the text. It is also the stem of the suggested
        /// replacement, so methodName "Send" renders as "SendTask". The keys are listed method
        /// first, the reverse of their order in the template.
        /// </summary>
        public static QuatevioLogMessage AsyncInvocationError(string pluginWrapperName, string methodName)
        {
            return Create(
                "[{PluginWrapperName}]: Handling async events with \"Async\", \"Complete\", and \"Abort\" is not supported. Use the method \"{PluginMethodName}Task\" (if it exists) instead.",
                (InternalLogMessagePropertyKey.PluginMethodName, methodName),
                (InternalLogMessagePropertyKey.PluginWrapperName, pluginWrapperName)
            );
        }
        /// <summary>
        /// Uses the same two keys as the previous message, also listed in the opposite order to
        /// their placeholders.
        /// </summary>
        public static QuatevioLogMessage InvocationError(string pluginWrapperName, string methodName)
        {
            return Create(
                "[{PluginWrapperName}]: One or more message handler(s) threw an exception while processing intercept call to method \"{PluginMethodName}\".",
                (InternalLogMessagePropertyKey.PluginMethodName, methodName),
                (InternalLogMessagePropertyKey.PluginWrapperName, pluginWrapperName)
            );
        }

        public static QuatevioLogMessage AssemblyLoadFailedOnFirstTry(string fullPath)
        {
            return Create(
                "Assembly.LoadFrom(\"{FullPath}\") failed on first try, using Byte[] fallback",
                (InternalLogMessagePropertyKey.FullPath, fullPath)
            );
        }

        /// <summary>
        /// The expected location fills {AssemblyLocation} and the actual path fills {FullPath}, so
        /// swapping the two arguments reverses the meaning of the message.
        /// </summary>
        public static QuatevioLogMessage DifferentAssemblyLocationDetected(string assemblyLocation, string fullPath)
        {
            return Create(
                "Different assembly location detected. Expected \"{AssemblyLocation}\", got \"{FullPath}\"",
                (InternalLogMessagePropertyKey.AssemblyLocation, assemblyLocation), (InternalLogMessagePropertyKey.FullPath, fullPath)
            );
        }

        public static QuatevioLogMessage SuccessfullyLoadedAssembly(string assemblyName, string fullPath)
        {
            return Create(
                "Successfully loaded assembly \"{PluginAssemblyName}\" (full path \"{FullPath}\")",
                (InternalLogMessagePropertyKey.PluginAssemblyName, assemblyName), (InternalLogMessagePropertyKey.FullPath, fullPath)
            );
        }

        public static QuatevioLogMessage TryLoadingAssembly(string fullPath)
        {
            return Create(
                "Trying to load assembly \"{FullPath}\"",
                (InternalLogMessagePropertyKey.FullPath, fullPath)
            );
        }

        /// <summary>
        /// All three arguments have placeholders in the text, so each one is rendered. The keys are
        /// passed in the same order as the parameters.
        /// </summary>
        public static QuatevioLogMessage CouldNotAttachEvent(string eventName,
            string typeName, string assemblyName)
        {
            return Create(
                "Wrapper could not attach event \"{PluginEventName}\" from type \"{PluginTypeName}\" in assembly \"{PluginAssemblyName}\"",
                (InternalLogMessagePropertyKey.PluginEventName, eventName), (InternalLogMessagePropertyKey.PluginTypeName, typeName), (InternalLogMessagePropertyKey.PluginAssemblyName, assemblyName)
            );
        }

        /// <summary>
        /// The text names only {ActualReturnType}. The type and assembly names are passed as keys
        /// that have no placeholder in the template. The version number in the wording is fixed
        /// text, not a parameter.
        /// </summary>
        public static QuatevioLogMessage GetVersionWrongReturnType(string returnType, string typeName, string assemblyName)
        {
            return Create(
                "GetVersion returns unexpected value of type \"{ActualReturnType}\" expecting version 7.0.0.0 or higher",
                (InternalLogMessagePropertyKey.ActualReturnType, returnType), (InternalLogMessagePropertyKey.PluginTypeName, typeName), (InternalLogMessagePropertyKey.PluginAssemblyName, assemblyName)
            );
        }

        /// <summary>
        /// This property is expression-bodied, so Create runs on every read. The static fields
        /// further down run Create only once, at type initialization.
        /// </summary>
        public static QuatevioLogMessage ErrSetupGetVersion =>
            Create("Error when GetVersion was called by NET Setup");

        /// <summary>
        /// The parameters are version then type name, while both the text and the key list put the
        /// type name first.
        /// </summary>
        public static QuatevioLogMessage UsingPluginInfo(string version, string typeName)
        {
            return Create(
                "Using plugin \"{PluginTypeName}\" with version \"{PluginVersion}\"",
                (InternalLogMessagePropertyKey.PluginTypeName, typeName), (InternalLogMessagePropertyKey.PluginVersion, version)
            );
        }

        public static QuatevioLogMessage OverrideConfigMethodNotFound(string typeName, string assemblyName)
        {
            return Create(
                "Plugin OverrideConfig Method not found: PluginType = \"{PluginTypeName}\", PluginAssembly = \"{PluginAssemblyName}\"",
                (InternalLogMessagePropertyKey.PluginTypeName, typeName), (InternalLogMessagePropertyKey.PluginAssemblyName, assemblyName)
            );
        }

        /// <summary>
        /// Also expression-bodied and fixed text, so Create is called again on every access.
        /// </summary>
        public static QuatevioLogMessage ProblemOnDecodingNetworkCredentialPassword =>
            Create("Problem on decoding Proxy Network Credential Password");

        public static QuatevioLogMessage
            StartLoadingAssembly(string pluginAssembly, string pluginType)
        {
            return Create(
                "Loading assembly \"{PluginAssemblyName}\" using plugin type \"{PluginType}\"",
                (InternalLogMessagePropertyKey.PluginAssemblyName, pluginAssembly),
                (InternalLogMessagePropertyKey.PluginType, pluginType)
            );
        }

        /// <summary>
        /// Takes a Type, not a string. Type.ToString() renders the namespace-qualified type name,
        /// and a null Type gives a null value through the null-conditional call. The loader passes
        /// the plugin interface type here.
        /// </summary>
        public static QuatevioLogMessage CouldNotCreateAnInstanceOfPluginWithSpecifiedType(Type pluginType)
        {
            return Create(
                "Could not create an instance of plugin with specified type \"{PluginType}\"",
                (InternalLogMessagePropertyKey.PluginType, pluginType?.ToString())
            );
        }

        /// <summary>
        /// XElement.ToString() serializes the element with all its children as indented XML, so the
        /// whole settings block lands in one property; a null element gives null. The loader passes
        /// a copy taken before decryption, so "#enc:" values appear as stored.
        /// </summary>
        public static QuatevioLogMessage ConfiguringPluginWithSettings(string pluginTypeName, XElement pluginSettings)
        {
            return Create(
                "Configuring plugin \"{PluginTypeName}\" using override settings \"{PluginSettings}\"",
                (InternalLogMessagePropertyKey.PluginTypeName, pluginTypeName),
                (InternalLogMessagePropertyKey.PluginSettings, pluginSettings?.ToString())
            );
        }

        public static QuatevioLogMessage PluginDoesNotHaveImplementedOverrideConfig(string pluginTypeName)
        {
            return Create(
                "Plugin \"{PluginTypeName}\" does not have an implementation of the OverrideConfig function",
                (InternalLogMessagePropertyKey.PluginTypeName, pluginTypeName)
            );
        }

        public static QuatevioLogMessage FailedToLoadPluginOfTypeAndName(string pluginType, string pluginTypeName)
        {
            return Create(
                "Failed loading plugin of type \"{PluginType}\" and name \"{PluginTypeName}\"",
                (InternalLogMessagePropertyKey.PluginType, pluginType), (InternalLogMessagePropertyKey.PluginTypeName, pluginTypeName)
            );
        }

        /// <summary>
        /// Both values go through a null-conditional ToString, so a null argument becomes a null
        /// property value rather than an exception. A string value renders as itself; any other
        /// object renders through its own ToString.
        /// </summary>
        public static QuatevioLogMessage CreateWrapperInstanceWithArgument(Type constructorTypeName, object constructorTypeValue)
        {
            return Create(
                "Create wrapper instance with argument of type \"{ConstructorTypeName}\" and value \"{ConstructorTypeValue}\"",
                (InternalLogMessagePropertyKey.ConstructorTypeName, constructorTypeName?.ToString()),
                (InternalLogMessagePropertyKey.ConstructorTypeValue, constructorTypeValue?.ToString())
            );
        }

        public static QuatevioLogMessage UsingWrapperOfType(string pluginTypeName)
        {
            return Create(
                "Using wrapper \"{PluginTypeName}\"",
                (InternalLogMessagePropertyKey.PluginTypeName, pluginTypeName)
            );
        }

        public static QuatevioLogMessage
            CallbackAuthenticationDoesNotContainAuthenticationMethod(string rootName)
        {
            return Create(
                "Callback Authentication \"{XmlRootName}\" does not contain an an Authentication Method. Expected: BasicAuthentication and/or TokenEndpointAuthorization",
                (InternalLogMessagePropertyKey.XmlRootName, rootName)
            );
        }

        /// <summary>
        /// The doubled braces around scheme, user, password, server and port differ from the
        /// single-brace placeholders and have no key passed with them. Only {XmlRootName} is paired
        /// with a value here.
        /// </summary>
        public static QuatevioLogMessage CallbackAuthenticationDoesNotContainUrlPattern(string rootName)
        {
            return Create(
                "Callback Authentication \"{XmlRootName}\" does not contain a UrlPattern. Expected: The pattern must look like this: \"{{scheme}}://[{{user}}:{{password}}@]{{server}}[:{{port}}]\" e.g. \"http://host.domain.tld:8080\". Just user/password or server can be specified as wildcard with \"*\"",
                (InternalLogMessagePropertyKey.XmlRootName, rootName)
            );
        }

        /// <summary>
        /// This message and the next share the root name and the URL pattern keys and differ only
        /// in their fixed wording.
        /// </summary>
        public static QuatevioLogMessage CallbackAuthenticationWithPatternHasInvalidAuthenticationMethod(string rootName, string urlPattern)
        {
            return Create(
                "Callback Authentication \"{XmlRootName}\" with pattern \"{CallbackAuthenticationUrlPattern}\" has invalid AuthenticationMethod. Supported values: BasicAuthentication or TokenEndpointAuthorization",
                (InternalLogMessagePropertyKey.XmlRootName, rootName), (InternalLogMessagePropertyKey.CallbackAuthenticationUrlPattern, urlPattern)
            );
        }

        public static QuatevioLogMessage CallbackAuthenticationWithPatternHasInvalidNetworkCredentials(string rootName, string urlPattern)
        {
            return Create(
                "Callback Authentication \"{XmlRootName}\" with pattern \"{CallbackAuthenticationUrlPattern}\" has missing or invalid network credential settings. User and Password must both be non empty and specified (e.g. \"<BasicAuthentication><User>16</User><Password>Password</Password></BasicAuthentication>\")",
                (InternalLogMessagePropertyKey.XmlRootName, rootName), (InternalLogMessagePropertyKey.CallbackAuthenticationUrlPattern, urlPattern)
            );
        }

        public static QuatevioLogMessage StartSendingCallbackToUri(string uri)
        {
            return Create(
                "Start sending callback to the uri \"{CallbackSenderServiceUri}\"",
                (InternalLogMessagePropertyKey.CallbackSenderServiceUri, uri)
            );
        }

        /// <summary>
        /// The proxy arrives as a Uri and is rendered with ToString, so a null proxy gives a null
        /// value. The target uri is already a string.
        /// </summary>
        public static QuatevioLogMessage StartSendingCallbackToUriThroughProxy(string uri, Uri proxy)
        {
            return Create(
                "Start sending callback to the uri \"{CallbackSenderServiceUri}\" through optional proxy \"{ProxyAddress}\"",
                (InternalLogMessagePropertyKey.CallbackSenderServiceUri, uri), (InternalLogMessagePropertyKey.ProxyAddress, proxy?.ToString())
            );
        }

        /// <summary>
        /// The whole request message becomes a single property value, embedded unquoted after the
        /// colon.
        /// </summary>
        public static QuatevioLogMessage LogSendCallbackResultRequestMessage(string sendCallbackResultRequestMessage)
        {
            return Create(
                "SendCallbackResultRequestMessage: {SendCallbackResultRequestMessage}",
                (InternalLogMessagePropertyKey.SendCallbackResultRequestMessage, sendCallbackResultRequestMessage)
            );
        }

        /// <summary>
        /// HttpStatusCode.ToString() yields the enum member name, so 404 renders as "NotFound". A
        /// numeric value with no named member, such as 499, renders as "499".
        /// </summary>
        public static QuatevioLogMessage CallbackRespondWithStatusCode(HttpStatusCode statusCode)
        {
            return Create(
                "Respond with status code {StatusCode}",
                (InternalLogMessagePropertyKey.StatusCode, statusCode.ToString())
            );
        }

        /// <summary>
        /// Create runs once when the class initializes, and all callers share that result. The
        /// field is not readonly, so assigning to it would change the message for every caller.
        /// </summary>
        public static QuatevioLogMessage AbortLoadingPluginDisabled =
            Create("Plugin is disabled. Abort loading the plugin.");

        public static QuatevioLogMessage AbortLoadingPluginPathAndNameNotConfiguredCorrectly =
            Create("Plugin path and name not configured correctly. Abort loading the plugin.");

        public static QuatevioLogMessage UsingCachedCallbackSenderPlugin(string pluginType)
        {
            return Create(
                "Using cached callback sender plugin with plugin type \"{PluginType}\"",
                (InternalLogMessagePropertyKey.PluginType, pluginType)
            );
        }

        public static QuatevioLogMessage SendingCallbackUsingType(string pluginType)
        {
            return Create(
                "Sending callback using type \"{PluginType}\"",
                (InternalLogMessagePropertyKey.PluginType, pluginType)
            );
        }

        /// <summary>
        /// Logged in place of the cached-plugin message above it. Both use the PluginType key, so
        /// the same type string appears whichever outcome occurs.
        /// </summary>
        public static QuatevioLogMessage NoCachedCallbackSenderPluginFoundCreateNewOne(string pluginType)
        {
            return Create(
                "No cached callback sender plugin found for plugin type \"{PluginType}\" --> Create a new callback sender plugin",
                (InternalLogMessagePropertyKey.PluginType, pluginType)
            );
        }

        public static QuatevioLogMessage FailedToDecryptNetworkCredentialForCallbackProxy =
            Create("Failed to decrypt Network Credential for Callback proxy.");

        /// <summary>
        /// The two proxy-parsing failures differ only in the example address appended to this one.
        /// Neither carries the offending value.
        /// </summary>
        public static QuatevioLogMessage FailedToParseProxySettingsProxyAddressNotValid =
            Create(
                "Failed to parse ProxySettings. Specified proxy address is not valid. Example: \"https://10.0.0.2:8080/\".");

        public static QuatevioLogMessage FailedToParseProxySettings =
            Create("Failed to parse ProxySettings. Specified proxy address is not valid.");

        /// <summary>
        /// This field and the two below are fixed-text HTTP client events, each built once like the
        /// other static fields.
        /// </summary>
        public static QuatevioLogMessage AddedBasicAuthorizationHeaderToRequest =
            Create("Added basic authorization header to request.");

        public static QuatevioLogMessage UsingCachedHttpClientInstance =
            Create("Using cached http client instance.");

        public static QuatevioLogMessage CachedHttpClientInstanceSuccessfully =
            Create("Cached http client instance successfully.");
    }
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Security;
using System.Security.Permissions;
using Newtonsoft.Json;
using static System.String;

namespace quateza.Sdk.Utilities.Security
{
    /// <summary>
    /// Specifies which security protocols are to be used for network communications.
    /// </summary>
    /// <remarks>
    /// See here for limitations on the implementations:
    /// <see href="https://docs.microsoft.com/en-us/dotnet/framework/network-programming/tls">TLS</see>
    /// <see href="https://docs.microsoft.com/en-us/dotnet/framework/network-programming/best-practices-for-security">Security</see>
    /// <see href="https://docs.microsoft.com/en-us/dotnet/framework/network-programming/tls#configuring-security-protocols-in-configuration">Configuring Security Protocols in Configuration</see>
    /// </remarks>
    public class ServicePointSecurityProtocolSettings
    {
        /// <summary>
        /// A public static field that is not read-only, so any code can change the keyword
        /// ConfigureProtocols compares against.
        /// </summary>
        public static string SystemDefault = "SystemDefault";
        private string _allowedSecurityProtocols;

        /// <summary>
        /// Gets and sets the allowed security protocols for network connections.
        /// 
        /// If set to <see cref="SystemDefault"/>, a system-chosen protocol is used.
        /// 
        /// When using this property, make sure to put it into application & service startup routines before doing anything related at all.
        /// <see href="https://docs.microsoft.com/en-us/answers/questions/124533/httpclient-generates-system-security-authenticatio.html">"HttpClient generates System.Security.Authentication.AuthenticationException - TLS disabled - "</see>
        /// </summary>
        public string AllowedSecurityProtocols
        {
            get => _allowedSecurityProtocols;
            set => _allowedSecurityProtocols = value;
        }

        /// <summary>
        /// Configures the protocols set in <see cref="AllowedSecurityProtocols"/> for all network communications.
        /// </summary>
        /// <exception cref="SecurityException">
        /// Thrown if not enough permissions to configure the network protocols.
        /// </exception>
        /// <exception cref="ApplicationException">
        /// Throws if an unknown/disabled protocol has been configured.
        /// Valid protocols are: 
        /// <see cref="SecurityProtocolType.SystemDefault">SystemDefault</see>,
        /// <see cref="SecurityProtocolType.Ssl3">Ssl3</see>,
        /// <see cref="SecurityProtocolType.Tls">Tls</see>,
        /// <see cref="SecurityProtocolType.Tls11">Tls11</see>,
        /// <see cref="SecurityProtocolType.Tls12">Tls12</see>
        /// </exception>
        /// <remarks>
        /// <seealso cref="SecurityProtocolType"/>
        /// </remarks>
        public void ConfigureProtocols()
        {
            // Empty, whitespace or "SystemDefault" in any case leaves the choice to the operating
            // system.
            if (string.IsNullOrWhiteSpace(AllowedSecurityProtocols) ||
                SystemDefault.Equals(AllowedSecurityProtocols, StringComparison.InvariantCultureIgnoreCase))
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            }
            else
            {
                // Resets to SystemDefault (value 0) first, so the flags ORed in below are the only
                // protocols allowed. Without this reset, protocols from earlier settings would
                // remain.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

                // Either commas or semicolons may separate names, and empty entries are dropped.
                // Names are not trimmed, so "Tls12, Tls11" gives " Tls11", which TryParse still
                // accepts because leading whitespace is allowed.
                var protocolNames = AllowedSecurityProtocols.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var protocolName in protocolNames)
                {
                    // The name match ignores case. Numeric strings also parse, even when the
                    // number is not a defined enum value.
                    if (Enum.TryParse(protocolName, true, out SecurityProtocolType protocol))
                    {
                        try
                        {
                            // The setter throws NotSupportedException for values the runtime
                            // rejects; that error is wrapped below so callers see one exception
                            // type.
                            ServicePointManager.SecurityProtocol |= protocol;
                        }
                        catch (NotSupportedException e)
                        {
                            throw new ApplicationException("The security protocol \"" + protocolName +
                                                           "\" is unknown on this system. Possible values are: " +
                                                           Join(",", Enum.GetNames(typeof(SecurityProtocolType))) +
                                                           ".", e);
                        }
                    }
                    else
                    {
                        // On the first bad name an exception is thrown, but protocols already ORed
                        // in stay applied. The process-wide setting is then partly configured.
                        throw new ApplicationException("The security protocol \"" + protocolName +
                                                       "\" is unknown on this system. Possible values are: " +
                                                       Join(",", Enum.GetNames(typeof(SecurityProtocolType))) +
                                                       ".");
                    }
                }
            }
        }
    }
}

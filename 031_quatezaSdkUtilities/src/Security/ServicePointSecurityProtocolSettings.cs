/*
 * Applies a comma- or semicolon-separated list of protocol names from AllowedSecurityProtocols to
 * the process-wide ServicePointManager.SecurityProtocol, and reports which protocols the runtime
 * accepts. ConfigureProtocols first resets the setting to zero, then ORs in each parsed name in
 * turn. A blank value or "SystemDefault" in any case leaves the setting at zero. A name that fails
 * to parse, or that the runtime refuses, raises an ApplicationException whose message lists
 * GetSupportedSecurityProtocols.
 */
namespace quateza.Sdk.Utilities.Security
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;

    public class ServicePointSecurityProtocolSettings
    {
        /// <summary>
        /// Keyword that ConfigureProtocols treats the same as a blank list, compared ignoring case.
        /// </summary>
        public static string SystemDefault = "SystemDefault";
		private string allowedSecurityProtocols;
        
        public string AllowedSecurityProtocols
        {
            get
            {
                return this.allowedSecurityProtocols;
            }
            set
            {
                this.allowedSecurityProtocols = value;
            }
        }

        public static IEnumerable<SecurityProtocolType> GetSupportedSecurityProtocols()
        {
            // Probes Ssl3 support by trying to set it, since an unsupported value throws
            // NotSupportedException; the finally restores the caller's setting whether or not the
            // probe succeeds.
            SecurityProtocolType securityProtocol = ServicePointManager.SecurityProtocol;
            bool ssl3Supported = true;
            try {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3;
            } catch (NotSupportedException) {
                ssl3Supported = false;
            } finally {
                ServicePointManager.SecurityProtocol = securityProtocol;
            }
            // Lists every enum member, including any zero-valued one; only Ssl3 is probed and
            // removed.
            List<SecurityProtocolType> list = Enum.GetValues(typeof(SecurityProtocolType)).Cast<SecurityProtocolType>().ToList<SecurityProtocolType>();
            if (!ssl3Supported) {
                list.Remove(SecurityProtocolType.Ssl3);
            }
            return list;
        }

        public void ConfigureProtocols()
        {
            if (string.IsNullOrWhiteSpace(this.AllowedSecurityProtocols) || ServicePointSecurityProtocolSettings.SystemDefault.Equals(this.AllowedSecurityProtocols, StringComparison.InvariantCultureIgnoreCase)) {
                ServicePointManager.SecurityProtocol = default(SecurityProtocolType);
                return;
            }
            ServicePointManager.SecurityProtocol = default(SecurityProtocolType);
            string[] protocols = this.AllowedSecurityProtocols.Split(new char[]
            {
                ',',
                ';'
            }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string protocol in protocols) {
                SecurityProtocolType securityProtocolType;
                if (Enum.TryParse<SecurityProtocolType>(protocol.Trim(), true, out securityProtocolType)) {
                    try {
                        // OR accumulates the protocols; if one is refused, the exception leaves
                        // the ones already added in place.
                        ServicePointManager.SecurityProtocol |= securityProtocolType;
                    } catch (NotSupportedException ex) {
                        throw new ApplicationException("Security protocol not supported: " + protocol + " Supported protocols are: " + string.Join(", ", from p in ServicePointSecurityProtocolSettings.GetSupportedSecurityProtocols()
                        select p.ToString()) + ".", ex);
                    }
                } else {
                    throw new ApplicationException("Security protocol not supported: " + protocol + " Supported protocols are: " + string.Join(", ", from p in ServicePointSecurityProtocolSettings.GetSupportedSecurityProtocols()
                    select p.ToString()) + ".");
                }
            }
        }
    }
}

/*
 * Chooses which callback authentication option applies to a URI. It takes the lowest-ordered
 * option whose pattern occurs in the URI or is the wildcard, skips disabled plugin options, and
 * falls back to no authentication when nothing matches.
 */
#region

using System.Collections.Generic;
using System.Linq;

#endregion

namespace quatevio.Common.Callback {
	public class CallbackUrlPatternMatcher : ICallbackUrlPatternMatcher {
		#region Constants

		public const string UrlWildCard = "*";

		#endregion

		#region Constructors

		public CallbackUrlPatternMatcher() { }

		#endregion

		#region ICallbackUrlPatternMatcher Members

		public ICallbackAuthenticationOption GetBestMatchingOption(string uri, ICollection<ICallbackAuthenticationOption> options) {
			var ret = options.OrderBy(option => option.OrderIndex).Where(option => uri.IndexOf(option.UrlPattern, System.StringComparison.InvariantCultureIgnoreCase) > -1 || UrlWildCard.Equals(option.UrlPattern)).Where(option =>
				!(option is CallbackAuthenticationOptionPlugin) || ((CallbackAuthenticationOptionPlugin)option).Settings.Enabled).FirstOrDefault();

			//if none is defined, return default option uses none authentication
			if (ret == null) {
				return new CallbackAuthenticationOptionNone {
					OrderIndex = -1,
					UrlPattern = UrlWildCard,
				};
			}

			return ret;
		}

		#endregion
	}
}

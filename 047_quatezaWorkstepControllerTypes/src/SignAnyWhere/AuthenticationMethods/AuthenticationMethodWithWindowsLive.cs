/*
 * Implements the WindowsLive provider authentication method, which has no extra data and needs no
 * preparation; FromXElement hands a fresh instance to the base parser and casts the result back.
 */
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithWindowsLive : AuthenticationMethod
    {
        public AuthenticationMethodWithWindowsLive() : base(Providers.WindowsLive)
        {
        }

        public override bool NeedsToPrepare => false;
        public override bool CanRequestPrepareAuthenticationInformation => false;

        public static new AuthenticationMethodWithWindowsLive FromXElement(XElement root)
        {
            if (root == null)
                return null;

            var retval = FromXElement(root, new AuthenticationMethodWithWindowsLive());
            return retval as AuthenticationMethodWithWindowsLive;
        }
    }
}

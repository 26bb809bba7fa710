/*
 * Represents a Google authentication method that needs no preparation and declares no settings of
 * its own.
 */
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithGoogle : AuthenticationMethod
    {
        public AuthenticationMethodWithGoogle() : base(Providers.Google) { }

        public override bool NeedsToPrepare => false;
        public override bool CanRequestPrepareAuthenticationInformation => false;

        public static AuthenticationMethodWithGoogle FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            var obj = new AuthenticationMethodWithGoogle();
            // If the base overload returns an object of another type, the as cast turns it into
            // null.
            return FromXElement(root, obj) as AuthenticationMethodWithGoogle;
        }
    }
}

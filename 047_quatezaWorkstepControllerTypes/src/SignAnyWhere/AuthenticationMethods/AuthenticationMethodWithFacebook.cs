/*
 * Facebook authentication method with no fields or prepare step of its own; the base writer writes
 * it and the base reader reads it.
 */
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithFacebook : AuthenticationMethod
    {
        public AuthenticationMethodWithFacebook() : base(Providers.Facebook)
        {
        }

        /// <summary>
        /// With no prepare step, IsPrepareValid is always true and no necessaryPrepareData element
        /// is written.
        /// </summary>
        public override bool NeedsToPrepare => false;

        public override bool CanRequestPrepareAuthenticationInformation => false;

        public static AuthenticationMethodWithFacebook FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            var authenticationMethodWithFacebook = new AuthenticationMethodWithFacebook();
            return FromXElement(root, authenticationMethodWithFacebook) as AuthenticationMethodWithFacebook;
        }
    }
}

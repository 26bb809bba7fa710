using System;

using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace Org.BouncyCastle.Pkix
{
	/// <summary>
	/// An instance of <c>PkixAttrCertChecker</c> is used to check
	/// whether an attribute certificate is in compliance with RFC 3281.
	/// </summary>
	/// <remarks>
	/// Instances of this class must be immutable.
	/// </remarks>
    public abstract class PkixAttrCertChecker
    {
		/// <summary>
		/// Returns an immutable <c>Set</c> of X.509 attribute certificate
		/// extensions that this <c>PkixAttrCertChecker</c> supports or
		/// <c>null</c> if no extensions are supported.
		/// <para>
		/// Each element of the set is a <c>String</c> representing the
		/// Object Identifier (OID) of the X.509 extension that is supported.
		/// </para>
		/// <para>
		/// All X.509 attribute certificate extensions that a
		/// <c>PkixAttrCertChecker</c> might possibly be able to process
		/// should be included in the set.
		/// </para>
		/// </summary>
		/// <returns>
		/// an immutable <c>Set</c> of X.509 extension OIDs (in <c>String</c>
		/// format) supported by this <c>PkixAttrCertChecker</c>, or
		/// <c>null</c> if no extensions are supported.
		/// </returns>
        public abstract ISet GetSupportedExtensions();

		/// <summary>
		/// Performs checks on the specified attribute certificate. Every handled
		/// extension
		/// is rmeoved from the <c>unresolvedCritExts</c> collection.
		/// </summary>
		/// <param name="attrCert">The attribute certificate to be checked.</param>
		/// <param name="certPath">
		/// The certificate path which belongs to the attribute certificate issuer
		/// public key certificate.
		/// </param>
		/// <param name="holderCertPath">
		/// The certificate path which belongs to the holder certificate.
		/// </param>
		/// <param name="unresolvedCritExts">
		/// A <c>Collection</c> of OID strings representing the current
		/// set of unresolved critical extensions.
		/// </param>
		/// <exception cref="PkixCertPathValidatorException">
		/// if the specified attribute certificate does not pass the check.
		/// </exception>
        public abstract void Check(IX509AttributeCertificate attrCert, PkixCertPath certPath, PkixCertPath holderCertPath, System.Collections.ICollection unresolvedCritExts);

		/// <summary>
		/// Returns a clone of this object.
		/// </summary>
		/// <returns>a copy of this <c>PkixAttrCertChecker</c></returns>
        public abstract PkixAttrCertChecker Clone();
    }
}

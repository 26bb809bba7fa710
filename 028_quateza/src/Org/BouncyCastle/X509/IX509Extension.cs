/*
 * Exposes an X.509 object's critical and non-critical extension OIDs, and looks up an extension's
 * raw octet-string value by OID, given as a DerObjectIdentifier.
 */
using System;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Utilities.Collections;

namespace Org.BouncyCastle.X509
{
    public interface IX509Extension
    {
		ISet GetCriticalExtensionOids();
		
		ISet GetNonCriticalExtensionOids();
		
        [Obsolete("Use version taking a DerObjectIdentifier instead")]
		Asn1OctetString GetExtensionValue(
            string oid);

		Asn1OctetString GetExtensionValue(
			DerObjectIdentifier oid);
    }
}

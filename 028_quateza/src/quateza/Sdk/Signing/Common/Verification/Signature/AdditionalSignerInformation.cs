/*
 * Carries extra signer details for a verification result: one key/value pair of display-name data
 * and the seal comments, both plain settable properties.
 */
using System.Collections.Generic;

namespace quateza.Sdk.Signing.Common.Verification.Signature {
	public class AdditionalSignerInformation {
		private KeyValuePair<string, string> _DisplayNameValues;
		public KeyValuePair<string, string> DisplayNameValues {
			get { return _DisplayNameValues; }
			set { _DisplayNameValues = value; }
		}

		private SealComments _sealComments;
		public SealComments SealComments {
			get { return _sealComments; }
			set { _sealComments = value; }
		}
	}
}

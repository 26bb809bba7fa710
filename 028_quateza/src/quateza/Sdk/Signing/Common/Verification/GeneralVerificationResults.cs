/*
 * Groups the outcome of verifying a document: the attachment data found and one
 * GeneralVerificationResult per signature. Both are settable lists that stay null until assigned.
 */
using System.Collections.Generic;

namespace quateza.Sdk.Signing.Common.Verification {
	public class GeneralVerificationResults {
		private List<AttachmentData> _attachmentData;
		private List<Signature.GeneralVerificationResult> _verificationResults;

		public List<AttachmentData> AttachmentData {
			get { return _attachmentData; }
			set { _attachmentData = value; }
		}

		public List<Signature.GeneralVerificationResult> VerificationResults {
			get { return _verificationResults; }
			set { _verificationResults = value; }
		}
	}
}

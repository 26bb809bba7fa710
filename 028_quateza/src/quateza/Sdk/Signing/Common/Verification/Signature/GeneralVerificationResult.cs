/*
 * Collects what was learned while verifying one signature: signer details, biometric data,
 * certificate and time trust results, integrity status, algorithm OIDs, errors and notices. Most
 * properties are freely settable, but FileHash can only be filled through SetFileHash, and
 * CertificateTrustStatus only by this class or its subclasses.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Plt = quateza.Sdk.Signing.Common.Verification;
using quateza.Sdk.Signing.Common.Verification.Certificate;
using quateza.Sdk.Signing.Common.Verification.Timestamp;

namespace quateza.Sdk.Signing.Common.Verification.Signature {
   public class GeneralVerificationResult {

		#region private member
		AdditionalSignerInformation _signerAdditionalInformation;
		BiometricData _biometricData;
		CertificateValidationResult _certificateTrustStatus;
		VerificationResults _documentIntegrityStatus;
		string _fileHash;
		string _fileHashAlgorithmOid;
		string _hashAlgorithmOid;
		List<string> _referencedAttachmentId;
		string _signatureAlgorithmOid;
		SignatureErrorCodes _signatureError;
		SignatureNotices _signatureNotice;
		string _signatureType;
		ValidateTimeResult _timeTrustState;
		#endregion

		#region public getter & Member
		public AdditionalSignerInformation AdditionalSignerInformation {
			get { return _signerAdditionalInformation; }
			set { _signerAdditionalInformation = value; }
		}
		public BiometricData BiometricData {
			get { return _biometricData; }
			set { _biometricData = value; }
		}
		public CertificateValidationResult CertificateTrustStatus {
			get { return _certificateTrustStatus; }
			protected set { _certificateTrustStatus = value; }
		}
		public VerificationResults DocumentIntegrityStatus {
			get { return _documentIntegrityStatus; }
			set { _documentIntegrityStatus = value; }
		}
		public string FileHash {
			get { return _fileHash; }

		}

        /// <summary>
        /// Private writer for FileHash, which has no setter; SetFileHash is its only caller here.
        /// </summary>
        void setHash(string val) {
            _fileHash = val;
        }

		public string FileHashAlgorithmOid {
			get { return _fileHashAlgorithmOid; }
			set { _fileHashAlgorithmOid = value; }
		}
		public string HashAlgorithmOid {
			get { return _hashAlgorithmOid; }
			set { _hashAlgorithmOid = value; }
		}
		public List<string> ReferencedAttachmentId {
			get { return _referencedAttachmentId; }
			set { _referencedAttachmentId = value; }
		}
		public string SignatureAlgorithmOid {
			get { return _signatureAlgorithmOid; }
			set { _signatureAlgorithmOid = value; }
		}
		public SignatureErrorCodes SignatureError {
			get { return _signatureError; }
			set { _signatureError = value; }
		}
		public SignatureNotices SignatureNotice {
			get { return _signatureNotice; }
			set { _signatureNotice = value; }
		}
		public string SignatureType {
			get { return _signatureType; }
			set { _signatureType = value; }
		}

		public ValidateTimeResult TimeTrustState {
			get { return _timeTrustState; }
			set { _timeTrustState = value; }
		}
		#endregion

		/// <summary>
		/// Hashes the given bytes with SHA-256 and stores the digest as lowercase hex pairs, each
		/// followed by a space. For example, bytes 0x0A 0xFF give "0a ff ", so 32 bytes yield a
		/// 96-character string with a trailing space. A null document makes ComputeHash throw.
		/// </summary>
		public void SetFileHash(byte[] document) {
			System.Security.Cryptography.SHA256 sha256 = new SHA256Managed();
			byte[] hash = sha256.ComputeHash(document);

			string fileHashStr = String.Empty;
			foreach(byte b in hash) {
				// ToString("x") drops the leading zero for values below 0x10, so PadLeft restores
				// two digits.
				fileHashStr += b.ToString("x").PadLeft(2, '0') + " ";
			}

			setHash(fileHashStr);
			// The OID is set together with the hash so that FileHashAlgorithmOid describes how
			// FileHash was produced.
			FileHashAlgorithmOid = "2.16.840.1.101.3.4.2.1";
		}
	
	}
}

using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;

namespace quateza.Sdk.Signing.Common.Verification.Certificate
{
    /// <summary>
    /// Stores the status of a certificate validation
    /// </summary>
    public class CertificateValidationResult
    {
        
        /// <summary>
        /// None of these fields has an initialiser. The enum fields start at their default value
        /// and the reference fields start as null until a setter assigns them, so readers must
        /// allow for null.
        /// </summary>
        private CertificateTrustLevel m_CertTrustLevel;
        private Boolean certificateDirectlyTrusted;
        private CertificateVerificationModel m_CertificateModel;
        private string m_CertificateProvider;

        private CertificateStatus m_CertificateStatus;
        private CertificateErrors m_ErrorCode;
        /// <summary>
        /// This holds one raw byte array per revocation item taken from the document. It stays null
        /// unless assigned.
        /// </summary>
        private List<byte[]> m_RevInfoInDocument;

        /// <summary>
        /// Each key is a chain certificate mapped to its own revocation data. ToString treats null
        /// here differently from an empty dictionary.
        /// </summary>
        private Dictionary<X509Certificate2, RevocationInformation> m_RootCertificateChain;

        private X509Certificate2 m_ValidatedCertificate;
        private RevocationInformation m_ValidatedCertificateRevocationInformation;

        /// <summary>Returns the certificate trust level</summary>
        public CertificateTrustLevel CertTrustLevel
        {
            get
            {
                return m_CertTrustLevel;
            }
            set { m_CertTrustLevel = value; }
        }

        /// <summary>
        /// Indicates whether the validated certificate is directly trusted
        /// by the verification system. 
        /// This value is true in case somebody uses the raw certificate trust mode
        /// (if somebody from outside fetches the certificate, sends it to your verification
        /// application and then gets the validation result. Normally, signature state
        /// data is included in the signing process so this value is false).
        /// </summary>
        public Boolean CertificateDirectlyTrusted
        {
            get
            {
                return certificateDirectlyTrusted;
            }
            set
            {
                certificateDirectlyTrusted = value;
            }
        } 

        /// <summary>
        /// Returns the certificate verification model
        /// </summary>
        public CertificateVerificationModel CertificateModel
        {
            get
            {
                return m_CertificateModel;
            }
            set
            {
                m_CertificateModel = value;
            }
        }

        /// <summary>
        /// Returns the type of certificate provider which was used to perfom the validation
        /// </summary>
        public string CertificateProvider
        {
            get
            {
                return m_CertificateProvider;
            }
            set
            {
                m_CertificateProvider = value;
            }
        }

        /// <summary>Returns the certificate validation status</summary>
        public CertificateStatus CertificateStatus
        {
            get
            {
                return m_CertificateStatus;
            }
            set { m_CertificateStatus = value; }
        }

        /// <summary>Returns the error code of this result</summary>
        public CertificateErrors ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
            set { m_ErrorCode = value; }
        }

        /// <summary>
        /// Returns the revocation information which are stored in the verified document
        /// </summary>
        public List<byte[]> RevocationInformationStoredInDocument
        {
            get { return m_RevInfoInDocument; }
            set { m_RevInfoInDocument = value; }
        }

        /// <summary>Returns the root certificate chain for each validated certificate</summary>
        public Dictionary<X509Certificate2, RevocationInformation> RootCertificateChain
        {
            get
            {
                return m_RootCertificateChain;
            }
            set
            {
                m_RootCertificateChain = value;
            }
        }

        /// <summary>Returns the certificate which was validated</summary>
        public X509Certificate2 ValidatedCertificate
        {
            get
            {
                return m_ValidatedCertificate;
            }
            set { m_ValidatedCertificate = value; }
        }

        /// <summary>Returns the validated certificate's revocation information</summary>
        public RevocationInformation ValidatedCertificateRevocationInformation
        {
            get
            {
                return m_ValidatedCertificateRevocationInformation;
            }
            set { m_ValidatedCertificateRevocationInformation = value; }
        }

        /// <summary>
        /// Just returns some informationen about this class. Note that you should not rely
        /// on the output of this method because we are free to change that output in the future.
        /// To process the validation result you should use the properties of the class itself.
        /// </summary>
        public override string ToString()
        {
            // definitions
            StringBuilder sb = new StringBuilder();
            // This is reassigned on every pass through the chain loop and holds only the current
            // key.
            X509Certificate2 subjectX509;

            // initialise the string builder
            sb.AppendLine(typeof(CertificateValidationResult).Name);

            // validated certificate subject
            if (ValidatedCertificate != null)
            {
                // The null check is needed because Subject would throw on a missing certificate.
                sb.AppendLine("Validated certificate - '" + ValidatedCertificate.Subject);
            }
            else
            {
                sb.AppendLine("No certificate was checked.");
            }

            // certificate revocation chain
            if (RootCertificateChain != null)
            {
                // Dictionary enumeration order is not defined, so root lines may come out in any
                // order. Only the keys are printed; the revocation data mapped to each root does
                // not appear in the summary.
                foreach (X509Certificate2 subjectCertificate in RootCertificateChain.Keys)
                {
                    subjectX509 = subjectCertificate;
                    sb.AppendLine("Root certificate - '" + subjectX509.Subject);
                }
            }
            else
            {
                // This line appears only when the chain is null. An empty chain prints no root
                // lines and no message either.
                sb.AppendLine("No revocation chain finished.");
            }

            // validation results
            sb.AppendLine("Verification model - " + CertTrustLevel);
            sb.AppendLine("Verification status - " + this.CertificateStatus);
            sb.AppendLine("Verification result code - " + ErrorCode);
            // Object.ToString returns the namespace-qualified type name, so the summary ends with
            // the full name after the short name printed at the top.
            sb.AppendLine(base.ToString());

            // return the summary text
            return sb.ToString();
        }
    }
}

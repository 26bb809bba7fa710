/*
 * Data contract that extends Certificate_v1 with signing hash algorithms, certificate location,
 * card reader name, a certificate chain, a subject-uniqueness flag and a start-of-validity string,
 * all copied from an SDK certificate. The SDK constructor runs after the base constructor and
 * builds each chain entry recursively as another Certificate_v2, so nested chains become nested
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    public sealed class Certificate_v2 : Certificate_v1
    {
        [DataMember(IsRequired = false)]
        public string ValidFrom;

        /// <summary>
        /// Starts empty for objects built through a constructor; the SDK constructor then replaces
        /// it with the SDK's own list.
        /// </summary>
        private List<string> signingAlgorithms = new List<string>();

        public Certificate_v2() { }

        public Certificate_v2(quateza.Sdk.Certificate.Certificate obj) : base(obj)
        {
            this.SupportedSigningHashAlgorithms = obj.SupportedSigningHashAlgorithms;
            this.CertificateLocation = obj.CertificateLocation;
            this.CardReaderName = obj.CardReaderName;
            // After this constructor the chain is a list, empty when the SDK certificate has no
            // chain; the parameterless constructor leaves it null.
            this.CertificateChain = new List<Certificate_v2>();

            if (obj.CertificateChain != null)
            {
                this.CertificateChain.AddRange(obj.CertificateChain.Select(cert => {
                    return new Certificate_v2(cert);
                }));
            }
            this.SubjectIsUnique = obj.SubjectIsUnique;
            // Converted to UTC and written in round-trip "o" format, which keeps the offset so the
            // string parses back to the same instant.
            this.ValidFrom = obj.ValidFromUTC.ToUniversalTime().ToString("o");
        }


		private string _certLocation;
		[DataMember(IsRequired = true)]
		public List<string> SupportedSigningHashAlgorithms
		{
			get { return this.signingAlgorithms; }
			set { this.signingAlgorithms = value; }
		}

		[DataMember(IsRequired = true)]
		public string CertificateLocation
		{
			get { return _certLocation; }
			set { _certLocation = value; }
		}

        private string _cardReaderName;
        [DataMember(IsRequired = false)]
        public string CardReaderName
        {
            get { return _cardReaderName; }
            set { _cardReaderName = value; }
		}

		private List<Certificate_v2> _certChain;
		[DataMember]
		public List<Certificate_v2> CertificateChain
		{
			get { return _certChain; }
			set { _certChain = value; }
		}

        private bool? _subjectIsUnique;
        [DataMember(IsRequired = false)]
        public Boolean? SubjectIsUnique
        {
            get { return _subjectIsUnique; }
            set { _subjectIsUnique = value; }
		}
    }
}

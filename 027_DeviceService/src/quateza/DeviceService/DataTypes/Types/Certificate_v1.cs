/*
 * Serializable certificate summary: serial number, thumbprint, subject and issuer in short and
 * full form, expiry as text, whether a private key exists, the PEM text and the key usages, copied
 * from an Sdk certificate.
 */
using System;
using System.Runtime.Serialization;
using quateza.Sdk.Common;

namespace quateza.DeviceService.DataTypes.Types
{
    [DataContract]
    [KnownType(typeof(Certificate_v2))]
    public class Certificate_v1
    {
        [DataMember]
        public String SerialNumber;

        [DataMember]
        public String Thumbprint;

        [DataMember]
        public String Subject;

        [DataMember]
        public String SubjectFull;

        [DataMember]
        public String Issuer;

        [DataMember]
        public String IssuerFull;

        [DataMember]
        public String ValidUntil;

        [DataMember]
        public Boolean HasPrivateKey;

        [DataMember]
        public String PemRepresentation;

        [DataMember]
        public String KeyUsages;

        public Certificate_v1()
        {
        }

        /// <summary>
        /// The constructor reads members of certificate without a null check, so a null argument
        /// throws NullReferenceException.
        /// </summary>
        public Certificate_v1(quateza.Sdk.Certificate.Certificate certificate)
        {
            HasPrivateKey = certificate.HasPrivateKey;
            PemRepresentation = certificate.PemRepresentation;
            SerialNumber = certificate.SerialNumber;
            Thumbprint = certificate.Thumbprint;
            Subject = certificate.Subject;
            SubjectFull = certificate.SubjectFull;
            Issuer = certificate.Issuer;
            IssuerFull = certificate.IssuerFull;
            // ToUniversalTime runs before formatting with
            // CommonFormat.HumanReadableDateTimeFormat, so ValidUntil holds text in that format
            // rather than a date value; changing that format constant changes what clients
            // receive.
            ValidUntil = certificate.ValidUntilUTC.ToUniversalTime().ToString(CommonFormat.HumanReadableDateTimeFormat);
            KeyUsages = certificate.KeyUsages;
        }
    }
}

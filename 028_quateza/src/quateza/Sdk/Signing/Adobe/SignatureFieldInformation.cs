/*
 * Holds the details of one signature field: who signed, when, why, where, on which page and in
 * what rectangle, plus any biometric capture. Each is a plain get/set property that accepts any
 * value without checks.
 */
using System;

using SignatureData = quateza.Sdk.Signing.Common.Verification.Signature.BiometricData;

#pragma warning disable 1591
namespace quateza.Sdk.Signing.Adobe
{
    public class SignatureFieldInformation
    {
        /// <summary>
        /// Typed through the SignatureData alias for the verification BiometricData type; stays
        /// null until assigned.
        /// </summary>
        private SignatureData m_BiometricData;
        public SignatureData BiometricData
        {
            get { return this.m_BiometricData; }
            set { this.m_BiometricData = value; }
        }

        private string m_DisplayName;
        public string DisplayName
        {
            get { return this.m_DisplayName; }
            set { this.m_DisplayName = value; }
        }

        /// <summary>
        /// Null until assigned, like the other string properties here.
        /// </summary>
        private string m_FieldName;
        public string FieldName
        {
            get { return this.m_FieldName; }
            set { this.m_FieldName = value; }
        }

        private string m_Location;
        public string Location
        {
            get { return this.m_Location; }
            set { this.m_Location = value; }
        }

        /// <summary>
        /// There is no range check, and an unset field reads 0.
        /// </summary>
        private int m_PageNumber;
        public int PageNumber
        {
            get { return this.m_PageNumber; }
            set { this.m_PageNumber = value; }
        }

        private string m_Reason;
        public string Reason
        {
            get { return this.m_Reason; }
            set { this.m_Reason = value; }
        }

        /// <summary>
        /// When unset this reads DateTime.MinValue, and the value's Kind is kept exactly as given.
        /// </summary>
        private DateTime m_SignatureDate;
        public DateTime SignatureDate
        {
            get { return this.m_SignatureDate; }
            set { this.m_SignatureDate = value; }
        }

        private string m_SignerName;
        public string SignerName
        {
            get { return this.m_SignerName; }
            set { this.m_SignerName = value; }
        }

        /// <summary>
        /// Float rectangle; when unset, its X, Y, width and height are all zero.
        /// </summary>
        private System.Drawing.RectangleF m_Position;
        public System.Drawing.RectangleF Position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }
    }
}
#pragma warning restore 1591

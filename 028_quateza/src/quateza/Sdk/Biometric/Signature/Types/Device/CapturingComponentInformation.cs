/*
 * Holds a capturing component's name, version and licensing text and converts it to and from a
 * flat list of transport data types. SerializeTo appends three UTF-8 strings in the order Name,
 * Version, Licensing, and DeserializeFrom reads them back in that same order, so the two must stay
 * matched.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
    public class CapturingComponentInformation : SerializableObjectList
    {
        #region Constructors

        public CapturingComponentInformation()
        {
            // Licensing starts as an empty string rather than null.
            this.SetLicensing(String.Empty);
        }

        #endregion Constructors

        #region Properties

        public String Name { get; set; }

        public String Version { get; set; }

        public String Licensing { get; private set; }

        #endregion Properties

        #region Methods

        internal void SetLicensing(String infoText)
        {
            this.Licensing = infoText;
        }

        public override string ToString()
        {
            return this.Name + " - Version: " + this.Version + ", Licensing: " + this.Licensing;
        }

        #endregion Methods

        #region Serialization Methods

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            // A null list makes this method do nothing.
            dataTypeList?.Add(new Utf8StringDataType(this.Name));
            dataTypeList?.Add(new Utf8StringDataType(this.Version));
            dataTypeList?.Add(new Utf8StringDataType(this.Licensing));
        }

        /// <summary>
        /// Returns the index just past the three entries it reads: for startIdx 4 it reads entries
        /// 4, 5 and 6 and returns 7, so the caller can continue from there.
        /// </summary>
        public override Int32 DeserializeFrom(List<DataType> dataTypeList, Int32 startIdx)
        {
            this.Name = (string)dataTypeList[startIdx++].GetValue();
            this.Version = (string)dataTypeList[startIdx++].GetValue();
            this.SetLicensing((string)dataTypeList[startIdx++].GetValue());
            return startIdx;
        }

        #endregion Serialization Methods
    }
}

using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Utilities.Xml;
// ReSharper disable UnusedMethodReturnValue.Local

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
    /// <summary>
    /// CapturingComponentInformation: Identifies the software component which has captured the signature.
    /// </summary>
    public class CapturingComponentInformation : SerializableObjectList
    {
        /// <summary>
        /// CapturingComponentInformation: Identifies the software component which has captured the signature.
        /// </summary>
        public CapturingComponentInformation()
        {
            // Licensing starts as empty rather than null, so SerializeTo always writes a real
            // string for it. The setter is internal, so only this assembly can change it.
            this.Licensing = string.Empty;
        }

        private string _name;
        /// <summary>
        /// Name of the software component which has captured the signature.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _version;
        /// <summary>
        /// Version of the software component which has captured the signature.
        /// </summary>
        /// <value>The version.</value>
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        private string _licensing;
        public string Licensing
        {
            get { return _licensing; }
            internal set { _licensing = value; }
        }

        #region STP methods

        public override string ToString()
        {
          return Name + " (" + Version + ", " + Licensing + ")";
        }

        /// <summary>
        /// The field order Name, Version, Licensing must match DeserializeFrom. A null list means
        /// nothing is written.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
          dataTypeList?.Add(new Utf8StringDataType(Name));
          dataTypeList?.Add(new Utf8StringDataType(Version));
          dataTypeList?.Add(new Utf8StringDataType(this.Licensing));
        }

        /// <summary>
        /// Reads three consecutive entries starting at startIdx and returns the index just after
        /// them, for example 5 becomes 8. Throws if fewer than three entries remain.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
          Name = (string) dataTypeList[startIdx++].GetValue();
          Version = (string) dataTypeList[startIdx++].GetValue();
          this.Licensing = (string)dataTypeList[startIdx++].GetValue();
          return startIdx;
        }
        #endregion
    }
}

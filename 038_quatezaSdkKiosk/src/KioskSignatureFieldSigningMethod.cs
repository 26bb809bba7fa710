using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// A way to sign a signature field: its id, the kind of signature and whether it is preferred.
    /// </summary>
    public class KioskSignatureFieldSigningMethod : SerializableKioskObject
    {
        private string _id;
        private KioskSignatureField.SignatureTypeEnum _signType;
        private bool _isPreferred;

        public KioskSignatureFieldSigningMethod()
        {
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public KioskSignatureField.SignatureTypeEnum SignType
        {
            get { return _signType; }
            set { _signType = value; }
        }

        public bool IsPreferred
        {
            get { return _isPreferred; }
            set { _isPreferred = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add(new Utf8StringDataType(Id ?? string.Empty));
            dataTypeList.Add(new SignedInt32DataType((int)SignType));
            dataTypeList.Add(new BoolDataType(IsPreferred));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            Id = (string)dataTypeList[startIdx].GetValue();
            SignType = (KioskSignatureField.SignatureTypeEnum)(int)dataTypeList[startIdx + 1].GetValue();
            IsPreferred = (bool)dataTypeList[startIdx + 2].GetValue();
            return startIdx + 3;
        }
    }
}

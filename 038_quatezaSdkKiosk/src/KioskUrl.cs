/*
 * Carries a URL together with user, domain and password strings, and serializes them as four UTF-8
 * string elements in a fixed order. Deserializing reads them back from the same positions.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class KioskUrl : SerializableKioskObject
    {
        private string _url;
        private string _user;
        private string _domain;
        private string _password;
        public KioskUrl ()
        {
        }

        public string Url
        {
            get => _url;
            set => _url = value;
        }

        public string User
        {
            get => _user;
            set => _user = value;
        }

        public string Domain
        {
            get => _domain;
            set => _domain = value;
        }

        public string Password
        {
            get => _password;
            set => _password = value;
        }
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            // Null fields are written as empty strings, so a round trip turns null into "".
            dataTypeList.Add(new Utf8StringDataType(this.Url ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(this.User ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(this.Domain ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(this.Password ?? string.Empty));
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            this.Url = (string)dataTypeList[startIdx].GetValue();
            this.User = (string)dataTypeList[startIdx + 1].GetValue();
            this.Domain = (string)dataTypeList[startIdx + 2].GetValue();
            this.Password = (string)dataTypeList[startIdx + 3].GetValue();
            // Always consumes exactly four elements; for example, with startIdx 10 it returns 14.
            return startIdx + 4;
        }
    }
}

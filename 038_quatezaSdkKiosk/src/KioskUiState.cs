using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class KioskUiState : SerializableKioskObject
    {
        private KioskUiElementState _screen;
        private KioskUiElementState _dialog;

        public KioskUiState()
        {
        }

        public KioskUiElementState Screen
        {
            get => _screen;
            set => _screen = value;
        }

        public KioskUiElementState Dialog
        {
            get => _dialog;
            set => _dialog = value;
        }
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList.Add((DataType)new BoolDataType(this.Screen != null));
            dataTypeList.Add((DataType)new BoolDataType(this.Dialog != null));
            this.Screen?.SerializeTo(dataTypeList);
            this.Dialog?.SerializeTo(dataTypeList);
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            bool flag1 = (bool)dataTypeList[startIdx].GetValue();
            bool flag2 = (bool)dataTypeList[startIdx + 1].GetValue();
            int startIdx1 = startIdx + 2;
            if (flag1)
            {
                this.Screen = new KioskUiElementState();
                startIdx1 = this.Screen.DeserializeFrom(dataTypeList, startIdx1);
            }
            if (flag2)
            {
                this.Dialog = new KioskUiElementState();
                startIdx1 = this.Dialog.DeserializeFrom(dataTypeList, startIdx1);
            }
            return startIdx1;
        }
    }
}

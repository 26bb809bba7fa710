/*
 * Bundles an optional screen element and an optional dialog element into one serializable UI
 * snapshot. Two presence flags come first and each present element's body follows, so the reader
 * knows which bodies to expect.
 */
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
            // Both flags are written before either body. A screen-only state therefore serializes
            // as [true, false, screen elements...].
            dataTypeList.Add(new BoolDataType(this.Screen != null));
            dataTypeList.Add(new BoolDataType(this.Dialog != null));
            this.Screen?.SerializeTo(dataTypeList);
            this.Dialog?.SerializeTo(dataTypeList);
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            bool hasScreen = (bool)dataTypeList[startIdx].GetValue();
            bool hasDialog = (bool)dataTypeList[startIdx + 1].GetValue();
            // The bodies start right after the two flags. With startIdx 4 the first body starts at
            // 6, and the returned index is 6 when both flags are false.
            int currentIdx = startIdx + 2;
            if (hasScreen)
            {
                this.Screen = new KioskUiElementState();
                // The dialog, if present, starts where the screen's DeserializeFrom stopped; the
                // order screen-then-dialog must match SerializeTo.
                currentIdx = this.Screen.DeserializeFrom(dataTypeList, currentIdx);
            }
            if (hasDialog)
            {
                this.Dialog = new KioskUiElementState();
                currentIdx = this.Dialog.DeserializeFrom(dataTypeList, currentIdx);
            }
            return currentIdx;
        }
    }
}

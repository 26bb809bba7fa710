/*
 * Carries PIN pad display options as five fixed-position elements: a bool, three ints and a bool.
 * DeserializeFrom reads them back in the same order as SerializeTo writes them.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
    public class CustomPinPadParameter : SerializableKioskObject
    {
        public bool ShowInput;
        public int PinMinLength;
        public int PinMaxLength;
        public int HideInputDelay;
        public bool ShowPlus;

        public CustomPinPadParameter ()
        {
        }

        public override void SerializeTo (List<DataType> dataTypeList)
        {
            dataTypeList.Add(new BoolDataType(this.ShowInput));
            dataTypeList.Add(new SignedInt32DataType(this.PinMinLength));
            dataTypeList.Add(new SignedInt32DataType(this.PinMaxLength));
            dataTypeList.Add(new SignedInt32DataType(this.HideInputDelay));
            dataTypeList.Add(new BoolDataType(this.ShowPlus));
        }

        /// <summary>
        /// The order here must match SerializeTo exactly, since the elements carry no names and a
        /// swapped int would be read silently.
        /// </summary>
        public override int DeserializeFrom (List<DataType> dataTypeList, int startIdx)
        {
            this.ShowInput = (bool)dataTypeList[startIdx].GetValue();
            this.PinMinLength = (int)dataTypeList[startIdx + 1].GetValue();
            this.PinMaxLength = (int)dataTypeList[startIdx + 2].GetValue();
            this.HideInputDelay = (int)dataTypeList[startIdx + 3].GetValue();
            this.ShowPlus = (bool)dataTypeList[startIdx + 4].GetValue();
            // Always consumes five elements; for example, with startIdx 3 it returns 8.
            return startIdx + 5;
        }
    }
}

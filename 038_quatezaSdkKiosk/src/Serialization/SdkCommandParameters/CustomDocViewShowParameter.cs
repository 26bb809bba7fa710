/*
 * Carries the settings for showing a custom document view: screen XML, page name and width, a
 * collection of signature fields and an optional field to scroll to. The fields go through the
 * collection helper, whose returned NextIndex locates the scroll-target presence flag. The
 * target's body follows that flag only when it is true.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
    public class CustomDocViewShowParameter : SerializableKioskObject
    {
        public string ScreenXml;
        public string PageName;
        public int PageWidth;
        public List<KioskCustomDocViewSignatureField> Fields;
        public KioskCustomDocViewSignatureField ScrollTarget;

        public CustomDocViewShowParameter ()
        {
        }

        public override void SerializeTo (List<DataType> dataTypeList)
        {
            // Null strings are written as empty strings, so they come back as "" after a round
            // trip.
            dataTypeList.Add(new Utf8StringDataType(this.ScreenXml ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(this.PageName ?? string.Empty));
            dataTypeList.Add(new SignedInt32DataType(this.PageWidth));
            SerializableKioskObject.SerializeCollectionTo<KioskCustomDocViewSignatureField>(dataTypeList, Fields);
            // The presence flag lets DeserializeFrom know whether a target body follows; a null
            // target takes only this one element.
            if (this.ScrollTarget == null)
            {
                dataTypeList.Add(new BoolDataType(false));
            }
            else
            {
                dataTypeList.Add(new BoolDataType(true));
                this.ScrollTarget.SerializeTo(dataTypeList);
            }
        }

        public override int DeserializeFrom (List<DataType> dataTypeList, int startIdx)
        {
            this.ScreenXml = (string)dataTypeList[startIdx].GetValue ();
            this.PageName = (string)dataTypeList[startIdx + 1].GetValue ();
            this.PageWidth = (int)dataTypeList[startIdx + 2].GetValue ();
            DeserializationResult<List<KioskCustomDocViewSignatureField>> result = SerializableKioskObject.DeserializeCollectionFrom<KioskCustomDocViewSignatureField>(dataTypeList, startIdx + 3);
            this.Fields = result.Result;
            startIdx = result.NextIndex;
            // startIdx now points at the presence flag. If the fields collection ends at index 7,
            // the flag is at 7: false returns 8, and true deserializes the target from 8 and
            // returns wherever it stops.
            if (!(bool)dataTypeList[startIdx].GetValue())
            {
                return startIdx + 1;
            }
            this.ScrollTarget = new KioskCustomDocViewSignatureField();
            return this.ScrollTarget.DeserializeFrom(dataTypeList, startIdx + 1);
        }
    }
}

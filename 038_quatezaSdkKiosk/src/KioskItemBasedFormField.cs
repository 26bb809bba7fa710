using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// Form field with a list of items: the base form field slots followed by the items.
    /// </summary>
    public abstract class KioskItemBasedFormField : KioskFormField
    {
        private List<KioskFormFieldListItem> _items;

        protected KioskItemBasedFormField()
        {
            _items = new List<KioskFormFieldListItem>();
        }

        protected KioskItemBasedFormField(List<KioskFormFieldListItem> items)
        {
            _items = items;
        }

        public List<KioskFormFieldListItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        public override void SerializeTo(List<DataType> dataTypeList)
        {
            base.SerializeTo(dataTypeList);

            SerializeCollectionTo(dataTypeList, Items);
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            startIdx = base.DeserializeFrom(dataTypeList, startIdx);

            var items = DeserializeCollectionFrom<KioskFormFieldListItem>(dataTypeList, startIdx);
            Items = items.Result;
            return items.NextIndex;
        }
    }
}

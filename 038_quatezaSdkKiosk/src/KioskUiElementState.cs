/*
 * Holds the captured state of one UI element and its child elements as a tree, and converts it to
 * and from a flat list of DataType values. SerializeTo writes the element's fields in a fixed
 * order and then recurses into the children through the collection helper. DeserializeFrom reads
 * the same order back, starting at a given index. It returns the index just past everything it
 * consumed, so a parent collection or KioskUiState can continue reading from there.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class KioskUiElementState : SerializableKioskObject
    {
        private string _id;
        private string _name;
        private KioskPoint _absoluteLocationInPixelsFromUpperLeft;
        private KioskSize _absoluteSizeInPixels;
        private bool _isPanArea;
        private bool _isPanChild;
        private bool _isButton;
        private bool _isButtonEnabled;
        private string _buttonActionType;
        private string _buttonActionParameter;
        private string _content;
        /// <summary>
        /// May be null on a new instance; SerializeTo replaces a null list with an empty one before
        /// writing.
        /// </summary>
        private List<KioskUiElementState> _children;

        public KioskUiElementState()
        {
        }

        public string Id
        {
            get => _id;
            set => _id = value;
        }

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public KioskPoint AbsoluteLocationInPixelsFromUpperLeft
        {
            get => _absoluteLocationInPixelsFromUpperLeft;
            set => _absoluteLocationInPixelsFromUpperLeft = value;
        }

        public KioskSize AbsoluteSizeInPixels
        {
            get => _absoluteSizeInPixels;
            set => _absoluteSizeInPixels = value;
        }

        public bool IsPanArea
        {
            get => _isPanArea;
            set => _isPanArea = value;
        }

        public bool IsPanChild
        {
            get => _isPanChild;
            set => _isPanChild = value;
        }

        public bool IsButton
        {
            get => _isButton;
            set => _isButton = value;
        }

        public bool IsButtonEnabled
        {
            get => _isButtonEnabled;
            set => _isButtonEnabled = value;
        }

        public string ButtonActionType
        {
            get => _buttonActionType;
            set => _buttonActionType = value;
        }

        public string ButtonActionParameter
        {
            get => _buttonActionParameter;
            set => _buttonActionParameter = value;
        }

        public string Content
        {
            get => _content;
            set => _content = value;
        }

        public List<KioskUiElementState> Children
        {
            get => _children;
            set => _children = value;
        }
        /// <summary>
        /// Layout: Id, Name, ButtonActionType, ButtonActionParameter, Content, then location, size,
        /// the four flags and the children collection. DeserializeFrom depends on exactly this
        /// order, so any change must be made in both methods.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            // Null strings are written as empty strings, so after a round trip a null Id comes
            // back as "".
            dataTypeList.Add(new Utf8StringDataType(Id ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(Name ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(ButtonActionType ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(ButtonActionParameter ?? string.Empty));
            dataTypeList.Add(new Utf8StringDataType(Content ?? string.Empty));
            AbsoluteLocationInPixelsFromUpperLeft.SerializeTo(dataTypeList);
            AbsoluteSizeInPixels.SerializeTo(dataTypeList);
            dataTypeList.Add(new BoolDataType(IsPanArea));
            dataTypeList.Add(new BoolDataType(IsPanChild));
            dataTypeList.Add(new BoolDataType(IsButton));
            dataTypeList.Add(new BoolDataType(IsButtonEnabled));
            // This step changes the object itself: after serializing, Children is an empty list
            // instead of null.
            if (Children == null)
                Children = new List<KioskUiElementState>();
            SerializableKioskObject.SerializeCollectionTo<KioskUiElementState>(dataTypeList, Children);
        }

        /// <summary>
        /// The five strings sit at startIdx to startIdx + 4. Location and size take as many
        /// elements as their own DeserializeFrom consumes, and each returns the next index. For
        /// example, with startIdx 0 and a point and a size of two elements each, size starts at 7,
        /// the flags sit at 9 to 12 and the children start at 13.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            this.Id = (string)dataTypeList[startIdx].GetValue();
            this.Name = (string)dataTypeList[startIdx + 1].GetValue();
            this.ButtonActionType = (string)dataTypeList[startIdx + 2].GetValue();
            this.ButtonActionParameter = (string)dataTypeList[startIdx + 3].GetValue();
            this.Content = (string)dataTypeList[startIdx + 4].GetValue();
            this.AbsoluteLocationInPixelsFromUpperLeft = new KioskPoint();
            int sizeIdx = this.AbsoluteLocationInPixelsFromUpperLeft.DeserializeFrom(dataTypeList, startIdx + 5);
            this.AbsoluteSizeInPixels = new KioskSize();
            int flagsIdx = this.AbsoluteSizeInPixels.DeserializeFrom(dataTypeList, sizeIdx);
            this.IsPanArea = (bool)dataTypeList[flagsIdx].GetValue();
            this.IsPanChild = (bool)dataTypeList[flagsIdx + 1].GetValue();
            this.IsButton = (bool)dataTypeList[flagsIdx + 2].GetValue();
            this.IsButtonEnabled = (bool)dataTypeList[flagsIdx + 3].GetValue();
            // Children are read recursively through the same method, so nested elements consume
            // their own elements in turn before the returned NextIndex.
            DeserializationResult<List<KioskUiElementState>> deserializationResult = SerializableKioskObject.DeserializeCollectionFrom<KioskUiElementState>(dataTypeList, flagsIdx + 4);
            this.Children = deserializationResult.Result;
            return deserializationResult.NextIndex;
        }
    }
}

/*
 * Holds the settings for one signature capture task and converts them to and from a flat list of
 * transport-protocol values. SerializeTo appends the fields in a fixed order. DeserializeFrom
 * reads them back in that same order from a given start index and returns the index just past the
 * last value it consumed, so any change to one method must be mirrored in the other. Clickable
 * areas travel as a count followed by each area's own values, and the two timeouts come last.
 */
using System.Collections.Generic;
using System.Linq;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public class SignatureTaskAccessoryData : AbstractAccessoryData
    {
        private byte[] _signatureBackgroundImage;
        private byte[] _biometricEncryptionCertificate;
        /// <summary>
        /// Starts as an empty dictionary, so a newly built instance serializes an empty text map
        /// rather than a missing one.
        /// </summary>
        private IDictionary<string, string> _texts = new Dictionary<string, string>();
        private RectangleD _documentAreaInPixelsFromUpperLeft;
        private RectangleD _signatureAreaInPixelsFromUpperLeft;
        /// <summary>
        /// Default used when the caller never sets a positioning; it is sent as its integer value.
        /// </summary>
        private SigPositioningType _signatureSigPositioningType = SigPositioningType.withinField;
        private int _strokeColor;
        private int _strokeThickness;
        private IBinding _signatureBinding;
        private bool _isLicensed;
        /// <summary>
        /// Starts empty, so a fresh instance writes a clickable-area count of 0 and no area values.
        /// </summary>
        private IList<ClickableArea> _clickableAreas = new List<ClickableArea>();
        /// <summary>
        /// Both timeouts are unsigned but travel as signed 64-bit values, which can hold the whole
        /// uint range; for example 4294967295 stays positive.
        /// </summary>
        private uint _noUserInteractionTimeout;
        private uint _signatureFinishedTimeout;

        /// <summary>
        /// Builds the object from received bytes by passing them to the base class with start
        /// offset 0 and this accessory type.
        /// </summary>
        public SignatureTaskAccessoryData(byte[] data) : base(data, 0, AccessoryType.SignatureTaskAccessoryData)
        { }

        /// <summary>
        /// Builds an empty instance whose properties are filled in before it is serialized.
        /// </summary>
        public SignatureTaskAccessoryData() : base(AccessoryType.SignatureTaskAccessoryData)
        { }

        public byte[] SignatureBackgroundImage
        {
            get
            {
                return this._signatureBackgroundImage;
            }
            set
            {
                this._signatureBackgroundImage = value;
            }
        }

        public byte[] BiometricEncryptionCertificate
        {
            get
            {
                return this._biometricEncryptionCertificate;
            }
            set
            {
                this._biometricEncryptionCertificate = value;
            }
        }

        public IDictionary<string, string> Texts
        {
            get
            {
                return this._texts;
            }
            set
            {
                this._texts = value;
            }
        }

        public RectangleD DocumentAreaInPixelsFromUpperLeft
        {
            get
            {
                return this._documentAreaInPixelsFromUpperLeft;
            }
            set
            {
                this._documentAreaInPixelsFromUpperLeft = value;
            }
        }

        public RectangleD SignatureAreaInPixelsFromUpperLeft
        {
            get
            {
                return this._signatureAreaInPixelsFromUpperLeft;
            }
            set
            {
                this._signatureAreaInPixelsFromUpperLeft = value;
            }
        }

        public SigPositioningType SignaturePositioning
        {
            get
            {
                return this._signatureSigPositioningType;
            }
            set
            {
                this._signatureSigPositioningType = value;
            }
        }

        public int StrokeColor
        {
            get
            {
                return this._strokeColor;
            }
            set
            {
                this._strokeColor = value;
            }
        }

        public int StrokeThickness
        {
            get
            {
                return this._strokeThickness;
            }
            set
            {
                this._strokeThickness = value;
            }
        }

        public IBinding SignatureBinding
        {
            get
            {
                return this._signatureBinding;
            }
            set
            {
                this._signatureBinding = value;
            }
        }

        public bool IsLicensed
        {
            get
            {
                return this._isLicensed;
            }
            set
            {
                this._isLicensed = value;
            }
        }

        public IList<ClickableArea> ClickableAreas
        {
            get
            {
                return this._clickableAreas;
            }
            set
            {
                this._clickableAreas = value;
            }
        }

        public uint NoUserInteractionTimeout
        {
            get
            {
                return this._noUserInteractionTimeout;
            }
            set
            {
                this._noUserInteractionTimeout = value;
            }
        }

        public uint SignatureFinishedTimeout
        {
            get
            {
                return this._signatureFinishedTimeout;
            }
            set
            {
                this._signatureFinishedTimeout = value;
            }
        }

        public override void SerializeTo(System.Collections.Generic.List<quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType> dataTypeList)
        {
            // Null arrays are written as empty arrays so that each field still takes exactly one
            // slot; after a round trip the receiver gets an empty array, not null.
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType(this.SignatureBackgroundImage ?? new byte[0]));
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType(this.BiometricEncryptionCertificate ?? new byte[0]));

            // Each key and value is wrapped as a UTF-8 string value, and the whole map takes a
            // single slot in the list.
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DictionaryDataType<
                                quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType,
                                quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType>(this.Texts?.ToDictionary(
                                    a => new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType(a.Key),
                                    a => new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType(a.Value))));

            // Each rectangle is split into four doubles in the order X, Y, Width, Height, which
            // matches the argument order used to rebuild it in DeserializeFrom.
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType(this.DocumentAreaInPixelsFromUpperLeft.X));
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType(this.DocumentAreaInPixelsFromUpperLeft.Y));
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType(this.DocumentAreaInPixelsFromUpperLeft.Width));
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType(this.DocumentAreaInPixelsFromUpperLeft.Height));

            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType(this.SignatureAreaInPixelsFromUpperLeft.X));
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType(this.SignatureAreaInPixelsFromUpperLeft.Y));
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType(this.SignatureAreaInPixelsFromUpperLeft.Width));
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedFloat64DataType(this.SignatureAreaInPixelsFromUpperLeft.Height));

            // The enum is sent as its underlying int and cast back to the enum on read.
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType((int)this.SignaturePositioning));

            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(this.StrokeColor));
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(this.StrokeThickness));

            // The binding travels as XML text. A null binding or a null XML document becomes an
            // empty string, which the reader fails to parse and turns back into a null binding.
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType(this.SignatureBinding?.ToXmlDocument()?.OuterXml ?? string.Empty));

            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.BoolDataType(this.IsLicensed));
            // Only non-null areas are counted, and the loop below skips nulls, so the count always
            // equals the number of areas written. For example, a list of [a, null, b] writes a
            // count of 2 followed by the values of a and b.
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType(this.ClickableAreas?.Count(a => (a != null)) ?? 0));
            if (this.ClickableAreas != null)
            {
                foreach (ClickableArea area in this.ClickableAreas)
                {
                    area?.SerializeTo(dataTypeList);
                }
            }

            // The uint timeouts are widened to long here; DeserializeFrom narrows them back.
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt64DataType(this.NoUserInteractionTimeout));
            dataTypeList?.Add(new quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt64DataType(this.SignatureFinishedTimeout));

        }


        /// <summary>
        /// Reads the fields from startIdx in exactly the order SerializeTo wrote them. A value of
        /// the wrong type makes its cast throw, and running past the end of the list makes the
        /// indexer throw. The return value is the next unread index.
        /// </summary>
        public override int DeserializeFrom(System.Collections.Generic.List<quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType> dataTypeList, int startIdx)
        {
            this.SignatureBackgroundImage = (byte[])dataTypeList[startIdx++].GetValue();
            this.BiometricEncryptionCertificate = (byte[])dataTypeList[startIdx++].GetValue();
            // The as-cast yields null for a value of any other type. The index still advances, but
            // Texts then keeps its previous contents, which is an empty dictionary on a fresh
            // instance.
            System.Collections.Generic.IDictionary<quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType, quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType> dict = dataTypeList[startIdx++].GetValue() as System.Collections.Generic.IDictionary<quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType, quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType>;
            if (dict != null)
            {
                this.Texts = dict.ToDictionary(a => (string)a.Key.GetValue(), a => (string)a.Value.GetValue());
            }

            // C# evaluates arguments left to right, so the four increments read X, Y, Width and
            // Height in the order SerializeTo wrote them.
            this.DocumentAreaInPixelsFromUpperLeft = new RectangleD((double)dataTypeList[startIdx++].GetValue(), (double)dataTypeList[startIdx++].GetValue(), (double)dataTypeList[startIdx++].GetValue(), (double)dataTypeList[startIdx++].GetValue());
            this.SignatureAreaInPixelsFromUpperLeft = new RectangleD((double)dataTypeList[startIdx++].GetValue(), (double)dataTypeList[startIdx++].GetValue(), (double)dataTypeList[startIdx++].GetValue(), (double)dataTypeList[startIdx++].GetValue());

            this.SignaturePositioning = (quateza.Sdk.Biometric.Signature.Types.SigPositioningType)dataTypeList[startIdx++].GetValue();

            this.StrokeColor = (int)dataTypeList[startIdx++].GetValue();
            this.StrokeThickness = (int)dataTypeList[startIdx++].GetValue();
            // The string is taken, and the index advanced, before parsing, so a parse failure does
            // not shift the fields that follow.
            string bindingXmldoc = (string)dataTypeList[startIdx++].GetValue();
            // Any exception from loading or parsing, including LoadXml rejecting the empty string
            // written for a null binding, leaves SignatureBinding null instead of failing the
            // whole read.
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(bindingXmldoc);
                this.SignatureBinding = Biometric.Signature.Types.Binding.BindingParser.LoadFromXml(doc.DocumentElement);
            }
            catch (System.Exception)
            {
                this.SignatureBinding = null;
            }

            this.IsLicensed = (bool)dataTypeList[startIdx++].GetValue();
            int clickableAreasCount = (int)dataTypeList[startIdx++].GetValue();
            // The initial capacity is clamped to the number of items still left and to at least
            // zero, so a large or negative count cannot preallocate an oversized list. For
            // example, a count of 1000 with 12 items remaining gives a capacity of 12, and a
            // negative count gives 0 and the loop does not run.
            int clickableAreasCapacity = System.Math.Max(0, System.Math.Min(clickableAreasCount, dataTypeList.Count - startIdx));
            this.ClickableAreas = new System.Collections.Generic.List<quateza.Sdk.Biometric.Signature.Types.ClickableArea>(clickableAreasCapacity);
            for (int i = 0; i < clickableAreasCount; i++)
            {
                ClickableArea clickableArea = new ClickableArea();
                // Each area reads its own values and returns the index after them, so areas of any
                // size chain correctly.
                startIdx = clickableArea.DeserializeFrom(dataTypeList, startIdx);
                this.ClickableAreas.Add(clickableArea);
            }
            // The boxed value must first be unboxed as long, matching how SerializeTo wrote it,
            // and only then narrowed to uint.
            this.NoUserInteractionTimeout = (uint)(long)dataTypeList[startIdx++].GetValue();
            this.SignatureFinishedTimeout = (uint)(long)dataTypeList[startIdx++].GetValue();
            // Returning the advanced index lets the caller continue reading any values that follow
            // this accessory in the same list.
            return (startIdx);
        }
    }
}

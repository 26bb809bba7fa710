/*
 * Holds the settings for a signature task and converts them to and from an ordered list of typed
 * transport values. SerializeTo appends the fields in a fixed order. DeserializeFrom reads them
 * back in that same order from a start index and returns the index just past the last value it
 * used, so the two methods must change together. Clickable areas are written as a count, followed
 * by each area's own values, which ClickableArea produces and reads. The binding is sent as an XML
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Utilities.Types;
using BoolDataType = quateza.Sdk.Utilities.SignificantTransportProtocol.Content.BoolDataType;
using ByteArrayDataType = quateza.Sdk.Utilities.SignificantTransportProtocol.Content.ByteArrayDataType;
using DataType = quateza.Sdk.Utilities.SignificantTransportProtocol.Content.DataType;
using SignedInt32DataType = quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt32DataType;
using SignedInt64DataType = quateza.Sdk.Utilities.SignificantTransportProtocol.Content.SignedInt64DataType;
using Utf8StringDataType = quateza.Sdk.Utilities.SignificantTransportProtocol.Content.Utf8StringDataType;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data
{
    public class SignatureTaskAccessoryData : AbstractAccessoryData
    {
        private byte[] m_backgroundImage;
        private byte[] m_biometricEncryptionCertificate;
        private int m_strokeColor;
        private int m_strokeWidth;
        private IBinding m_binding;
        private bool m_isLicensed;
        private IDictionary<string, string> m_texts = new Dictionary<string, string>();
        /// <summary>
        /// A new instance has withinField positioning, an empty text dictionary and an empty
        /// clickable-area list until a setter or DeserializeFrom replaces them.
        /// </summary>
        private quateza.Sdk.Biometric.Signature.Types.SigPositioningType m_sigPositioning = quateza.Sdk.Biometric.Signature.Types.SigPositioningType.withinField;

        private RectangleD m_docArea;
        private RectangleD m_sigArea;
        private IList<ClickableArea> m_clickableAreas = new List<ClickableArea>();
        private uint m_noUserInteractionTimeout;
        private uint m_signatureFinishedTimeout;

        public SignatureTaskAccessoryData( byte[] data ) : base ( data, 0, AccessoryType.SignatureTaskAccessoryData )
        {
        }

        public SignatureTaskAccessoryData () : base ( AccessoryType.SignatureTaskAccessoryData )
        {
        }

        public byte[] SignatureBackgroundImage { get { return m_backgroundImage; } set { m_backgroundImage = value; } }
        public byte[] BiometricEncryptionCertificate { get { return m_biometricEncryptionCertificate; } set { m_biometricEncryptionCertificate = value; } }
        public IDictionary<string, string> Texts { get { return m_texts; } set { m_texts = value; } }

        public quateza.Sdk.Utilities.Types.RectangleD DocumentAreaInPixelsFromUpperLeft { get { return m_docArea; } set { m_docArea = value; } }
        public quateza.Sdk.Utilities.Types.RectangleD SignatureAreaInPixelsFromUpperLeft { get { return m_sigArea; } set { m_sigArea = value; } }

        public quateza.Sdk.Biometric.Signature.Types.SigPositioningType SignaturePositioning { get { return m_sigPositioning; } set { m_sigPositioning = value; } }
        public int StrokeColor { get { return m_strokeColor; } set { m_strokeColor = value; } }
        public int StrokeThickness { get { return m_strokeWidth; } set { m_strokeWidth = value; } }

        public IBinding SignatureBinding { get { return m_binding; } set { m_binding = value; } }

        public bool IsLicensed { get { return m_isLicensed; } set { m_isLicensed = value; } }

        public IList<ClickableArea> ClickableAreas { get { return m_clickableAreas; } set { m_clickableAreas = value; } }

        public uint NoUserInteractionTimeout { get { return m_noUserInteractionTimeout; } set { m_noUserInteractionTimeout = value; } }
        public uint SignatureFinishedTimeout { get { return m_signatureFinishedTimeout; } set { m_signatureFinishedTimeout = value; } }
        
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            // A null image is written as an empty array so that its slot still takes one position
            // in the list. A null image therefore comes back from DeserializeFrom as an empty
            // array, not as null.
            dataTypeList?.Add(new ByteArrayDataType(SignatureBackgroundImage ?? new byte[0]));

            dataTypeList?.Add(new ByteArrayDataType(BiometricEncryptionCertificate ?? new byte[0]));

            dataTypeList?.Add(new DictionaryDataType<Utf8StringDataType, Utf8StringDataType>(Texts?.ToDictionary(e => new Utf8StringDataType(e.Key), e => new Utf8StringDataType(e.Value))));


            // Each rectangle is written as four float64 values in X, Y, Width, Height order, which
            // is the argument order DeserializeFrom passes to the RectangleD constructor.
            dataTypeList?.Add(new SignedFloat64DataType(DocumentAreaInPixelsFromUpperLeft.X));
            dataTypeList?.Add(new SignedFloat64DataType(DocumentAreaInPixelsFromUpperLeft.Y));
            dataTypeList?.Add(new SignedFloat64DataType(DocumentAreaInPixelsFromUpperLeft.Width));
            dataTypeList?.Add(new SignedFloat64DataType(DocumentAreaInPixelsFromUpperLeft.Height));
            dataTypeList?.Add(new SignedFloat64DataType(SignatureAreaInPixelsFromUpperLeft.X));
            dataTypeList?.Add(new SignedFloat64DataType(SignatureAreaInPixelsFromUpperLeft.Y));
            dataTypeList?.Add(new SignedFloat64DataType(SignatureAreaInPixelsFromUpperLeft.Width));
            dataTypeList?.Add(new SignedFloat64DataType(SignatureAreaInPixelsFromUpperLeft.Height));
            
            dataTypeList?.Add(new SignedInt32DataType((int)SignaturePositioning));
            dataTypeList?.Add(new SignedInt32DataType(StrokeColor));
            dataTypeList?.Add(new SignedInt32DataType(StrokeThickness));

            // A missing binding, or one whose XML document is null, is written as an empty string.
            // On reading, LoadXml throws on that empty string, and the catch in DeserializeFrom
            // turns it back into a null binding.
            dataTypeList?.Add(new Utf8StringDataType(SignatureBinding?.ToXmlDocument()?.OuterXml ?? string.Empty));

            dataTypeList?.Add(new BoolDataType(IsLicensed));


            // Only non-null areas are counted, and the loop below skips nulls through elem?, so
            // the count matches the areas actually written. For example, [a, null, b] writes 2,
            // then the values of a, then the values of b.
            dataTypeList?.Add(new SignedInt32DataType(ClickableAreas?.Count(e => e != null) ?? 0));
            if (ClickableAreas != null)
            {
                foreach (var elem in ClickableAreas)
                {
                    elem?.SerializeTo(dataTypeList);
                }
            }

            // Each uint timeout is widened to a signed 64-bit value, so its whole range, 0 to
            // 4294967295, fits without turning negative.
            dataTypeList?.Add(new SignedInt64DataType(NoUserInteractionTimeout));
            dataTypeList?.Add(new SignedInt64DataType(SignatureFinishedTimeout));
        }

        /// <summary>
        /// Each read takes the value at startIdx and then increments it. A value whose boxed type
        /// does not match the cast throws InvalidCastException, and a list that is too short throws
        /// when indexed past its end. The returned index lets the caller go on reading any values
        /// that follow.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            SignatureBackgroundImage = (byte[])dataTypeList[startIdx++].GetValue();

            BiometricEncryptionCertificate = (byte[])dataTypeList[startIdx++].GetValue();
            {
                // The as cast gives null when the value is not that dictionary type. In that case
                // Texts keeps its current value, but the index has still moved past the slot.
                var texts = dataTypeList[startIdx++].GetValue() as IDictionary<Utf8StringDataType, Utf8StringDataType>;
                if (texts != null)
                {
                    Texts = texts.ToDictionary(e => (string)e.Key.GetValue(), e => (string) e.Value.GetValue());
                }
            }

            DocumentAreaInPixelsFromUpperLeft = new RectangleD(
                (double)dataTypeList[startIdx++].GetValue(),
                (double)dataTypeList[startIdx++].GetValue(),
                (double)dataTypeList[startIdx++].GetValue(),
                (double)dataTypeList[startIdx++].GetValue());

            SignatureAreaInPixelsFromUpperLeft = new RectangleD(
                (double)dataTypeList[startIdx++].GetValue(),
                (double)dataTypeList[startIdx++].GetValue(),
                (double)dataTypeList[startIdx++].GetValue(),
                (double)dataTypeList[startIdx++].GetValue());

            SignaturePositioning = (quateza.Sdk.Biometric.Signature.Types.SigPositioningType)dataTypeList[startIdx++].GetValue();
            StrokeColor = (int)dataTypeList[startIdx++].GetValue();
            StrokeThickness = (int)dataTypeList[startIdx++].GetValue();

            {
                var xmlString = (string) dataTypeList[startIdx++].GetValue();
                try
                {
                    var xmlDoc = new XmlDocument();
                    // With no resolver, loading the XML does not fetch any external resources it
                    // refers to.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(xmlString);
                    SignatureBinding = BindingParser.LoadFromXml(xmlDoc.DocumentElement);
                }
                catch
                {
                    SignatureBinding = null;
                }
            }

            IsLicensed = (bool) dataTypeList[startIdx++].GetValue();

            {
                // The count written by SerializeTo sets how many areas are read next and is also
                // used as the list's initial capacity.
                int caCount = (int)dataTypeList[startIdx++].GetValue();
                ClickableAreas = new List<ClickableArea>(caCount);
                for (int caIdx = 0; caIdx < caCount; caIdx++)
                {
                    var clickableArea = new ClickableArea();
                    // Each area reads as many values as it needs and returns the next index, so
                    // the position depends on the areas read before it.
                    startIdx = clickableArea.DeserializeFrom(dataTypeList, startIdx);
                    ClickableAreas.Add(clickableArea);
                }
            }

            // The boxed value is unboxed as long first, because unboxing requires the exact boxed
            // type. It is then narrowed back to uint.
            NoUserInteractionTimeout = (uint) (long) dataTypeList[startIdx++].GetValue();
            SignatureFinishedTimeout = (uint) (long) dataTypeList[startIdx++].GetValue();

            return startIdx;
        }
    }
}

/*
 * Checks decoded channel descriptions and sample points against the record rules, throwing
 * IsoIec19794Exception at the first rule broken and returning normally only when all pass. X and Y
 * must exist with ScalingValue, Minimum and Maximum in -32768 to 32767. Z and F may be absent, but
 * when present they need those three attributes in 0 to 65535. Exactly one of T and DT must exist,
 * and it must carry a ScalingValue. Every sample point is then checked for all 16 channel indices,
 * so the cost grows with 16 times the number of points.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    using System.Collections.Generic;

    public static class IsoIec19794Validator
    {
        /// <summary>
        /// Null inputs are rejected before any lookup, and the fixed order of the checks decides
        /// which exception is thrown when a record breaks several rules.
        /// </summary>
        public static void Validate(Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels, List<IsoIec19794SamplePoint> samplePoints)
        {
            if (channels == null)
            {
                throw new IsoIec19794Exception(EmbeddedStrings.GetString(1456680646));
            }

            if (samplePoints == null)
            {
                throw new IsoIec19794Exception(EmbeddedStrings.GetString(1456680620));
            }

            // Validate the x and y channels
            CheckChannelAndAttribute(channels, true, IsoIec19794Channel.X, true, IsoIec19794ChannelAttribute.ScalingValue, -32768, 32767);
            CheckChannelAndAttribute(channels, true, IsoIec19794Channel.X, true, IsoIec19794ChannelAttribute.Minimum, -32768, 32767);
            CheckChannelAndAttribute(channels, true, IsoIec19794Channel.X, true, IsoIec19794ChannelAttribute.Maximum, -32768, 32767);

            CheckChannelAndAttribute(channels, true, IsoIec19794Channel.Y, true, IsoIec19794ChannelAttribute.ScalingValue, -32768, 32767);
            CheckChannelAndAttribute(channels, true, IsoIec19794Channel.Y, true, IsoIec19794ChannelAttribute.Minimum, -32768, 32767);
            CheckChannelAndAttribute(channels, true, IsoIec19794Channel.Y, true, IsoIec19794ChannelAttribute.Maximum, -32768, 32767);

            // Validate the z and f channels
            CheckChannelAndAttribute(channels, false, IsoIec19794Channel.Z, true, IsoIec19794ChannelAttribute.ScalingValue, 0, 65535);
            // Because required is false, an absent Z skips all three checks, while a present Z
            // missing any of these attributes throws, since attributeRequired is true.
            CheckChannelAndAttribute(channels, false, IsoIec19794Channel.Z, true, IsoIec19794ChannelAttribute.Minimum, 0, 65535);
            CheckChannelAndAttribute(channels, false, IsoIec19794Channel.Z, true, IsoIec19794ChannelAttribute.Maximum, 0, 65535);

            CheckChannelAndAttribute(channels, false, IsoIec19794Channel.F, true, IsoIec19794ChannelAttribute.ScalingValue, 0, 65535);
            CheckChannelAndAttribute(channels, false, IsoIec19794Channel.F, true, IsoIec19794ChannelAttribute.Minimum, 0, 65535);
            CheckChannelAndAttribute(channels, false, IsoIec19794Channel.F, true, IsoIec19794ChannelAttribute.Maximum, 0, 65535);

            // Either t or dt have to be present in the channels collection
            if (!channels.ContainsKey(IsoIec19794Channel.T) && !channels.ContainsKey(IsoIec19794Channel.DT))
            {
                throw new IsoIec19794Exception(EmbeddedStrings.GetString(1456680590));
            }

            // If t and dt are present then something went wrong
            if (channels.ContainsKey(IsoIec19794Channel.T) && channels.ContainsKey(IsoIec19794Channel.DT))
            {
                throw new IsoIec19794Exception(EmbeddedStrings.GetString(1456680542));
            }

            // Validate dt if present
            if (channels.ContainsKey(IsoIec19794Channel.DT))
            {
                // The ScalingValue of DT is mandatory; its Const, checked next, may be missing,
                // but if given it must lie between 0 and 1 inclusive.
                CheckChannelAndAttribute(channels, true, IsoIec19794Channel.DT, true, IsoIec19794ChannelAttribute.ScalingValue, 0, 65535);

                // The const attribute of dt is optional
                CheckChannelAndAttribute(channels, true, IsoIec19794Channel.DT, false, IsoIec19794ChannelAttribute.Const, 0, 1);
            }

            // Validate t if present
            if (channels.ContainsKey(IsoIec19794Channel.T))
            {
                CheckChannelAndAttribute(channels, true, IsoIec19794Channel.T, true, IsoIec19794ChannelAttribute.ScalingValue, 0, 65535);
            }

            // Validate the the sample point properties are available when not marked as const
            foreach (var samplePoint in samplePoints)
            {
                // Channel indices run from 15 down to 0, like the encoding order, so the first
                // channel reported for a point is the one with the highest index.
                for (var channel = 15; channel >= 0; channel--)
                {
                    CheckInterpretationAndProperty(channels, samplePoints, samplePoint, (IsoIec19794Channel)channel);
                }
            }
        }

        /// <summary>
        /// A missing channel throws only if required is true, and a missing attribute throws only
        /// if attributeRequired is true. Only an attribute that is present is compared with the
        /// inclusive bounds; e.g. an X Minimum of -32769 fails the minValue check, and its value
        /// and bound go into the message.
        /// </summary>
        private static void CheckChannelAndAttribute(Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels, bool required, IsoIec19794Channel channel, bool attributeRequired, IsoIec19794ChannelAttribute attribute, double minValue, double maxValue)
        {
            // Make sure that the required channel is present
            if (!channels.ContainsKey(channel))
            {
                if (required)
                {
                    throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456680487), channel));
                }

                return;
            }

            // Make sure that the attribute is present
            if (!channels[channel].Attributes.ContainsKey(attribute))
            {
                if (attributeRequired)
                {
                    throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456680954), attribute, channel));
                }

                return;
            }

            // Validate the attributes values are not to high or to low
            if (channels[channel].Attributes[attribute] < minValue)
            {
                throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456680919), new object[] { attribute, channel, channels[channel].Attributes[attribute], minValue }));
            }

            if (channels[channel].Attributes[attribute] > maxValue)
            {
                throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456680832), new object[] { attribute, channel, channels[channel].Attributes[attribute], maxValue }));
            }
        }

        /// <summary>
        /// A channel without a description must be absent from the point. A channel with Const may
        /// omit its value. Otherwise the value is required and must fit the 16-bit range its
        /// encoding uses. The point's position from samplePoints.IndexOf goes into each message.
        /// </summary>
        private static void CheckInterpretationAndProperty(Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels, List<IsoIec19794SamplePoint> samplePoints, IsoIec19794SamplePoint samplePoint, IsoIec19794Channel channel)
        {
            // Check if the interpretation is present
            if (!channels.ContainsKey(channel))
            {
                if (samplePoint.Properties.ContainsKey(channel))
                {
                    throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456680753), channel, samplePoints.IndexOf(samplePoint)));
                }

                return;
            }

            // If the const attribute is present then the value will be used for this channel in the whole signature
            if (channels[channel].Attributes.ContainsKey(IsoIec19794ChannelAttribute.Const))
            {
                // It is permitted to export the variable properties in the sample points as well, but should be equal, so one should be beware
                if (samplePoint.Properties.ContainsKey(channel) && System.Math.Abs(samplePoint.Properties[channel] - channels[channel].Attributes[IsoIec19794ChannelAttribute.Const]) > 0.5)
                {
                    // A point value counts as equal to Const when the two differ by at most 0.5;
                    // e.g. Const 3 accepts 3 but rejects 4, and Const 3.4 still accepts 3.
                    throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456680180), channel, samplePoints.IndexOf(samplePoint)));
                }

                return;
            }

            if (!samplePoint.Properties.ContainsKey(channel))
            {
                throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456680094), channel, samplePoints.IndexOf(samplePoint)));
            }

            // The listed channels are stored unsigned, so valid values are 0 to 65535; the others
            // carry the 32768 offset and must lie in -32768 to 32767, the ranges
            // IsoIec19794SamplePoint can write without wrapping.
            if (channel is IsoIec19794Channel.T or IsoIec19794Channel.DT or IsoIec19794Channel.F or IsoIec19794Channel.Z or IsoIec19794Channel.A or IsoIec19794Channel.E or IsoIec19794Channel.R)
            {
                if (samplePoint.Properties[channel] < 0)
                {
                    throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456680042), channel, samplePoints.IndexOf(samplePoint)));
                }

                if (samplePoint.Properties[channel] > ushort.MaxValue)
                {
                    throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456679999), channel, samplePoints.IndexOf(samplePoint), ushort.MaxValue));
                }
            }
            else
            {
                if (samplePoint.Properties[channel] < short.MinValue)
                {
                    throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456679948), channel, samplePoints.IndexOf(samplePoint), short.MinValue));
                }

                if (samplePoint.Properties[channel] > short.MaxValue)
                {
                    throw new IsoIec19794Exception(string.Format(EmbeddedStrings.GetString(1456679999), channel, samplePoints.IndexOf(samplePoint), short.MaxValue));
                }
            }
        }
    }
}

/*
 * Checks a set of channel descriptions and their sample points against the rules of the 19794-7
 * format before they are used, throwing an IsoIec19794Exception at the first rule broken, so only
 * one error is ever reported. Validate runs the description checks first (X and Y required, Z and
 * F optional, exactly one of T or DT) through checkDescription, then passes each point and each of
 * the 16 channel values to checkPoint. checkPoint ties each point's values to the descriptions:
 * undescribed channels must be absent, Const channels may be omitted, and every other channel must
 * be present and fit a 16-bit field.
 */
using System;
using System.Collections.Generic;

namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794.Common
{
    public static class IsoIec19794Validator
    {
        /// <summary>
        /// Returns normally only when every check passes; neither argument is changed.
        /// </summary>
        public static void Validate(Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels,
                           List<IsoIec19794SamplePoint> samplePoints)
        {
            if(channels == null)
            {
                throw new IsoIec19794Exception("The channels cannot be null!");
            }

            if (samplePoints == null)
            {
                throw new IsoIec19794Exception("The signature points cannot be null!");
            }

            // X and Y must be described and each must carry ScalingValue, Minimum and Maximum, all
            // within the signed 16-bit range.
            checkDescription(channels, true, IsoIec19794Channel.X, true, IsoIec19794ChannelAttribute.ScalingValue, -32768, 32767);
            checkDescription(channels, true, IsoIec19794Channel.X, true, IsoIec19794ChannelAttribute.Minimum, -32768, 32767);
            checkDescription(channels, true, IsoIec19794Channel.X, true, IsoIec19794ChannelAttribute.Maximum, -32768, 32767);
            checkDescription(channels, true, IsoIec19794Channel.Y, true, IsoIec19794ChannelAttribute.ScalingValue, -32768, 32767);
            checkDescription(channels, true, IsoIec19794Channel.Y, true, IsoIec19794ChannelAttribute.Minimum, -32768, 32767);
            checkDescription(channels, true, IsoIec19794Channel.Y, true, IsoIec19794ChannelAttribute.Maximum, -32768, 32767);

            // Z may be missing, but once it is described, all three attributes are required and
            // must fit the unsigned 16-bit range.
            checkDescription(channels, false, IsoIec19794Channel.Z, true, IsoIec19794ChannelAttribute.ScalingValue, 0, 65535);
            checkDescription(channels, false, IsoIec19794Channel.Z, true, IsoIec19794ChannelAttribute.Minimum, 0, 65535);
            checkDescription(channels, false, IsoIec19794Channel.Z, true, IsoIec19794ChannelAttribute.Maximum, 0, 65535);

            // Same rule as Z: optional channel, required attributes once present.
            checkDescription(channels, false, IsoIec19794Channel.F, true, IsoIec19794ChannelAttribute.ScalingValue, 0, 65535);
            checkDescription(channels, false, IsoIec19794Channel.F, true, IsoIec19794ChannelAttribute.Minimum, 0, 65535);
            checkDescription(channels, false, IsoIec19794Channel.F, true, IsoIec19794ChannelAttribute.Maximum, 0, 65535);
            
            // This check and the next together require exactly one temporal channel: neither and
            // both are each rejected.
            if (!channels.ContainsKey(IsoIec19794Channel.T) && !channels.ContainsKey(IsoIec19794Channel.DT))
            {
                throw new IsoIec19794Exception("At least one of the temporal channels (T or DT) must be specified!");
            }
            
            if(channels.ContainsKey(IsoIec19794Channel.T) && channels.ContainsKey(IsoIec19794Channel.DT))
            {
                throw new IsoIec19794Exception("Lists can only contain one of the temporal elements (T or DT)!");
            }

            if (channels.ContainsKey(IsoIec19794Channel.DT))
            {
                // If using IsoIec19794Channel.DT, the scaling value is required and Const is optional.
                checkDescription(channels, true, IsoIec19794Channel.DT, true, IsoIec19794ChannelAttribute.ScalingValue, 0, 65535);
                // Const is checked only if present, and must lie between 0 and 1 inclusive.
                checkDescription(channels, true, IsoIec19794Channel.DT, false, IsoIec19794ChannelAttribute.Const, 0, 1);
            }

            if (channels.ContainsKey(IsoIec19794Channel.T))
            {
                // If using IsoIec19794Channel.T, only scaling value is required.
                checkDescription(channels, true, IsoIec19794Channel.T, true, IsoIec19794ChannelAttribute.ScalingValue, 0, 65535);
            }

            // check all points
            foreach (IsoIec19794SamplePoint point in samplePoints)
            {
                // check all channels
                for (int j = 15; j >= 0; j--)
                {
                    // Every value from 15 down to 0 is cast to a channel, so every possible
                    // channel is checked for each point, not just the described ones.
                    IsoIec19794Channel channel = (IsoIec19794Channel)j;
                    
                    checkPoint(channels, samplePoints, point, channel);
                }
            }
        }

        /// <summary>
        /// Two switches set how strict this is: mandatoryChannel decides whether a missing channel
        /// throws or is skipped, and mandatory does the same for a missing attribute. Bounds are
        /// only tested once both are present.
        /// </summary>
        private static void checkDescription(Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels, bool mandatoryChannel,
                                    IsoIec19794Channel channel, bool mandatory, IsoIec19794ChannelAttribute attribute, double min, double max)
        {
            if (!channels.ContainsKey(channel))
            {
                if(mandatoryChannel)
                {
                    throw new IsoIec19794Exception(string.Format("The {0} channel description must be provided!", channel));
                }
                else
                {
                    return;
                }
            }

            // check they attribute
            if (!channels[channel].Attributes.ContainsKey(attribute))
            {
                if (mandatory)
                {
                    throw new IsoIec19794Exception(string.Format("{0} is missing from the {1} channel description!", attribute, channel));
                }
                else
                {
                    return;
                }
            }

            // Both bounds are inclusive: a Minimum of exactly -32768 on X passes.
            if (channels[channel].Attributes[attribute] < min)
            {
                throw new IsoIec19794Exception(string.Format("{0} is smaller than {1} for the {2} channel description ({3} < {1})!",
                                                             attribute, channel, channels[channel].Attributes[attribute], min));
            }
            else if (channels[channel].Attributes[attribute] > max)
            {
                throw new IsoIec19794Exception(string.Format("{0} is smaller than {1} for the {2} channel description ({3} > {1})!",
                                                             attribute, channel, channels[channel].Attributes[attribute], max));
            }
        }

        /// <summary>
        /// The point's position, used only in error messages, comes from samplePoints.IndexOf,
        /// which is zero-based and returns the first match, so a point object listed twice is
        /// reported at its first index.
        /// </summary>
        private static void checkPoint(Dictionary<IsoIec19794Channel, IsoIec19794ChannelDescription> channels, List<IsoIec19794SamplePoint> samplePoints,
                                    IsoIec19794SamplePoint point, IsoIec19794Channel channel)
        {
            // When the channel has no description, the point must not hold a value for it either.
            if (!channels.ContainsKey(channel))
            {
                // there should be no values when the channel is not described
                if (point.Properties.ContainsKey(channel))
                {
                    throw new IsoIec19794Exception(string.Format("The {0} from the {1}. sample point should be declared!", 
                                                                 channel, samplePoints.IndexOf(point)));
                }

                return;
            }

            // A Const description lets the point skip the channel. If the point does carry it, the
            // value must lie within 0.5 of Const: with Const 1, a value of 1 passes and a value of
            // 2 (difference 1) throws.
            if (channels[channel].Attributes.ContainsKey(IsoIec19794ChannelAttribute.Const))
            {
                // When Const is set, a point may still carry the channel, but only with the
                // constant's value.
                if (point.Properties.ContainsKey(channel) && Math.Abs(point.Properties[channel] - channels[channel].Attributes[IsoIec19794ChannelAttribute.Const]) > 0.5)
                {
                    throw new IsoIec19794Exception(string.Format("The {0} from the {1}. sample point should not be declared since Const {0} is set!",
                                                                 channel, samplePoints.IndexOf(point)));
                }

                return;
            }
            else
            {
                // Without Const, every point must hold a value for each described channel.
                if (!point.Properties.ContainsKey(channel))
                {
                    throw new IsoIec19794Exception(string.Format("The {0} from the {1}. sample point must be declared since Const {0} is NOT set!",
                                                                 channel, samplePoints.IndexOf(point)));
                }

                // check the reange
                if (channel == IsoIec19794Channel.R ||
                    channel == IsoIec19794Channel.E ||
                    channel == IsoIec19794Channel.A ||
                    channel == IsoIec19794Channel.F ||
                    channel == IsoIec19794Channel.DT ||
                    channel == IsoIec19794Channel.T ||
                    channel == IsoIec19794Channel.Z)
                {
                    // R, E, A, F, DT, T and Z are held unsigned, so the allowed range is 0 to
                    // 65535, the same set that IsoIec19794SamplePoint writes without the 0x8000
                    // offset.
                    if (point.Properties[channel] < 0)
                    {
                        throw new IsoIec19794Exception(string.Format("The {0} from the {1}. sample point is smaller than 0!",
                                                                     channel, samplePoints.IndexOf(point)));
                    }
                    else if (point.Properties[channel] > ushort.MaxValue)
                    {
                        throw new IsoIec19794Exception(string.Format("The {0} from the {1}. sample point is greater than {2}!",
                                                                     channel, samplePoints.IndexOf(point), ushort.MaxValue));
                    }
                }
                else
                {
                    // The remaining channels are signed: -32768 to 32767, which after adding
                    // 0x8000 on write covers 0 to 65535.
                    if (point.Properties[channel] < short.MinValue)
                    {
                        throw new IsoIec19794Exception(string.Format("The {0} from the {1}. sample point is smaller than {2}!",
                                                                     channel, samplePoints.IndexOf(point), short.MinValue));
                    }
                    else if (point.Properties[channel] > short.MaxValue)
                    {
                        throw new IsoIec19794Exception(string.Format("The {0} from the {1}. sample point is greater than {2}!",
                                                                     channel, samplePoints.IndexOf(point), short.MaxValue));
                    }
                }
            }
        }
    }
}

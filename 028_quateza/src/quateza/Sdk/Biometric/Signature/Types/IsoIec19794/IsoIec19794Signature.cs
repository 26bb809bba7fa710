/*
 * Parses, checks and re-serializes an ISO/IEC 19794 signature record made of a header and a body
 * of sample points. FromBytes reads the header first, because the header both reports where the
 * body begins and declares the channels that BdbBody.FromBytes needs to split each sample.
 * Validate first checks the header's channel attributes against fixed numeric ranges and the T/DT
 * rule, then checks every sample point's values against the declared channels. ToBytes writes the
 * header bytes followed by the body bytes. Header and Body must both be set before Validate or
 * ToBytes is called; Validate reports a missing one as an IsoIec19794Exception.
 */
namespace quateza.Sdk.Biometric.Signature.Types.IsoIec19794
{
    using System;
    using System.Linq;
    using System.IO;

    public class IsoIec19794Signature
    {
        public BdbHeader Header;
        public BdbBody Body;

        /// <summary>
        /// A null array throws ArgumentNullException here; any other malformed input is left to
        /// BdbHeader.FromBytes and BdbBody.FromBytes to reject.
        /// </summary>
        public static IsoIec19794Signature FromBytes(byte[] isoBytes)
        {
            if (isoBytes == null)
                throw new ArgumentNullException("isoBytes");

            int bodyStart;

            var header = BdbHeader.FromBytes(isoBytes, out bodyStart);

            return
                new IsoIec19794Signature()
                {
                    Header = header,
                    Body = BdbBody.FromBytes(header, isoBytes, bodyStart)
                };
        }

        public void Validate()
        {
            if (Header == null)
                throw new IsoIec19794Exception("IsoIec19794Signature.Header is null!");
            if (Body == null)
                throw new IsoIec19794Exception("IsoIec19794Signature.Body is null!");

            // X and Y are required channels, and each must carry a scaling value, a minimum and a
            // maximum, all within signed 16-bit range. Z and F below are optional, but if either
            // is declared it needs all three attributes within unsigned 16-bit range.
            CheckChannelAttribute(true, Channel.X, true, ChannelAttribute.ScalingValue, -32768, 32767);
            CheckChannelAttribute(true, Channel.X, true, ChannelAttribute.Minimum, -32768, 32767);
            CheckChannelAttribute(true, Channel.X, true, ChannelAttribute.Maximum, -32768, 32767);

            CheckChannelAttribute(true, Channel.Y, true, ChannelAttribute.ScalingValue, -32768, 32767);
            CheckChannelAttribute(true, Channel.Y, true, ChannelAttribute.Minimum, -32768, 32767);
            CheckChannelAttribute(true, Channel.Y, true, ChannelAttribute.Maximum, -32768, 32767);

            CheckChannelAttribute(false, Channel.Z, true, ChannelAttribute.ScalingValue, 0, 65535);
            CheckChannelAttribute(false, Channel.Z, true, ChannelAttribute.Minimum, 0, 65535);
            CheckChannelAttribute(false, Channel.Z, true, ChannelAttribute.Maximum, 0, 65535);

            CheckChannelAttribute(false, Channel.F, true, ChannelAttribute.ScalingValue, 0, 65535);
            CheckChannelAttribute(false, Channel.F, true, ChannelAttribute.Minimum, 0, 65535);
            CheckChannelAttribute(false, Channel.F, true, ChannelAttribute.Maximum, 0, 65535);


            // Exactly one time channel is allowed: declaring neither T nor DT throws, and so does
            // declaring both.
            if (!Header.Channels.ContainsKey(Channel.T) && !Header.Channels.ContainsKey(Channel.DT))
                throw new IsoIec19794Exception("IsoIec19794Signature.Header has neither Channel.T nor Channel.DT!");

            if (Header.Channels.ContainsKey(Channel.T) && Header.Channels.ContainsKey(Channel.DT))
                throw new IsoIec19794Exception("IsoIec19794Signature.Header has both Channel.T and Channel.DT defined!");

            if (Header.Channels.ContainsKey(Channel.DT))
            {
                CheckChannelAttribute(true, Channel.DT, true, ChannelAttribute.ScalingValue, 0, 65535);
                // A Const attribute on DT is optional, but if it is present it must be 0 or 1.
                CheckChannelAttribute(true, Channel.DT, false, ChannelAttribute.Const, 0, 1);
            }
            if (Header.Channels.ContainsKey(Channel.T))
                CheckChannelAttribute(true, Channel.T, true, ChannelAttribute.ScalingValue, 0, 65535);

            // Every sample point is checked against every channel index from 15 down to 0. This
            // catches values for undeclared channels as well as declared channels with missing
            // values. The first violation throws, so later points are never checked.
            foreach (SamplePoint sp in Body.SamplePoints)
                for (int i = 15; i >= 0; i--)
                {
                    Channel ch = (Channel)i;
                    CheckChannelValue(sp, ch);
                }
        }

        /// <summary>
        /// Handles three cases in order. An undeclared channel must have no value. A channel marked
        /// Const may be absent, and any value present for it must be 0, because 1 or more throws.
        /// Any other declared channel must have a value within its range.
        /// </summary>
        private void CheckChannelValue(SamplePoint sp, Channel channel)
        {
            if (!Header.Channels.ContainsKey(channel))
            {
                if (sp.Properties.ContainsKey(channel))
                    throw new IsoIec19794Exception(String.Format("IsoIec19794Signature.Body.SamplePoints declares channel '{0}', which is not declared in the header (SP index {1})!", channel, Body.SamplePoints.IndexOf(sp)));
                
                return;
            }

            if (Header.Channels[channel].Attributes.ContainsKey(ChannelAttribute.Const))//const channels are not necessarily in the sp.Properties
            {
                if (sp.Properties.ContainsKey(channel) && sp.Properties[channel] > 0.5)
                    throw new IsoIec19794Exception(String.Format("IsoIec19794Signature.Body.SamplePoints declares a (const) channel '{0}', which must only contain zeroes! (SP index {1})", channel, Body.SamplePoints.IndexOf(sp)));

                return;
            }

            if (!sp.Properties.ContainsKey(channel))
                throw new IsoIec19794Exception(String.Format("IsoIec19794Signature.Header declares a channel '{0}', which is not contained in the SPs! (first check SP index {1})", channel, Body.SamplePoints.IndexOf(sp)));
            
            // The listed unsigned channels must lie in 0..65535. Every other channel, including
            // any not listed, must lie in -32768..32767. This is the same split SamplePoint uses
            // when it decodes. Example: an X value of -32769 throws, and a Z value of 65536
            // throws.
            switch (channel)
            {
                case Channel.X:
                case Channel.Y:
                case Channel.TY:
                case Channel.TX:
                case Channel.S:
                default:
                    if (sp.Properties[channel] < short.MinValue)
                        throw new IsoIec19794Exception(String.Format("{0}-Channel in BDB SPs must be > {2} (SP index {1})!", channel, Body.SamplePoints.IndexOf(sp), short.MinValue));

                    if (sp.Properties[channel] > short.MaxValue)
                        throw new IsoIec19794Exception(String.Format("{0}-Channel in BDB SPs must be <= {2} (SP index {1})!", channel, Body.SamplePoints.IndexOf(sp), short.MaxValue));

                    break;
                case Channel.Z:
                case Channel.T:
                case Channel.F:
                case Channel.R:
                case Channel.DT:
                case Channel.EL:
                case Channel.AZ:
                    if (sp.Properties[channel] < 0)
                        throw new IsoIec19794Exception(String.Format("{0}-Channel in BDB SPs must be > 0 (SP index {1})!", channel, Body.SamplePoints.IndexOf(sp)));

                    if (sp.Properties[channel] > ushort.MaxValue)
                        throw new IsoIec19794Exception(String.Format("{0}-Channel in BDB SPs must be <= {2} (SP index {1})!", channel, Body.SamplePoints.IndexOf(sp), ushort.MaxValue));
                    break;
            }
        }

        /// <summary>
        /// reqChannel and reqChannelAttribute decide whether a missing channel or attribute throws
        /// or just ends the check. Both bounds are inclusive, so with the range 0..1 a Const of 1
        /// passes and 2 throws.
        /// </summary>
        private void CheckChannelAttribute(bool reqChannel, Channel channel, bool reqChannelAttribute, ChannelAttribute attribute, double minValue, double maxValue)
        {
            // Each else pairs with the inner if. A missing optional channel therefore returns
            // early, while a present channel falls through to the attribute check.
            if (!Header.Channels.ContainsKey(channel))
                if (reqChannel)
                    throw new IsoIec19794Exception(String.Format("IsoIec19794Signature.Header requires a '{0}'-Channel!", channel));
                else
                    return;

            if (!Header.Channels[channel].Attributes.ContainsKey(attribute))
                if (reqChannelAttribute)
                    throw new IsoIec19794Exception(String.Format("IsoIec19794Signature.Header.Types requires the attribute '{0}' in channel '{1}'!", attribute, channel));
                else
                    return;

            if (Header.Channels[channel].Attributes[attribute] < minValue)
                throw new IsoIec19794Exception(String.Format("ChannelAttribute {0} in Channel {1} must be at least {3} but is {2}!", attribute, channel, Header.Channels[channel].Attributes[attribute], minValue));
            if (Header.Channels[channel].Attributes[attribute] > maxValue)
                throw new IsoIec19794Exception(String.Format("ChannelAttribute {0} in Channel {1} must be at most {3} but is {2}!", attribute, channel, Header.Channels[channel].Attributes[attribute], maxValue));
        }

        /// <summary>
        /// This is the inverse of FromBytes: header bytes come first, then body bytes, with nothing
        /// in between. Validate is not called here.
        /// </summary>
        public byte[] ToBytes()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] header = this.Header.ToBytes();
                ms.Write(header, 0, header.Length);

                byte[] body = this.Body.ToBytes();
                ms.Write(body, 0, body.Length);

                return ms.ToArray();
            }
        }
    }
}

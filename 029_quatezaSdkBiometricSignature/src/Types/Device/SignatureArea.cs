/*
 * Describes a rectangle by its corner point and size, and computes its edges from those two
 * values. FromSignaturePackets builds one as the bounding box of signature sample packets,
 * scanning them once for the smallest and largest coordinates. SerializeTo and DeserializeFrom
 * move it to and from a flat transport list as four signed 32-bit items, and both must keep the
 * order X, Y, Width, Height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
    public class SignatureArea : SerializableObjectList
    {
        private Point m_location;
        private Size m_size;

        public SignatureArea()
        {
            Location        = new Point();
            Size            = new Size();
        }

        public SignatureArea(Point location, Size size)
        {
            Location        = location;
            Size            = size;
        }

        /// <summary>
        /// Bottom is the location's Y and Top adds the height to it. With location (10, 20) and
        /// size (30, 5), Bottom is 20, Top 25, Left 10 and Right 40.
        /// </summary>
        public int Bottom
        {
            get { return Location.Y; }
        }

        public int Height
        {
            get { return Size.Height; }
        }

        public int Left
        {
            get { return Location.X; }
        }

        public Point Location
        {
            get { return m_location; }
            set { m_location = value; }
        }

        public int Right
        {
            get { return Location.X + Size.Width; }
        }

        public Size Size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        public int Top
        {
            get { return Location.Y + Size.Height; }
        }

        public int Width
        {
            get { return Size.Width; }
        }

        /// <summary>
        /// By default only packets with pressure above zero widen the box. With withAirMoves set,
        /// every packet widens it, and pressure only decides whether the one-unit minimum size
        /// below applies. If no packet is counted, the minimum sentinels stay, so the location is
        /// (Int32.MaxValue, Int32.MaxValue).
        /// </summary>
        public static SignatureArea FromSignaturePackets(ICollection<SignaturePacket> signaturePackets, bool withAirMoves = false)
        {
            var signaturePenIsDown  = false;
            var minX                = Int32.MaxValue;
            var minY                = Int32.MaxValue;
            var maxX                = Int32.MinValue;
            var maxY                = Int32.MinValue;

            foreach (var sp in signaturePackets)
            {
                if (!withAirMoves)
                {
                    if (sp.Pressure > 0)
                    {
                        signaturePenIsDown = true;
                        minX = Math.Min(minX, sp.X);
                        maxX = Math.Max(maxX, sp.X);
                        maxY = Math.Max(maxY, sp.Y);
                        minY = Math.Min(minY, sp.Y);
                    }
                }
                else
                {
                    if (!signaturePenIsDown && sp.Pressure > 0)
                    {
                        signaturePenIsDown = true;
                    }

                    minX = Math.Min(minX, sp.X);
                    maxX = Math.Max(maxX, sp.X);
                    maxY = Math.Max(maxY, sp.Y);
                    minY = Math.Min(minY, sp.Y);
                }
            }

            // The spans are taken straight from the extremes. Pressed points (3, 4) and (3, 9)
            // give width 0 and height 5, which the clamp below turns into a 1 by 5 area at (3, 4).
            var width   = maxX - minX;
            var height  = maxY - minY;

            // ensure visibility when only a single sample point is present
            if (signaturePenIsDown)
            {
                // This is reached only when some packet had pressure. A hover-only trace in
                // air-move mode keeps its raw spans, so a single hovering point gives a 0 by 0
                // area.
                width   = Math.Max(1, width);
                height  = Math.Max(1, height);
            }

            return new SignatureArea(new Point(minX, minY), new Size(width, height));
        }

        /// <summary>
        /// A null list makes this a no-op.
        /// </summary>
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            dataTypeList?.Add(new SignedInt32DataType(Location.X));
            dataTypeList?.Add(new SignedInt32DataType(Location.Y));
            dataTypeList?.Add(new SignedInt32DataType(Size.Width));
            dataTypeList?.Add(new SignedInt32DataType(Size.Height));
        }

        /// <summary>
        /// Consumes four items and returns the index just past them.
        /// </summary>
        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            var x   = (int) dataTypeList[startIdx++].GetValue();
            var y   = (int) dataTypeList[startIdx++].GetValue();
            Location = new Point(x, y);
            // C# evaluates arguments left to right, so the first of the two items becomes the
            // width and the second the height, matching the write order.
            Size = new Size((int)dataTypeList[startIdx++].GetValue(),
                            (int)dataTypeList[startIdx++].GetValue());
            return startIdx;
        }
    }
}

/*
 * Describes a text overlay as a data contract and draws it onto a GDI+ surface. Draw turns the
 * color string into a brush, the font description into a Font and the two alignment values into a
 * StringFormat, then lays the text out inside the pixel area. The derived overlay reuses
 * CreateStringFormat and calls this Draw for its text pass.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.Serialization;
using quateza.Sdk.Common;

namespace quateza.DeviceService.DataTypes.Types
{
    /// <summary>
    /// Information about a text overlay.
    /// </summary>
    [DataContract]
    [KnownType( typeof(TextOverlay_v2) )]
    public class TextOverlay_v1
    {
        /// <summary>
        /// Default constructor for serialization.
        /// </summary>
        public TextOverlay_v1()
        {
        }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public Font_v1 Font { get; set; }

        [DataMember]
        public string Color { get; set; }

        [DataMember]
        public Rectangle_v1 AreaInPixels { get; set; }

        [DataMember]
        public HorizontalAlignment_v1 HorizontalAlignment { get; set; }

        [DataMember]
        public VerticalAlignment_v1 VerticalAlignment { get; set; }

        /// <summary>
        /// Center maps to Center, and Left or Top maps to Near; every other value, such as Right or
        /// Bottom, falls through to Far.
        /// </summary>
        protected StringFormat CreateStringFormat()
        {
            return new StringFormat
            {
                Alignment = HorizontalAlignment == Types.HorizontalAlignment_v1.Center ? StringAlignment.Center 
                    : HorizontalAlignment == Types.HorizontalAlignment_v1.Left ? StringAlignment.Near : StringAlignment.Far,
                LineAlignment = VerticalAlignment == Types.VerticalAlignment_v1.Center ? StringAlignment.Center 
                    : VerticalAlignment == Types.VerticalAlignment_v1.Top ? StringAlignment.Near : StringAlignment.Far,
            };
        }

        public virtual void Draw(Graphics graphics)
        {
            // Null, empty or whitespace-only text draws nothing, and the check runs before any
            // brush or font is created.
            if ( String.IsNullOrWhiteSpace( Text ) )
                return;
            
            using ( var brush = new SolidBrush( ImageHelper.ParseColor( Color ) ) )
            {
                var rectangle = AreaInPixels.ToRectangle();
                using ( var font = Font.CreateFont() )
                {
                    // The text is laid out inside the area rectangle, so it wraps and aligns
                    // within those bounds; the brush and font are disposed when the using blocks
                    // end.
                    graphics.DrawString( Text, font, brush, rectangle, CreateStringFormat() );
                }
            }
        }
    }
}

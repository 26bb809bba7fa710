/*
 * Extends the text overlay with an optional background. When the background color string parses, a
 * filled box at least as large as the text's measured size is painted first, and the base Draw
 * then renders the text on top.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using quateza.Sdk.Common;

namespace quateza.DeviceService.DataTypes.Types
{
    /// <summary>
    /// Information about a text overlay.
    /// </summary>
    [DataContract]
    public sealed class TextOverlay_v2 : TextOverlay_v1
    {
        /// <summary>
        /// Default constructor for serialization.
        /// </summary>
        public TextOverlay_v2()
        {
        }

        [DataMember]
        public string BackgroundColor { get; set; }

        public override void Draw(Graphics graphics)
        {
            if ( String.IsNullOrWhiteSpace( Text ) )
                return;

            // A missing or unparsable background color skips the fill, but the base call still
            // draws the text.
            if ( ImageHelper.TryParseColor( BackgroundColor, out var backColor ) )
            {
                using ( var brush = new SolidBrush( backColor ) )
                {
                    var rectangle = AreaInPixels.ToRectangle();

                    using ( var font = Font.CreateFont() )
                    {
                        // This overload measures from a point with no width limit, so long text
                        // reports its full unwrapped width.
                        var measuredSize = graphics.MeasureString( Text, font, rectangle.Location, CreateStringFormat() );
                        // The box only grows. For example, an area of 100x20 with text measuring
                        // 140.7x18.3 becomes 140x20, because the cast truncates and Max keeps the
                        // larger side.
                        rectangle.Width = Math.Max( rectangle.Width, (int)measuredSize.Width );
                        rectangle.Height = Math.Max( rectangle.Height, (int)measuredSize.Height );
                    }

                    graphics.FillRectangle( brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height );
                }
            }
            
            base.Draw( graphics );
        }
    }
}

using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Version 1. This parameter type implements the ShowSignForm service function
    /// </summary>
    [DataContract]
    public sealed class ShowSignFormParameter_v1 : DeviceAccessTokenParameter_v1 
    {
        /// <summary>
        /// Gets or sets the shadow form location and size on the screen.
        /// </summary>
        [DataMember]
        public Rectangle_v1 ShadowBoundsInPixels { get; set; }

        /// <summary>
        /// Gets or sets the color of the shadow. Use #FF000000
        /// </summary>
        [DataMember]
        public string ShadowColor { get; set; }

        /// <summary>
        /// Used to describe the absolute location of the left upper corner of the sign form on the primary sign monitor. Will use the display scale and auto scroll to be sure that the formalways is visible to the user. All measures are in pixel
        /// </summary>
        [DataMember]
        public Point_v1 FormLocationInPixels { get; set; }


        /// <summary>
        /// Gets or sets the image that is to be thought as the users signature.
        /// </summary>
        [DataMember]
        public SignImageDescriptor_v1 Image { get; set; }

        /// <summary>
        /// Gets or sets the bottom bar definition. This can be null. If so no bottom bar is rendered
        /// </summary>
        [DataMember]
        public SignFormBarDefinition_v1 BottomBar { get; set; }

        /// <summary>
        /// Gets or sets the top bar definition. This can be null. If so no top bar is rendered
        /// </summary>
        [DataMember]
        public SignFormBarDefinition_v1 TopBar { get; set; }

        /// <summary>
        /// Gets or sets the background color. Use #FFFFFFFF
        /// </summary>
        [DataMember]
        public string BackColor { get; set; }

        /// <summary>
        /// Gets or sets the pen color. Use #FF000000
        /// </summary>
        [DataMember]
        public string PenColor { get; set; }

        /// <summary>
        /// Gets or sets the width of the pen that renders the digital signature coordinates.
        /// </summary>
        [DataMember]
        public int PenWidth { get; set; }

        /// <summary>
        /// Gets or sets the color of the border. Use: #FF000000
        /// </summary>
        [DataMember]
        public string BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the width of the border.
        /// </summary>
        [DataMember]
        public int BorderWidth { get; set; }
    }
}

/*
 * Serializable parameter for starting a document view. It carries the page, the page count, flags
 * for the zoom-in and zoom-out buttons and the image to show, next to the members inherited from
 * DeviceAccessTokenParameter_v1.
 */
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// KnownType lets the data contract serializer accept a StartDocViewParameter_v2 wherever this
    /// type is declared.
    /// </summary>
    [DataContract]
    [KnownType(typeof(StartDocViewParameter_v2))]
    public class StartDocViewParameter_v1 : DeviceAccessTokenParameter_v1
    {
        [DataMember]
        public int Page
        {
            get;
            set;
        }

        [DataMember]
        public int NrOfPages
        {
            get;
            set;
        }

        [DataMember]
        public bool ShowZoomIn
        {
            get;
            set;
        }

        [DataMember]
        public bool ShowZoomOut
        {
            get;
            set;
        }

        [DataMember]
        public ImageDescriptor_v1 Image
        {
            get;
            set;
        }
    }
}

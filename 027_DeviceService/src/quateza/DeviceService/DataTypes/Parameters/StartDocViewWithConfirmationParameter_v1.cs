/*
 * Serializable parameter for a document view with confirmation. It carries the page and page
 * count, a base image with an overlay image, four clickable areas named Up, Down, Prev and Next, a
 * scroll bar definition and a page text overlay.
 */
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// KnownType lets the serializer accept StartDocViewWithConfirmationParameter_v2 wherever this
    /// type is declared, so its elements, scroll position and document reference text travel
    /// through the same contract.
    /// </summary>
    [DataContract]
    [KnownType(typeof(StartDocViewWithConfirmationParameter_v2))]
    public class StartDocViewWithConfirmationParameter_v1 : DeviceAccessTokenParameter_v1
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
        public ImageDescriptor_v1 Image
        {
            get;
            set;
        }

        /// <summary>
        /// No constructor fills the image, clickable-area or overlay members, so each stays null
        /// unless the caller sets it.
        /// </summary>
        [DataMember]
        public ImageDescriptor_v1 OverlayImage
        {
            get;
            set;
        }

        [DataMember]
        public DocViewClickableArea_v1 UpButton
        {
            get;
            set;
        }

        [DataMember]
        public DocViewClickableArea_v1 DownButton
        {
            get;
            set;
        }

        [DataMember]
        public DocViewClickableArea_v1 PrevButton
        {
            get;
            set;
        }

        [DataMember]
        public DocViewClickableArea_v1 NextButton
        {
            get;
            set;
        }

        /// <summary>
        /// Special element to display a scroll bar on DocView
        /// </summary>
        [DataMember]
        public ScrollBarDefinition_v1 ScrollBar
        {
            get;
            set;
        }

        /// <summary>
        /// Special element to display a page and document reference text on DocView
        /// </summary>
        [DataMember]
        public TextOverlay_v2 PageText
        {
            get;
            set;
        }
    }
}

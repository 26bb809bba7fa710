using System.Collections.Generic;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;
using quateza.DeviceService.DataTypes.Types.DocView;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Same as StartDocViewWithConfirmationParameter_v1, but allows for showing elements on the document.
    /// </summary>
    [DataContract]
    public sealed class StartDocViewWithConfirmationParameter_v2 : StartDocViewWithConfirmationParameter_v1
    {
        public StartDocViewWithConfirmationParameter_v2()
            : base()
        {
            // Starts empty so callers can add elements directly. Deserialization bypasses this
            // constructor, so a received instance may still carry a null list.
            Elements = new List<PositionedElement_v1>();
        }

        /// <summary>
        /// Special element to display a document reference text on DocView
        /// </summary>
        [DataMember]
        public TextOverlay_v2 DocRefText
        {
            get;
            set;
        }

        /// <summary>
        /// If the scroll position is set via this parameter, the user will not be able to scroll up, even if there are 
        /// some pages with higher page numbers.
        /// The pages after the given page number will also never be visible.
        /// 
        /// This is used, if there were multiple signature boxes on a document
        /// and the user also cannot scroll down, if more signature boxes will follow on {SignScreenName}.
        /// </summary>
        [DataMember]
        public int? ScrollPositionTop
        {
            // Null means no scroll position is set, so the limits described above do not apply.
            get; 
            set;
        }

        /// <summary>
        /// These elements, will be displayed on the DocView in the given order and the given position.
        /// User interaction will only be allowed on documents, that are defined here.
        /// </summary>
        [DataMember]
        public IList<PositionedElement_v1> Elements
        {
            get;
            set;
        }
    }
}

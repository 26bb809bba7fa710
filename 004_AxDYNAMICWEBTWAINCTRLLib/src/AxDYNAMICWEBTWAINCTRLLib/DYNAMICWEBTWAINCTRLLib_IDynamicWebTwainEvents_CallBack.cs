/*
 * Holds the arguments of the control's events that carry data. Each class keeps one callback's
 * values in public fields, copied in by its constructor. The multicaster builds one object per
 * call and hands it to handlers, which read the fields. Only the transfer-percentage class has a
 * field that is read back afterwards. None of these classes derives from System.EventArgs or
 * validates its values.
 */
namespace AxDYNAMICWEBTWAINCTRLLib
{
    public class _IDynamicWebTwainEvents_OnMouseClickEvent
    {
        /// <summary>
        /// The image index is kept as a short exactly as received, with no range check.
        /// </summary>
        public short sImageIndex;

        public _IDynamicWebTwainEvents_OnMouseClickEvent(System.Int16 sImageIndex)
        {
            this.sImageIndex = sImageIndex;
        }
    }

    public class _IDynamicWebTwainEvents_OnMouseMoveEvent
    {
        public short sImageIndex;

        public _IDynamicWebTwainEvents_OnMouseMoveEvent(System.Int16 sImageIndex)
        {
            this.sImageIndex = sImageIndex;
        }
    }

    public class _IDynamicWebTwainEvents_OnInternetTransferPercentageEvent
    {
        public short sPercent;
        /// <summary>
        /// The constructor does not set this, so it starts as the bool default false; a handler
        /// sets it to true to request cancellation, and the multicaster copies it into its out
        /// parameter.
        /// </summary>
        public bool pbCancel;

        /// <summary>
        /// The percentage is stored as given, with no clamping to 0 through 100.
        /// </summary>
        public _IDynamicWebTwainEvents_OnInternetTransferPercentageEvent(System.Int16 sPercent)
        {
            this.sPercent = sPercent;
        }
    }

    public class _IDynamicWebTwainEvents_OnMouseRightClickEvent
    {
        public short sImageIndex;

        public _IDynamicWebTwainEvents_OnMouseRightClickEvent(System.Int16 sImageIndex)
        {
            this.sImageIndex = sImageIndex;
        }
    }

    public class _IDynamicWebTwainEvents_OnMouseDoubleClickEvent
    {
        public short sImageIndex;

        public _IDynamicWebTwainEvents_OnMouseDoubleClickEvent(System.Int16 sImageIndex)
        {
            this.sImageIndex = sImageIndex;
        }
    }

    public class _IDynamicWebTwainEvents_OnTopImageInTheViewChangedEvent
    {
        public short sImageIndex;

        public _IDynamicWebTwainEvents_OnTopImageInTheViewChangedEvent(System.Int16 sImageIndex)
        {
            this.sImageIndex = sImageIndex;
        }
    }

    public class _IDynamicWebTwainEvents_OnImageAreaSelectedEvent
    {
        public short sImageIndex;
        /// <summary>
        /// The four edges are stored without checking that left does not exceed right or that top
        /// does not exceed bottom.
        /// </summary>
        public int left;
        public int top;
        public int right;
        public int bottom;

        public _IDynamicWebTwainEvents_OnImageAreaSelectedEvent(System.Int16 sImageIndex, int left, int top, int right, int bottom)
        {
            this.sImageIndex = sImageIndex;
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }

    public class _IDynamicWebTwainEvents_OnImageAreaDeselectedEvent
    {
        public short sImageIndex;

        public _IDynamicWebTwainEvents_OnImageAreaDeselectedEvent(System.Int16 sImageIndex)
        {
            this.sImageIndex = sImageIndex;
        }
    }
}

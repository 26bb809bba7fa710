/*
 * Implements _IDynamicWebTwainEvents by forwarding each callback to a delegate held in a public
 * field, one field per event. Each method checks its delegate for null and returns without doing
 * anything when none is set, so events nobody subscribed to are dropped. Arguments pass through
 * unchanged and in the same order. The only value returned is the transfer-percentage cancel flag,
 * which is preset to false so it is defined even with no delegate. The constructor is internal, so
 * only code in this assembly can create the helper, and it starts with every delegate null and
 * m_dwCookie at zero.
 */
namespace DYNAMICWEBTWAINCTRLLib
{
    /// <summary>
    /// Helper class to implement connection point for _IDynamicWebTwainEvents.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IDynamicWebTwainEvents_SinkHelper : _IDynamicWebTwainEvents
    {
        /// <summary>
        /// Each field holds at most one delegate object, but that object may be a combined
        /// delegate, whose targets then run in order on each call.
        /// </summary>
        public _IDynamicWebTwainEvents_OnPostTransferEventHandler m_OnPostTransferDelegate;
        public _IDynamicWebTwainEvents_OnPreTransferEventHandler m_OnPreTransferDelegate;
        public _IDynamicWebTwainEvents_OnPreAllTransfersEventHandler m_OnPreAllTransfersDelegate;
        public _IDynamicWebTwainEvents_OnPostAllTransfersEventHandler m_OnPostAllTransfersDelegate;
        public _IDynamicWebTwainEvents_OnTransferErrorEventHandler m_OnTransferErrorDelegate;
        public _IDynamicWebTwainEvents_OnTransferCancelledEventHandler m_OnTransferCancelledDelegate;
        public _IDynamicWebTwainEvents_OnMouseClickEventHandler m_OnMouseClickDelegate;
        public _IDynamicWebTwainEvents_OnMouseMoveEventHandler m_OnMouseMoveDelegate;
        public _IDynamicWebTwainEvents_OnInternetTransferPercentageEventHandler m_OnInternetTransferPercentageDelegate;
        public _IDynamicWebTwainEvents_OnMouseRightClickEventHandler m_OnMouseRightClickDelegate;
        public _IDynamicWebTwainEvents_OnMouseDoubleClickEventHandler m_OnMouseDoubleClickDelegate;
        public _IDynamicWebTwainEvents_OnTopImageInTheViewChangedEventHandler m_OnTopImageInTheViewChangedDelegate;
        public _IDynamicWebTwainEvents_OnImageAreaSelectedEventHandler m_OnImageAreaSelectedDelegate;
        public _IDynamicWebTwainEvents_OnImageAreaDeselectedEventHandler m_OnImageAreaDeselectedDelegate;
        /// <summary>
        /// An int that the constructor sets to zero; no method in this class reads or changes it.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Every callback follows the same pattern: invoke the field's delegate if it is set,
        /// otherwise do nothing.
        /// </summary>
        public void OnPostTransfer()
        {
            if (m_OnPostTransferDelegate != null)
                m_OnPostTransferDelegate();
        }

        public void OnPreTransfer()
        {
            if (m_OnPreTransferDelegate != null)
                m_OnPreTransferDelegate();
        }

        public void OnPreAllTransfers()
        {
            if (m_OnPreAllTransfersDelegate != null)
                m_OnPreAllTransfersDelegate();
        }

        public void OnPostAllTransfers()
        {
            if (m_OnPostAllTransfersDelegate != null)
                m_OnPostAllTransfersDelegate();
        }

        public void OnTransferError()
        {
            if (m_OnTransferErrorDelegate != null)
                m_OnTransferErrorDelegate();
        }

        public void OnTransferCancelled()
        {
            if (m_OnTransferCancelledDelegate != null)
                m_OnTransferCancelledDelegate();
        }

        /// <summary>
        /// The short index is passed on unchanged; its meaning comes from the event source.
        /// </summary>
        public void OnMouseClick(System.Int16 A_1)
        {
            if (m_OnMouseClickDelegate != null)
                m_OnMouseClickDelegate(A_1);
        }

        public void OnMouseMove(System.Int16 A_1)
        {
            if (m_OnMouseMoveDelegate != null)
                m_OnMouseMoveDelegate(A_1);
        }

        public void OnInternetTransferPercentage(System.Int16 A_1, out bool A_2)
        {
            // An out parameter must be assigned on every path, so without this line the method
            // would not compile, and with no delegate set the caller would have no defined value.
            // When a delegate is set, its own out assignment replaces this false.
            A_2 = false;
            if (m_OnInternetTransferPercentageDelegate != null)
                m_OnInternetTransferPercentageDelegate(A_1, out A_2);
        }

        public void OnMouseRightClick(System.Int16 A_1)
        {
            if (m_OnMouseRightClickDelegate != null)
                m_OnMouseRightClickDelegate(A_1);
        }

        public void OnMouseDoubleClick(System.Int16 A_1)
        {
            if (m_OnMouseDoubleClickDelegate != null)
                m_OnMouseDoubleClickDelegate(A_1);
        }

        public void OnTopImageInTheViewChanged(System.Int16 A_1)
        {
            if (m_OnTopImageInTheViewChangedDelegate != null)
                m_OnTopImageInTheViewChangedDelegate(A_1);
        }

        /// <summary>
        /// The five arguments are forwarded by position, so A_2 through A_5 reach the delegate in
        /// the same order they arrived.
        /// </summary>
        public void OnImageAreaSelected(System.Int16 A_1, int A_2, int A_3, int A_4, int A_5)
        {
            if (m_OnImageAreaSelectedDelegate != null)
                m_OnImageAreaSelectedDelegate(A_1, A_2, A_3, A_4, A_5);
        }

        public void OnImageAreaDeselected(System.Int16 A_1)
        {
            if (m_OnImageAreaDeselectedDelegate != null)
                m_OnImageAreaDeselectedDelegate(A_1);
        }

        /// <summary>
        /// The explicit assignments repeat the default values the fields already have: null for
        /// each delegate and zero for the cookie.
        /// </summary>
        internal _IDynamicWebTwainEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnPostTransferDelegate = null;
            m_OnPreTransferDelegate = null;
            m_OnPreAllTransfersDelegate = null;
            m_OnPostAllTransfersDelegate = null;
            m_OnTransferErrorDelegate = null;
            m_OnTransferCancelledDelegate = null;
            m_OnMouseClickDelegate = null;
            m_OnMouseMoveDelegate = null;
            m_OnInternetTransferPercentageDelegate = null;
            m_OnMouseRightClickDelegate = null;
            m_OnMouseDoubleClickDelegate = null;
            m_OnTopImageInTheViewChangedDelegate = null;
            m_OnImageAreaSelectedDelegate = null;
            m_OnImageAreaDeselectedDelegate = null;
        }
    }
}

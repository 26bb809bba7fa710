/*
 * Turns each _IDynamicWebTwainEvents callback into a call on the matching RaiseOnOn method of the
 * AxDynamicWebTwain it was built with, passing that control as the sender. Events without data get
 * a new System.EventArgs. Events with data wrap their arguments in the matching
 * _IDynamicWebTwainEvents_*Event object from the companion file. The only state is the parent
 * reference set in the constructor, and every callback uses it. One value flows back to the
 * caller: the cancel flag of the transfer-percentage event. ClassInterfaceType.None keeps COM from
 * generating a class interface, so callers see only the implemented event interface.
 */
namespace AxDYNAMICWEBTWAINCTRLLib
{
	/// <summary>
	/// This class multicasts events to multiple clients.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class AxDynamicWebTwainEventMulticaster 
        : DYNAMICWEBTWAINCTRLLib._IDynamicWebTwainEvents 
	{

		/// <summary>
		/// Set once by the constructor and never null-checked, so a null parent makes each callback
		/// below throw NullReferenceException.
		/// </summary>
		private AxDynamicWebTwain parent;
        public AxDynamicWebTwainEventMulticaster(AxDynamicWebTwain parent)
		{
			this.parent	= parent;
		}

		/// <summary>
		/// Every callback is virtual, so a subclass can override one to alter or suppress
		/// forwarding for that event alone.
		/// </summary>
		public virtual void OnPostTransfer()
		{
		    System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnPostTransfer(parent, e);
		} 

		public virtual void OnPreTransfer()
		{
		    System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnPreTransfer(parent, e);
		} 

		public virtual void OnPreAllTransfers()
		{
		    System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnPreAllTransfers(parent, e);
		} 

		public virtual void OnPostAllTransfers()
		{
		    System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnPostAllTransfers(parent, e);
		} 

		public virtual void OnTransferError()
		{
		    System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnTransferError(parent, e);
		} 

		public virtual void OnTransferCancelled()
		{
		    System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnTransferCancelled(parent, e);
		} 

		public virtual void OnMouseClick(short sImageIndex)
		{
            _IDynamicWebTwainEvents_OnMouseClickEvent e = new _IDynamicWebTwainEvents_OnMouseClickEvent(sImageIndex);
			parent.RaiseOnOnMouseClick(parent, e);
		} 

		public virtual void OnMouseMove(short sImageIndex)
		{
            _IDynamicWebTwainEvents_OnMouseMoveEvent e = new _IDynamicWebTwainEvents_OnMouseMoveEvent(sImageIndex);
			parent.RaiseOnOnMouseMove(parent, e);
		} 

		/// <summary>
		/// This is the only callback whose caller gets a result back, through the out parameter.
		/// </summary>
		public virtual void OnInternetTransferPercentage(short sPercent, out bool pbCancel)
		{
            // The new object's pbCancel field starts false, so the caller receives false unless
            // some handler changes it.
            _IDynamicWebTwainEvents_OnInternetTransferPercentageEvent e = new _IDynamicWebTwainEvents_OnInternetTransferPercentageEvent(sPercent);
			parent.RaiseOnOnInternetTransferPercentage(parent, e);
			// This is read only after the raise call returns, so it reflects the last value any
			// handler wrote; for example, a handler that sets e.pbCancel = true at 40 percent
			// sends true back.
			pbCancel = e.pbCancel;
		} 

		public virtual void OnMouseRightClick(short sImageIndex)
		{
            _IDynamicWebTwainEvents_OnMouseRightClickEvent e = new _IDynamicWebTwainEvents_OnMouseRightClickEvent(sImageIndex);
			parent.RaiseOnOnMouseRightClick(parent, e);
		} 

		public virtual void OnMouseDoubleClick(short sImageIndex)
		{
            _IDynamicWebTwainEvents_OnMouseDoubleClickEvent e = new _IDynamicWebTwainEvents_OnMouseDoubleClickEvent(sImageIndex);
			parent.RaiseOnOnMouseDoubleClick(parent, e);
		} 

		public virtual void OnTopImageInTheViewChanged(short sImageIndex)
		{
            _IDynamicWebTwainEvents_OnTopImageInTheViewChangedEvent e = new _IDynamicWebTwainEvents_OnTopImageInTheViewChangedEvent(sImageIndex);
			parent.RaiseOnOnTopImageInTheViewChanged(parent, e);
		} 

		public virtual void OnImageAreaSelected(short sImageIndex, int left, int top, int right, int bottom)
		{
            // The four edges are passed in the constructor's order: left, top, right, bottom.
            _IDynamicWebTwainEvents_OnImageAreaSelectedEvent e = new _IDynamicWebTwainEvents_OnImageAreaSelectedEvent(sImageIndex, left, top, right, bottom);
			parent.RaiseOnOnImageAreaSelected(parent, e);
		} 

		public virtual void OnImageAreaDeselected(short sImageIndex)
		{
            _IDynamicWebTwainEvents_OnImageAreaDeselectedEvent e = new _IDynamicWebTwainEvents_OnImageAreaDeselectedEvent(sImageIndex);
			parent.RaiseOnOnImageAreaDeselected(parent, e);
		} 

	}
}

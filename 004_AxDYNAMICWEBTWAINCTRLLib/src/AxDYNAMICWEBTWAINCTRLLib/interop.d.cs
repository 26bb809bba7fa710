/*
 * Bridges COM connection-point events to .NET delegates. Each add_ method finds the connection
 * point through Init on first use, advises a new _IDynamicWebTwainEvents_SinkHelper, and stores
 * the returned cookie and the handler in that helper before appending it to m_aEventSinkHelpers.
 * Each remove_ method finds the first helper whose matching delegate slot equals the handler and
 * unadvises its cookie. When that helper was the last one, it also releases the connection point
 * and nulls both fields, so the next add starts over through Init. Dispose unadvises every helper
 * and releases the point, and all of these steps run under lock(this).
 */
#pragma warning disable 1591

namespace AxDYNAMICWEBTWAINCTRLLib {
    
    
    /// <summary>
    /// Each delegate in this namespace takes the raising object and a per-event argument object, so
    /// a handler reads its event data from e. The provider below declares its handler parameters
    /// without a namespace prefix, so it resolves them in its own namespace, not to these.
    /// </summary>
    public delegate void _IDynamicWebTwainEvents_OnImageAreaDeselectedEventHandler(object sender, _IDynamicWebTwainEvents_OnImageAreaDeselectedEvent e);
    
    public delegate void _IDynamicWebTwainEvents_OnImageAreaSelectedEventHandler(object sender, _IDynamicWebTwainEvents_OnImageAreaSelectedEvent e);
    
    public delegate void _IDynamicWebTwainEvents_OnInternetTransferPercentageEventHandler(object sender, _IDynamicWebTwainEvents_OnInternetTransferPercentageEvent e);
    
    public delegate void _IDynamicWebTwainEvents_OnMouseClickEventHandler(object sender, _IDynamicWebTwainEvents_OnMouseClickEvent e);
    
    public delegate void _IDynamicWebTwainEvents_OnMouseDoubleClickEventHandler(object sender, _IDynamicWebTwainEvents_OnMouseDoubleClickEvent e);
    
    public delegate void _IDynamicWebTwainEvents_OnMouseMoveEventHandler(object sender, _IDynamicWebTwainEvents_OnMouseMoveEvent e);
    
    public delegate void _IDynamicWebTwainEvents_OnMouseRightClickEventHandler(object sender, _IDynamicWebTwainEvents_OnMouseRightClickEvent e);
    
    public delegate void _IDynamicWebTwainEvents_OnTopImageInTheViewChangedEventHandler(object sender, _IDynamicWebTwainEvents_OnTopImageInTheViewChangedEvent e);
}

namespace DYNAMICWEBTWAINCTRLLib {
    
    
    /// <summary>
    /// Implements _IDynamicWebTwainEvents_Event by keeping one sink helper per attached handler,
    /// each with its own Advise cookie. IDisposable lets the owner detach every sink in one call.
    /// </summary>
    internal sealed class _IDynamicWebTwainEvents_EventProvider : _IDynamicWebTwainEvents_Event, System.IDisposable {
        
        /// <summary>
        /// Set once by the constructor. Init asks it for the connection point whenever that point
        /// is null, which is true at first and again after the last handler is removed or after
        /// Dispose.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Holds one helper per successful add, in add order. It is null until the first Init and
        /// again after the last removal or Dispose, and the remove_ methods treat null as "nothing
        /// attached".
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null means not connected. The add_ methods test this field to decide whether to call
        /// Init, while the remove_ methods test m_aEventSinkHelpers instead, so the code sets and
        /// clears the two fields together.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Attaches a PostTransfer handler. Every call advises a new sink, even for a delegate that
        /// is already attached. Adding one handler twice therefore gives two cookies and two list
        /// entries, and it takes two removals to detach it.
        /// </summary>
        public void add_OnPostTransfer(_IDynamicWebTwainEvents_OnPostTransferEventHandler A_1) {
            // lock(this) serializes add, remove and Dispose, so Init runs once per connection and
            // the list stays in step with the cookies the COM source holds.
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    // Runs on the first attach, or on the first attach after the last removal, and
                    // creates the point and an empty list before Advise needs them.
                    this.Init();
                }
                // A new helper for this handler only. Its other delegate slots stay null, so
                // remove_ methods for other events skip it because their null check fails.
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                // Advise registers the helper with the COM source and returns the cookie that
                // Unadvise needs later. If Advise throws, nothing has been added to the list yet.
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                // The helper holds the only copy of the cookie, and both removal and Dispose read
                // it back from here.
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                // remove_OnPostTransfer finds this helper by comparing this slot with Equals
                // against the handler it is given.
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnPostTransferDelegate = A_1;
                // The helper is appended only after Advise succeeded, so each entry in the list
                // carries a cookie the source issued.
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Same attach sequence, filling m_OnPreAllTransfersDelegate. A null A_1 is advised and
        /// stored as given, but remove_OnPreAllTransfers can never match it because it skips
        /// helpers whose slot is null, so only Dispose unadvises such a sink.
        /// </summary>
        public void add_OnPreAllTransfers(_IDynamicWebTwainEvents_OnPreAllTransfersEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnPreAllTransfersDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Example: the first call on a new provider finds m_ConnectionPoint null, runs Init to
        /// create an empty list, advises, and leaves Count at 1. A second add for any event reuses
        /// the point and makes Count 2.
        /// </summary>
        public void add_OnPreTransfer(_IDynamicWebTwainEvents_OnPreTransferEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                // The helper for a pre-transfer handler differs from the others only in which
                // delegate slot gets filled below.
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnPreTransferDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Each attached handler gets its own sink and cookie, so N click handlers mean N Advise
        /// calls on one connection point rather than one sink shared by all of them.
        /// </summary>
        public void add_OnMouseClick(_IDynamicWebTwainEvents_OnMouseClickEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseClickDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Holding the lock across Init and Advise stops two threads from both seeing a null point
        /// and each building a list, where one list and the cookies in it would be overwritten.
        /// </summary>
        public void add_OnMouseDoubleClick(_IDynamicWebTwainEvents_OnMouseDoubleClickEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseDoubleClickDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// When Advise throws on a first call, the point and empty list that Init stored remain
        /// set, so the next add_ reuses them without another lookup.
        /// </summary>
        public void add_OnMouseMove(_IDynamicWebTwainEvents_OnMouseMoveEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseMoveDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Only m_OnMouseRightClickDelegate is set on this helper. That is how
        /// remove_OnMouseRightClick tells its own entries apart from those of other events in the
        /// shared list.
        /// </summary>
        public void add_OnMouseRightClick(_IDynamicWebTwainEvents_OnMouseRightClickEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseRightClickDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Helpers for all events share one list and one connection point. This method only appends
        /// to them and never replaces either.
        /// </summary>
        public void add_OnPostAllTransfers(_IDynamicWebTwainEvents_OnPostAllTransfersEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnPostAllTransfersDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Returns nothing and lets any exception from Init or Advise propagate; the lock is
        /// released on the way out.
        /// </summary>
        public void add_OnTransferError(_IDynamicWebTwainEvents_OnTransferErrorEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnTransferErrorDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// The cookie is an int that the COM source assigns. It is kept only so it can be passed
        /// back to Unadvise.
        /// </summary>
        public void add_OnTransferCancelled(_IDynamicWebTwainEvents_OnTransferCancelledEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnTransferCancelledDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Attaches a transfer-percentage handler with the same sequence. Order in the list follows
        /// call order across all events, not per event.
        /// </summary>
        public void add_OnInternetTransferPercentage(_IDynamicWebTwainEvents_OnInternetTransferPercentageEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnInternetTransferPercentageDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Same sequence for the top-image handler. The list entry is created only when Advise
        /// returns normally.
        /// </summary>
        public void add_OnTopImageInTheViewChanged(_IDynamicWebTwainEvents_OnTopImageInTheViewChangedEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnTopImageInTheViewChangedDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Same sequence for the area-selected handler. Its slot is the one
        /// remove_OnImageAreaSelected compares against.
        /// </summary>
        public void add_OnImageAreaSelected(_IDynamicWebTwainEvents_OnImageAreaSelectedEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnImageAreaSelectedDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Same sequence for the area-deselected handler, kept as a separate helper from any
        /// area-selected handler even when both delegates point at one method.
        /// </summary>
        public void add_OnImageAreaDeselected(_IDynamicWebTwainEvents_OnImageAreaDeselectedEventHandler A_1) {
            lock(this) {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = new _IDynamicWebTwainEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(_IDynamicWebTwainEvents_SinkHelper_Params, out pdwCookie);
                _IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie = pdwCookie;
                _IDynamicWebTwainEvents_SinkHelper_Params.m_OnImageAreaDeselectedDelegate = A_1;
                this.m_aEventSinkHelpers.Add(_IDynamicWebTwainEvents_SinkHelper_Params);
            }
        }
        
        /// <summary>
        /// Keeps only the container and makes no connection until the first add_ call.
        /// </summary>
        public _IDynamicWebTwainEvents_EventProvider(object A_1) {
            // The cast throws InvalidCastException immediately if the object passed in does not
            // implement IConnectionPointContainer.
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(A_1));
        }
        
        /// <summary>
        /// Looks up the connection point for the event interface identified by the GUID below and
        /// starts an empty helper list. It is called only from add_ methods, under the lock, while
        /// m_ConnectionPoint is null.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint ppCP = null;
            // FindConnectionPoint looks up the point by this 16-byte interface id. Advise later
            // hands that point sinks of type _IDynamicWebTwainEvents_SinkHelper.
            System.Guid tcGuid = new System.Guid(new byte[] {
                        181,
                        20,
                        5,
                        82,
                        95,
                        116,
                        143,
                        75,
                        138,
                        149,
                        94,
                        9,
                        142,
                        148,
                        191,
                        163});
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tcGuid, out ppCP);
            // The cast is to the type ppCP already has, so this line only stores the point.
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(ppCP));
            // A new empty list for each connection. Any earlier list was dropped when the previous
            // point was released.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Detaches the first helper whose PostTransfer slot equals A_1: it unadvises by that
        /// helper's cookie, drops the helper, and releases the connection point if that helper was
        /// the only one. An unknown handler, or a call before any add, does nothing.
        /// </summary>
        public void remove_OnPostTransfer(_IDynamicWebTwainEvents_OnPostTransferEventHandler A_1) {
            lock(this) {
                // The list is null when nothing has been attached since construction or since the
                // last release, and then there is nothing to detach.
                if ((this.m_aEventSinkHelpers != null)) {
                    // count is the size before removal. The loop leaves with break right after
                    // RemoveAt, so the old bound is never used against the shortened list.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Helpers made for other events have null here and are skipped. Delegate
                        // Equals compares type, target and method, so a newly created delegate for
                        // the same method and object still matches.
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnPostTransferDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnPostTransferDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // The cookie stored at add time identifies exactly this sink to the
                            // COM source.
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            // count was measured before RemoveAt, so count <= 1 means the list is
                            // now empty. Example: one helper gives count 1 and the point is
                            // released; two helpers give count 2 and the point stays open for the
                            // other.
                            if ((count <= 1)) {
                                // ReleaseComObject drops the wrapper's reference to the point.
                                // Nulling both fields afterwards sends the next add_ call through
                                // Init again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // Detaches one helper per call, matching the one helper that each add
                            // created.
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Example: the list holds [A: PostTransfer h1, B: PreAllTransfers h2]. Removing h2 skips
        /// index 0 because its slot is null, matches index 1, unadvises B's cookie, and keeps the
        /// point for A because count was 2.
        /// </summary>
        public void remove_OnPreAllTransfers(_IDynamicWebTwainEvents_OnPreAllTransfersEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnPreAllTransfersDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnPreAllTransfersDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// If the same handler was added twice, the earlier helper (lower index) is detached first,
        /// and the later one stays attached until another call.
        /// </summary>
        public void remove_OnPreTransfer(_IDynamicWebTwainEvents_OnPreTransferEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnPreTransferDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnPreTransferDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// A handler of the right type bound to a different target finds no helper, so the list,
        /// the cookies and the point are left untouched.
        /// </summary>
        public void remove_OnMouseClick(_IDynamicWebTwainEvents_OnMouseClickEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseClickDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseClickDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The list is shared by all events, so the point is released by the last removal of any
        /// kind, not by the last double-click removal.
        /// </summary>
        public void remove_OnMouseDoubleClick(_IDynamicWebTwainEvents_OnMouseDoubleClickEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseDoubleClickDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseDoubleClickDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Example: the list holds only one MouseMove helper. count is 1, RemoveAt empties the
        /// list, Unadvise runs, and because count &lt;= 1 the point is released and both fields
        /// become null.
        /// </summary>
        public void remove_OnMouseMove(_IDynamicWebTwainEvents_OnMouseMoveEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseMoveDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseMoveDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// After RemoveAt, the indices of later helpers shift down by one. Nothing caches an index,
        /// so the shift has no effect elsewhere.
        /// </summary>
        public void remove_OnMouseRightClick(_IDynamicWebTwainEvents_OnMouseRightClickEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseRightClickDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnMouseRightClickDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// While m_aEventSinkHelpers is non-null, m_ConnectionPoint is non-null as well, because
        /// Init and the release branches set and clear them together; the Unadvise call below
        /// relies on that.
        /// </summary>
        public void remove_OnPostAllTransfers(_IDynamicWebTwainEvents_OnPostAllTransfersEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnPostAllTransfersDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnPostAllTransfersDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// A null A_1 never matches, because the null check on the slot runs before Equals, so
        /// calling this with null leaves everything as it was.
        /// </summary>
        public void remove_OnTransferError(_IDynamicWebTwainEvents_OnTransferErrorEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnTransferErrorDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnTransferErrorDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns no result, so a caller cannot tell whether a matching helper was found.
        /// </summary>
        public void remove_OnTransferCancelled(_IDynamicWebTwainEvents_OnTransferCancelledEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnTransferCancelledDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnTransferCancelledDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Example: three helpers, with a percentage handler at index 2. The scan passes indices 0
        /// and 1, removes index 2, and keeps the point because count was 3.
        /// </summary>
        public void remove_OnInternetTransferPercentage(_IDynamicWebTwainEvents_OnInternetTransferPercentageEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnInternetTransferPercentageDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnInternetTransferPercentageDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs under the same lock as the add_ methods, so an add cannot pick up the point between
        /// this Unadvise and its release.
        /// </summary>
        public void remove_OnTopImageInTheViewChanged(_IDynamicWebTwainEvents_OnTopImageInTheViewChangedEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnTopImageInTheViewChangedDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnTopImageInTheViewChangedDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Matches only helpers whose area-selected slot is set. A helper added for area
        /// deselection is never detached here, even when it holds the same delegate.
        /// </summary>
        public void remove_OnImageAreaSelected(_IDynamicWebTwainEvents_OnImageAreaSelectedEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnImageAreaSelectedDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnImageAreaSelectedDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Same scan keyed on the area-deselected slot. If this removes the final helper, the point
        /// is released exactly as in the other remove_ methods.
        /// </summary>
        public void remove_OnImageAreaDeselected(_IDynamicWebTwainEvents_OnImageAreaDeselectedEventHandler A_1) {
            lock(this) {
                if ((this.m_aEventSinkHelpers != null)) {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        if (((_IDynamicWebTwainEvents_SinkHelper_Params.m_OnImageAreaDeselectedDelegate != null) 
                                    && _IDynamicWebTwainEvents_SinkHelper_Params.m_OnImageAreaDeselectedDelegate.Equals(A_1))) {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Detaches every listed sink and releases the connection point directly, then suppresses
        /// finalization.
        /// </summary>
        public void Dispose() {
            lock(this) {
                // Testing m_ConnectionPoint lets a second Dispose, or a Dispose after every
                // handler was removed, skip straight to SuppressFinalize.
                if ((this.m_ConnectionPoint != null)) {
                    // The list is non-null whenever the point is, so reading Count is valid here.
                    // The helpers stay in the list and the whole list is dropped afterwards.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IDynamicWebTwainEvents_SinkHelper _IDynamicWebTwainEvents_SinkHelper_Params = ((_IDynamicWebTwainEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // Unadvises each cookie in add order, whatever event the helper serves.
                        this.m_ConnectionPoint.Unadvise(_IDynamicWebTwainEvents_SinkHelper_Params.m_dwCookie);
                    }
                    // Both fields are cleared after the release, so a later add_ reconnects
                    // through Init rather than reusing the released point.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            // Runs outside the lock and runs even when nothing was connected.
            System.GC.SuppressFinalize(this);
        }
    }
}

#pragma warning restore 1591

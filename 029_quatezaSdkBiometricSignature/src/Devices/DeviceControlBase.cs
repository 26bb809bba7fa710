/*
 * Provides an abstract Windows Forms control that signature devices derive from: derived classes
 * supply the connection, signing, confirmation and signature-cache operations through abstract
 * members, and the base handles painting and event plumbing. Painting draws a realtime signature
 * bitmap owned by an attached renderer, either whole or only over the rectangle the renderer
 * reports as changed, under a static lock exposed by the renderer type. Without a renderer image
 * it paints normally and adds a watermark when the device component is unlicensed. Subscriptions
 * to the nine events go through lock-free compare-and-swap accessors on private delegate fields.
 * Protected On* methods raise them, and the timeout and error ones are marshalled to the control's
 * thread when needed.
 */
namespace quateza.Sdk.Biometric.Signature.Devices
{
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.Runtime.InteropServices;
  using System.Diagnostics.CodeAnalysis;
  using System;
  using System.Drawing;

  /// <summary>
  /// Abstract base for device controls. It also implements the signature cache contract, but every
  /// cache, rendering and query member is left abstract. The class keeps only painting state, the
  /// renderer reference, the biometric flag and the event invocation lists. A derived constructor
  /// must choose the biometric flag through the protected constructor, because the class has no
  /// setter for it.
  /// </summary>
  public abstract class DeviceControlBase : UserControl, IDeviceImplementation, Types.ISignatureCache
  {
    #region private members
    /// <summary>
    /// Chooses between the two realtime paint paths in OnPaint. When false, which is the default,
    /// only the rectangle the renderer reports as changed is copied. When true, the whole realtime
    /// image is drawn on every paint.
    /// </summary>
    private bool forceFullRepaintInPaint = false;
    /// <summary>
    /// Optional renderer whose bitmap OnPaint draws. It is null until assigned through the public
    /// property. Every use in this class checks for null first, so a control without a renderer
    /// falls back to ordinary painting.
    /// </summary>
    private Rendering.RealtimeSignatureRenderer realtimeSignatureRenderer;
    /// <summary>
    /// Fixed at construction and exposed read-only through CapturesBiometricData, so it cannot
    /// change for the lifetime of an instance.
    /// </summary>
    private bool capturesBiometricData;
    /// <summary>
    /// Backing invocation list for AfterConnectionClose. Like the other handler fields below, it is
    /// null while there are no subscribers, is replaced atomically by the event accessors, and is
    /// read by the matching On* method.
    /// </summary>
    private Events.ConnectionEvent afterConnectionCloseHandler;
    private Events.ConnectionEvent afterConnectionOpenHandler;
    private Events.ConnectionEvent beforeConnectionCloseHandler;
    private Events.ConnectionEvent beforeConnectionOpenHandler;
    /// <summary>
    /// Invocation list for DeviceCommunicationError. Unlike the connection and start lists,
    /// OnDeviceCommunicationError reads this field directly and may run it through Invoke on the
    /// control's thread.
    /// </summary>
    private Events.DeviceCommunicationErrorEvent deviceCommunicationErrorHandler;
    /// <summary>
    /// The three timeout lists share the TimeoutEvent delegate type. Each one is raised by its own
    /// On* method, which marshals to the control's thread when called from another thread.
    /// </summary>
    private Events.TimeoutEvent noUserInteractionTimeoutReachedHandler;
    private Events.TimeoutEvent signatureFinishedTimeoutReachedHandler;
    private Events.TimeoutEvent signingAbortedTimeoutReachedHandler;
    private Events.SignatureStartedEvent signatureStartedHandler;
    #endregion

    #region Constructors
    /// <summary>
    /// InitializeComponent runs first so that the components container exists before anything else.
    /// The biometric flag is then stored for the lifetime of the control.
    /// </summary>
    protected DeviceControlBase(bool capturesBiometricData)
    {
      this.InitializeComponent();
      this.GetCapturesBiometricData(capturesBiometricData);
    }
    #endregion

    #region Implementation Properties
    public abstract string FriendlyName { get; }
    /// <summary>
    /// Together with MonitorFriendlyName, this decides the result of IsDisplayInfoForScreenDevice.
    /// When it is false, that method returns false whatever the names are.
    /// </summary>
    public abstract bool IsScreenDevice { get; }
    /// <summary>
    /// Compared case-insensitively against a display's monitor name in
    /// IsDisplayInfoForScreenDevice. A null or empty value makes that comparison fail outright.
    /// </summary>
    public abstract string MonitorFriendlyName { get; }
    public abstract string UniqueDeviceTypeIdentifier { get; }
    #endregion

    #region Implementation Methods
    public abstract Sdk.Utilities.Enumerations.ClockwiseRotation AbsoluteClockwiseRotation
    {
      get;
      set;
    }

    public abstract Types.Connection.IConnectionSettings ConnectionSettings
    {
      get;
      set;
    }

    public abstract Size ExpectedImageSize
    {
      get;
    }

    /// <summary>
    /// Read-only for callers. Only a derived class decides how the state is computed or changed.
    /// </summary>
    public abstract Types.States State
    {
      get;
    }

    public abstract Int32 FinishSigning();
    public abstract void PerformCancel();
    public abstract void StopSigning();
    public abstract Types.Device.DeviceInformation PerformGetDeviceInformation();
    public abstract void PerformReset();
    public abstract void PerformShowInformation(Image informationImage);


    /// <summary>
    /// Starts signing with no timeouts. The two overloads below add timeouts in milliseconds whose
    /// names match the three timeout events. Those events can only be raised from derived code,
    /// through the protected On* methods.
    /// </summary>
    public abstract void PerformStartSigning(Image signingBackgroundImage, Types.ClickableArea[] clickableAreasOnImage, Types.Binding.IBinding binding);

    public abstract void PerformStartSigningUsingTimeouts(Image signingBackgroundImage,
                                                          Types.ClickableArea[] clickableAreasOnImage,
                                                          UInt32 noUserInteractionTimeoutInMilliseconds,
                                                          UInt32 signatureFinishedTimeoutInMilliseconds,
                                                          Types.Binding.IBinding binding);

    public abstract void PerformStartSigningUsingTimeouts(Image signingBackgroundImage,
                                                          Types.ClickableArea[] clickableAreasOnImage,
                                                          UInt32 noUserInteractionTimeoutInMilliseconds,
                                                          UInt32 signatureFinishedTimeoutInMilliseconds,
                                                          UInt32 signatureAbortTimeoutInMilliseconds,
                                                          Types.Binding.IBinding binding);

    /// <summary>
    /// Shows an image and waits for a confirmation tap on one of the given areas. The timeout
    /// variant below adds a no-interaction limit in milliseconds.
    /// </summary>
    public abstract void PerformStartWaitingForConfirmation(Image confirmationImage, Types.ClickableArea[] clickableAreasOnImage);

    public abstract void PerformStartWaitingForConfirmationUsingTimeout(Image confirmationImage, Types.ClickableArea[] clickableAreasOnImage, UInt32 noUserInteractionTimeoutInMilliseconds);

    #endregion

    #region public properties
    /// <summary>
    /// Setting true makes every paint redraw the whole realtime image and skip the
    /// changed-rectangle path. In that mode the renderer's changed points are not reset by OnPaint.
    /// </summary>
    public bool ForceFullRepaintInPaint
    {
      get
      {
        return this.forceFullRepaintInPaint;
      }

      set
      {
        this.forceFullRepaintInPaint = value;
      }
    }

    /// <summary>
    /// Assigning a renderer does not connect it to the control. InitializeSignatureRenderer must be
    /// called afterwards for the renderer to be handed this control. Setting null switches OnPaint
    /// back to ordinary painting.
    /// </summary>
    public Rendering.RealtimeSignatureRenderer RealtimeSignatureRenderer
    {
      get
      {
        return this.realtimeSignatureRenderer;
      }

      set
      {
        this.realtimeSignatureRenderer = value;
      }
    }

    /// <summary>
    /// Has no setter. The value comes only from the constructor argument.
    /// </summary>
    public bool CapturesBiometricData
    {
      get
      {
        return this.capturesBiometricData;
      }
    }
    #endregion public

    #region Private Methods

    /// <summary>
    /// Despite its name, it stores the argument in the field. Its only caller is the constructor.
    /// </summary>
    private void GetCapturesBiometricData(bool capturesBiometricData)
    {
      this.capturesBiometricData = capturesBiometricData;
    }


    #endregion

    #region events

    #region event connection
    // We've used explicit implemenation of EventHandlers (that is, we define event accessors
    // custom accessors) so that we have complete control over the synchronization
    // when subscribing and un-subscribing events. While using explicit event handler
    // implementations, we should also consider synchronizing the Raise* methods.
    // These raise methods get compiled as regular (instance or static) methods, but they can be
    // synchronized (optionally) by applying the MethodImplAttribute with MethodImplOptions.Synchronized
    // option.

    // If we don't provide explict event handler implementations, compiler handles creation of
    // the event handler synchronization on our behalf.

    // CA1085 : Microsoft.Usage : Member 'AfterConnectionClose' does not seem to have local/remote equivalents.
    // To avoid this warning we can add the SuppressMessage attribute to mark it as excluded from the analysis. 
    // This is safe since we want Form's event AfterConnectionClose just to synchronize a subscription. 
    /// <summary>
    /// This event is called immediately after a connection has been closed.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1085:NotSupportMarshallingAnInstanceAcrossAppDomains", Justification = "This is no remote object")]
    [SuppressMessage("Microsoft.Performance", "CA1819:ArraysShouldNotBeReturnedByProperties", Justification = "No problem, as it is no property call")]
    public event Events.ConnectionEvent AfterConnectionClose
    {
      // Lock-free add. The accessor snapshots the current list, builds a new combined list, and
      // CompareExchange installs it only if the field still holds the snapshot. If another thread
      // changed the field in between, CompareExchange returns that newer list and the loop retries
      // with it. For example, if two threads add A and B at once, one retry yields A+B and neither
      // addition is lost. Adding the same delegate twice appends it twice, so it then runs twice
      // per raise.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      add
      {
        // Initial snapshot. Each retry of the loop then uses the value CompareExchange reported
        // instead of reading the field again.
        Sdk.Biometric.Signature.Events.ConnectionEvent handler = this.afterConnectionCloseHandler;
        Sdk.Biometric.Signature.Events.ConnectionEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          // Delegate.Combine returns a new list and never modifies the snapshot, so a failed
          // exchange leaves nothing to undo. Combining with a null value returns the snapshot
          // unchanged.
          Sdk.Biometric.Signature.Events.ConnectionEvent combinedHandler = (Biometric.Signature.Events.ConnectionEvent)Delegate.Combine(valueCompareResult, value);

          // CompareExchange returns the value the field held before the call. That value equals
          // the snapshot only if the exchange succeeded.
          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.ConnectionEvent>(ref this.afterConnectionCloseHandler,
                                                                                                                  combinedHandler,
                                                                                                                  valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }

      // Lock-free remove that uses the same retry loop as add. Delegate.Remove drops the last
      // matching occurrence only. Removing a delegate that is not subscribed returns the list
      // unchanged, and removing the only subscriber leaves the field null.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      remove
      {
        Sdk.Biometric.Signature.Events.ConnectionEvent handler = this.afterConnectionCloseHandler;
        Sdk.Biometric.Signature.Events.ConnectionEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          // Removing one of two copies of the same handler keeps the other, so a handler added
          // twice needs two removals.
          Sdk.Biometric.Signature.Events.ConnectionEvent removedHandler = (Biometric.Signature.Events.ConnectionEvent)Delegate.Remove(valueCompareResult, value);

          // Uses reference comparison to decide success, matching the loop condition, which also
          // compares references rather than delegate contents.
          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.ConnectionEvent>(ref this.afterConnectionCloseHandler,
                                                                                                                  removedHandler,
                                                                                                                  valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }
    }

    // CA1085 : Microsoft.Usage : Member 'AfterConnectionOpen' does not seem to have local/remote equivalents.
    /// <summary>
    /// This event is called immediately after a connection has been opend.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1085:NotSupportMarshallingAnInstanceAcrossAppDomains", Justification = "This is no remote object")]
    [SuppressMessage("Microsoft.Performance", "CA1819:ArraysShouldNotBeReturnedByProperties", Justification = "No problem, as it is no property call")]
    public event Events.ConnectionEvent AfterConnectionOpen
    {
      // Same compare-and-swap add as AfterConnectionClose, applied to the after-open list.
      // OnAfterConnectionOpen raises it on the calling thread.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      add
      {
        Sdk.Biometric.Signature.Events.ConnectionEvent handler = this.afterConnectionOpenHandler;
        Sdk.Biometric.Signature.Events.ConnectionEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.ConnectionEvent combinedHandler = (Biometric.Signature.Events.ConnectionEvent)Delegate.Combine(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.ConnectionEvent>(ref this.afterConnectionOpenHandler,
                                                                                                                 combinedHandler,
                                                                                                                 valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }

      // Compare-and-swap removal from the after-open list. Concurrent adds and removes retry until
      // one exchange succeeds.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      remove
      {
        Sdk.Biometric.Signature.Events.ConnectionEvent handler = this.afterConnectionOpenHandler;
        Sdk.Biometric.Signature.Events.ConnectionEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.ConnectionEvent removedHandler = (Biometric.Signature.Events.ConnectionEvent)Delegate.Remove(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.ConnectionEvent>(ref this.afterConnectionOpenHandler,
                                                                                                                 removedHandler,
                                                                                                                 valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }
    }

    // CA1085 : Microsoft.Usage : Member 'BeforeConnectionClose' does not seem to have local/remote equivalents.
    /// <summary>
    /// This event is called directly before a connection has been closed.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1085:NotSupportMarshallingAnInstanceAcrossAppDomains", Justification = "This is no remote object")]
    [SuppressMessage("Microsoft.Performance", "CA1819:ArraysShouldNotBeReturnedByProperties", Justification = "No problem, as it is no property call")]
    public event Events.ConnectionEvent BeforeConnectionClose
    {
      // Compare-and-swap add for the before-close list. It is raised synchronously, on the calling
      // thread, by OnBeforeConnectionClose.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      add
      {
        Sdk.Biometric.Signature.Events.ConnectionEvent handler = this.beforeConnectionCloseHandler;
        Sdk.Biometric.Signature.Events.ConnectionEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.ConnectionEvent combinedHandler = (Biometric.Signature.Events.ConnectionEvent)Delegate.Combine(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.ConnectionEvent>(ref this.beforeConnectionCloseHandler,
                                                                                                                  combinedHandler,
                                                                                                                  valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }

      // Compare-and-swap removal from the before-close list. It retries whenever another thread
      // replaced the list since the snapshot.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      remove
      {
        Sdk.Biometric.Signature.Events.ConnectionEvent handler = this.beforeConnectionCloseHandler;
        Sdk.Biometric.Signature.Events.ConnectionEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.ConnectionEvent removedHandler = (Biometric.Signature.Events.ConnectionEvent)Delegate.Remove(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.ConnectionEvent>(ref this.beforeConnectionCloseHandler,
                                                                                                                  removedHandler,
                                                                                                                  valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }
    }

    // CA1085 : Microsoft.Usage : Member 'BeforeConnectionOpen' does not seem to have local/remote equivalents.
    /// <summary>
    /// This event is called directly before a connection is opend.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1085:NotSupportMarshallingAnInstanceAcrossAppDomains", Justification = "This is no remote object")]
    [SuppressMessage("Microsoft.Performance", "CA1819:ArraysShouldNotBeReturnedByProperties", Justification = "No problem, as it is no property call")]
    public event Events.ConnectionEvent BeforeConnectionOpen
    {
      // Compare-and-swap add for the before-open list. It is raised synchronously, on the calling
      // thread, by OnBeforeConnectionOpen.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      add
      {
        Sdk.Biometric.Signature.Events.ConnectionEvent handler = this.beforeConnectionOpenHandler;
        Sdk.Biometric.Signature.Events.ConnectionEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.ConnectionEvent combinedHandler = (Biometric.Signature.Events.ConnectionEvent)Delegate.Combine(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.ConnectionEvent>(ref this.beforeConnectionOpenHandler,
                                                                                                                 combinedHandler,
                                                                                                                 valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }

      // Compare-and-swap removal from the before-open list, following the same snapshot, remove
      // and exchange steps.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      remove
      {
        Sdk.Biometric.Signature.Events.ConnectionEvent handler = this.beforeConnectionOpenHandler;
        Sdk.Biometric.Signature.Events.ConnectionEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.ConnectionEvent removedHandler = (Biometric.Signature.Events.ConnectionEvent)Delegate.Remove(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.ConnectionEvent>(ref this.beforeConnectionOpenHandler,
                                                                                                                 removedHandler,
                                                                                                                 valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }
    }

    // CA1085 : Microsoft.Usage : Member 'DeviceCommunicationError' does not seem to have local/remote equivalents.
    /// <summary>
    /// This event is called if a communication error appears while communicating with the device.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1085:NotSupportMarshallingAnInstanceAcrossAppDomains", Justification = "This is no remote object")]
    [SuppressMessage("Microsoft.Performance", "CA1819:ArraysShouldNotBeReturnedByProperties", Justification = "No problem, as it is no property call")]
    public event Events.DeviceCommunicationErrorEvent DeviceCommunicationError
    {
      // Compare-and-swap add for the communication error list. Handlers receive the sender and the
      // exception, and when raised from another thread they run on the control's thread through
      // Invoke.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      add
      {
        Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent handler = this.deviceCommunicationErrorHandler;
        Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent combinedHandler = (Biometric.Signature.Events.DeviceCommunicationErrorEvent)Delegate.Combine(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent>(ref this.deviceCommunicationErrorHandler,
                                                                                                                              combinedHandler,
                                                                                                                              valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }

      // Compare-and-swap removal from the communication error list. If the list becomes null
      // between a check and a raise, OnDeviceCommunicationError is affected because it reads the
      // field directly.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      remove
      {
        Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent handler = this.deviceCommunicationErrorHandler;
        Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent removedHandler = (Biometric.Signature.Events.DeviceCommunicationErrorEvent)Delegate.Remove(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent>(ref this.deviceCommunicationErrorHandler,
                                                                                                                              removedHandler,
                                                                                                                              valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }
    }

    // CA1085 : Microsoft.Usage : Member 'NoUserInteractionTimeoutReached' does not seem to have local/remote equivalents.
    /// <summary>
    /// This event is called if the maximum time for no user interaction has been reached.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1085:NotSupportMarshallingAnInstanceAcrossAppDomains", Justification = "This is no remote object")]
    [SuppressMessage("Microsoft.Performance", "CA1819:ArraysShouldNotBeReturnedByProperties", Justification = "No problem, as it is no property call")]
    public event Events.TimeoutEvent NoUserInteractionTimeoutReached
    {
      // Compare-and-swap add for the no-interaction timeout list.
      // OnNoUserInteractionTimeoutReached marshals handlers to the control's thread when needed.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      add
      {
        Sdk.Biometric.Signature.Events.TimeoutEvent handler = this.noUserInteractionTimeoutReachedHandler;
        Sdk.Biometric.Signature.Events.TimeoutEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.TimeoutEvent combinedHandler = (Biometric.Signature.Events.TimeoutEvent)Delegate.Combine(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.TimeoutEvent>(ref this.noUserInteractionTimeoutReachedHandler,
                                                                                                              combinedHandler,
                                                                                                              valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }

      // Compare-and-swap removal from the no-interaction timeout list.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      remove
      {
        Sdk.Biometric.Signature.Events.TimeoutEvent handler = this.noUserInteractionTimeoutReachedHandler;
        Sdk.Biometric.Signature.Events.TimeoutEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.TimeoutEvent removedHandler = (Biometric.Signature.Events.TimeoutEvent)Delegate.Remove(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.TimeoutEvent>(ref this.noUserInteractionTimeoutReachedHandler,
                                                                                                              removedHandler,
                                                                                                              valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }
    }

    // CA1085 : Microsoft.Usage : Member 'SignatureFinishedTimeoutReached' does not seem to have local/remote equivalents.
    /// <summary>
    /// This event is called if the maximum time between signatures has been reached.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1085:NotSupportMarshallingAnInstanceAcrossAppDomains", Justification = "This is no remote object")]
    [SuppressMessage("Microsoft.Performance", "CA1819:ArraysShouldNotBeReturnedByProperties", Justification = "No problem, as it is no property call")]
    public event Events.TimeoutEvent SignatureFinishedTimeoutReached
    {
      // Compare-and-swap add for the signature-finished timeout list. Its raiser marshals to the
      // control's thread in the same way as the other timeout raisers.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      add
      {
        Sdk.Biometric.Signature.Events.TimeoutEvent handler = this.signatureFinishedTimeoutReachedHandler;
        Sdk.Biometric.Signature.Events.TimeoutEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.TimeoutEvent combinedHandler = (Biometric.Signature.Events.TimeoutEvent)Delegate.Combine(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.TimeoutEvent>(ref this.signatureFinishedTimeoutReachedHandler,
                                                                                                              combinedHandler,
                                                                                                              valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }

      // Compare-and-swap removal from the signature-finished timeout list.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      remove
      {
        Sdk.Biometric.Signature.Events.TimeoutEvent handler = this.signatureFinishedTimeoutReachedHandler;
        Sdk.Biometric.Signature.Events.TimeoutEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.TimeoutEvent removedHandler = (Biometric.Signature.Events.TimeoutEvent)Delegate.Remove(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.TimeoutEvent>(ref this.signatureFinishedTimeoutReachedHandler,
                                                                                                              removedHandler,
                                                                                                              valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }
    }

    // CA1085 : Microsoft.Usage : Member 'SigningAbortedTimeoutReached' does not seem to have local/remote equivalents.
    /// <summary>
    /// This event is called if the signing abort timeout has been reached.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1085:NotSupportMarshallingAnInstanceAcrossAppDomains", Justification = "This is no remote object")]
    [SuppressMessage("Microsoft.Performance", "CA1819:ArraysShouldNotBeReturnedByProperties", Justification = "No problem, as it is no property call")]
    public event Events.TimeoutEvent SigningAbortedTimeoutReached
    {
      // Compare-and-swap add for the signing-aborted timeout list. Handlers run on the control's
      // thread when OnSigningAbortedTimeoutReached is called from another thread.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      add
      {
        Sdk.Biometric.Signature.Events.TimeoutEvent handler = this.signingAbortedTimeoutReachedHandler;
        Sdk.Biometric.Signature.Events.TimeoutEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.TimeoutEvent combinedHandler = (Biometric.Signature.Events.TimeoutEvent)Delegate.Combine(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.TimeoutEvent>(ref this.signingAbortedTimeoutReachedHandler,
                                                                                                              combinedHandler,
                                                                                                              valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }

      // Compare-and-swap removal from the signing-aborted timeout list.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      remove
      {
        Sdk.Biometric.Signature.Events.TimeoutEvent handler = this.signingAbortedTimeoutReachedHandler;
        Sdk.Biometric.Signature.Events.TimeoutEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.TimeoutEvent removedHandler = (Biometric.Signature.Events.TimeoutEvent)Delegate.Remove(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.TimeoutEvent>(ref this.signingAbortedTimeoutReachedHandler,
                                                                                                              removedHandler,
                                                                                                              valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }
    }

    // CA1085 : Microsoft.Usage : Member 'SignatureStarted' does not seem to have local/remote equivalents.
    /// <summary>
    /// This event is called directly after a signature has started.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1085:NotSupportMarshallingAnInstanceAcrossAppDomains", Justification = "This is no remote object")]
    [SuppressMessage("Microsoft.Performance", "CA1819:ArraysShouldNotBeReturnedByProperties", Justification = "No problem, as it is no property call")]
    public event Events.SignatureStartedEvent SignatureStarted
    {
      // Compare-and-swap add for the signature-started list. Unlike the timeout events,
      // OnSignatureStarted invokes these handlers on the calling thread without marshalling.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      add
      {
        Sdk.Biometric.Signature.Events.SignatureStartedEvent handler = this.signatureStartedHandler;
        Sdk.Biometric.Signature.Events.SignatureStartedEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.SignatureStartedEvent combinedHandler = (Biometric.Signature.Events.SignatureStartedEvent)Delegate.Combine(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.SignatureStartedEvent>(ref this.signatureStartedHandler,
                                                                                                                       combinedHandler,
                                                                                                                       valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }

      // Compare-and-swap removal from the signature-started list.
      [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
      remove
      {
        Sdk.Biometric.Signature.Events.SignatureStartedEvent handler = this.signatureStartedHandler;
        Sdk.Biometric.Signature.Events.SignatureStartedEvent valueCompareResult;

        do
        {
          valueCompareResult = handler;
          Sdk.Biometric.Signature.Events.SignatureStartedEvent removedHandler = (Biometric.Signature.Events.SignatureStartedEvent)Delegate.Remove(valueCompareResult, value);

          handler = System.Threading.Interlocked.CompareExchange<Sdk.Biometric.Signature.Events.SignatureStartedEvent>(ref this.signatureStartedHandler,
                                                                                                                       removedHandler,
                                                                                                                       valueCompareResult);
        }
        while (!ReferenceEquals(handler, valueCompareResult));
      }
    }

    #endregion
    #endregion

    #region public methods

    /// <summary>
    /// The signature cache members are all left to derived classes. Get, Set and Clear act on the
    /// whole cache, and the indexed members below address one captured signature.
    /// </summary>
    public abstract Types.SignatureCache GetCapturedSignatures();
    public abstract void SetCapturedSignatures(Types.SignatureCache signatureCache);
    public abstract  void ClearCapturedSignatures();

    // render functions that don't use the cached image of the signature on the tablet
    public abstract Bitmap RenderCapturedSignatureOnly(Int32 signatureIndex,
                                                       Size sizeInPixels,
                                                       Int32 absoluteBrushWidthInPixel,
                                                       Rendering.CubicSpline.PressureMode pressureMode,
                                                       Rendering.CubicSpline.RenderQuality renderQuality,
                                                       Color penColor,
                                                       Color backgroundColor);

    /// <summary>
    /// Differs from RenderCapturedSignatureOnly only in what the derived class chooses to include.
    /// Both take a pixel size, an absolute brush width, pressure and quality modes, and pen and
    /// background colours.
    /// </summary>
    public abstract Bitmap RenderCapturedSignatureAsDrawnOnTheTablet(Int32 signatureIndex,
                                                                     Size sizeInPixels,
                                                                     Int32 absoluteBrushWidthInPixel,
                                                                     Rendering.CubicSpline.PressureMode pressureMode,
                                                                     Rendering.CubicSpline.RenderQuality renderQuality,
                                                                     Color penColor,
                                                                     Color backgroundColor);

    /// <summary>
    /// Draws into a caller-supplied bitmap inside the given rectangle instead of producing an image
    /// of a given size, so it takes no background colour.
    /// </summary>
    public abstract Bitmap RenderCapturedSignatureOnBackgroundImage(Int32 signatureIndex,
                                                                    Bitmap backgroundImageToDrawTo,
                                                                    Rectangle areaInPixelsOnBackgroundImageToDrawTo,
                                                                    Int32 absoluteBrushWidthInPixel,
                                                                    Rendering.CubicSpline.PressureMode pressureMode,
                                                                    Rendering.CubicSpline.RenderQuality renderQuality,
                                                                    Color penColor);

    public abstract Types.Signature.SignatureRealSize GetRealSizeInformationOfSignature(Int32 signatureIndex);
    public abstract Types.Signature.ISignatureDataContainer GetSignature(Int32 signatureIndex);
    public abstract Boolean IsSignatureComplexEnough(Int32 signatureIndex, Int32 level);
    public abstract Rectangle GetMaximumRectangleInAreaWithCorrectAspectRatio(Int32 signatureIndex, Size area);
    public abstract Int32 GetCapturedSignaturesCount();

    /// <summary>
    /// Gets the duration of a signature in milliseconds taking time on tablet into account. This parameter does
    /// not mirror the time on server.
    /// </summary> 
    public abstract Int32 GetSignatureDurationInMilliseconds(Int32 signatureIndex);
    public abstract Int32 GetSignaturePacketsLength(Int32 signatureIndex);

    /// <summary>
    /// Clears in this order: drop the background image, clear the renderer's realtime image and
    /// invalidate the parent over this control, then invalidate the control itself so the next
    /// paint takes the non-realtime path if the renderer image is gone.
    /// </summary>
    public void ClearControl()
    {
      this.BackgroundImage = null;
      this.ClearRealtimeSignatureImage();
      this.Invalidate();

    }

    /// <summary>
    /// Does nothing when no renderer has been assigned, so it must be called after
    /// RealtimeSignatureRenderer is set.
    /// </summary>
    protected void InitializeSignatureRenderer()
    {
      if (null != this.realtimeSignatureRenderer)
      {
        this.realtimeSignatureRenderer.InitRealtimeRenderingForControl(this);
      }

    }

    /// <summary>
    /// Overriding with an empty body stops the framework from erasing the control before each
    /// paint, so the realtime image drawn in OnPaint is not wiped first, which would make it
    /// flicker. OnPaint still calls base.OnPaintBackground itself on its non-realtime path, so
    /// ordinary backgrounds are painted there.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods",
      Justification = "Opacity is required, because it is a mechanism to avoid flickering when updating the picturebox with real time signature information")]
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors",
      Justification = "Opacity is required, because it is a mechanism to avoid flickering when updating the picturebox with real time signature information")]
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // Do never remove this empty call
    }

    /// <summary>
    /// Picks one of three paths. With a renderer image and a forced full repaint, it draws the
    /// whole image. With a renderer image and a changed rectangle, it copies only that rectangle.
    /// Without a renderer image, it paints normally plus a watermark when unlicensed. With an image
    /// but no change and no forced repaint, nothing is drawn, and because the background is not
    /// erased, the previous pixels stay on screen.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      if (null != this.RealtimeSignatureRenderer && null != this.RealtimeSignatureRenderer.RealtimeSignatureImage)
      {
        // The lock is a static object on the renderer type, so paints of all controls serialise
        // with any other code that takes it while the image is drawn or its points are reset.
        lock (Rendering.RealtimeSignatureRenderer.RealtimeSignatureRendererPaintLock)
        {
          if (this.ForceFullRepaintInPaint)
          {
            // Draws at the origin at the image's own size, with no scaling to the control. Any
            // control area beyond the image is left as it was.
            e.Graphics.DrawImage(this.RealtimeSignatureRenderer.RealtimeSignatureImage,
                                 0,
                                 0,
                                 this.RealtimeSignatureRenderer.RealtimeSignatureImage.Width,
                                 this.RealtimeSignatureRenderer.RealtimeSignatureImage.Height);

            // Returns without ResetPoints, so the renderer's changed rectangle keeps growing while
            // full repaint is on.
            return;
          }

          if (this.RealtimeSignatureRenderer.HasRectangleChanged)
          {
            // Source and destination rectangles are the same, so pixels are copied one to one. For
            // example, a changed area of 30×15 at (10,20) redraws only those 450 pixels of the
            // control.
            Rectangle r = this.RealtimeSignatureRenderer.GetChangingRectangle();

            e.Graphics.DrawImage(this.RealtimeSignatureRenderer.RealtimeSignatureImage, r, r, GraphicsUnit.Pixel);

            // Resetting after the copy makes the next paint start from a fresh changed rectangle
            // instead of redrawing already shown strokes.
            this.RealtimeSignatureRenderer.ResetPoints();
          }
        }
      }
      else
      {
        // Called explicitly because the override above suppresses the automatic background paint.
        base.OnPaintBackground(e);
        base.OnPaint(e);

        // check if this DLL is not licensed to create a signature
        if (!SdkLicense.IsLicensed(Sdk.Licensing.Components.LicensedComponent.DeviceSdk))
        {
          Sdk.ImageProcessing.Licensing.Tools.UnlicensedWatermarkRenderer.RenderUnlicensedText(e.Graphics, this.Size, Color.Red);
        }
      }
    }

    /// <summary>
    /// Refreshes even when there is no renderer, so the parent area under the control is still
    /// repainted.
    /// </summary>
    public void ClearRealtimeSignatureImage()
    {
      if (null != this.RealtimeSignatureRenderer)
      {
        this.RealtimeSignatureRenderer.ClearRealtimeImage();
      }
      this.ImmediateRefresh();
    }

    /// <summary>
    /// Despite the name, this only queues invalidation and does not paint synchronously. It does
    /// nothing while the control has no parent.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Invalidate should occur inside of constructor, so that the control is at once on top of the parent control")]
    protected void ImmediateRefresh()
    {
      if (null != this.Parent)
      {
        // Location is in the parent's coordinates, so this rectangle covers exactly the control's
        // bounds. Passing true also invalidates child controls there, including this one.
        this.Parent.Invalidate(new Rectangle(this.Location, this.Size), true);
      }
    }

    #endregion public Methods

    #region fire events

    /// <summary>
    /// The field is copied to a local first so that a concurrent unsubscribe setting it to null
    /// between the check and the call cannot cause a null invocation. Handlers run on the calling
    /// thread.
    /// </summary>
    protected void OnAfterConnectionClose(object sender)
    {
      Events.ConnectionEvent handler = this.afterConnectionCloseHandler;
      if (null == handler)
      {
        return;
      }

      handler(sender);
    }

    protected void OnAfterConnectionOpen(object sender)
    {
      Events.ConnectionEvent handler = this.afterConnectionOpenHandler;
      if (null == handler)
      {
        return;
      }

      handler(sender);
    }

    protected void OnBeforeConnectionClose(object sender)
    {
      Events.ConnectionEvent handler = this.beforeConnectionCloseHandler;
      if (null == handler)
      {
        return;
      }

      handler(sender);
    }

    protected void OnBeforeConnectionOpen(object sender)
    {
      Events.ConnectionEvent handler = this.beforeConnectionOpenHandler;
      if (null == handler)
      {
        return;
      }

      handler(sender);
    }

    /// <summary>
    /// Same copy-then-invoke pattern as the connection raisers. It runs on the caller's thread with
    /// no marshalling to the control's thread.
    /// </summary>
    protected void OnSignatureStarted(object sender)
    {
      Events.SignatureStartedEvent handler = this.signatureStartedHandler;
      if (null == handler)
      {
        return;
      }

      handler(sender);
    }

    /// <summary>
    /// When called off the control's thread, it runs the handlers through Invoke. This blocks the
    /// caller until the UI thread has finished them and then returns early. InvokeRequired is false
    /// before the window handle exists, in which case the handlers run on the caller's thread.
    /// </summary>
    protected void OnDeviceCommunicationError(object sender, Exception exception)
    {
      if (null != this.deviceCommunicationErrorHandler)
      {
        if (this.InvokeRequired)
        {
          this.Invoke(new MethodInvoker(delegate
          {
            this.deviceCommunicationErrorHandler(sender, exception);
          }));
          return;
        }

        this.deviceCommunicationErrorHandler(sender, exception);
      }
    }

    /// <summary>
    /// Marshals like OnDeviceCommunicationError. The handlers receive only the sender and run on
    /// the control's thread when InvokeRequired is true.
    /// </summary>
    protected void OnNoUserInteractionTimeoutReached(object sender)
    {
      if (null != this.noUserInteractionTimeoutReachedHandler)
      {
        if (this.InvokeRequired)
        {
          this.Invoke(new MethodInvoker(delegate
          {
            this.noUserInteractionTimeoutReachedHandler(sender);
          }));
          return;
        }

        this.noUserInteractionTimeoutReachedHandler(sender);
      }
    }

    /// <summary>
    /// Same marshalling pattern for the signature-finished timeout. Invoke blocks the calling
    /// thread until the handlers return.
    /// </summary>
    protected void OnSignatureFinishedTimeoutReached(object sender)
    {
      if (null != this.signatureFinishedTimeoutReachedHandler)
      {
        if (this.InvokeRequired)
        {
          this.Invoke(new MethodInvoker(delegate
          {
            this.signatureFinishedTimeoutReachedHandler(sender);
          }));
          return;
        }

        this.signatureFinishedTimeoutReachedHandler(sender);
      }
    }

    /// <summary>
    /// Same marshalling pattern for the signing-aborted timeout. Called directly on the control's
    /// thread, it invokes the handlers in place.
    /// </summary>
    protected void OnSigningAbortedTimeoutReached(object sender)
    {
      if (null != this.signingAbortedTimeoutReachedHandler)
      {
        if (this.InvokeRequired)
        {
          this.Invoke(new MethodInvoker(delegate
          {
            this.signingAbortedTimeoutReachedHandler(sender);
          }));
          return;
        }

        this.signingAbortedTimeoutReachedHandler(sender);
      }
    }
    #endregion fire events

    /// <summary>
    /// This variable checks whether this device (best applied to screen devices) is the same
    /// device as the user specified in its display information that is passed as a parameter.
    /// In case quateza Screen Offset is enabled, the device is still the same, but just using
    /// another Friendlyname ("InterlinkRemote" appended).
    /// Some devices (for example DigiSign) may not verify cross-type. That means this functions
    /// should only be called with the intended display information intended as this device.
    /// </summary>
    public Boolean IsDisplayInfoForScreenDevice(Sdk.Utilities.DisplayInfo display)
    {
      // Read once into a local because the property is abstract and may be computed on every
      // access.
      string monitorFriendlyName = this.MonitorFriendlyName;
      // True only for a screen device with a non-empty monitor name that equals the display's name
      // case-insensitively, either as is or with every occurrence of the resolved text removed.
      // Replace strips all occurrences, not only a trailing one. A null display makes both
      // comparisons false. For example, the names "ABC" and "abc" match on the first comparison.
      return IsScreenDevice &&
             !string.IsNullOrEmpty(monitorFriendlyName) &&
             (monitorFriendlyName.Equals(display?.MonitorFriendlyName, StringComparison.InvariantCultureIgnoreCase) ||
              monitorFriendlyName.Replace(global::StringResolver.GetString(623811146), string.Empty).Equals(display?.MonitorFriendlyName,
                                                                StringComparison.InvariantCultureIgnoreCase));
    }

    #region IDisposable Members

    /// <summary>
    /// Disposes the designer container only on explicit disposal, not from a finaliser. The base
    /// call always runs afterwards to release the control itself.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && null != this.components)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Windows Forms Designer generated code
    /// <summary>
    /// Container created by InitializeComponent and disposed in Dispose.
    /// </summary>
    private IContainer components;

    /// <summary>
    /// Creates the components container and sets font-based auto scaling. The constructor calls it
    /// before storing the biometric flag.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      AutoScaleMode = AutoScaleMode.Font;
    }
    #endregion
  }
}

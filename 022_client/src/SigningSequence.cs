/*
 * Walks through the signature fields of the controller's AllSignatures that match a field name,
 * the page numbers and a FieldScope, and offers them one at a time to Signed listeners. Start
 * counts the matching fields, sets the index to those already signed, activates the run and offers
 * the first field. Each SignNext filters again, drops names passed to ExcludeName, sorts by tab
 * index or layout and offers the first field left. A listener sets the signed flag to advance the
 * index. Stop raises Finished once no field is left, Abort raises Aborted, and both reset the
 * counters.
 */
using System;
using System.Collections.Generic;
using log4net;

/// <summary>
/// Steps through the signature fields of a document one after another.
/// </summary>
internal sealed partial class SigningSequence
{
  #region data
  private static readonly ILog s_log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

  /// <summary>
  /// Names of the fields that are skipped in the current run.
  /// </summary>
  private List<string> m_excludedNames;
  private PdfSignController m_context;
  private string m_fieldName;
  /// <summary>
  /// Page filter passed to every FilterFields call; it is set from outside and passed on as is,
  /// even when null.
  /// </summary>
  private List<int> m_pageNumbers;
  /// <summary>
  /// True between Start and Stop or Abort; while false, HasNextField returns false and ExcludeName
  /// ignores names.
  /// </summary>
  private bool m_bActive;
  /// <summary>
  /// The total is fixed when Start runs. The current index starts at the number already signed and
  /// grows by one per confirmed signature.
  /// </summary>
  private int m_totalCount;
  private int m_currentIndex;
  private FieldScope m_mode;
  /// <summary>
  /// Multicast listener lists, changed only through the Add and Remove methods below.
  /// </summary>
  private StateChangedHandler m_stateChanged;
  private SignedHandler m_signed;
  #endregion

  #region construction
  public SigningSequence(PdfSignController context)
  {
    SetContext(context);
  }
  #endregion

  #region accessors
  public PdfSignController GetContext() { return m_context; }
  private void SetContext(PdfSignController context) { m_context = context; }

  public string GetFieldName() { return m_fieldName; }
  private void SetFieldName(string fieldName) { m_fieldName = fieldName; }

  public List<int> GetPageNumbers() { return m_pageNumbers; }
  /// <summary>
  /// The page list is the one filter set from outside rather than by Start, so it must be set
  /// before Start to affect the run.
  /// </summary>
  public void SetPageNumbers(List<int> pageNumbers) { m_pageNumbers = pageNumbers; }

  public bool IsActive() { return m_bActive; }
  private void SetActive(bool bActive) { m_bActive = bActive; }

  public int GetTotalCount() { return m_totalCount; }
  private void SetTotalCount(int totalCount) { m_totalCount = totalCount; }

  public int GetCurrentIndex() { return m_currentIndex; }
  private void SetCurrentIndex(int currentIndex) { m_currentIndex = currentIndex; }

  public FieldScope GetMode() { return m_mode; }
  private void SetMode(FieldScope mode) { m_mode = mode; }
  #endregion

  #region public methods
  /// <summary>
  /// Checks if two fields share the same tab index.
  /// </summary>
  public bool HasDuplicateIndex()
  {
    // Fields with tab index -1 are skipped, so any number of them may share it. Example: indices
    // 1, -1, 2, 1 return true at the second 1, and 1, -1, -1 return false.
    var indices = new List<int>();
    foreach (SignatureFieldModel field in GetContext().AllSignatures)
    {
      if (field.GetTabIndex() == -1)
        continue;
      if (indices.Contains(field.GetTabIndex()))
        return true;
      indices.Add(field.GetTabIndex());
    }
    return false;
  }

  /// <summary>
  /// Returns the configured default signer or null.
  /// </summary>
  public static string GetDefaultFieldName()
  {
    // Returns the resolved default signer only when use-default is on and a signer is configured.
    // When it is on with an empty value, only a warning is logged; when it is off, null is
    // returned without logging.
    var signing = AppConfiguration.GlobalConfig.GetSigning();
    if (signing.GetUseDefaultSigner().Value_AsBool && !string.IsNullOrEmpty(signing.GetDefaultSigner().Value))
    {
      return AppConfiguration.GlobalConfig.ResolveDefaultSigner();
    }
    if (signing.GetUseDefaultSigner().Value_AsBool && string.IsNullOrEmpty(signing.GetDefaultSigner().Value))
    {
      s_log.Warn("The default signer is enabled but not configured.");
    }
    return null;
  }

  public bool HasNextField()
  {
    // An inactive sequence reports no next field without filtering anything.
    if (IsActive())
      return FindNextField() != null;
    return false;
  }

  /// <summary>
  /// Requests the signing of the next field or stops the sequence if there is none left.
  /// </summary>
  public bool SignNext()
  {
    try
    {
      // Progress is raised before the Signed listeners run, so it reports the index before this
      // field counts; the log shows it one-based, e.g. index 2 of 5 as "3 of 5".
      SignatureFieldModel field = FindNextField();
      if (field != null)
      {
        RaiseStateChanged(new StateEventArgs(GetCurrentIndex(), GetTotalCount(), StateEventArgs.StateKind.Progress));
        s_log.Info("Signing field " + field.GetName() + " (" + (GetCurrentIndex() + 1).ToString() + " of " + GetTotalCount().ToString());
        var args = new SignedEventArgs(field);
        args.SetSigned(false);
        RaiseSigned(args);
        // Only a listener that sets the signed flag advances the index; without it, true is still
        // returned and the count stays.
        if (args.IsSigned())
          SetCurrentIndex(GetCurrentIndex() + 1);
        return true;
      }
      // No field is left, so the run ends through Stop, which raises Finished.
      Stop();
      return false;
    }
    catch (Exception ex)
    {
      // Any exception, including one thrown by a listener, is logged, the context's UndoHistory is
      // aborted and false is returned instead of rethrowing.
      s_log.Error("Signing the next field failed.", ex);
      GetContext().UndoHistory.Abort();
      return false;
    }
  }

  public bool HasFields(string fieldName, FieldScope scope)
  {
    // A null name falls back to the configured default signer, as in Start. Scope matters only as
    // Local or not, so GlobalRowFirst and GlobalColumnFirst give the same answer.
    if (fieldName == null)
      fieldName = GetDefaultFieldName();
    ICollection<SignatureFieldModel> fields = SignatureFieldModel.FilterFields(GetContext().AllSignatures, fieldName, GetPageNumbers(), scope == FieldScope.Local, true);
    return fields.Count > 0;
  }

  /// <summary>
  /// Skips the named field in the current run.
  /// </summary>
  public void ExcludeName(string name)
  {
    // Names added while inactive are dropped, and Start recreates the list, so exclusions last for
    // one run.
    if (IsActive())
      m_excludedNames.Add(name);
  }

  public void Start(string fieldName, FieldScope scope)
  {
    if (fieldName == null)
      fieldName = GetDefaultFieldName();
    m_excludedNames = new List<string>();
    SetMode(scope);
    SetTotalCount(0);
    SetCurrentIndex(0);
    SetFieldName(fieldName);
    s_log.Info("Signing sequence started for " + (GetFieldName() ?? "(all)"));
    // This count passes false as the last FilterFields argument, while FindNextField passes true.
    // Example: 5 matching fields with 2 already signed give total 5 and index 2.
    ICollection<SignatureFieldModel> fields = SignatureFieldModel.FilterFields(GetContext().AllSignatures, GetFieldName(), GetPageNumbers(), GetMode() == FieldScope.Local, false);
    SetTotalCount(fields.Count);
    SetCurrentIndex(SignatureFieldModel.CountSigned(fields));
    // Activated before the first field is offered, so listeners reacting to it can use ExcludeName
    // and HasNextField.
    SetActive(true);
    SignNext();
  }

  public void Stop()
  {
    if (IsActive())
    {
      // Finished is raised before the counters reset, so listeners get the final index and total;
      // calling Stop while inactive does nothing.
      s_log.Info("Signing sequence finished.");
      RaiseStateChanged(new StateEventArgs(GetCurrentIndex(), GetTotalCount(), StateEventArgs.StateKind.Finished));
      SetActive(false);
      SetTotalCount(0);
      SetCurrentIndex(0);
    }
  }

  public void Abort()
  {
    if (IsActive())
    {
      s_log.Info("Signing sequence aborted.");
      // Same order as Stop, but with Aborted; calling Abort while inactive does nothing.
      RaiseStateChanged(new StateEventArgs(GetCurrentIndex(), GetTotalCount(), StateEventArgs.StateKind.Aborted));
      SetActive(false);
      SetTotalCount(0);
      SetCurrentIndex(0);
    }
  }
  #endregion

  #region private methods
  /// <summary>
  /// Returns the next field to be signed or null.
  /// </summary>
  private SignatureFieldModel FindNextField()
  {
    // Filtered anew on every call, so changes to the fields or page numbers since the last step
    // take effect; a null result counts as empty.
    ICollection<SignatureFieldModel> fields = SignatureFieldModel.FilterFields(GetContext().AllSignatures, GetFieldName(), GetPageNumbers(), GetMode() == FieldScope.Local, true);
    if (fields == null)
      fields = new List<SignatureFieldModel>();

    // Only the first field with each excluded name is removed, and the inner loop stops right
    // after Remove, so it never goes on enumerating a changed collection.
    foreach (string name in m_excludedNames)
    {
      foreach (SignatureFieldModel field in fields)
      {
        if (field.GetName().Equals(name))
        {
          fields.Remove(field);
          break;
        }
      }
    }

    // Local order follows tab index. The global scopes sort by position using the configured line
    // tolerance, with the row flag true only for GlobalRowFirst.
    if (GetMode() == FieldScope.Local)
      fields = SignatureFieldModel.SortByTabIndex(fields);
    else
      fields = SignatureFieldModel.SortByLayout(fields, GetMode() == FieldScope.GlobalRowFirst, AppConfiguration.GlobalConfig.GetSigning().GetFieldLayout().GetLineTolerance().Value_AsInt);

    // The first field in that order is the next one; an empty list gives null.
    IEnumerator<SignatureFieldModel> enumerator = fields.GetEnumerator();
    if (enumerator.MoveNext())
      return enumerator.Current;
    return null;
  }
  #endregion

  #region event handling
  /// <summary>
  /// Retries the CompareExchange until the field still holds the delegate read, so concurrent adds
  /// are not lost.
  /// </summary>
  public void AddStateChanged(StateChangedHandler listener)
  {
    StateChangedHandler handler = m_stateChanged;
    StateChangedHandler tmpHandler;
    do
    {
      tmpHandler = handler;
      StateChangedHandler newHandler = (StateChangedHandler)Delegate.Combine(tmpHandler, listener);
      handler = System.Threading.Interlocked.CompareExchange(ref m_stateChanged, newHandler, tmpHandler);
    } while (handler != tmpHandler);
  }

  public void RemoveStateChanged(StateChangedHandler listener)
  {
    StateChangedHandler handler = m_stateChanged;
    StateChangedHandler tmpHandler;
    do
    {
      tmpHandler = handler;
      StateChangedHandler newHandler = (StateChangedHandler)Delegate.Remove(tmpHandler, listener);
      handler = System.Threading.Interlocked.CompareExchange(ref m_stateChanged, newHandler, tmpHandler);
    } while (handler != tmpHandler);
  }

  internal void RaiseStateChanged(StateEventArgs e)
  {
    // Listeners run synchronously on the caller's thread; inside SignNext, an exception from one
    // is caught and logged there.
    if (m_stateChanged != null)
      m_stateChanged(e);
  }

  public void AddSigned(SignedHandler listener)
  {
    SignedHandler handler = m_signed;
    SignedHandler tmpHandler;
    do
    {
      tmpHandler = handler;
      SignedHandler newHandler = (SignedHandler)Delegate.Combine(tmpHandler, listener);
      handler = System.Threading.Interlocked.CompareExchange(ref m_signed, newHandler, tmpHandler);
    } while (handler != tmpHandler);
  }

  public void RemoveSigned(SignedHandler listener)
  {
    SignedHandler handler = m_signed;
    SignedHandler tmpHandler;
    do
    {
      tmpHandler = handler;
      SignedHandler newHandler = (SignedHandler)Delegate.Remove(tmpHandler, listener);
      handler = System.Threading.Interlocked.CompareExchange(ref m_signed, newHandler, tmpHandler);
    } while (handler != tmpHandler);
  }

  internal void RaiseSigned(SignedEventArgs e)
  {
    // Runs synchronously; after it returns, SignNext reads the signed flag the listeners may have
    // set.
    if (m_signed != null)
      m_signed(e);
  }
  #endregion

  #region nested types
  /// <summary>
  /// Carries the field to be signed and whether it has been signed.
  /// </summary>
  internal sealed class SignedEventArgs : EventArgs
  {
    private SignatureFieldModel m_field;
    private bool m_bSigned;

    /// <summary>
    /// A new args object starts unsigned, and the signed flag is the only way a listener reports
    /// back to SignNext.
    /// </summary>
    public SignedEventArgs(SignatureFieldModel field)
    {
      SetField(field);
      SetSigned(false);
    }

    public SignatureFieldModel GetField() { return m_field; }
    public void SetField(SignatureFieldModel field) { m_field = field; }
    public bool IsSigned() { return m_bSigned; }
    public void SetSigned(bool bSigned) { m_bSigned = bSigned; }
  }

  /// <summary>
  /// Carries the state and progress of the sequence.
  /// </summary>
  internal sealed partial class StateEventArgs : EventArgs
  {
    private StateKind m_kind;
    private int m_total;
    private int m_current;

    /// <summary>
    /// Values are fixed at construction because the setters are private.
    /// </summary>
    public StateEventArgs(int current, int total, StateKind kind)
    {
      SetTotal(total);
      SetCurrent(current);
      SetKind(kind);
    }

    public StateKind GetKind() { return m_kind; }
    private void SetKind(StateKind kind) { m_kind = kind; }
    public int GetTotal() { return m_total; }
    private void SetTotal(int total) { m_total = total; }
    public int GetCurrent() { return m_current; }
    private void SetCurrent(int current) { m_current = current; }
  }

  public delegate void SignedHandler(SignedEventArgs e);

  public delegate void StateChangedHandler(StateEventArgs e);
  #endregion
}

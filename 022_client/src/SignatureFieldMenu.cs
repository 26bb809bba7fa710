/*
 * Builds the context menu of the signature tree view and sets the state of its items each time it
 * opens, based on the node selected at that moment. Two extra items are hidden until a level-0
 * node is selected. They let the user sign or skip all fields under that node, and clicking one
 * passes the node's text to the listeners added with AddNodeSelected or AddNodeActivated.
 * SetPermissions must run before the menu opens on a level-0 or level-1 node, because
 * OnMenuOpening reads the stored ControlEnablementManager there.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Context menu of the signature field tree view.
/// </summary>
internal sealed class SignatureFieldMenu : MenuBase
{
  #region data
  /// <summary>
  /// Decides which controls the user may use.
  /// </summary>
  private ControlEnablementManager m_metaFieldControls;

  /// <summary>
  /// Listeners called when user wants to sign all sigfields of one user automatically
  /// </summary>
  private EventHandler<ValueEventArgs<string>> m_signSigfieldsOfUser;
  /// <summary>
  /// Listeners called when user wants to skip all sigfields of one user automatically
  /// </summary>
  private EventHandler<ValueEventArgs<string>> m_skipSigfieldsOfUser;

  /// <summary>
  /// The parent tree view.
  /// </summary>
  private readonly SignatureTreeView m_treeView;

  /// <summary>
  /// The context menu item for automatically signing all sigfields of a user
  /// </summary>
  private readonly ToolStripMenuItem m_toolStripMenuItemSignSigfieldsOfUser;

  /// <summary>
  /// The context menu item for automatically skiping all sigfields of a user
  /// </summary>
  private readonly ToolStripMenuItem m_toolStripMenuItemSkipSigfieldsOfUser;
  #endregion

  #region construction & init
  /// <summary>
  /// Create the instance and asign the controlling tree view.
  /// </summary>
  /// <param name="treeView"></param>
  public SignatureFieldMenu(SignatureTreeView treeView)
  {
    // The tree view is read on every opening and every click, so the menu always acts on the node
    // selected at that moment.
    this.m_treeView = treeView;

    // The item size is fixed at 152 by 22, and its text comes from the metafield translation
    // section.
    this.m_toolStripMenuItemSignSigfieldsOfUser = new ToolStripMenuItem
    {
      Name = "m_toolStripMenuItemAutoSignCurrentUser",
      Size = new Size(152, 22),
      Text = Translator.Translate("metafield", "metafield_userMenuItemSignSigfieldsOfUser")
    };
    // The click goes through RaiseSignSigfields, which checks listeners and selection itself, so a
    // click with no node selected does nothing.
    this.m_toolStripMenuItemSignSigfieldsOfUser.Click += delegate { RaiseSignSigfields(); };
    this.Items.Add(this.m_toolStripMenuItemSignSigfieldsOfUser);
    // Hidden from the start; only OnMenuOpening shows it, and only for a level-0 node.
    this.m_toolStripMenuItemSignSigfieldsOfUser.Visible = false;

    this.m_toolStripMenuItemSkipSigfieldsOfUser = new ToolStripMenuItem
    {
      Name = "m_toolStripMenuItemSkipSigfieldsOfCurrentUser",
      Size = new Size(152, 22),
      Text = Translator.Translate("metafield", "metafield_userMenuItemSkipSigfieldsOfUser")
    };
    // This item uses a named handler that forwards to RaiseSkipSigfields, while the sign item uses
    // an inline delegate.
    this.m_toolStripMenuItemSkipSigfieldsOfUser.Click += OnSkipSigfieldsOfUserClick;
    this.Items.Add(this.m_toolStripMenuItemSkipSigfieldsOfUser);
    this.m_toolStripMenuItemSkipSigfieldsOfUser.Visible = false;
  }

  /// <summary>
  /// Stores the manager for OnMenuOpening and registers four items: both per-user items under
  /// StepThroughUser, SecondMenuItem under SignSigfield and FirstMenuItem under DeleteSigfield.
  /// </summary>
  public void SetPermissions(ControlEnablementManager metaFieldControls)
  {
    m_metaFieldControls = metaFieldControls;
    metaFieldControls.RegisterToolItem(this.m_toolStripMenuItemSignSigfieldsOfUser, ControlEnablementManager.ControlType.StepThroughUser);
    metaFieldControls.RegisterToolItem(this.m_toolStripMenuItemSkipSigfieldsOfUser, ControlEnablementManager.ControlType.StepThroughUser);
    metaFieldControls.RegisterToolItem(SecondMenuItem, ControlEnablementManager.ControlType.SignSigfield);
    metaFieldControls.RegisterToolItem(FirstMenuItem, ControlEnablementManager.ControlType.DeleteSigfield);
  }
  #endregion

  #region event handling
  /// <summary>
  /// Adds to the sign-all list without a lock. It reads the current delegate, builds the combined
  /// one and swaps it in only if the field still holds the value read; otherwise it retries with
  /// the value CompareExchange returned, so concurrent adds are not lost.
  /// </summary>
  public void AddNodeSelected(EventHandler<ValueEventArgs<string>> listener)
  {
    EventHandler<ValueEventArgs<string>> handler = m_signSigfieldsOfUser;
    EventHandler<ValueEventArgs<string>> tmpHandler;
    do
    {
      tmpHandler = handler;
      EventHandler<ValueEventArgs<string>> newHandler = (EventHandler<ValueEventArgs<string>>)Delegate.Combine(tmpHandler, listener);
      handler = System.Threading.Interlocked.CompareExchange(ref m_signSigfieldsOfUser, newHandler, tmpHandler);
    } while (handler != tmpHandler);
  }

  /// <summary>
  /// Same retry loop, removing from the sign list; removing a listener that was never added leaves
  /// the list unchanged.
  /// </summary>
  public void RemoveNodeSelected(EventHandler<ValueEventArgs<string>> listener)
  {
    EventHandler<ValueEventArgs<string>> handler = m_signSigfieldsOfUser;
    EventHandler<ValueEventArgs<string>> tmpHandler;
    do
    {
      tmpHandler = handler;
      EventHandler<ValueEventArgs<string>> newHandler = (EventHandler<ValueEventArgs<string>>)Delegate.Remove(tmpHandler, listener);
      handler = System.Threading.Interlocked.CompareExchange(ref m_signSigfieldsOfUser, newHandler, tmpHandler);
    } while (handler != tmpHandler);
  }

  /// <summary>
  /// Calls the sign listeners if prerequisites are been met.
  /// </summary>
  private void RaiseSignSigfields()
  {
    // No listener, no selection or a node with empty text raises nothing; otherwise the node's
    // text is the value handed to the listeners.
    if ((m_signSigfieldsOfUser != null) && (m_treeView.SelectedNode != null) && !string.IsNullOrEmpty(m_treeView.SelectedNode.Text))
      m_signSigfieldsOfUser(this, new ValueEventArgs<string>(m_treeView.SelectedNode.Text));
  }

  /// <summary>
  /// Adds to the skip list, not the sign list, with the same compare-and-swap retry.
  /// </summary>
  public void AddNodeActivated(EventHandler<ValueEventArgs<string>> listener)
  {
    EventHandler<ValueEventArgs<string>> handler = m_skipSigfieldsOfUser;
    EventHandler<ValueEventArgs<string>> tmpHandler;
    do
    {
      tmpHandler = handler;
      EventHandler<ValueEventArgs<string>> newHandler = (EventHandler<ValueEventArgs<string>>)Delegate.Combine(tmpHandler, listener);
      handler = System.Threading.Interlocked.CompareExchange(ref m_skipSigfieldsOfUser, newHandler, tmpHandler);
    } while (handler != tmpHandler);
  }

  /// <summary>
  /// Removes from the skip list with the same retry loop.
  /// </summary>
  public void RemoveNodeActivated(EventHandler<ValueEventArgs<string>> listener)
  {
    EventHandler<ValueEventArgs<string>> handler = m_skipSigfieldsOfUser;
    EventHandler<ValueEventArgs<string>> tmpHandler;
    do
    {
      tmpHandler = handler;
      EventHandler<ValueEventArgs<string>> newHandler = (EventHandler<ValueEventArgs<string>>)Delegate.Remove(tmpHandler, listener);
      handler = System.Threading.Interlocked.CompareExchange(ref m_skipSigfieldsOfUser, newHandler, tmpHandler);
    } while (handler != tmpHandler);
  }

  /// <summary>
  /// Calls the skip listeners if prerequisites are been met.
  /// </summary>
  private void RaiseSkipSigfields()
  {
    // Same guard as RaiseSignSigfields, but it calls the skip listeners.
    if ((m_skipSigfieldsOfUser != null) && (m_treeView.SelectedNode != null) && !string.IsNullOrEmpty(m_treeView.SelectedNode.Text))
    {
      m_skipSigfieldsOfUser(this, new ValueEventArgs<string>(m_treeView.SelectedNode.Text));
    }
  }

  private void OnSkipSigfieldsOfUserClick(object sender, EventArgs eventArgs)
  {
    RaiseSkipSigfields();
  }
  #endregion

  #region overrides
  /// <summary>
  /// Updates the menu items for the selected node.
  /// </summary>
  protected override void OnMenuOpening()
  {
    // The branches depend on node depth. No node disables everything, level 0 is a parent whose
    // children carry SignatureFieldModel tags, and level 1 is a single field. Deeper levels leave
    // every item as it was.
    TreeNode node = m_treeView.SelectedNode;
    
    if(node == null)
    {
      // Disable every entry
      SecondMenuItem.Enabled = false;
      FirstMenuItem.Enabled = false;
      m_toolStripMenuItemSignSigfieldsOfUser.Enabled = false;
      m_toolStripMenuItemSignSigfieldsOfUser.Visible = false;
      m_toolStripMenuItemSkipSigfieldsOfUser.Enabled = false;
      m_toolStripMenuItemSkipSigfieldsOfUser.Visible = false;
      ThirdMenuItem.Visible = false;
    }
    else if (node.Level == 0)
    {
      // ThirdMenuItem only applies to a single field.
      ThirdMenuItem.Visible = false;

      // Children whose tag is not a SignatureFieldModel count toward the total but never as
      // signed. Example: three children, one signed, enable SecondMenuItem (1 < 3) and disable
      // FirstMenuItem (1 is not 0).
      var nAllSigned = node.Nodes.Count;
      var nSingedSigfields = 0;
      foreach (TreeNode subNode in node.Nodes)
      {
        var field = subNode.Tag as SignatureFieldModel;
        if (field == null)  // in case of error
          continue;
        var bSigned = field.IsSigned();
        if (bSigned)
          ++nSingedSigfields;
      }
      // A node with no children disables SecondMenuItem; FirstMenuItem also needs DeleteSigfield
      // to be enabled by the manager.
      SecondMenuItem.Enabled = nAllSigned > 0 && nSingedSigfields < nAllSigned;
      FirstMenuItem.Enabled = nSingedSigfields == 0 && m_metaFieldControls.GetControlEnabled(ControlEnablementManager.ControlType.DeleteSigfield);
      SecondMenuItem.Text = Translator.Translate("metafield_userMenuItemSignAll");
      FirstMenuItem.Text = Translator.Translate("metafield_userMenuItemRemoveAll");

      // The per-user items can only be enabled while SecondMenuItem is, so a node whose fields are
      // all signed offers neither. Sign-all also needs matching fields in Local scope and
      // HasDuplicateIndex false, while skip-all only needs matching fields in GlobalColumnFirst
      // scope.
      if (m_treeView.GetDocument() != null && SecondMenuItem.Enabled && m_treeView.SelectedNode != null && !string.IsNullOrEmpty(m_treeView.SelectedNode.Text))
      {
        m_toolStripMenuItemSignSigfieldsOfUser.Enabled = m_treeView.GetDocument().UndoHistory.HasFields(m_treeView.SelectedNode.Text, SigningSequence.FieldScope.Local) && !m_treeView.GetDocument().UndoHistory.HasDuplicateIndex();
        m_toolStripMenuItemSkipSigfieldsOfUser.Enabled = m_treeView.GetDocument().UndoHistory.HasFields(m_treeView.SelectedNode.Text, SigningSequence.FieldScope.GlobalColumnFirst);
      }
      else
      {
        m_toolStripMenuItemSignSigfieldsOfUser.Enabled = false;
        m_toolStripMenuItemSkipSigfieldsOfUser.Enabled = false;
      }
      // Both items are shown for every level-0 node, even when they are disabled.
      m_toolStripMenuItemSignSigfieldsOfUser.Visible = true;
      m_toolStripMenuItemSkipSigfieldsOfUser.Visible = true;
    }
    else if (node.Level == 1)
    {
      ThirdMenuItem.Visible = true;
      
      // A node without a SignatureFieldModel tag counts as unsigned, so the sign and remove items
      // stay enabled for it.
      var field = node.Tag as SignatureFieldModel;
      var bNodeHasBeenSigned = false;
      if (field != null)
        bNodeHasBeenSigned = field.IsSigned();

      SecondMenuItem.Enabled = !bNodeHasBeenSigned;  // disable menu for selected node if the node has already being signed
      FirstMenuItem.Enabled = !bNodeHasBeenSigned && m_metaFieldControls.GetControlEnabled(ControlEnablementManager.ControlType.DeleteSigfield);  // the same for the node that is about to be deleted
      ThirdMenuItem.Enabled = m_metaFieldControls.GetControlEnabled(ControlEnablementManager.ControlType.AddEditDesignField);
      SecondMenuItem.Text = Translator.Translate("metafield_userMenuItemSignSelected");
      FirstMenuItem.Text = Translator.Translate("metafield_userMenuItemRemoveSelected");
      // The per-user items apply to level-0 nodes only, so they are hidden here.
      m_toolStripMenuItemSignSigfieldsOfUser.Enabled = false;
      m_toolStripMenuItemSignSigfieldsOfUser.Visible = false;
      m_toolStripMenuItemSkipSigfieldsOfUser.Enabled = false;
      m_toolStripMenuItemSkipSigfieldsOfUser.Visible = false;
    }
  }

  /// <summary>
  /// This menu provides no selection of its own.
  /// </summary>
  protected override SignatureFieldModel CreateSelection()
  {
    return null;
  }
  #endregion
}

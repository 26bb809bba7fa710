/*
 * Shows signature fields as a two-level tree. Top-level group nodes are named by field label, and
 * their children are tagged with a SignatureFieldModel. Context-menu actions and double clicks
 * become private events carrying the affected fields. Handlers subscribe through the Add and
 * Remove methods. After each node is added, every group's icon is recomputed by folding its
 * children's signed state. SortNodes orders groups by text and children by their layout order
 * within the group.
 */
using log4net;
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// advanced enhanced treeView 
/// </summary>
sealed class SignatureTreeView : ColoredTreeView
{
    #region member variables

    /// <summary>
    /// The logger is named after the declaring type through reflection. In this class it is used
    /// only for unexpected states in UpdateStateImages.
    /// </summary>
    private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// the document
    /// </summary>
    private PdfSignController m_document;

    /// <summary>
    /// context menu
    /// </summary>
    private readonly SignatureFieldMenu m_contextMenu;

    #endregion

    #region events

    /// <summary>
    /// Raised by the first menu action with the result of GetSelectedItems. Because
    /// GetSelectedItems checks this event for subscribers, it returns an empty list whenever nobody
    /// has subscribed.
    /// </summary>
    private event EventHandler<ValueEventArgs<List<SignatureFieldModel>>> ItemsRequested;

    /// <summary>
    /// Raised by the second menu action and by double clicks. It only ever carries fields that are
    /// not yet signed.
    /// </summary>
    private event EventHandler<ValueEventArgs<List<SignatureFieldModel>>> UnsignedRequested;

    /// <summary>
    /// Raised with the single field tagged on the selected node when the third menu action runs.
    /// </summary>
    private event EventHandler<ValueEventArgs<SignatureFieldModel>> ItemActivated;

    /// <summary>
    /// ExportRequested and ImportRequested forward the string event args unchanged from the menu's
    /// node-selected and node-activated hooks.
    /// </summary>
    private event EventHandler<ValueEventArgs<string>> ExportRequested;
    private event EventHandler<ValueEventArgs<string>> ImportRequested;

    #endregion

    #region ctor and functions

    /// <summary>
    /// Initializes a new instance of the <see cref="SignatureTreeView"/> class.
    /// </summary>
    public SignatureTreeView()
    {
        // The view starts with no document until a caller sets one.
        SetDocument(null);

        // A single menu instance is created with this tree as owner. AddGroupNode and AddItemNode
        // assign it to every node they create.
        m_contextMenu = new SignatureFieldMenu(this);

        // The menu's first, second and third actions map to selected-items, unsigned-items and
        // show-item handling.
        m_contextMenu.AddFirstActionHandler(ContextMenuSigningStarting);
        m_contextMenu.AddSecondActionHandler(m_contextMenu_BioSigningStarting);
        m_contextMenu.AddThirdActionHandler(ContextMenuShowStarting);

        m_contextMenu.AddNodeSelected(m_contextMenu_OnNodeRemoveStarting);
        m_contextMenu.AddNodeActivated(m_contextMenu_OnNodeForceRemoveStarting);

        // The reading direction follows the current language. Any exception while reading it falls
        // back to left-to-right.
        try
        {
            // set TreeView RTL
            RightToLeft = (Translator.GetCurrentLanguage().Rtl ? RightToLeft.Yes : RightToLeft.No);
        }
        catch
        {
            RightToLeft = RightToLeft.No;
        }

        // Layout is mirrored only when right-to-left is actually in effect.
        RightToLeftLayout = (RightToLeft == RightToLeft.Yes);

        // Both click handlers set SelectedNode to the clicked node. WinForms does not move the
        // selection on a right click, so without this the menu actions would read a stale
        // SelectedNode.
        NodeMouseClick += SDocTreeViewNodeMouseClick;
        NodeMouseDoubleClick += SDocTreeViewNodeMouseDoubleClick;

        // Keeps the selected node highlighted when the tree loses focus, for example while the
        // context menu is open.
        HideSelection = false;
    }

    /// <summary>
    /// handling for the first context menu action
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ContextMenuSigningStarting(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        // The menu's event argument is ignored and only the current selection counts. Nothing is
        // raised when there is no selection, no subscriber or no field to send.
        if (SelectedNode != null && ItemsRequested != null)
        {
            List<SignatureFieldModel> selectedItems = GetSelectedItems();

            if (selectedItems.Count > 0)
            {
                ItemsRequested(sender, new ValueEventArgs<List<SignatureFieldModel>>(selectedItems));
            }
        }
    }

    /// <summary>
    /// handling for the second context menu action
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_contextMenu_BioSigningStarting(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        // Unlike GetSelectedItems, signed fields are filtered out on both levels.
        if (SelectedNode != null && UnsignedRequested != null)
        {
            TreeNode tn = SelectedNode;

            List<SignatureFieldModel> unsignedItems = new List<SignatureFieldModel>();

            // A group node contributes every unsigned child, and a child node contributes only
            // itself. Example: a group with three fields, one of them signed, sends a list of two.
            if (tn.Level == 0)
            {
                // step through container
                foreach (TreeNode node in tn.Nodes)
                {
                    SignatureFieldModel item = node.Tag as SignatureFieldModel;

                    if (item != null)
                    {
                        if (!item.IsSigned())
                        {
                            unsignedItems.Add(item);
                        }
                    }
                }
            }
            else
            {
                SignatureFieldModel item = tn.Tag as SignatureFieldModel;

                if (item != null)
                {
                    if (!item.IsSigned())
                    {
                        unsignedItems.Add(item);
                    }
                }
            }

            if (unsignedItems.Count > 0)
            {
                UnsignedRequested(sender, new ValueEventArgs<List<SignatureFieldModel>>(unsignedItems));
            }
        }
    }

    /// <summary>
    /// handling for the third context menu action
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ContextMenuShowStarting(object sender, ValueEventArgs<SignatureFieldModel> e)
    {
        // Does nothing when there is no selection or when the selected node's tag is not a field,
        // such as a group node.
        SignatureFieldModel item = SelectedNode?.Tag as SignatureFieldModel;

        if (item != null)
        {
            // This event passes the tree as sender, whereas the other relays pass on the menu's
            // sender.
            ItemActivated?.Invoke(this, new ValueEventArgs<SignatureFieldModel>(item));
        }
    }

    #region events

    /// <summary>
    /// A null check followed by a direct call, which forwards the same args object to export
    /// subscribers.
    /// </summary>
    void m_contextMenu_OnNodeRemoveStarting(object sender, ValueEventArgs<string> e)
    {
        if (ExportRequested != null)
            ExportRequested(sender, e);
    }

    /// <summary>
    /// Forwards the same args object to import subscribers.
    /// </summary>
    void m_contextMenu_OnNodeForceRemoveStarting(object sender, ValueEventArgs<string> e)
    {
        if (ImportRequested != null)
            ImportRequested(sender, e);
    }

    #endregion

    #region SignatureTreeView functions

    /// <summary>
    ///  Sets the permissions of the context menu.
    /// </summary>
    /// <param name="manager">The enablement manager.</param>
    public void ShowContextMenuAt(ControlEnablementManager manager)
    {
        // Only hands the manager to the menu's SetPermissions and does not display anything.
        m_contextMenu.SetPermissions(manager);
    }

    /// <summary>
    ///  Gets the document.
    /// </summary>
    /// <returns></returns>
    public PdfSignController GetDocument()
    {
        return m_document;
    }

    /// <summary>
    ///  Sets the document.
    /// </summary>
    /// <param name="document">The document.</param>
    public void SetDocument(PdfSignController document)
    {
        // Only stored and returned by GetDocument. Nothing else in this class reads it.
        m_document = document;
    }

    /// <summary>
    /// The events are private, so these Add and Remove pairs are the only way outside code can
    /// subscribe.
    /// </summary>
    public void AddItemsRequested(EventHandler<ValueEventArgs<List<SignatureFieldModel>>> handler)
    {
        ItemsRequested += handler;
    }

    public void RemoveItemsRequested(EventHandler<ValueEventArgs<List<SignatureFieldModel>>> handler)
    {
        ItemsRequested -= handler;
    }

    public void AddUnsignedRequested(EventHandler<ValueEventArgs<List<SignatureFieldModel>>> handler)
    {
        UnsignedRequested += handler;
    }

    public void RemoveUnsignedRequested(EventHandler<ValueEventArgs<List<SignatureFieldModel>>> handler)
    {
        UnsignedRequested -= handler;
    }

    public void AddItemActivated(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        ItemActivated += handler;
    }

    public void RemoveItemActivated(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        ItemActivated -= handler;
    }

    public void AddExportRequested(EventHandler<ValueEventArgs<string>> handler)
    {
        ExportRequested += handler;
    }

    public void RemoveExportRequested(EventHandler<ValueEventArgs<string>> handler)
    {
        ExportRequested -= handler;
    }

    public void AddImportRequested(EventHandler<ValueEventArgs<string>> handler)
    {
        ImportRequested += handler;
    }

    public void RemoveImportRequested(EventHandler<ValueEventArgs<string>> handler)
    {
        ImportRequested -= handler;
    }

    /// <summary>
    ///  Gets the selected items.
    /// </summary>
    /// <returns>
    ///  all selected entrys
    /// </returns>
    public List<SignatureFieldModel> GetSelectedItems()
    {
        // Returns an empty list when nothing is selected or no ItemsRequested handler exists. For
        // a group it returns every child field, signed or not. For a child node it returns the
        // field only if unsigned and the node has a parent.
        List<SignatureFieldModel> listSelectedEntrys = new List<SignatureFieldModel>();

        if (SelectedNode != null && ItemsRequested != null)
        {
            SignatureFieldModel dde = null;
            TreeNode tn = SelectedNode;

            if (tn.Level == 0)
            {
                // step through container              
                foreach (TreeNode node in tn.Nodes)
                {
                    dde = node.Tag as SignatureFieldModel;

                    if (dde != null)
                    {
                        listSelectedEntrys.Add(dde);
                    }
                }
            }
            else
            {
                dde = tn.Tag as SignatureFieldModel;

                if (dde != null && !dde.IsSigned() && tn.Parent != null)
                {
                    listSelectedEntrys.Add(dde);
                }
            }
        }

        return listSelectedEntrys;
    }

    #region Events

    /// <summary>
    /// Handles the NodeMouseDoubleClick event, occurs when double clicking on a node of the list.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Forms.TreeNodeMouseClickEventArgs"/> instance containing the event data.</param>
    private void SDocTreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        // Selecting first keeps later menu actions in line with the double-clicked node. Only an
        // unsigned level-1 field raises UnsignedRequested, with one item. Double-clicking a group
        // only selects it.
        SelectedNode = e.Node;

        if (SelectedNode != null && UnsignedRequested != null)
        {
            TreeNode tn = SelectedNode;

            List<SignatureFieldModel> selectedDocuments = new List<SignatureFieldModel>();

            if (tn.Level == 1)
            {
                SignatureFieldModel dde = tn.Tag as SignatureFieldModel;

                if (dde != null)
                {
                    if (!dde.IsSigned())
                    {
                        selectedDocuments.Add(dde);
                    }
                }
            }

            if (selectedDocuments.Count > 0)
            {
                UnsignedRequested(sender, new ValueEventArgs<List<SignatureFieldModel>>(selectedDocuments));
            }
        }
    }

    /// <summary>
    /// Handles the NodeMouseClick event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Forms.TreeNodeMouseClickEventArgs"/> instance containing the event data.</param>
    private void SDocTreeViewNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        // Runs for any mouse button, so right clicks also move the selection.
        SelectedNode = e.Node;
    }

    #endregion

    #region node functions

    /// <summary>
    ///  Selects the node of the given item.
    /// </summary>
    /// <param name="newTag">The new tag.</param>
    public void SelectItem(SignatureFieldModel newTag)
    {
        // Looks up the node again only when there is no selection, a group is selected, or the
        // selected tag is a different object (compared by reference). A null argument clears the
        // selection.
        if (SelectedNode == null || SelectedNode.Level == 0 || (object)(SelectedNode.Tag as SignatureFieldModel) != newTag)
        {
            // Lookup is by field name through GetChildNode. If no child matches, the selection
            // becomes null.
            SelectedNode = newTag == null ? null : GetChildNode(newTag.GetName());
        }
    }

    /// <summary>
    /// Gets the status of the node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <returns>
    /// the status of the node
    /// </returns>
    private SignState GetNodeStatus(TreeNode node)
    {
        // Folds every child through GetEntryState. A group with no field children stays Unknown.
        SignState state = SignState.Unknown;

        // step through nodes
        foreach (TreeNode treeNode in node.Nodes)
        {
            // get state for each entry
            state = GetEntryState(state, treeNode);
        }

        return state;
    }

    /// <summary>
    /// Gets the state of the entry.
    /// </summary>
    /// <param name="stateToStart">The state to start.</param>
    /// <param name="node">The node.</param>
    /// <returns>
    /// entry state
    /// </returns>
    private SignState GetEntryState(SignState stateToStart, TreeNode node)
    {
        // Unknown becomes AllSigned or NotSiged from the first field. A mismatch from either of
        // those gives PartialSigned, which then never changes. Example: signed, unsigned, signed
        // gives AllSigned, then PartialSigned, then PartialSigned. Tags that are not fields leave
        // the state as it is.
        SignatureFieldModel dde = node.Tag as SignatureFieldModel;

        // is entry available?
        if (dde != null)
        {
            // is current state unknown - set result
            if (stateToStart == SignState.Unknown)
            {
                // is entry signed
                if (dde.IsSigned())
                    stateToStart = SignState.AllSigned;
                else
                    stateToStart = SignState.NotSiged;
            }

            else if (stateToStart == SignState.AllSigned)
            {
                if (dde.IsSigned())
                    stateToStart = SignState.AllSigned;
                else
                    stateToStart = SignState.PartialSigned;
            }


            else if (stateToStart == SignState.NotSiged)
            {
                if (dde.IsSigned())
                    stateToStart = SignState.PartialSigned;
                else
                    stateToStart = SignState.NotSiged;
            }
        }

        return stateToStart;
    }

    /// <summary>
    /// Gets the node.
    /// </summary>
    /// <param name="name">The name of this node.</param>
    /// <returns></returns>
    private TreeNode GetNode(string name)
    {
        // Searches top-level nodes only, by exact Text, and returns the first match.
        foreach (TreeNode node in Nodes)
        {
            if (node.Text == name)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the child node.
    /// </summary>
    /// <param name="id">The id of the child node.</param>
    /// <returns></returns>
    private TreeNode GetChildNode(string id)
    {
        // Searches second-level nodes only and returns the first child whose field name equals the
        // id. Names are compared with string.Equals, so case matters.
        foreach (TreeNode node in Nodes)
        {                
            foreach (TreeNode childNode in node.Nodes)
            {
                SignatureFieldModel dde = childNode.Tag as SignatureFieldModel;
                
                if (dde != null && dde.GetName().Equals(id))
                    return childNode;
            }
        }

        return null;
    }

    /// <summary>
    /// Creates the group node.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns></returns>
    public TreeNode AddGroupNode(string name)
    {
        // Returns null for a name already in use, which keeps group texts unique. AddItemNode
        // avoids the null by calling GetNode first.
        if (GetNode(name) != null)
            return null;
        else
        {
            TreeNode newNode = Nodes.Add(name);
            newNode.BackColor = SkinDocument.Red;
            newNode.ContextMenuStrip = m_contextMenu;

            // update images and colors
            UpdateStateImages();

            return newNode;
        }
    }
    
    /// <summary>
    /// Removes the nodes of the item.
    /// </summary>
    /// <param name="entry">The entry.</param>
    public void RemoveItemNodes(SignatureFieldModel entry)
    {
        // Children are matched by reference to the same field object in every group. They are
        // collected first and removed afterwards, so the loops never modify the collection they
        // are walking.
        if (entry != null)
        {
            List<TreeNode> listParents = new List<TreeNode>();

            foreach (TreeNode parentNode in Nodes)
            {
                List<TreeNode> listChildren = new List<TreeNode>();

                foreach (TreeNode childNode in parentNode.Nodes)
                {
                    if (childNode.Tag != null && childNode.Tag == entry)
                    {
                        listChildren.Add(childNode);
                    }
                }

                foreach (TreeNode childNode in listChildren)
                {
                    childNode.Remove();
                }

                // Any group left with no children is queued, including one that was already empty
                // before this call. Groups are removed only after the outer loop ends.
                if (parentNode.Nodes.Count == 0)
                {
                    listParents.Add(parentNode);
                }
            }

            foreach (TreeNode parent in listParents)
            {
                parent.Remove();
            }
        }
    }

    /// <summary>
    /// Adds the entry.
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <returns></returns>
    public bool AddItemNode(SignatureFieldModel entry)
    {
        // The entry must not be null. There is no duplicate check, so adding the same field twice
        // creates two nodes. The method always returns true. Image index 4 marks a signed field
        // and 3 an unsigned one.
        string containerName = entry.GetLabel();
        
        // create container node, if any not available
        TreeNode parentNode = GetNode(containerName) ?? AddGroupNode(containerName);

        // create child node
        TreeNode childNode = new TreeNode(GetContainerItemName(entry))
        {
            BackColor = SkinDocument.Red,
            ContextMenuStrip = m_contextMenu,
            Name = entry.GetName(),
            Tag = entry,
            ImageIndex = entry.IsSigned() ? 4 : 3,
            SelectedImageIndex = entry.IsSigned() ? 4 : 3
        };

        // insert node in container
        parentNode.Nodes.Add(childNode);

        // update images and colors
        UpdateStateImages();

        return true;
    }

    /// <summary>
    /// Sorts the tree.
    /// </summary>
    public void SortNodes()
    {
        // The comparer takes a snapshot of each group's layout order at this moment. Nodes added
        // later are not in that snapshot, so SortNodes must be called again after changes.
        TreeViewNodeSorter = new SignedNodeComparer(Nodes);
        Sort();
    }

    /// <summary>
    /// Gets the name of the container item.
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <returns></returns>
    private string GetContainerItemName(SignatureFieldModel entry)
    {
        // A page of -1 gives the DYNAMIC suffix. Example: field Sig1 on page 2 gives Sig1
        // [translated RegionNodeName 2].
        if (entry.GetPage() != -1)
        {
            return entry.GetName() + @" ["
                        + Translator.Translate(@"RegionNodeName")
                        + @" " 
                        + entry.GetPage().ToString()
                        + @"]";
        }
        
        return entry.GetName() + @" [DYNAMIC]";

    }
    
    /// <summary>
    /// Updates the entry text.
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <returns></returns>
    public bool UpdateItemText(SignatureFieldModel entry)
    {
        // Returns true for any non-null entry, even when no node with its name exists. It returns
        // false only for null.
        if (entry != null)
        {
            TreeNode ncNode = GetChildNode(entry.GetName());

            if (ncNode != null)
            {
                ncNode.Text = GetContainerItemName(entry);
            }

            return true;
        }

        return false;
    }

    #endregion

    /// <summary>
    /// Updates the state images.
    /// </summary>
    private void UpdateStateImages()
    {
        // Group images: 0 for partial, 1 for unknown or not signed, 2 for all signed.
        // GetNodeStatus never yields Signed, so the default branch is reached only by a value
        // outside these four.
        SignState state;

        foreach (TreeNode node in Nodes)
        {
            state = GetNodeStatus(node);

            switch (state)
            {
                case SignState.Unknown:
                    {
                        node.SelectedImageIndex = 1;
                        node.ImageIndex = 1;
                        break;
                    }
                case SignState.AllSigned:
                    {
                        node.SelectedImageIndex = 2;
                        node.ImageIndex = 2;
                        break;
                    }
                case SignState.NotSiged:
                    {
                        node.SelectedImageIndex = 1;
                        node.ImageIndex = 1;
                        break;
                    }
                case SignState.PartialSigned:
                    {
                        node.SelectedImageIndex = 0;
                        node.ImageIndex = 0;
                        break;
                    }
                default:
                    log.Error("not a identify type: " + state.ToString());
                    break;
            }
        }
    }
    #endregion
    #endregion

    #region subclasses

    // To sort TreeNodes with a certain SortOrder
    internal sealed class SignedNodeComparer : IComparer
    {

        /// <summary>
        /// Maps each group's text to its fields in layout order. Dictionary.Add would throw on two
        /// groups with the same text, which AddGroupNode prevents.
        /// </summary>
        private readonly Dictionary<string, ICollection<SignatureFieldModel>> PrectisedContainers = new Dictionary<string, ICollection<SignatureFieldModel>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SignedNodeComparer"/> class.
        /// </summary>
        /// <param name="treeNodeCollection">The tree node collection.</param>
        public SignedNodeComparer(TreeNodeCollection treeNodeCollection)
        {
            // Only tags that are fields are collected. They are sorted by SortByLayout with the
            // sort tolerance read from the global document settings.
            foreach (TreeNode parentNode in treeNodeCollection)
            {
                ICollection<SignatureFieldModel> entryList = new List<SignatureFieldModel>();

                foreach (TreeNode childNode in parentNode.Nodes)
                {
                    if (childNode.Tag != null && childNode.Tag is SignatureFieldModel)
                    {
                        entryList.Add(childNode.Tag as SignatureFieldModel);
                    }
                }

                ICollection<SignatureFieldModel> sortedEntryList = SignatureFieldModel.SortByLayout(entryList, false, AppConfiguration.GlobalConfig.GetGlobalConfig().GetDocumentSettings().GetSortTolerance().Value_AsInt);

                PrectisedContainers.Add(parentNode.Text, sortedEntryList);
            }                
        }

        /// <summary>
        /// Compares the specified objects.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public int Compare(object x, object y)
        {
            // Objects that are not TreeNodes compare equal. Group nodes compare by ordinal Text.
            // Between two fields, whichever comes first in the parent group's layout list is
            // smaller.
            TreeNode tx = x as TreeNode;
            TreeNode ty = y as TreeNode;

            if (tx == null || ty == null)
                return 0;

            // Only tx's level is tested, because WinForms sorts each sibling collection
            // separately, so both nodes share a level.
            if (tx.Level != 1)
            {
                return String.Compare(tx.Text, ty.Text, StringComparison.Ordinal);
            }

            if (tx.Tag == null || ty.Tag == null)
            {
                return 0;
            }

            SignatureFieldModel entryTx = tx.Tag as SignatureFieldModel;
            SignatureFieldModel entryTy = ty.Tag as SignatureFieldModel;

            if (entryTx == null || entryTy == null)
            {
                return 0;
            }

            if (entryTx == entryTy)
            {
                return 0;
            }

            SignatureFieldModel newestEntry = null;

            // Example: layout list [A, B, C] and Compare(C, A). The loop reaches A first, which is
            // the second argument, so the result is 1 and C sorts after A. Fields missing from the
            // list, or a parent missing from the map, give 0.
            if (PrectisedContainers.ContainsKey(tx.Parent.Text))
            {
                foreach (SignatureFieldModel entry in PrectisedContainers[tx.Parent.Text])
                {
                    if (entry == entryTx)
                    {
                        newestEntry = entryTx;
                        break;
                    }

                    if (entry == entryTy)
                    {
                        newestEntry = entryTy;
                        break;
                    }
                }
            }

            return newestEntry == null ? 0 : newestEntry == entryTx ? -1 : 1;
        }
    }

    /// <summary>
    /// Type of container state
    /// </summary>
    internal enum SignState
    {
        /// <summary>
        /// Unknown is -1 so that it is distinct from the numeric values of the other states.
        /// </summary>
        Unknown = -1,
        PartialSigned = 0,
        NotSiged = 1,
        AllSigned = 2,
        Signed = 3
    }
    #endregion
}

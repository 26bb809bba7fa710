using System.Collections.Generic;
using System.Windows.Forms;

///<summary>
///Manages the enabled states of controls and tool strip items
///</summary>
internal sealed class ControlEnablementManager
{
    #region Enums
    /// <summary>
    /// Enumeration of all available ControlTypes
    /// </summary>
    public enum ControlType
    {
        /// <summary>
        /// Displayed as Custom Action Button 1
        /// </summary>
        CustomAction1,
        /// <summary>
        /// Displayed as Custom Action Button 2
        /// </summary>
        CustomAction2,
        /// <summary>
        /// Delete signature field
        /// </summary>
        DeleteSigfield,
        /// <summary>
        /// Sign signature field
        /// </summary>
        SignSigfield,
        /// <summary>
        /// Stepthrough User signature fields
        /// </summary>
        StepThroughUser,
        /// <summary>
        /// Stepthrough Normal signature fields
        /// </summary>
        StepThroughNormal,
        /// <summary>
        /// Button that starts the creation of an instant sign field
        /// </summary>
        AddInstantSignField,
        /// <summary>
        /// Button that starts the creation of an instant stamp field
        /// </summary>
        AddInstantStampField,
        /// <summary>
        /// Button that starts the creation of an add/edit design field
        /// </summary>
        AddEditDesignField,
        /// <summary>
        /// Button that lets you choose an input file to display
        /// </summary>
        OpenFile,
        /// <summary>
        /// Button that lets you verify the whole document
        /// </summary>
        Verify,
        /// <summary>
        /// Button that lets you add an attachment to the document
        /// </summary>
        AddAttachment,
        /// <summary>
        /// Button that lets you select a save target to store
        /// the currently displayed document
        /// </summary>
        SaveCopy,
        /// <summary>
        /// Button that lets you email the currently displayed document
        /// </summary>
        SendAsMail,
        /// <summary>
        /// Button that lets you print the currently displayed document
        /// </summary>
        Print,
        /// <summary>
        /// Button that lets you open a help file
        /// </summary>
        HelpFile,
        /// <summary>
        /// Button that lets you undo the last action
        /// </summary>
        Undo,
        /// <summary>
        /// Button that opens the scanning dialog
        /// </summary>
        Scan,
        /// <summary>
        /// Button that lets you rotate a page
        /// </summary>
        Rotate,
        /// <summary>
        /// Button that starts the creation of a freehand annotation
        /// </summary>
        FreehandAnnotation,
        /// <summary>
        /// Button that starts the creation of a text annotation
        /// </summary>
        TextAnnotation,
        /// <summary>
        /// Button that lets you start the encryption process
        /// </summary>
        PwdProtect,
        /// <summary>
        /// Button that closes the current pdf
        /// </summary>
        ClosePdf,
        /// <summary>
        /// Next/Prev-Page/Field
        /// </summary>
        NavButton
    }    
    #endregion

    #region Fields
    /// <summary>
    /// Each UI element maps to one type, and each type maps back to its list of elements; the two
    /// dictionaries must be updated together.
    /// </summary>
    Dictionary<Control, ControlType> m_dicControl;
    Dictionary<ControlType, List<Control>> m_dicControlsByActionDefine;
    /// <summary>
    /// Holds the permission last computed for each type; every enum value gets an entry in the
    /// constructor, so lookups by type never miss.
    /// </summary>
    Dictionary<ControlType, bool> m_dicActionAllowed;
    /// <summary>
    /// Types marked here are only ever disabled by this class, never enabled, when states are
    /// recomputed.
    /// </summary>
    Dictionary<ControlType, bool> m_dicEnforceUseDisabled;

    Dictionary<ToolStripItem, ControlType> m_dicToolStripItem;
    Dictionary<ControlType, List<ToolStripItem>> m_dicToolStripItemsByActionDefine;
    #endregion

    #region Constructors
    ///<summary>Constructor</summary> 
    public ControlEnablementManager()
    {
        // Starts in a locked, secured, modified state with no document, so nothing
        // document-related is allowed until states are computed.
        setLockedProperty(true);
        setModifiedProperty(true);
        setSecuredProperty(true);
        setReadOnlyProperty(false);
        setDocumentLoadedProperty(false);

        m_dicControl = new Dictionary<Control, ControlType>();
        m_dicControlsByActionDefine = new Dictionary<ControlType, List<Control>>();

        m_dicActionAllowed = new Dictionary<ControlType, bool>();
        m_dicEnforceUseDisabled = new Dictionary<ControlType, bool>();

        m_dicToolStripItem = new Dictionary<ToolStripItem, ControlType>();
        m_dicToolStripItemsByActionDefine = new Dictionary<ControlType, List<ToolStripItem>>();

        // Every enum value is seeded here; a type added to the enum is picked up without any
        // change in this method.
        foreach (string strControlTypeName in System.Enum.GetNames(typeof(ControlType)))
        {
            ControlType ctrlType = (ControlType)System.Enum.Parse(typeof(ControlType), strControlTypeName);

            m_dicActionAllowed.Add(ctrlType, false);
            m_dicEnforceUseDisabled.Add(ctrlType, false);

            m_dicControlsByActionDefine.Add(ctrlType, new List<Control>());

            m_dicToolStripItemsByActionDefine.Add(ctrlType, new List<ToolStripItem>());
        }
        
        // Runs after seeding, since it overwrites entries that must already exist.
        initEnforceUseDisabled();
    }
    #endregion
            
    #region Standard methods

    private static AppConfigFile.AppConfigSection getConfigSection()
    {
        return AppConfiguration.GlobalConfig.GetRootSection();
    }

    bool m_boolDocumentLoaded;

    public bool IsDocumentLoaded()
    {
        return m_boolDocumentLoaded;
    }

    private void setDocumentLoadedProperty(bool value)
    {
        m_boolDocumentLoaded = value;
    }

    bool m_boolReadOnly;

    public bool IsReadOnly()
    {
        return m_boolReadOnly;
    }

    private void setReadOnlyProperty(bool value)
    {
        m_boolReadOnly = value;
    }

    bool m_boolSecured;

    public bool IsSecured()
    {
        return m_boolSecured;
    }

    private void setSecuredProperty(bool value)
    {
        m_boolSecured = value;
    }

    bool m_boolModified;

    public bool IsModified()
    {
        return m_boolModified;
    }

    private void setModifiedProperty(bool value)
    {
        m_boolModified = value;
    }

    bool m_boolLocked;

    public bool IsLocked()
    {
        return m_boolLocked;
    }

    private void setLockedProperty(bool value)
    {
        m_boolLocked = value;
    }

    bool m_boolTabletMode;

    public bool IsTabletMode()
    {
        return m_boolTabletMode;
    }

    private void setTabletModeProperty(bool value)
    {
        m_boolTabletMode = value;
    }

    bool m_boolFormFilled;

    public bool IsFormFilled()
    {
        return m_boolFormFilled;
    }

    /// <summary>
    /// Each public setter recomputes all states right away, so several changes in a row repeat the
    /// full computation.
    /// </summary>
    public void SetFormFilled(bool value)
    {
        m_boolFormFilled = value;
        RefreshStates();
    }

    bool m_boolSigningAllowed;

    public bool IsSigningAllowed()
    {
        return m_boolSigningAllowed;
    }

    public void SetSigningAllowed(bool value)
    {
        m_boolSigningAllowed = value;
        RefreshStates();
    }

    bool m_boolSaveAllowed;

    public bool IsSaveAllowed()
    {
        return m_boolSaveAllowed;
    }

    public void SetSaveAllowed(bool value)
    {
        m_boolSaveAllowed = value;
        RefreshStates();
    }

    bool m_boolHasChanges;

    public bool HasChanges()
    {
        return m_boolHasChanges;
    }

    public void SetHasChanges(bool value)
    {
        m_boolHasChanges = value;
        RefreshStates();
    }

    private void initEnforceUseDisabled()
    {
        // These controls can also be disabled elsewhere; being marked here keeps a recompute from
        // re-enabling them.
        m_dicEnforceUseDisabled[ControlType.DeleteSigfield] = true;
        m_dicEnforceUseDisabled[ControlType.SignSigfield] = true;
        m_dicEnforceUseDisabled[ControlType.StepThroughUser] = true;
        m_dicEnforceUseDisabled[ControlType.NavButton] = true;
    }

    #endregion

    #region Standard methods

    ///<summary>
    /// Method addControlEntry()
    ///</summary> 
    public bool RegisterControl(Control ctrl, ControlType ctrlType)
    {
        // Registering an element twice has no effect and returns false, so the handler is attached
        // only once.
        if (!m_dicControl.ContainsKey(ctrl))
        {
            m_dicControl.Add(ctrl, ctrlType);

            m_dicControlsByActionDefine[ctrlType].Add(ctrl);

            ctrl.EnabledChanged += new System.EventHandler(ctrl_EnabledChanged);
            return true;
        }

        return false;
    }

    ///<summary>
    /// Method removeControlEntry()
    ///</summary> 
    public void UnregisterControl(Control ctrl)
    {
        if (m_dicControl.ContainsKey(ctrl))
        {
            ControlType ctrlType = m_dicControl[ctrl];

            m_dicControl.Remove(ctrl);

            m_dicControlsByActionDefine[ctrlType].Remove(ctrl);

            // Removing a new delegate instance works because delegate equality compares target and
            // method.
            ctrl.EnabledChanged -= new System.EventHandler(ctrl_EnabledChanged);
        }
    }

    ///<summary>
    /// Method addToolStripItemEntry()
    ///</summary> 
    public bool RegisterToolItem(ToolStripItem item, ControlType controlType)
    {
        if (!m_dicToolStripItem.ContainsKey(item))
        {
            m_dicToolStripItem.Add(item, controlType);

            m_dicToolStripItemsByActionDefine[controlType].Add(item);

            item.EnabledChanged += new System.EventHandler(item_EnabledChanged);

            return true;
        }

        return false;
    }

    ///<summary>
    /// Method removeToolItemEntry()
    ///</summary> 
    public void UnregisterToolItem(ToolStripItem item)
    {
        if (m_dicToolStripItem.ContainsKey(item))
        {
            ControlType controlType = m_dicToolStripItem[item];

            m_dicToolStripItem.Remove(item);

            m_dicToolStripItemsByActionDefine[controlType].Remove(item);

            item.EnabledChanged -= new System.EventHandler(item_EnabledChanged);
        }
    }

    /// <summary>
    /// Indicates if the item is already controlled manually (by this class)
    /// </summary>
    /// <param name="item">item to check</param>
    /// <returns>true if item instance IS controlled already, false otherwise</returns>
    public bool ContainsToolItem(ToolStripItem item)
    {
        return m_dicToolStripItem.ContainsKey(item);
    }

    /// <summary>
    /// Gets the ControlType defined for the given UI element.
    /// 
    /// Warning: Throws an System.Collections.Generic.KeyNotFoundException in
    /// case the given UI element instamce is not managed yet (by this class)!
    /// </summary>
    /// <param name="item">item to check</param>
    /// <returns>ControlType of the UI element, or an exception is thrown in
    /// case the UI element is not controlled (by this class)</returns>
    public ControlType GetToolItemType(ToolStripItem item)
    {
        // Throws KeyNotFoundException for an item that is not registered.
        return m_dicToolStripItem[item];
    }

    /// <summary>
    /// Action to performe when states of an UI element changes
    /// </summary>
    /// <param name="sender">the sending class</param>
    /// <param name="e">event arguments</param>
    void item_EnabledChanged(object sender, System.EventArgs e)
    {
        // When something else changes a managed element's Enabled, the computed state is put back
        // at once.
        if (sender is ToolStripItem)
        {
            ToolStripItem item = sender as ToolStripItem;

            if (m_dicToolStripItem.ContainsKey(item))
            {
                ControlType controlType = m_dicToolStripItem[item];
                bool allowed = m_dicActionAllowed[controlType];
                bool enforceUseEnabled = m_dicEnforceUseDisabled[controlType];
                
                changeStates(item, allowed, enforceUseEnabled);
            }                
        }
    }        

    /// <summary>
    /// Indicates if the control is already controlled manually (by this class)
    /// </summary>
    /// <param name="ctrl">control to check</param>
    /// <returns>true if control instance IS controlled already, false otherwise</returns>
    public bool ContainsControl(Control ctrl)
    {
        return m_dicControl.ContainsKey(ctrl);
    }

    /// <summary>
    /// Gets the ControlType defined for the given UI element.
    /// 
    /// Warning: Throws an System.Collections.Generic.KeyNotFoundException in
    /// case the given UI element instamce is not managed yet (by this class)!
    /// </summary>
    /// <param name="ctrl">control to check</param>
    /// <returns>ControlType of the UI element, or an exception is thrown in
    /// case the UI element is not controlled (by this class)</returns>
    public ControlType GetControlType(Control ctrl)
    {
        return m_dicControl[ctrl];
    }

    /// <summary>
    /// Action to performe when states of an UI element changes
    /// </summary>
    /// <param name="sender">the sending class</param>
    /// <param name="e">event arguments</param>
    void ctrl_EnabledChanged(object sender, System.EventArgs e)
    {
        if (sender is Control)
        {
            Control ctrl = sender as Control;

            if (m_dicControl.ContainsKey(ctrl))
            {
                ControlType controlType = m_dicControl[ctrl];

                bool allowed = m_dicActionAllowed[controlType];
                bool enforceUseDisabled = m_dicEnforceUseDisabled[controlType];

                changeStates(ctrl, allowed, enforceUseDisabled);
            }
        }
    }

    /// <summary>
    /// Reacts on changes
    /// </summary>
    /// <param name="activate">true if controls should be activated, false to deactivate all controls</param>
    private void applyChanges(bool activate)
    {
        // With activate true, enforced types get their allowed value directly; with false,
        // enforced types can only be turned off.
        foreach (ControlType ctrlType in m_dicActionAllowed.Keys)
        {
            bool allowed = m_dicActionAllowed[ctrlType];
            bool enforceUseDisabled = m_dicEnforceUseDisabled[ctrlType];

            foreach (Control ctrl in m_dicControlsByActionDefine[ctrlType])
            {
                changeStates(ctrl, allowed, !activate && enforceUseDisabled);
            }

            foreach (ToolStripItem item in m_dicToolStripItemsByActionDefine[ctrlType])
            {
                changeStates(item, allowed, !activate && enforceUseDisabled);
            }
        }            
    }

    /// <summary>
    /// Enable/Disable UI element
    /// </summary>
    /// <param name="ctrl">The UI element to manage</param>
    /// <param name="bStates">The Attribute to set</param>
    private void changeStates(Control ctrl, bool bStates, bool enforceUseEnabled)
    {
        if (ctrl.InvokeRequired)
        {
            // Enabled must be set on the UI thread, so calls from other threads are marshalled
            // there with a blocking Invoke.
            ctrl.Invoke(new MethodInvoker(delegate()
            {
                changeStates(ctrl, bStates, enforceUseEnabled);
            }));
        }
        else
        {
            // The handler is detached while setting Enabled, so this change does not fire the
            // reapply handler again and recurse.
            ctrl.EnabledChanged -= ctrl_EnabledChanged;

            if (!enforceUseEnabled)
            {
                // only set enabled if not enforced always use
                ctrl.Enabled = bStates;
            }
            else
            {
                /*Enforce use: If not permitted, disable regardlessly,
                 * but if permitted do not enable regardlessly (since
                 * the control might be temporarily disabled for other
                 * reasons)*/
                if (!bStates)
                {
                    ctrl.Enabled = false;
                }
            }

            ctrl.EnabledChanged += ctrl_EnabledChanged;
        }
    }

    /// <summary>
    /// This overload does no thread marshalling, so it must be called on the UI thread.
    /// </summary>
    private void changeStates(ToolStripItem item, bool bStates, bool enforceUseEnabled)
    {
        item.EnabledChanged -= item_EnabledChanged;

        if (!enforceUseEnabled)
        {
            // only set enabled if not enforced always use
            item.Enabled = bStates;
        }
        else
        {
            /*Enforce use: If not permitted, disable regardlessly,
             * but if permitted do not enable regardlessly (since
             * the control might be temporarily disabled for other
             * reasons)*/
            if (!bStates)
            {
                item.Enabled = false;
            }
        }

        item.EnabledChanged += item_EnabledChanged;
    }

    /// <summary>
    /// Disallows all actions and applies the new states
    /// </summary>
    public void ResetEnabledStates()
    {
        foreach (string strControlTypeName in System.Enum.GetNames(typeof(ControlType)))
        {
            ControlType ctrlType = (ControlType)System.Enum.Parse(typeof(ControlType), strControlTypeName);
            m_dicActionAllowed[ctrlType] = false;
        }

        // Passing true sets enforced types directly as well, so every managed element ends up
        // disabled.
        applyChanges(true);
    }

    /// <summary>
    /// Applies the default states
    /// </summary>
    public void ApplyDefaultStates()
    {
        // The same as a state with no document loaded and secured, modified and locked all true.
        ComputeStates(false, true, true, true, false, false, false, false, false, false);
    }

    /// <summary>
    /// Recomputes the states from the current values
    /// </summary>
    public void RefreshStates()
    {
        ComputeStates(IsDocumentLoaded(), IsSecured(), IsModified(), IsLocked(), m_boolFormFilled, m_boolHasChanges, m_boolSigningAllowed, m_boolSaveAllowed, IsReadOnly(), IsTabletMode());
    }

    public bool IsControlEnabled(ControlType controlType)
    {
        return m_dicActionAllowed[controlType];
    }

    public void ComputeStates(bool documentLoaded, bool secured, bool modified, bool locked,
        bool formFilled, bool hasChanges, bool signingAllowed, bool saveAllowed,
        bool readOnly, bool tabletMode)
    {
        setDocumentLoadedProperty(documentLoaded);
        setSecuredProperty(secured);
        setLockedProperty(locked);
        setModifiedProperty(modified);
        setTabletModeProperty(tabletMode);

        m_boolFormFilled = formFilled;
        m_boolHasChanges = hasChanges;
        m_boolSigningAllowed = signingAllowed;
        m_boolSaveAllowed = saveAllowed;

        setReadOnlyProperty(readOnly);

        // Password protection needs a loaded document that is unsecured, unmodified, unlocked and
        // writable.
        m_dicActionAllowed[ControlType.PwdProtect] = documentLoaded
            && !secured
            && !modified
            && !locked
            && !readOnly
            && !getConfigSection().GetServiceSettings().GetDisablePasswordProtection().Value_AsBool;

        // A modified document blocks attachments only when that config node is true.
        m_dicActionAllowed[ControlType.AddAttachment] = documentLoaded &&
            !secured &&
            !getConfigSection().GetServiceSettings().GetDisableAttachments().Value_AsBool &&
            !locked &&
            (!modified || !getConfigSection().GetNode13().Value_AsBool);
        m_dicActionAllowed[ControlType.FreehandAnnotation] = documentLoaded &&
            !secured &&
            !getConfigSection().GetServiceSettings().GetDisableFreehandAnnotation().Value_AsBool &&
            !locked &&
            (!modified || !getConfigSection().GetDisableAnnotations().Value_AsBool);
        m_dicActionAllowed[ControlType.TextAnnotation] = documentLoaded &&
            !secured &&
            !getConfigSection().GetServiceSettings().GetDisableTextAnnotation().Value_AsBool &&
            !locked &&
            (!modified || !getConfigSection().GetDisableAnnotations().Value_AsBool);
        m_dicActionAllowed[ControlType.AddEditDesignField] = documentLoaded && !secured
            && !locked
            && !getConfigSection().GetServiceSettings().GetDisableFieldDesign().Value_AsBool;
        m_dicActionAllowed[ControlType.AddInstantSignField] = documentLoaded && !secured
            && !locked
            && !getConfigSection().GetServiceSettings().GetDisableFieldDesign().Value_AsBool;

        m_dicActionAllowed[ControlType.AddInstantStampField] = documentLoaded && !secured
            && !locked
            && !getConfigSection().GetServiceSettings().GetDisableFieldDesign().Value_AsBool;

        // A custom action needs a non-empty URL; in tablet mode it also needs its external button
        // setting set to "true", compared without regard to case.
        m_dicActionAllowed[ControlType.CustomAction1] =
            documentLoaded &&
            getConfigSection().GetServiceSettings().GetCustomAction1().GetUrl().Value.Length > 0 &&
            (getConfigSection().GetServiceSettings().GetCustomAction1().GetExternalButtonEnabled().Value.Equals("true", System.StringComparison.InvariantCultureIgnoreCase) ||
                !tabletMode);

        m_dicActionAllowed[ControlType.CustomAction2] =
            documentLoaded &&
            getConfigSection().GetServiceSettings().GetCustomAction2().GetUrl().Value.Length > 0 &&
            (getConfigSection().GetServiceSettings().GetCustomAction2().GetExternalButtonEnabled().Value.Equals("true", System.StringComparison.InvariantCultureIgnoreCase) ||
                !tabletMode);


        // Deleting fields follows field design permission, so it must be computed after
        // AddEditDesignField.
        m_dicActionAllowed[ControlType.DeleteSigfield] = m_dicActionAllowed[ControlType.AddEditDesignField];

        m_dicActionAllowed[ControlType.OpenFile] = !getConfigSection().GetServiceSettings().GetDisableOpenFile().Value_AsBool;

        m_dicActionAllowed[ControlType.Print] = documentLoaded && !getConfigSection().GetServiceSettings().GetDisablePrint().Value_AsBool;
        m_dicActionAllowed[ControlType.SaveCopy] = documentLoaded && !getConfigSection().GetServiceSettings().GetDisableSaveCopy().Value_AsBool;
        m_dicActionAllowed[ControlType.SendAsMail] = documentLoaded && !getConfigSection().GetServiceSettings().GetDisableSendAsMail().Value_AsBool;

        m_dicActionAllowed[ControlType.SignSigfield] = documentLoaded && !secured
            && !locked
            && !getConfigSection().GetServiceSettings().GetDisableSignField().Value_AsBool;

        m_dicActionAllowed[ControlType.StepThroughNormal] = formFilled
            && documentLoaded && !secured && !locked
            && !getConfigSection().GetDisableStepThrough().Value_AsBool;

        // Copies StepThroughNormal, so it must come after it.
        m_dicActionAllowed[ControlType.StepThroughUser] = m_dicActionAllowed[ControlType.StepThroughNormal];

        // Verify is available only for a document that is modified, the reverse of most other
        // rules here.
        m_dicActionAllowed[ControlType.Verify] = documentLoaded &&
            !getConfigSection().GetServiceSettings().GetDisableVerify().Value_AsBool &&
            modified;

        // helpfile is only possible if a pathname is set
        m_dicActionAllowed[ControlType.HelpFile] = getConfigSection().GetNode25().Value.Length > 0;

        // Undo also needs at least one of hasChanges, signingAllowed or saveAllowed to be set.
        m_dicActionAllowed[ControlType.Undo] = documentLoaded && !secured
            && !locked
            && !getConfigSection().GetServiceSettings().GetDisableUndo().Value_AsBool
            && (hasChanges || signingAllowed || saveAllowed);

        m_dicActionAllowed[ControlType.Scan] = !getConfigSection().GetServiceSettings().GetDisableScan().Value_AsBool;

        m_dicActionAllowed[ControlType.Rotate] = documentLoaded
            && !secured
            && !modified
            && !locked;

        m_dicActionAllowed[ControlType.ClosePdf] = documentLoaded
            && !AppConfiguration.GlobalConfig.GetRootSection().GetDisableClosePdf().Value_AsBool;

        m_dicActionAllowed[ControlType.NavButton] = documentLoaded;

        // apply the new action define
        applyChanges(false);
    }

    public bool GetControlEnabled(ControlType controlType)
    {
        return m_dicActionAllowed[controlType];
    }

    /// <summary>
    /// Disallows opening and scanning and applies the new states
    /// </summary>
    public void DisableOpenAndScan()
    {
        // These changes last only until the next ComputeStates, which recomputes both from config.
        m_dicActionAllowed[ControlType.OpenFile] = false;
        m_dicActionAllowed[ControlType.Scan] = false;

        applyChanges(false);
    }
    #endregion
}

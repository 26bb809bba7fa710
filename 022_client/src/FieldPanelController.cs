/// <summary>
/// Drives a signature field's context menu. It takes the selected field from an overlay or from a
/// page view, depending on which constructor was used. It enables its three entries according to
/// the DeleteSigfield, SignSigfield and AddEditDesignField permission rules and the field's signed
/// state.
/// </summary>
internal sealed class FieldPanelController : MenuBase
{
    private readonly SignatureOverlay _overlay;

    private ControlEnablementManager _ruleSet;

    public FieldPanelController(SignatureOverlay overlay)
    {
        this._overlay = overlay;
    }

    private readonly PdfAnnotationView _view;

    // The page view's menu acts on the field selected in the view.
    public FieldPanelController(PdfAnnotationView view)
    {
        this._view = view;
    }

	protected override void OnMenuOpening()
    {
        SignatureFieldModel currentSigField = CreateSelection();
		// SetPermissions must be called before the menu opens with a selection. The first two
		// entries stay disabled for fields that are already signed.
		this.FirstMenuItem.Enabled = (currentSigField != null && this._ruleSet.GetControlEnabled(ControlEnablementManager.ControlType.DeleteSigfield) && !currentSigField.IsSigned());
		this.SecondMenuItem.Enabled = (currentSigField != null && this._ruleSet.GetControlEnabled(ControlEnablementManager.ControlType.SignSigfield) && !currentSigField.IsSigned());
		this.ThirdMenuItem.Enabled = (currentSigField != null && this._ruleSet.GetControlEnabled(ControlEnablementManager.ControlType.AddEditDesignField));
    }

    protected override SignatureFieldModel CreateSelection()
    {
        return this._overlay != null ? this._overlay.GetPayload() : this._view.GetSelectedElement();
    }

    public void SetPermissions(ControlEnablementManager ruleSet)
    {
        this._ruleSet = ruleSet;
    }
}

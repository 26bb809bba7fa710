/// <summary>
/// Holds a boolean flag and a string label, each read and written through unchecked get/set
/// methods.
/// </summary>
internal sealed class StatusHolder {
    private bool flag;

    private string label;

    public bool GetFlag() {
        return this.flag;
    }

    public void SetFlag(bool value) {
        this.flag = value;
    }

    public string GetLabel() {
        return this.label;
    }

    public void SetLabel(string value) {
        this.label = value;
    }
}
